/*
 * Builds a binding converter from delegates, passing each call only the value and the converter
 * parameter and ignoring target type and language.
 */
using System;
using Microsoft.UI.Xaml.Data;

namespace ParallaxGalleryControl;

public class SimpleConverter : IValueConverter
{
    private readonly Func<object, object, object> _func;
    private readonly Func<object, object, object> _backfunc;

    /// <summary>
    /// backfunc is optional and is only used by ConvertBack.
    /// </summary>
    public SimpleConverter(Func<object, object, object> func, Func<object, object, object> backfunc = null)
    {
        _func = func;
        _backfunc = backfunc;
    }

    public object Convert(object value, Type targetType, object parameter, string language)
    {
        return _func(value, parameter);
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        return _backfunc(value, parameter);
    }
}
