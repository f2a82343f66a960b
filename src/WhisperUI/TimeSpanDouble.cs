/*
 * Converts timeline positions for XAML bindings. TimeSpanDouble turns a TimeSpan into a horizontal
 * offset by multiplying its seconds by the shared HalfTick.TimelineScale. TimeSpanTick turns a
 * TimeSpan into a tick label whose detail depends on that same scale.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using System;
namespace WhisperUI;

public class TimeSpanDouble : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        if (value is TimeSpan ts)
        {
            var isOffset05 = (parameter?.ToString() ?? default(string)) == "offset05";
            // Seconds times scale gives the position in layout units, the same formula
            // ZStackLayout uses for block widths; for example, 1.5 s at a scale of 40 gives 60.
            return ts.TotalSeconds * HalfTick.TimelineScale;
        }
        else
        {
            // Values that are not TimeSpans pass through unchanged.
            return value;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        throw new NotImplementedException();
    }
}

public class TimeSpanTick : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        if (value is TimeSpan ts)
        {
            // Below a scale of 25, only whole-minute ticks get a label because ts.Seconds is the
            // seconds component: 1:30:00 gives "1h 30m", 0:02:00 gives "2m" and 0:02:15 gives an
            // empty string.
            if(HalfTick.TimelineScale < 25)
            {
                if(ts.Seconds == 0)
                {
                    if(ts.Minutes == 0 && ts.Hours == 0)
                    {
                        return "0s";
                    }
                    else if(ts.Hours == 0)
                    {
                        return $"{ts.Minutes}m";
                    }
                    else
                    {
                        return $"{ts.Hours}h {ts.Minutes}m";
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            else if (ts < TimeSpan.FromSeconds(60))
            {
                if (ts == TimeSpan.Zero)
                {
                    return "0s";
                }
                else
                {
                    return ts.ToString("s\\s");
                }
            }
            else if (ts < TimeSpan.FromMinutes(60))
            {
                return ts.ToString("m\\m\\ s\\s");
            }
            else if (ts < TimeSpan.FromHours(24))
            {
                return $"{ts.Hours}h {ts.Minutes}m {ts.Seconds}s";
            }
        }
        throw new NotImplementedException();
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        throw new NotImplementedException();
    }
}
