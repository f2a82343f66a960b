/*
 * Turns a movie's ratings into a horizontal panel of small logo-and-score badges for binding.
 * Convert reads an optional "size_textSize" parameter, then walks the Ratings entries in order and
 * adds children only for the three recognised keys, scaling each value by 10 or 100 for display.
 * The optional Theme sets the panel's requested theme and paints each text black for Light and
 * white otherwise. Tapping the IMDb logo opens that title's IMDb page, using the id stored on the
 * image's Tag.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using System;
using Windows.UI;

namespace WhisperUI;
public class MovieBasicToRatingsConverter : IValueConverter
{
    /// <summary>
    /// When left null, the panel keeps its inherited theme and the texts keep their default
    /// foreground.
    /// </summary>
    public ElementTheme? Theme;
    string _link;
    /// <summary>
    /// Ratings keys are compared to these names with exact, case-sensitive equality, so any other
    /// key produces no badge.
    /// </summary>
    const string _imdb= "Internet Movie Database";
    const string _rotten = "Rotten Tomatoes";
    const string _metacritic = "Metacritic";
    /// <summary>
    /// Reads the IMDb id from the tapped image's Tag; a non-string or empty tag opens nothing.
    /// </summary>
    async void Im_Tapped(object sender, TappedRoutedEventArgs e)
    {
        if (sender is Image { Tag: string link } && !string.IsNullOrEmpty(link))
        {
            await Windows.System.Launcher.LaunchUriAsync(new Uri($"https://www.imdb.com/title/{link}"));
        }
    }

    public object Convert(object value, Type targetType, object parameter, string language)
    {
        // These defaults apply when the parameter is absent or malformed: 16 for the logo size and
        // 12 for the text size.
        int size = 16;
        int textSize = 12;
        if (parameter is string parameterString)
        {
            // Both parts must parse as integers. "24_14" gives size 24 and text 14, while "24" or
            // "24_x" keeps both defaults.
            var splitted = parameterString.Split('_');
            if (splitted != null && splitted.Length == 2)
            {
                if (int.TryParse(splitted[0], out var s) && int.TryParse(splitted[1], out var t))
                {
                    size = s;
                    textSize = t;
                }
            }
        }
        // Any other input, or null Ratings, makes Convert return null.
        if (value is IMovieBasic mbasic && mbasic.Ratings != null)
        {
            var rr = new StackPanel();
            if (Theme != null)
            {
                rr.RequestedTheme = Theme.Value;
            }
            rr.Orientation = Orientation.Horizontal;
            // Badges appear in the enumeration order of Ratings, each as a logo followed by a
            // text.
            foreach (var item in mbasic.Ratings)
            {
                if (item.Key == _rotten)
                {
                    var im = new Image
                    {
                        Width = size,
                        Height = size,
                        VerticalAlignment = VerticalAlignment.Top
                    };
                    var name = ConstantValues.ImagesCachesRead("rottentiny48.png");
                    if (im.Source == null)
                    {
                        // On Android the logo is loaded from the CDN base address; on other
                        // platforms it comes from the packaged app asset.
                        if (XamarinExtension.IsDROID)
                        {
                            im.Source = new BitmapImage(new Uri(ConstantValues.DefaultCDN + "/dl/img/rotten.png"));
                        }
                        else { im.Source = new BitmapImage(new Uri("ms-appx:///Assets/ext/rotten.png")); }
                    }
                    rr.Children.Add(im);
                    // The value is treated as a fraction, so 0.87 becomes "87%".
                    var txt = new TextBlock
                    {
                        Text = (item.Value*100).ToString("0")+"%",
                        Margin = new Thickness(3, 0, 5, 0),
                        FontSize = textSize,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    if (Theme != null)
                    {
                        txt.Foreground = new SolidColorBrush(Theme.Value == Microsoft.UI.Xaml.ElementTheme.Light ? Microsoft.UI.Colors.Black : Microsoft.UI.Colors.White);
                    }
                    rr.Children.Add(txt);
                }
                if (item.Key == _imdb)
                {
                    var im = new Image
                    {
                        Width = size,
                        Height = size,
                        VerticalAlignment = VerticalAlignment.Top
                    };
                    var name = ConstantValues.ImagesCachesRead("imdbtiny48.png");
                    if (im.Source == null)
                    {
                        if (XamarinExtension.IsDROID)
                        {
                            im.Source = new BitmapImage(new Uri(ConstantValues.DefaultCDN + "/dl/img/imdb_logo.jpg"));
                        }
                        else { im.Source = new BitmapImage(new Uri("ms-appx:///Assets/ext/imdb_logo.jpg")); }
                    }
                    // The id is kept both in the field and on the image Tag; the tap handler reads
                    // only the Tag.
                    _link = (mbasic as IMovieBasic)!.IMDbId;
                    im.Tag = _link;
                    im.Tapped += Im_Tapped;
                    var border = new Border()
                    {
                        Child = im,
                        CornerRadius = new CornerRadius(3),
                    };
                    rr.Children.Add(border);
                    // The score is shown out of ten with one decimal, so 0.78 becomes "7.8/10".
                    TextBlock txt = new()
                    {
                        Text = (item.Value*10).ToString("0.0") + "/10",
                        Margin = new Thickness(3, 0, 5, 0),
                        FontSize = textSize,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    if (Theme != null)
                    {
                        txt.Foreground = new SolidColorBrush(Theme.Value == Microsoft.UI.Xaml.ElementTheme.Light ? Microsoft.UI.Colors.Black : Microsoft.UI.Colors.White);
                    }
                    rr.Children.Add(txt);
                }
                if (item.Key == _metacritic)
                {
                    // The score sits inside a green rounded square one logo size wide, so 0.74
                    // becomes "74", in a font one point smaller than the label.
                    var tl = new TextBlock() { Text = (item.Value*100).ToString("0") ?? "", FontSize = textSize - 1, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
                    if (Theme != null)
                    {
                        tl.Foreground = new SolidColorBrush(Theme.Value == Microsoft.UI.Xaml.ElementTheme.Light ? Microsoft.UI.Colors.Black : Microsoft.UI.Colors.White);
                    }
                    rr.Children.Add(new Border()
                    {
                        CornerRadius = new CornerRadius(8, 8, 8, 8),
                        Background = new SolidColorBrush(Color.FromArgb(255,102, 204, 51)),
                        Child = tl,
                        Width = size,
                        Height = size,
                        VerticalAlignment = VerticalAlignment.Top
                    });
                    // Text sizes of 8 or less drop the "Metascore" label and keep only the square.
                    var txt = new TextBlock() { Text = textSize <= 8 ? "" : "Metascore", Margin = new Thickness(3, 0, 5, 0), FontSize = textSize, VerticalAlignment = VerticalAlignment.Center };
                    if (Theme != null)
                    {
                        txt.Foreground = new SolidColorBrush(Theme.Value == Microsoft.UI.Xaml.ElementTheme.Light ? Microsoft.UI.Colors.Black : Microsoft.UI.Colors.White);
                    }
                    rr.Children.Add(txt);
                }
            }
            return rr;

        }
        return null;
    }

    /// <summary>
    /// Unboxes a double and divides it by 100, so 75.0 gives 0.75. Any other boxed type throws
    /// InvalidCastException.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        return (double)value / 100.0;
    }
}
