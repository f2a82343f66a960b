/*
 * Wires the chat page to its view model, which owns the conversation state. The constructor gives
 * the view model callbacks to read and set the input box text and to reach the XamlRoot, hands it
 * the progress bar, and scrolls the message list to its end whenever Messages changes. Accent
 * colour changes are copied onto the buttons and onto the converter's false brush. Loading is
 * deferred: the first Loaded detaches itself and, after half a second on a background task, runs
 * VM.LoadAsync back on the UI thread.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Windows.ApplicationModel.DataTransfer;

namespace WhisperUI;

/// <summary>
/// The chat page of the local LLM apps (llama, phi, mistral, gemma, GGUF, code llama, ...): the cards the view model
/// puts in Templates (logo, prompt cards, preview label, conversation style, no model loaded), the messages, the input
/// box and the send / reset / stop buttons (<see cref="Llama2ChatPageViewModel"/>).
/// </summary>
public sealed partial class Llama2ChatPage : Page
{
    public Llama2ChatPageViewModel VM = IOC.Container.GetInstance<Llama2ChatPageViewModel>();

    public Llama2ChatPage()
    {
        this.InitializeComponent();

        resetNewTopicText.Text = "New topic".Translate();

        this.Loaded += Llama2ChatPage_Loaded;
        // Subscribing here makes the buttons follow each accent change raised after the page is
        // built.
        VM.WindowAccessor.ColorChanged += WindowAccessor_ColorChanged;
        VM.GetXamlRootCallback = () => this.XamlRoot;
        VM.GetTextCallback = () => inpuinputBox.Text;
        VM.SetTextCallback = text => inpuinputBox.Text = text;
        VM.RelativeProgress = rbar;
        // Passing ScrollableHeight as the vertical offset scrolls to the bottom; the nulls keep
        // the horizontal offset and zoom.
        VM.Messages.CollectionChanged += (_, _) => messagesScroller.ChangeView(null, messagesScroller.ScrollableHeight, null);
    }

    private void WindowAccessor_ColorChanged(object sender, EventArgs e)
    {
        // When the resource is missing or not a Brush, the buttons keep their current brushes.
        if (Application.Current.Resources["ToggleButtonBackgroundChecked"] is Brush brush)
        {
            resetBtn.Background = brush;
            sendBtn.Foreground = brush;
            stopBtn.Foreground = brush;
            stopBtn.BorderBrush = brush;

            if (Resources["BoolToBrushConverter"] is BoolToBrushConverter converter)
            {
                converter.FalseBrush = brush;
            }
        }
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Advertising Link makes the grid accept the drop.
        e.AcceptedOperation = DataPackageOperation.Link;
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();
            // Each TryAddStorageItem is awaited before the next item is passed.
            foreach (var item in items)
            {
                await VM.TryAddStorageItem(item);
            }
        }
    }

    private void Llama2ChatPage_Loaded(object sender, RoutedEventArgs e)
    {
        // Loaded can fire again when the page re-enters the tree; detaching first keeps LoadAsync
        // to one call.
        this.Loaded -= Llama2ChatPage_Loaded;
        // The delay runs off the UI thread, and RunAtUI brings LoadAsync back onto it.
        Task.Run(async () =>
        {
            await Task.Delay(500);
            IOC.RunAtUI(async () =>
            {
                await VM.LoadAsync();
            });
        });
    }

    /// <summary>
    /// The "New topic" label shows only while the pointer is over the reset button.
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
