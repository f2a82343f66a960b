/*
 * Maps a boolean to Visibility, showing for true and collapsing for false. The parameter "r"
 * inverts this mapping. Converting back always throws.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using System;

namespace WhisperUI;

public class BooleanToVisiblityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        if (parameter?.ToString() == "r")
        {
            // The unboxing cast throws when value is null or not a bool; no fallback visibility is
            // returned.
            return (bool)value ? Visibility.Collapsed : Visibility.Visible;
        }
        return (bool)value ? Visibility.Visible : Visibility.Collapsed;
    }

    public object? ConvertBack(object? value, Type? targetType, object? parameter, string? language)
    {
        throw new NotSupportedException();
    }
}
