/*
 * Maps a bound value to Visibility. Non-null values and non-empty strings are Visible, while null
 * and empty strings are Collapsed. The parameter "r" reverses both results, and converting back is
 * not supported.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace WhisperUI;
public class NullToVisiblityConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, string language)
	{
		// In "r" mode a null or empty string gives Visible and anything else gives Collapsed.
		if (parameter?.ToString() == "r")
		{
			if (value is string text)
			{
				return ((!string.IsNullOrEmpty(text)) ? Visibility.Collapsed : Visibility.Visible);
			}
			return ((value != null) ? Visibility.Collapsed : Visibility.Visible);
		}
		if (value is string text2)
		{
			return ((!string.IsNullOrEmpty(text2)) ? Visibility.Visible : Visibility.Collapsed);
		}
		return (value != null) ? Visibility.Visible : Visibility.Collapsed;
	}

	public object ConvertBack(object value, Type targetType, object parameter, string language)
	{
		throw new NotSupportedException();
	}
}
