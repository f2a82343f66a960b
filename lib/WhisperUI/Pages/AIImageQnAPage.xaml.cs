/*
 * Hosts the image question-and-answer view model. The page previews the selected image, keeps the
 * chat scrolled to its end as messages arrive, accepts a dropped image while the view model allows
 * it, and sends the question on Enter. The preview follows SelectedImagePath through
 * PropertyChanged, and both handlers wired in the constructor are detached on Unloaded.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media.Imaging;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;

namespace WhisperUI;

/// <summary>
/// Root page of the AI Image QnA app: pick or drop an image and ask the AI questions about it.
/// </summary>
public sealed partial class AIImageQnAPage : Page
{
    /// <summary>
    /// Dropped file extensions are lower-cased before they are matched against this list, so ".PNG"
    /// is accepted too.
    /// </summary>
    private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tiff", ".tif" };

    public AIImageQnAPageViewModel VM { get; }

    public AIImageQnAPage()
    {
        VM = IOC.Container.GetInstance<AIImageQnAPageViewModel>();
        InitializeComponent();

        VM.RelativeProgress = relativeProgressBar;
        VM.RelativeProgress.MinDuration = TimeSpan.FromSeconds(20);
        VM.Conversation.CollectionChanged += Conversation_CollectionChanged;
        VM.PropertyChanged += VM_PropertyChanged;

        Loaded += Page_Loaded;
        Unloaded += Page_Unloaded;
    }

    private async void Page_Loaded(object sender, RoutedEventArgs e)
    {
        // Shows any image that is already selected before loading starts.
        ShowPreview();
        await VM.LoadAsync();
    }

    private void Page_Unloaded(object sender, RoutedEventArgs e)
    {
        VM.Conversation.CollectionChanged -= Conversation_CollectionChanged;
        VM.PropertyChanged -= VM_PropertyChanged;
    }

    private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(AIImageQnAPageViewModel.SelectedImagePath))
        {
            // Queued on the dispatcher because ShowPreview touches the Image control and the event
            // may not be raised on the UI thread.
            DispatcherQueue.TryEnqueue(ShowPreview);
        }
    }

    private void ShowPreview()
    {
        var path = VM.SelectedImagePath;
        // An empty path or a file that no longer exists clears the preview.
        previewImage.Source = !string.IsNullOrEmpty(path) && File.Exists(path) ? new BitmapImage(new Uri(path)) : null;
    }

    private void Conversation_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        DispatcherQueue.TryEnqueue(() => chatScrollViewer?.ChangeView(null, chatScrollViewer.ScrollableHeight, null));
    }

    private void Image_DragOver(object sender, DragEventArgs e)
    {
        // While CanDrop is false the drag is refused; Image_Drop checks the flag again before it
        // accepts anything.
        e.AcceptedOperation = VM.CanDrop ? DataPackageOperation.Copy : DataPackageOperation.None;
    }

    private async void Image_Drop(object sender, DragEventArgs e)
    {
        if (!VM.CanDrop || !e.DataView.Contains(StandardDataFormats.StorageItems))
            return;

        var items = await e.DataView.GetStorageItemsAsync();
        // The first dropped file with a listed image extension is used; other files and folders
        // are ignored.
        var file = items.OfType<StorageFile>().FirstOrDefault(f => ImageExtensions.Contains(Path.GetExtension(f.Path).ToLowerInvariant()));
        if (file != null)
        {
            // as picking one: a new image starts a new conversation
            VM.ClearConversationCommand?.Execute(null);
            VM.SelectedImagePath = file.Path;
            // Further drops are refused until the view model sets CanDrop again.
            VM.CanDrop = false;
            VM.StatusText = $"{Extension.Translate("AIImageQnA_ImageLoaded").IfEmptyUse("Image loaded")}: {file.Name}";
        }
    }

    private void QuestionTextBox_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == Windows.System.VirtualKey.Enter)
        {
            e.Handled = true;
            // The box text is copied in first because the binding may not have pushed it yet;
            // Enter is consumed even when the question cannot be asked.
            VM.Question = (sender as TextBox)?.Text ?? VM.Question;
            if (VM.CanAskQuestion)
            {
                VM.AskQuestionCommand?.Execute(null);
            }
        }
    }
}
