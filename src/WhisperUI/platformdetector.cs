/*
 * Reports the current platform by reading the matching XamarinExtension flags on each access.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Microsoft.Extensions.DependencyInjection;

namespace WhisperUI;

public class platformdetector : IPlatformDetector
{
    public bool IsDROIDTV => XamarinExtension.IsDROIDTV;
    public bool IsIOS => XamarinExtension.IsIOS;
    public bool IsDROID => XamarinExtension.IsDROID;
}
