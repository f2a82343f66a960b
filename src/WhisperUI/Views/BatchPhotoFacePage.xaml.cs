/*
 * Connects a view model resolved from the IOC container to this page's controls. The constructor
 * gives the view model a callback that returns the page's XamlRoot and the rbar progress control,
 * and, when not running as an iOS app, shows a hint while the pointer is over a button. After the
 * page loads, the view model is loaded on the UI thread. Files dropped on either drop area are
 * passed to the view model's photo or video add method.
 */
using System.Threading.Tasks;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.ApplicationModel.DataTransfer;


namespace WhisperUI;

public sealed partial class BatchPhotoFacePage : Page
{
    public StableDiffusionPageViewModel VM = IOC.Container.GetInstance<StableDiffusionPageViewModel>();

    #region construct destruct

    public BatchPhotoFacePage()
    {
        this.InitializeComponent();

        Loaded += ChatLLMPage_Loaded;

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

        // XamlRoot is read each time the view model calls this, not captured now, so it is still
        // valid if the page was not yet in a tree at construction.
        VM.GetXamlRootCallback = () =>
        {
            return XamlRoot;
        };

        VM.RelativeProgress = rbar;
    }

    #endregion

    #region methods

    async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        // Half-second pause before the load is queued through IOC.RunAtUI.
        await Task.Delay(500);
        IOC.RunAtUI(async () =>
        {
            await VM.LoadAsync();
        });
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();
            if (items.Count > 0)
            {
                // Items are awaited one at a time, so they are added in drop order; a drop on any
                // other sender is ignored.
                foreach (var storageItem in items)
                {
                    if (sender == dragDropSectionPhotos)
                    {
                        await VM.TryAddPhotoStorageItem(storageItem);
                    }
                    else if (sender == dragDropSectionVideo)
                    {
                        await VM.TryAddStorageItem(storageItem);
                    }
                }

            }
        }
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Link is offered for every drag whatever it carries; content is checked only in
        // Grid_Drop.
        e.AcceptedOperation = DataPackageOperation.Link;
    }



    #endregion
}
