using System;
using Microsoft.UI.Xaml.Data;

namespace WhisperUI;

public sealed class FuncConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        return new dalnefen.Toolkit14.FuncConverter().Convert(value, targetType, parameter, language);
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        return new dalnefen.Toolkit14.FuncConverter().ConvertBack(value, targetType, parameter, language);

    }
}
