/*
 * Connects the AI FFmpeg view model to the page. The view model gets callbacks that return the
 * XamlRoot and scroll the chat to its end. The page loads the view model on Loaded, takes a
 * dropped file as the picked file, and sends the prompt when Enter is pressed.
 */
using System;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;

namespace WhisperUI;

/// <summary>
/// Root page of the AI FFmpeg app: pick a media file, describe the task, let the AI write the FFmpeg command and run it.
/// </summary>
public sealed partial class AIFFmpegPage : Page
{
    public AIFFmpegPageViewModel VM { get; }

    public AIFFmpegPage()
    {
        VM = IOC.Container.GetInstance<AIFFmpegPageViewModel>();
        InitializeComponent();

        VM.GetXamlRootCallback = () => XamlRoot;
        VM.ScrollToBottomCallback = () =>
        {
            // Queued on the dispatcher so the view model can call it from any thread; scrolling to
            // ScrollableHeight brings the newest message into view.
            DispatcherQueue.TryEnqueue(() => chatScrollViewer?.ChangeView(null, chatScrollViewer.ScrollableHeight, null));
        };

        Loaded += Page_Loaded;
    }

    private async void Page_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        e.AcceptedOperation = DataPackageOperation.Copy;
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();
            // Only the first dropped item that is a file is used; folders are passed over.
            if (items.FirstOrDefault(c => c.IsOfType(StorageItemTypes.File)) is StorageFile file)
            {
                VM.PickFileCommand?.Execute(file);
            }
        }
    }

    private void PromptTextBox_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == Windows.System.VirtualKey.Enter && !VM.IsBusy)
        {
            e.Handled = true;
            // The box's text is copied in first, since a TextBox binding normally updates its
            // source only when focus leaves; while busy, Enter is left to the box.
            VM.UserPrompt = (sender as TextBox)?.Text ?? VM.UserPrompt;
            VM.GenerateCommandCommand?.Execute(null);
        }
    }
}
