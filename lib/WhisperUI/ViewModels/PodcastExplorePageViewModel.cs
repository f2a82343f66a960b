/*
 * Both commands pass the feed url, trimmed and stripped of quotes, to the shared downloader.
 * SearchCommand runs the downloader's check step and copies the episodes it leaves on the
 * parameter object into Episodes. DownloadCommand starts a download whose progress items are
 * appended, on the UI thread, to the Messages of the downloads page view model resolved from the
 * container.
 */
using System.Collections.ObjectModel;
using System.Text;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;

namespace WhisperUI;

/// <summary>
/// The explore page of the podcast downloader (<see cref="PodcastExplorePage"/>): lists the episodes of a feed url
/// (podcast-dl --list) and downloads the feed; the download shows on the downloads page (<see cref="YtDlpPageViewModel"/>).
/// </summary>
public class PodcastExplorePageViewModel : ViewModelBase
{
    private readonly IYtDlpDownloader downloader;
    private readonly INavigation navigation;
    private string _feedUrl;

    public PodcastExplorePageViewModel(IYtDlpDownloader downloader, INavigation navigation)
    {
        this.downloader = downloader;
        this.navigation = navigation;

        SearchCommand = new SimpleCommand(async _ =>
        {
            if (FeedUrl.IsEmptyItems())
            {
                return;
            }
            using var busy = MakeBusy();
            var parameter = new YtDlpParam
            {
                Url = FeedUrl.Trim().Trim('\'', '"'),
                Source = GetXamlRootCallback?.Invoke(),
                Encoding = Encoding.UTF8,
            };
            // The downloader fills Episodes on this same parameter object. The old list stays
            // visible until the check returns, and a null result leaves the list empty.
            await this.downloader.CheckDownloadAsync(parameter);
            Episodes.Clear();
            foreach (var episode in parameter.Episodes ?? Array.Empty<PodcastEpisodeListItem>())
            {
                Episodes.Add(episode);
            }
        });

        DownloadCommand = new SimpleCommand(async _ =>
        {
            if (FeedUrl.IsEmptyItems())
            {
                return;
            }
            // The downloads view model is resolved before starting, so every progress callback of
            // this download has the same target.
            var downloads = IOC.Container.GetInstance<YtDlpPageViewModel>();
            using var busy = MakeBusy();
            await this.downloader.NewDownloadAsync(new YtDlpParam
            {
                Url = FeedUrl.Trim().Trim('\'', '"'),
                WriteInfoJSON = true,
                Source = GetXamlRootCallback?.Invoke(),
                Encoding = Encoding.UTF8,
                Callback = item => RunAtUI(() => downloads.Messages.Add(item)),
            });
        });
    }

    public Func<XamlRoot> GetXamlRootCallback;

    public SimpleCommand SearchCommand;

    public SimpleCommand DownloadCommand;

    public ObservableCollection<PodcastEpisodeListItem> Episodes { get; } = new();

    /// <summary>
    /// The RSS feed (or podcast page) url.
    /// </summary>
    public string FeedUrl
    {
        get => _feedUrl;
        set => Set(ref _feedUrl, value);
    }
}
