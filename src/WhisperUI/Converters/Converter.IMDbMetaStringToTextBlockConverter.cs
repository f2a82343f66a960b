/*
 * Formats a title's year, runtime and genres as one line with " · " between parts, either as a
 * plain string or as a wrapping TextBlock whose separators are extra-bold runs. Both paths share
 * TranslateComma. It splits the comma-separated genre field, trims and translates each part, and
 * rejoins them with ", ".
 */
using System.Text;
using dalnefen.ScorpioPlayer.Core.IMDb;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Documents;

namespace WhisperUI;
public class IMDbMetaStringToTextBlockConverter : IValueConverter
{
	/// <summary>
	/// Shared separator array reused by every Split call in TranslateComma.
	/// </summary>
	private static char[] thechar = new char[1] { ',' };

	/// <summary>
	/// Unlike Convert, this keeps the runtime even when it is empty or "N/A", so the result can
	/// read like "1999 ·  · " followed by the translated genres.
	/// </summary>
	public static string GetString(dalnefen.ScorpioPlayer.Core.IMDb.IMDb iMDb)
	{
		if (iMDb == null)
		{
			return string.Empty;
		}
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(iMDb.Year);
		stringBuilder.Append(" · ");
		stringBuilder.Append(iMDb.Runtime);
		stringBuilder.Append(" · ");
		stringBuilder.Append(TranslateComma(iMDb.Genre));
		return stringBuilder.ToString();
	}

	public object Convert(object value, Type targetType, object parameter, string language)
	{
		if (value is dalnefen.ScorpioPlayer.Core.IMDb.IMDb imdb)
		{
			TextBlock textBlock = new TextBlock();
			textBlock.Inlines.Add(new Run
			{
				Text = imdb.Year
			});
			// The runtime and its leading separator are left out together when the runtime is
			// missing or "N/A", so no doubled " · " appears. The year and genre are always added.
			if (!string.IsNullOrEmpty(imdb.Runtime) && imdb.Runtime != "N/A")
			{
				textBlock.Inlines.Add(new Run
				{
					Text = " · ",
					FontWeight = FontWeights.ExtraBold
				});
				textBlock.Inlines.Add(new Run
				{
					Text = imdb.Runtime
				});
			}
			textBlock.Inlines.Add(new Run
			{
				Text = " · ",
				FontWeight = FontWeights.ExtraBold
			});
			textBlock.Inlines.Add(new Run
			{
				Text = TranslateComma(imdb.Genre)
			});
			textBlock.TextWrapping = TextWrapping.Wrap;
			return textBlock;
		}
		// Any value that is not an IMDb object, null included, gives no element.
		return null;
	}

	public static string TranslateComma(string genre)
	{
		// When the IsNotEmptyItems check fails, the result is an empty string instead of a split.
		if (genre.IsNotEmptyItems())
		{
			// RemoveEmptyEntries drops the blank item in input like "Drama,,Comedy". The remaining
			// parts are trimmed before Translate, so " Comedy" and "Comedy" are handled the same.
			return string.Join(", ", genre.Split(thechar, StringSplitOptions.RemoveEmptyEntries).Select((string c) => c.Trim().Translate()));
		}
		return string.Empty;
	}

	public object ConvertBack(object value, Type targetType, object parameter, string language)
	{
		return (double)value / 100.0;
	}
}
