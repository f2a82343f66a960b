using System.Globalization;
using System.Reflection;
using Microsoft.UI;
using Windows.UI;

namespace WhisperUI;

/// <summary>Turns the colour strings that the converters get as parameters into colours.</summary>
public static class ConvertExtension
{
    /// <summary>"#RGB", "#RRGGBB", "#AARRGGBB" (the # may be left out) or a colour name such as "Red"; else Transparent.</summary>
    public static Color StringToColor(object value)
    {
        var text = value?.ToString()?.Trim();
        if (string.IsNullOrEmpty(text)) return Colors.Transparent;
        var named = typeof(Colors).GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
        if (named?.GetValue(null) is Color color) return color;
        var hex = text.TrimStart('#');
        if (hex.Length == 3) hex = string.Concat(hex.Select(c => new string(c, 2)));
        if (hex.Length == 6) hex = "FF" + hex;
        if (hex.Length == 8 && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb))
        {
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
        return Colors.Transparent;
    }
}
