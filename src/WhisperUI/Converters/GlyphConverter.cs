/*
 * Chooses between two glyph strings set in markup: ExpandedGlyph only for a boxed true, and
 * CollapsedGlyph for false, null or any non-bool value.
 */
using Microsoft.UI.Xaml.Data;

namespace WhisperUI;

public sealed class GlyphConverter : IValueConverter
{
    public string ExpandedGlyph { get; set; }
    public string CollapsedGlyph { get; set; }

    public object Convert(
        object value,
        Type targetType,
        object parameter,
        string language)
    {
        if (value is bool b && b)
        {
            return ExpandedGlyph;
        }

        return CollapsedGlyph;
    }

    public object ConvertBack(
        object value,
        Type targetType,
        object parameter,
        string language)
    {
        throw new NotImplementedException();
    }
}
