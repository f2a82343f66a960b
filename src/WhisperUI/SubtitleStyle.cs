/*
 * Supplies the fixed subtitle colour palette in two forms: brushes for UI binding, and raw colours
 * that HLSParameter indexes by the saved style index. Both lists hold the same eight colours in
 * the same order, so a position chosen in one matches the other.
 */
using dalnefen.ScorpioPlayer.Core;
using Microsoft.UI.Xaml.Media;

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using static Microsoft.UI.Colors;

namespace WhisperUI;

public class SubtitleStyle
{
    public SolidColorBrush Color { get; internal set; }

    public static ObservableCollection<SubtitleStyle> GetList()
    {
        return new()
        {
            new SubtitleStyle() { Color = new SolidColorBrush(White) },
            new SubtitleStyle() { Color = new SolidColorBrush(Blue) },
            new SubtitleStyle() { Color = new SolidColorBrush(Yellow) },
            new SubtitleStyle() { Color = new SolidColorBrush(Orange) },
            new SubtitleStyle() { Color = new SolidColorBrush(Red) },
            new SubtitleStyle() { Color = new SolidColorBrush(Purple) },
            new SubtitleStyle() { Color = new SolidColorBrush(Black) },
            new SubtitleStyle() { Color = new SolidColorBrush(Gray) },
        };

    }
    /// <summary>
    /// A new list is built on each call. Its order must stay in step with GetList, because callers
    /// index into it.
    /// </summary>
    public static List<Windows.UI.Color> GetListColors()
    {
        return new()
        {
            White,
             Blue,
             Yellow,
             Orange,
             Red,
             Purple,
             Black,
              Gray ,
        };

    }

}
