/*
 * XAML value converter that returns TrueBrush for a boolean true. It returns FalseBrush for false
 * and for any non-boolean value, including null. Either brush may be null when it is not set in
 * markup. Converting back always throws.
 */
using System;
using Microsoft.UI.Xaml.Data;

namespace WhisperUI;

public class BoolToBrushConverter : IValueConverter
{
    public Microsoft.UI.Xaml.Media.Brush? TrueBrush { get; set; }

    public Microsoft.UI.Xaml.Media.Brush? FalseBrush { get; set; }

    public object? Convert(object value, Type targetType, object parameter, string language)
    {
        if (value is bool b)
        {
            return b ? TrueBrush : FalseBrush;
        }
        else
        {
            return FalseBrush;
        }
    }

    public object? ConvertBack(object? value, Type? targetType, object? parameter, string? language)
    {
        throw new NotSupportedException();
    }
}
