/*
 * Code-behind for a chat page that takes its view model from the IOC container and passes it a
 * callback returning this page's XamlRoot. It forwards dropped storage items to the view model,
 * recolors buttons and a converter brush when the view model's window accessor raises
 * ColorChanged, and starts the view model's load once, shortly after the page first loads.
 */
using Windows.Storage;
using WhisperUI.Apps.ChatGPT;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;

namespace WhisperUI;

public sealed partial class ChatLlamaPage : Page
{
    public ChatLlamaPageViewModel VM = IOC.Container.GetInstance<ChatLlamaPageViewModel>();

    public ChatLlamaPage()
    {
        this.InitializeComponent();

        this.Loaded += ChatLLMPage_Loaded;
        this.VM.WindowAccessor.ColorChanged += WindowAccessor_ColorChanged;
        this.VM.GetXamlRootCallback = () => this.XamlRoot;
    }
    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Every drag is accepted as a link whatever it carries; Grid_Drop ignores data without
        // storage items.
        e.AcceptedOperation = Windows.ApplicationModel.DataTransfer.DataPackageOperation.Link;
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(Windows.ApplicationModel.DataTransfer.StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();
            if (items.Count > 0)
            {
                foreach (var item in items)
                {
                    // Items are awaited one at a time, so they are added in the order the drop
                    // supplied them.
                    await VM.TryAddStorageItem(item);
                }
            }
        }
    }

    private void WindowAccessor_ColorChanged(object sender, EventArgs e)
    {
        // If the resource is missing or not a Brush, none of the colors change.
        if (Application.Current.Resources["ToggleButtonBackgroundChecked"] as Microsoft.UI.Xaml.Media.Brush is Microsoft.UI.Xaml.Media.Brush brush)
        {
            this.resetBtn.Background = brush;
            this.sendBtn.Foreground = brush;
            this.stopBtn.Foreground = brush;
            this.stopBtn.BorderBrush = brush;

            if (base.Resources["BoolToBrushConverter"] is BoolToBrushConverter converter)
            {
                converter.FalseBrush = brush;
            }
        }
    }
    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        // Unsubscribing first means a later Loaded event never starts another load.
        this.Loaded -= ChatLLMPage_Loaded;
        await Task.Run(async () =>
        {
            // The 500 ms wait runs on a thread-pool thread, so the page does not block while
            // waiting.
            await Task.Delay(500);
            IOC.RunAtUI(async () =>
            {
                await VM.LoadAsync();
            });
        });
    }

    /// <summary>
    /// Hovering the reset button shows the new-topic label, and leaving it collapses the label
    /// again.
    /// </summary>
    private void ResetBtn_PointerEntered(object sender, PointerRoutedEventArgs e)
    {
        resetNewTopicText.Visibility = Visibility.Visible;
    }

    private void ResetBtn_PointerExited(object sender, PointerRoutedEventArgs e)
    {
        resetNewTopicText.Visibility = Visibility.Collapsed;
    }


}
