using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>
/// The explore page of the podcast downloader (DLShellPage's "Explore", <see cref="PodcastExplorePageViewModel"/>):
/// a feed url, its episodes and the button that downloads the feed.
/// </summary>
public sealed partial class PodcastExplorePage : Page
{
    public PodcastExplorePageViewModel VM = IOC.Container.GetInstance<PodcastExplorePageViewModel>();

    public PodcastExplorePage()
    {
        this.InitializeComponent();

        VM.GetXamlRootCallback = () => this.XamlRoot;

        feedBox.PlaceholderText = "Podcast feed url".Translate();
        searchButton.Content = "IXREVIK_Code_Explore".Translate();
        downloadButton.Content = "IXREVIK_Code_DownloadNow".Translate();
    }
}
