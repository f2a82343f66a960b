/*
 * Code-behind for a page where the user drops an original and a reference audio file, handing
 * their paths to a view model taken from the IOC container. The constructor gives the view model
 * the page's XamlRoot and progress bar and attaches the same drag handlers to both drop areas. In
 * Uno 5 builds it also sets the page background from theme colours. After the page loads, the view
 * model's LoadAsync runs on the UI thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.UI;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using WhisperUI.Apps.ChatGPT;
using Windows.ApplicationModel.DataTransfer;
using Windows.System;
using Windows.UI.Core;

namespace WhisperUI;

public sealed partial class VoiceClonePage : Page
{
    public VoiceClonePageViewModel VM = IOC.Container.GetInstance<VoiceClonePageViewModel>();
    public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();
    public VoiceClonePage()
    {
        this.InitializeComponent();

        this.Loaded += ChatLLMPage_Loaded;

        // A callback is passed rather than a value, so the view model reads XamlRoot only when it
        // needs it, after the page is in the visual tree.
        VM.GetXamlRootCallback = () => this.XamlRoot;

        VM.RelativeProgress = rbar;

        // Both areas share one pair of handlers, and Grid_Drop tells them apart by each element's
        // Tag.
        dropArea2.AllowDrop = true;
        dropArea2.DragOver += Grid_DragOver;
        dropArea2.Drop += Grid_Drop;

        dropArea1.AllowDrop = true;
        dropArea1.DragOver += Grid_DragOver;
        dropArea1.Drop += Grid_Drop;

        if (AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;
            ThemeColorVM.DarkThemeColor = (41, 43, 48);
            ThemeColorVM.LightThemeColor = (219, 219, 219);
            ThemeColorVM.BrushCallback = (c) => { this.Background = c; };
            ThemeColorVM.ReloadThemeColor();
        }
    }

    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        // Loading starts half a second after Loaded fires and is then queued through IOC.RunAtUI.
        await Task.Delay(500);
        IOC.RunAtUI(async () =>
        {
            await VM.LoadAsync();
        });
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Every drag is accepted as a link here, so all filtering of the dropped items happens in
        // Grid_Drop.
        e.AcceptedOperation = DataPackageOperation.Link;
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var data = await e.DataView.GetStorageItemsAsync();
            if (data.Count > 0)
            {
                if (data.Any(c => c.IsOfType(Windows.Storage.StorageItemTypes.File)))
                {
                    // Only the first file among the dropped items is used, and folders are
                    // skipped.
                    var file = data.FirstOrDefault(c => c.IsOfType(Windows.Storage.StorageItemTypes.File)) as Windows.Storage.StorageFile;
                    if (sender is FrameworkElement element && file is not null && file.IsAvailable())
                    {
                        // A Tag matching neither "Original" nor "Reference" leaves both paths
                        // unchanged.
                        if (element.Tag?.ToString() == "Original")
                        {
                            VM.OriginalAudioPath = file.Path;
                        }
                        if (element.Tag?.ToString() == "Reference")
                        {
                            VM.ReferenceAudioPath = file.Path;
                        }
                    }
                }
            }
        }
    }
}
