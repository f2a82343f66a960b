/*
 * Code-behind for a page that passes its work to a view model taken from a container. It links the
 * view model to the page's XamlRoot and progress bar, and passes files dropped on a grid to the
 * view model one at a time. On load it focuses any "About" setting editor, waits half a second,
 * then starts the view model's loading on the UI thread. Pointer handlers show and hide hint texts
 * for two buttons.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using ParallaxGalleryControl;
using SCORPIOXINC.Toolkit.Extensions;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;

namespace WhisperUI;

public sealed partial class PhotoMakerPage : Page
{
    public StableDiffusionPageViewModel VM = IOC.Container.GetInstance<StableDiffusionPageViewModel>();
    public PhotoMakerPage()
    {
        this.InitializeComponent();
        maintxt.Text = ApplicationShared.UpdateAppName();
        Loaded += ChatLLMPage_Loaded;
        // The callback lets the view model read this page's XamlRoot when it needs it, instead of
        // a value captured now.
        VM.GetXamlRootCallback = () =>
        {
            return this.XamlRoot;
        };
        VM.RelativeProgress = rbar;
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Copy is offered for every drag, whatever it carries; Grid_Drop then ignores drops
        // without storage items.
        e.AcceptedOperation = DataPackageOperation.Copy;
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();

            if (items.Count > 0)
            {
                foreach (var x in items)
                {
                    // Each add is awaited in turn, so one item finishes before the next starts.
                    await this.VM.TryAddStorageItem(x);
                }
            }
        }
    }

    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        var contentSetting = await ApplicationShared.GetUserPageGroupAsync() ?? new SetttingsGroup();

        foreach (var x in contentSetting.Settings.SelectMany(c => c.Items))
        {
            if (x.Key == "About")
            {
                (x.EditingContent as Control)?.Focus(FocusState.Programmatic);
            }
        }

        await Task.Delay(500);
        IOC.RunAtUI(async () =>
        {
            await VM.LoadAsync();
        });
    }

    private void ResetBtn_PointerEntered(object sender, PointerRoutedEventArgs e)
    {
        resetNewTopicText.Visibility = Visibility.Visible;
    }

    private void ResetBtn_PointerExited(object sender, PointerRoutedEventArgs e)
    {
        resetNewTopicText.Visibility = Visibility.Collapsed;
    }

    private void UsePromptBtn_PointerEntered(object sender, PointerRoutedEventArgs e)
    {
        usePromptNewTopicText.Visibility = Visibility.Visible;
    }

    private void UsePromptBtn_PointerExited(object sender, PointerRoutedEventArgs e)
    {
        usePromptNewTopicText.Visibility = Visibility.Collapsed;
    }
}
