/*
 * Code-behind for a page that takes its view model from the IOC container, gives it a way to reach
 * the page's XamlRoot, loads it once the page is loaded, and passes a dropped file to its
 * open-file command.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.Storage;
using WhisperUI.Apps.WhisperUI;

namespace WhisperUI;

public sealed partial class HeicHomePage : Page
{
    public HeicHomePageViewModel VM = IOC.Container.GetInstance<HeicHomePageViewModel>();

    public HeicHomePage()
    {
        InitializeComponent();
        // The callback reads XamlRoot when the view model calls it, not now while the page is
        // still being built.
        VM.GetXamlRootCallback = () => this.XamlRoot;
        Loaded += HomePage_Loaded;
    }

    #region Event

    private async void HomePage_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        e.AcceptedOperation = global::Windows.ApplicationModel.DataTransfer.DataPackageOperation.Link;
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(global::Windows.ApplicationModel.DataTransfer.StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();

            if (items.Count > 0)
            {
                if (items.Any(c => c.IsOfType(StorageItemTypes.File)))
                {
                    // Only the first dropped file is used and folders are skipped; if that file
                    // fails GlobalApp.IsAvailable, the drop does nothing.
                    if (items.FirstOrDefault(c => c.IsOfType(StorageItemTypes.File)) is StorageFile file && GlobalApp.IsAvailable(file))
                    {
                        VM.OpenFileCommand?.Execute(file);
                    }
                }
            }
        }
    }

    #endregion
}
