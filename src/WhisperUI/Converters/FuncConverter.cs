/*
 * Exposes a XAML value converter in the WhisperUI namespace that hands each Convert and
 * ConvertBack call to a new instance of the toolkit's FuncConverter.
 */
using System;
using Microsoft.UI.Xaml.Data;

namespace WhisperUI;

public sealed class FuncConverter : IValueConverter
{
    /// <summary>
    /// Returns the toolkit's static registry itself, so entries added here are visible to the
    /// toolkit converter.
    /// </summary>
    public static System.Collections.Concurrent.ConcurrentDictionary<string, IValueConverter> Converters => dalnefen.Toolkit14.FuncConverter.Converters;

    public object Convert(object value, Type targetType, object parameter, string language)
    {
        return new dalnefen.Toolkit14.FuncConverter().Convert(value, targetType, parameter, language);
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        return new dalnefen.Toolkit14.FuncConverter().ConvertBack(value, targetType, parameter, language);

    }
}
