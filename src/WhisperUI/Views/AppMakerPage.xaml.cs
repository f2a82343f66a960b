/*
 * Hosts a page that takes its view model from the container and triggers the view model's
 * asynchronous load once the page is loaded. The root grid accepts drops, and the first dropped
 * file is passed on to the view model.
 */
using System.ComponentModel;
using System.Dynamic;
using System.Runtime.Versioning;
using Windows.Graphics;
using WinUIEx;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

public sealed partial class AppMakerPage : Page, INotifyPropertyChangedSystem, INotifyPropertyChanged
{
    public AppMakerPageViewModel VM = IOC.Container.GetInstance<AppMakerPageViewModel>();
    public AppMakerPage()
    {
        this.InitializeComponent();
        // The view model gets the root through a callback, so it reads the page's root at the time
        // of the call rather than at construction.
        VM.GetXamlRootCallback = () => this.XamlRoot;
        this.Loaded += AppMakerPage_Loaded;
        rootGrid.AllowDrop = true;
        rootGrid.DragOver += Grid_DragOver;
        rootGrid.Drop += Grid_Drop;
    }
    async void AppMakerPage_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Every drag is offered a link without checking its content; the drop handler does the
        // filtering.
        e.AcceptedOperation = Windows.ApplicationModel.DataTransfer.DataPackageOperation.Link;
    }
    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(Windows.ApplicationModel.DataTransfer.StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();
            if (items.Count > 0)
            {
                // Folders are skipped, and a drop that holds only folders does nothing.
                if (items.Any(c => c.IsOfType(Windows.Storage.StorageItemTypes.File)))
                {
                    var file = items.FirstOrDefault(c => c.IsOfType(Windows.Storage.StorageItemTypes.File)) as Windows.Storage.StorageFile;
                    VM.SelectStorageFile(file);
                }
            }
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;
}
