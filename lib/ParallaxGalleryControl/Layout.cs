using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;

namespace ParallaxGalleryControl;

/// <summary>
/// The entries of one settings section (a <see cref="SetttingsGroup.Setting"/>) as a list, with the section's key
/// for its header.
/// </summary>
public class GroupedItem2 : List<SetttingsGroup.Item>
{
    public GroupedItem2(SetttingsGroup.Setting setting)
        : base(setting?.Items ?? new List<SetttingsGroup.Item>())
    {
        Setting = setting;
    }

    public SetttingsGroup.Setting Setting { get; }

    /// <summary>Header text key of the section (its key, or its display text when it has no key); empty for no header.</summary>
    public string Key => string.IsNullOrEmpty(Setting?.Key) ? Setting?.DisplayName : Setting.Key;
}

/// <summary>
/// Grid layout of the tab view for each bar position ("BOTTOM", "TOP", "LEFT", "RIGHT"). Slots:
/// "1"/"2" row heights, "3"/"4" column widths, "5"/"6" row/column of the page body, "7"/"8" row/column of the bar.
/// </summary>
public static class LayoutConfig
{
    private static readonly GridLength Star = new(1, GridUnitType.Star);
    private static readonly GridLength Auto = GridLength.Auto;

    public static readonly Dictionary<string, Dictionary<string, object>> LayoutTemplate = new()
    {
        ["BOTTOM"] = Slots(Star, Auto, Star, Auto, 0, 0, 1, 0),
        ["TOP"] = Slots(Auto, Star, Star, Auto, 1, 0, 0, 0),
        ["LEFT"] = Slots(Star, Auto, Auto, Star, 0, 1, 0, 0),
        ["RIGHT"] = Slots(Star, Auto, Star, Auto, 0, 0, 0, 1),
    };

    private static Dictionary<string, object> Slots(GridLength row0, GridLength row1, GridLength col0, GridLength col1,
        int bodyRow, int bodyColumn, int barRow, int barColumn) => new()
    {
        ["1"] = row0,
        ["2"] = row1,
        ["3"] = col0,
        ["4"] = col1,
        ["5"] = bodyRow,
        ["6"] = bodyColumn,
        ["7"] = barRow,
        ["8"] = barColumn,
    };
}
