using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;

namespace WhisperUI;

/// <summary>
/// The root page of the MediaInfo probe app (<see cref="MediaInfoPageViewModel"/>): pick or drop a media file and see its
/// streams and tags section by section; the full probe output can be shown or saved as json.
/// </summary>
public sealed partial class MediaInfoPagePage : Page
{
    public MediaInfoPageViewModel VM = IOC.Container.GetInstance<MediaInfoPageViewModel>();

    public MediaInfoPagePage()
    {
        this.InitializeComponent();

        VM.GetXamlRootCallback = () => this.XamlRoot;

        alwaysOnTopSwitch.OnContent = alwaysOnTopSwitch.OffContent = "AlwaysOnTop".Translate();
        alwaysOnTopSwitch.IsOn = VM.AlwaysOnTop;
        alwaysOnTopSwitch.Toggled += (_, _) =>
        {
            VM.AlwaysOnTop = alwaysOnTopSwitch.IsOn;
            AppGlobalSettings.WindowAlwaysOnTop = alwaysOnTopSwitch.IsOn;
        };

        Loaded += MediaInfoPagePage_Loaded;
    }

    private async void MediaInfoPagePage_Loaded(object sender, RoutedEventArgs e)
    {
        Loaded -= MediaInfoPagePage_Loaded;
        await VM.LoadAsync();
    }

    private void Root_DragOver(object sender, DragEventArgs e)
    {
        e.AcceptedOperation = DataPackageOperation.Link;
    }

    private async void Root_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();
            if (items.FirstOrDefault() is StorageFile file)
            {
                VM.OpenFileCommand.Execute(file);
            }
        }
    }
}
