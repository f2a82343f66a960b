/*
 * Code-behind for an image upscaler page that takes a view model from the container, gives it the
 * page's XamlRoot and progress bar, and restores saved scale, precision and tile settings once the
 * page loads. Files dropped on the root grid or the drop section go to the view model one at a
 * time. Off iOS, hovering two buttons shows their labels, and on Uno 5 a theme view model receives
 * fixed colors and a callback that sets the page background.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using ParallaxGalleryControl;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;

namespace WhisperUI;

public sealed partial class ImageUpscalerPage : Page
{
    public StableDiffusionPageViewModel VM = IOC.Container.GetInstance<StableDiffusionPageViewModel>();
    public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();
    public ImageUpscalerPage()
    {
        InitializeComponent();
        Loaded += ChatLLMPage_Loaded;
        // A callback instead of a stored value lets the view model read XamlRoot later, once the
        // page is in the visual tree.
        VM.GetXamlRootCallback = () => this.XamlRoot;
        VM.RelativeProgress = rbar;

        if (!AppGlobalSettings.IsIOSApp)
        {
            resetBtn.PointerEntered += (s, e) => { resetNewTopicText.Visibility = Visibility.Visible; };
            resetBtn.PointerExited += (s, e) => { resetNewTopicText.Visibility = Visibility.Collapsed; };
            usePromptBtn.PointerEntered += (s, e) => { usePromptNewTopicText.Visibility = Visibility.Visible; };
            usePromptBtn.PointerExited += (s, e) => { usePromptNewTopicText.Visibility = Visibility.Collapsed; };
        }



        if (AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;
            // RGB triples for the dark and light backgrounds.
            ThemeColorVM.DarkThemeColor = (41, 43, 48);
            ThemeColorVM.LightThemeColor = (219, 219, 219);
            ThemeColorVM.BrushCallback = (c) => this.Background = c;
            // Runs after the colors and the brush callback are set, so the first reload uses them.
            ThemeColorVM.ReloadThemeColor();
        }

        rootGrid.AllowDrop = true;
        rootGrid.DragOver += Grid_DragOver;
        rootGrid.Drop += Grid_Drop;
        dragDropSection.AllowDrop = true;
        dragDropSection.DragOver += Grid_DragOver;
        dragDropSection.Drop += Grid_Drop;
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Every drag is accepted as Link whatever it carries; the drop handler checks for storage
        // items.
        e.AcceptedOperation = DataPackageOperation.Link;
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var storageItems = await e.DataView.GetStorageItemsAsync();
            if (storageItems.Count > 0)
            {
                foreach (IStorageItem item in storageItems)
                {
                    // Items are awaited in order, so each is added before the next starts.
                    await VM.TryAddStorageItem(item);
                }
            }
        }
    }

    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        var t = await SetttingsGroup.FromFileAsync("ImageUpscaler.sg");

        // With no saved settings, the view model keeps its current values.
        if (t == null) return;

        VM.SelectedScale = t.RuntimeSettings[nameof(VM.SelectedScale)];
        // bool.Parse accepts only "true" or "false", ignoring case.
        VM.IsFp16 = bool.Parse(t.RuntimeSettings[nameof(VM.IsFp16)]);
        VM.TileSize = t.RuntimeSettings[nameof(VM.TileSize)];
    }

    private async Task Delay()
    {
        await Task.Delay(500);
        IOC.RunAtUI(async () => await VM.LoadAsync());
    }
}
