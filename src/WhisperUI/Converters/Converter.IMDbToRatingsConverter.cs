/*
 * Turns a TitleRatings value into a horizontal row of rating badges. Each of the three sources
 * named by the constants is found by an exact match on Rating.Source, and only its first match is
 * used. The first two sources each add an icon and their value. The third adds a rounded, colored
 * box holding its score, followed by the label "Metascore". A source with no rating adds nothing,
 * so the panel can come back empty. Tapping the row opens the title's IMDb page using the id
 * stored in the panel's Tag.
 */
using dalnefen.ScorpioPlayer.Core.IMDb;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Windows.UI;

namespace WhisperUI;
public class IMDbToRatingsConverter : IValueConverter
{
	private string _link;

	/// <summary>
	/// These strings must equal Rating.Source exactly, case included, or that source is skipped.
	/// </summary>
	private const string _imdb = "Internet Movie Database";

	private const string _rotten = "Rotten Tomatoes";

	private const string _metacritic = "Metacritic";

	public object Convert(object value, Type targetType, object parameter, string language)
	{
		// Default icon size (num) and font size (num2).
		int num = 16;
		int num2 = 12;
		// A parameter such as "20_14" gives 20-pixel icons and 14-point text. Anything that is not
		// exactly two integers joined by one underscore keeps the defaults.
		if (parameter is string text && text.Split('_') is { Length: 2 } parts && int.TryParse(parts[0], out var result) && int.TryParse(parts[1], out var result2))
		{
			num = result;
			num2 = result2;
		}
		if (value is MoviesFinder.TitleRatings titleRatings)
		{
			StackPanel stackPanel = new StackPanel();
			stackPanel.Orientation = Orientation.Horizontal;
			Rating rating = titleRatings.Ratings.FirstOrDefault((Rating c) => c.Source == _imdb);
			if (rating != null)
			{
				Image image = new Image
				{
					Width = num,
					Height = num,
					VerticalAlignment = VerticalAlignment.Top
				};
				image.SetImageSource(XamarinExtension.imdbBits);
				// Im_Tapped reads the title id back from this Tag when it builds the link.
				stackPanel.Tag = titleRatings.IMDbId;
				stackPanel.Tapped += Im_Tapped;
				stackPanel.Children.Add(image);
				stackPanel.Children.Add(new TextBlock
				{
					Text = (rating.Value ?? ""),
					Margin = new Thickness(3.0, 0.0, 5.0, 0.0),
					FontSize = num2,
					VerticalAlignment = VerticalAlignment.Center
				});
			}
			Rating rating2 = titleRatings.Ratings.FirstOrDefault((Rating c) => c.Source == _rotten);
			if (rating2 != null)
			{
				Image image2 = new Image
				{
					Width = num,
					Height = num,
					VerticalAlignment = VerticalAlignment.Top
				};
				image2.SetImageSource(XamarinExtension.rottenBits);
				stackPanel.Tag = titleRatings.IMDbId;
				// The handler is attached only if the first source did not already attach it, so a
				// single tap launches the page once and not twice.
				if (rating == null)
				{
					stackPanel.Tapped += Im_Tapped;
				}
				stackPanel.Children.Add(image2);
				stackPanel.Children.Add(new TextBlock
				{
					Text = (rating2.Value ?? ""),
					Margin = new Thickness(3.0, 0.0, 5.0, 0.0),
					FontSize = num2,
					VerticalAlignment = VerticalAlignment.Center
				});
			}
			Rating rating3 = titleRatings.Ratings.FirstOrDefault((Rating c) => c.Source == _metacritic);
			if (rating3 != null)
			{
				// The box has the same size as the icons. Its text is the part before '/', so
				// "74/100" shows "74", drawn one point smaller than the other text so it fits.
				stackPanel.Children.Add(new Border
				{
					CornerRadius = new CornerRadius(8.0, 8.0, 8.0, 8.0),
					Background = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 102, 204, 51)),
					Child = new TextBlock
					{
						Text = rating3.Value.Split('/').FirstOrDefault(),
						FontSize = (double)num2 - 1.0,
						HorizontalAlignment = HorizontalAlignment.Center,
						VerticalAlignment = VerticalAlignment.Center
					},
					Width = num,
					Height = num,
					VerticalAlignment = VerticalAlignment.Top
				});
				stackPanel.Children.Add(new TextBlock
				{
					Text = "Metascore",
					Margin = new Thickness(3.0, 0.0, 5.0, 0.0),
					FontSize = num2,
					VerticalAlignment = VerticalAlignment.Center
				});
			}
			return stackPanel;
		}
		return null;
	}

	/// <summary>
	/// This is async void because it is an event handler. If the sender has no string Tag, or the
	/// Tag is empty, nothing is launched.
	/// </summary>
	private async void Im_Tapped(object sender, TappedRoutedEventArgs e)
	{
		string link = (sender as FrameworkElement)?.Tag as string;
		if (!string.IsNullOrEmpty(link))
		{
			await Windows.System.Launcher.LaunchUriAsync(new Uri("https://www.imdb.com/title/" + link));
		}
	}

	public object ConvertBack(object value, Type targetType, object parameter, string language)
	{
		return (double)value / 100.0;
	}
}
