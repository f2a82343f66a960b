using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using WhisperUI;

namespace TPlayer.Views;

/// <summary>
/// The downloads page of the yt-dlp / podcast-dl apps (<see cref="YtDlpPageViewModel"/>): links to download, one per line,
/// and the running and finished downloads. Opened with a download's ID (a podcast feed) it selects that download.
/// </summary>
public sealed partial class YtDlpPage : Page
{
    public YtDlpPageViewModel VM = IOC.Container.GetInstance<YtDlpPageViewModel>();

    public YtDlpPage()
    {
        this.InitializeComponent();

        VM.GetXamlRootCallback = () => this.XamlRoot;

        downloadButton.Content = "IXREVIK_Code_DownloadNow".Translate();
        downloadConsoleItem.Text = "IXREVIK_Code_DownloadWithConsole".Translate();
        clearButton.Content = "Clear".Translate();
    }

    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);

        if (e.Parameter is string id && id.Length > 0)
        {
            VM.SelectedItem = VM.Messages.FirstOrDefault(c => c.ID == id) ?? VM.SelectedItem;
        }

        await VM.LoadAsync();
    }
}
