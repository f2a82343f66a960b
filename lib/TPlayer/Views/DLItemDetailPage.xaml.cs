using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using WhisperUI;

namespace TPlayer.Views;

/// <summary>
/// The detail page of one download task (<see cref="DLItemDetailPageViewModel"/>), opened from a task or file row with
/// the task as parameter: pieces, progress, speed, peers, sizes, folder and the files; refreshed every second while shown.
/// </summary>
public sealed partial class DLItemDetailPage : Page
{
    public DLItemDetailPageViewModel VM = IOC.Container.GetInstance<DLItemDetailPageViewModel>();

    public DLItemDetailPage()
    {
        this.InitializeComponent();

        VM.GotoFilesCallback = () => filesList.StartBringIntoView();
    }

    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);

        // A file row hands on the file: its task is the one whose files hold it.
        var item = e.Parameter as IDLItem ?? (e.Parameter is IDLItemFile file
            ? IOC.Container.GetInstance<IDownloadManager>().Items.FirstOrDefault(i => i.Files?.Contains(file) == true) : null);
        if (item != null)
        {
            VM.SelectedItem = item;
            await VM.LoadAsync();
            VM.StartListen();
        }
    }

    protected override void OnNavigatedFrom(NavigationEventArgs e)
    {
        base.OnNavigatedFrom(e);
        VM.StopListen();
    }
}
