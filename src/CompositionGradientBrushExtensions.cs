using CommunityToolkit.WinUI.Animations;
using Microsoft.UI;
using Microsoft.UI.Composition;
using Microsoft.UI.Xaml.Media.Animation;
/// <summary>
/// Fills the brush with a black stop series whose alpha falls from opaque at colorStopBegin to
/// transparent at colorStopEnd.
/// </summary>
public static class CompositionGradientBrushExtensions
{
    /// <summary>
    /// 使用EasingFunction创建渐变效果
    /// </summary>
    /// <param name="compositionGradientBrush">合成渐变笔刷</param>
    /// <param name="easingType">缓动函数类型</param>
    /// <param name="easingMode">缓动模式</param>
    /// <param name="colorStopBegin">起始渐变位置 (0.0 ~ 1.0)</param>
    /// <param name="colorStopEnd">结束渐变位置 (0.0 ~ 1.0)</param>
    public static void CreateColorStopsWithEasingFunction(
        this CompositionGradientBrush compositionGradientBrush,
        EasingType easingType,
        EasingMode easingMode,
        float colorStopBegin,
        float colorStopEnd,
        float gap = 0.05f)
    {
        Compositor compositor = compositionGradientBrush.Compositor;
        // 获取 EasingFunction
        EasingFunctionBase easingFunction = easingType.ToEasingFunction(easingMode);
        if (easingFunction != null)
        {
            // gap must be positive for this loop to end; when colorStopBegin >= colorStopEnd it
            // adds no stops.
            for (float gapBegin = colorStopBegin; gapBegin < colorStopEnd; gapBegin += gap)
            {
                // Maps the stop position to 0..1; e.g. begin 0.2, end 0.6, stop 0.4 gives t = 0.5.
                float t = (gapBegin - colorStopBegin) / (colorStopEnd - colorStopBegin);
                CompositionColorGradientStop colorStop = compositor.CreateColorGradientStop(gapBegin, Windows.UI.Color.FromArgb(
                    (byte)(255 * easingFunction.Ease(1- t)),
                    0, 0, 0));
                compositionGradientBrush.ColorStops.Add(colorStop);
            }
        }
        else
        {
            compositionGradientBrush.ColorStops.Add(compositor.CreateColorGradientStop(
                colorStopBegin,
                Colors.Black));
        }

        // Added in both branches, so the gradient always ends fully transparent.
        compositionGradientBrush.ColorStops.Add(compositor.CreateColorGradientStop(
            colorStopEnd,
            Colors.Transparent));

    }
}
