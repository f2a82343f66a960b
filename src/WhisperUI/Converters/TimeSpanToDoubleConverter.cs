/*
 * Supplies XAML binding value converters and an empty media controls subclass. One converter
 * widens a float to a double and narrows it back, and another maps a TimeSpan to its total seconds
 * and back. MyMediaTransportControls adds no members of its own.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Media.Animation;



using Microsoft.UI.Xaml.Media.Imaging;
using Windows.Storage.Pickers;
using WinRT.Interop;
using Windows.Storage;
using dalnefen;

namespace WhisperUI
{
    public class FloatToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // Unboxing must match the exact boxed type, so this throws if value is anything other
            // than a boxed float, such as a boxed double or null.
            return (double)(float)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            // Narrowing can lose precision: a double 0.1 becomes the nearest float, about
            // 0.100000001.
            return (float)(double)value;
        }
    }

    public class MyMediaTransportControls : MediaTransportControls
    {
      

      

    }

    public class TimeSpanToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            TimeSpan timeSpan = (TimeSpan)value;
            // TotalSeconds keeps the fraction, so 1 minute 30.5 seconds gives 90.5.
            return timeSpan.TotalSeconds;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            // The bound value must be a boxed double, or the unboxing throws.
            double timeInSeconds = (double)value;
            return TimeSpan.FromSeconds(timeInSeconds);
        }
    }
}
