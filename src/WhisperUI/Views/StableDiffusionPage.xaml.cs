/*
 * Connects this page to its view model and handles page-level UI behaviour. The constructor gives
 * the view model a callback for the XAML root and the progress bar, and shows hint text while the
 * pointer is over two buttons unless this is the iOS build. It also turns on file drag-and-drop
 * and, under Uno 5, sets up theme background colours. Dropped storage items go to the view model
 * one at a time, and the view model loads once the page has loaded.
 */
using ComputeSharp;

using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;

using System.Reflection.Metadata;

using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;

using WinRT;

using static WhisperUI.ThemeColorViewModel;

namespace WhisperUI;

public sealed partial class StableDiffusionPage : Page
{
    public StableDiffusionPageViewModel VM = IOC.Container.GetInstance<StableDiffusionPageViewModel>();

    public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>(); 
    public StableDiffusionPage()
    {
        this.InitializeComponent();
        this.Loaded += ChatLLMPage_Loaded;
        // A callback is passed instead of the current value, so XamlRoot is read each time the
        // view model calls it.
        this.VM.GetXamlRootCallback = () => this.XamlRoot;
        this.VM.RelativeProgress = rbar;
        if(!AppGlobalSettings.IsIOSApp)
        {
            this.usePromptBtn.PointerEntered += (s, e) =>
            {
                usePromptNewTopicText.Visibility = Visibility.Visible;
            };


            this.usePromptBtn.PointerExited += (s, e) =>
            {
                usePromptNewTopicText.Visibility = Visibility.Collapsed;
            };
        }

        if(!AppGlobalSettings.IsIOSApp)
        {
            this.resetBtn.PointerEntered += (s, e) =>
            {
                resetNewTopicText.Visibility = Visibility.Visible;
            };


            this.resetBtn.PointerExited += (s, e) =>
            {
                resetNewTopicText.Visibility = Visibility.Collapsed;
            };
        }



        dragDropSection.AllowDrop = true;

        dragDropSection.DragOver += Grid_DragOver;

        dragDropSection.Drop += Grid_Drop;

        if(AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;

            ThemeColorVM.DarkThemeColor = new(41, 43, 48);

            ThemeColorVM.LightThemeColor = new(219, 219, 219);

            ThemeColorVM.BrushCallback = (c) =>
            {
                this.Background = c;
            };

            // This runs after both colours and the brush callback are assigned, so the reload can
            // use them to set the page background.
            ThemeColorVM.ReloadThemeColor();
        }
    }


    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Copy is accepted for every drag, whatever it carries, and Grid_Drop then keeps only
        // storage items.
        e.AcceptedOperation = DataPackageOperation.Copy;
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();

            if (items.Count > 0)
            {
                foreach (var storageItem in items)
                {
                    // Each item is awaited before the next one, so items are added in drop order.
                    await VM.TryAddStorageItem(storageItem);
                }
            }
        }
    }

    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        await LoadAsync();
    }


    private async Task LoadAsync()
    {
        await Task.Delay(500);

        IOC.RunAtUI(async () =>
        {
            await this.VM.LoadAsync();
        });
    }

}
