/*
 * Hosts a page that takes files and folders dropped onto its drag-and-drop area and passes them to
 * a view model resolved from the container. The constructor hands that view model a way to reach
 * this page's XamlRoot and the progress bar. On Uno 5 builds it also sets up a theme-colour view
 * model that paints the page background. A drop adds nothing unless an output folder is set.
 */
using Microsoft.VisualBasic;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Shapes;
using Newtonsoft.Json;
using Microsoft.UI.Xaml.Controls.Primitives;
using Windows.ApplicationModel.DataTransfer;
using Colour = Windows.UI.Color;
using Visibility = Microsoft.UI.Xaml.Visibility;

namespace WhisperUI;

public sealed partial class MegaZoomPage : Page
{
    public MegaZoomPageViewModel VM = IOC.Container.GetInstance<MegaZoomPageViewModel>();
    public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();

    /// <summary>
    /// The main class constructor of MegaZoomPage.
    /// </summary>
    public MegaZoomPage()
    {
        this.InitializeComponent();
        Loaded += this.ChatLLMPage_Loaded;

        // The view model reaches the XamlRoot through this callback, and the drop handler reuses
        // it to host its dialog.
        VM.GetXamlRootCallback = () => this.XamlRoot;
        VM.RelativeProgress = rbar;

        if (AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;
            ThemeColorVM.DarkThemeColor = (41, 43, 48);
            ThemeColorVM.LightThemeColor = (219, 219, 219);
            ThemeColorVM.BrushCallback = (c) => this.Background = c;
            // Reload runs only after the colours and brush callback are assigned, so it has what
            // it needs to paint the background.
            this.ThemeColorVM.ReloadThemeColor();
        }

        dragDropSection.AllowDrop = true;
        dragDropSection.DragOver += Grid_DragOver;
        dragDropSection.Drop += Grid_Drop;
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Any dragged content is accepted as a link here; the drop handler ignores anything that
        // is not a set of storage items.
        e.AcceptedOperation = DataPackageOperation.Link;
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();

            if (items.Count > 0)
            {
                // The output folder is checked once before the loop, so either none of the dropped
                // items is added or all are passed on.
                if (SystemExtension.IsEmptyItems(VM.OutputFolderPath))
                {
                    await WinUI3Helper.DisplayDialogAsync(VM.GetXamlRootCallback(), new LogoControl(), "MegaZoom_OutputFolderPathNotSet".Translate());
                    return;
                }

                foreach (var item in items)
                {
                    // Each item is awaited before the next starts, so items are added one at a
                    // time in the order they were dropped.
                    await VM.TryAddStorageItem(item);
                }

                return;
            }
        }
    }

    async Task DelayedLoadAsync()
    {
        await Task.Delay(500);
        // After a half-second delay, the load is handed to the UI thread.
        IOC.RunAtUI(async () =>
        {
            await VM.LoadAsync();
        });
    }

    #region Event Handlers.

    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
    }
    #endregion Event Handlers.

}
