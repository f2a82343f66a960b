/*
 * Connects a view model to this page's controls and its drag-and-drop input. The constructor hands
 * the view model a callback that returns the page's XamlRoot and gives it the progress bar. On
 * non-iOS builds, a hint text shows while the pointer is over the prompt button. After the page
 * loads, it waits half a second and then runs the view model's load through IOC.RunAtUI. Each
 * dropped storage item goes to the view model in turn.
 */
using H.NotifyIcon;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;

namespace WhisperUI;

public sealed partial class BatchPhotoPage : Page
{
    /// <summary>
    /// Field initializers run before the constructor body, so this is resolved before
    /// InitializeComponent.
    /// </summary>
    public StableDiffusionPageViewModel VM = IOC.Container.GetInstance<StableDiffusionPageViewModel>();

    public BatchPhotoPage()
    {
        this.InitializeComponent();
        this.Loaded += ChatLLMPage_Loaded;

        if (!AppGlobalSettings.IsIOSApp)
        {
            usePromptBtn.PointerEntered += (s, e) =>
            {
                usePromptNewTopicText.Visibility = Visibility.Visible;
            };
            usePromptBtn.PointerExited += (s, e) =>
            {
                usePromptNewTopicText.Visibility = Visibility.Collapsed;
            };
        }
        // A callback rather than a stored value, because XamlRoot is only set once the page is in
        // the visual tree.
        VM.GetXamlRootCallback = () =>
        {
            return XamlRoot;
        };

        VM.RelativeProgress = rbar;
    }
    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        async Task f()
        {
            await Task.Delay(500);
            IOC.RunAtUI(async () =>
            {
                await VM.LoadAsync();
            });
        }
        await f();
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Link is accepted for every drag, so any payload can be dropped; Grid_Drop then ignores
        // drops that carry no storage items.
        e.AcceptedOperation = DataPackageOperation.Link;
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
                    // Items are awaited one at a time, so they are added in drop order, and the
                    // result of each attempt is not checked.
                    await VM.TryAddPhotoStorageItem(storageItem);
                }
            }
        }
    }
}
