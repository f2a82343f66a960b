using System;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using Newtonsoft.Json.Linq;
using Windows.Media.Core;
using Windows.Media.Playback;

namespace WhisperUI;

/// <summary>
/// Plays the video a yt-dlp info (the navigation parameter, as CheckDownloadAsync read it) describes: the best format
/// that has both picture and sound, else the info's own url. Built in code; the app has no XAML for it.
/// </summary>
public sealed class VideoPlayerPage : Page
{
    private readonly MediaPlayerElement player = new()
    {
        AreTransportControlsEnabled = true,
        AutoPlay = true,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Stretch
    };
    private readonly TextBlock titleText = new() { Margin = new Thickness(12), TextTrimming = TextTrimming.CharacterEllipsis };

    public VideoPlayerPage()
    {
        var grid = new Grid();
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
        grid.Children.Add(titleText);
        Grid.SetRow(player, 1);
        grid.Children.Add(player);
        Content = grid;
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        if (e.Parameter is JObject info)
        {
            titleText.Text = info["title"]?.ToString();
            var url = GetPlayableUrl(info);
            if (!string.IsNullOrEmpty(url))
            {
                player.Source = MediaSource.CreateFromUri(new Uri(url));
            }
        }
    }

    protected override void OnNavigatedFrom(NavigationEventArgs e)
    {
        base.OnNavigatedFrom(e);
        player.MediaPlayer?.Pause();
        player.Source = null;
    }

    /// <summary>
    /// The url of the highest format with video and audio, else the info url.
    /// </summary>
    public static string GetPlayableUrl(JObject info)
    {
        if (info["formats"] is JArray formats)
        {
            var best = formats.OfType<JObject>()
                .Where(f => f["url"] != null
                    && !string.Equals(f["vcodec"]?.ToString(), "none", StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(f["acodec"]?.ToString(), "none", StringComparison.OrdinalIgnoreCase)
                    && f["vcodec"] != null && f["acodec"] != null)
                .OrderByDescending(f => f["height"]?.Type == JTokenType.Integer ? (int)f["height"] : 0)
                .ThenByDescending(f => f["tbr"]?.Type is JTokenType.Float or JTokenType.Integer ? (double)f["tbr"] : 0)
                .FirstOrDefault();
            if (best != null)
            {
                return best["url"]?.ToString();
            }
        }
        return info["url"]?.ToString();
    }
}
