/*
 * Code-behind for a chat page where the user loads a spreadsheet and asks questions about it. The
 * constructor takes both view models from the IOC container and gives the main one callbacks and
 * the progress bar, so it can scroll the chat and reach the XamlRoot; data loads once the page is
 * Loaded. Added messages scroll the chat to the bottom, dropped spreadsheet files go to the pick
 * command, and Enter submits a question.
 */
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Windows.Storage;
using WinUIEx;

namespace WhisperUI;

public sealed partial class AIXLSXQnAPage : Page
{
    public AIXLSXQnAPageViewModel VM { get; }

    public ThemeColorViewModel ThemeColorVM { get; }

    public AIXLSXQnAPage()
    {
        VM = IOC.Container.GetInstance<AIXLSXQnAPageViewModel>();
        ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();
        InitializeComponent();

        // The view model calls this to jump to the end of the chat, with animation since the last
        // ChangeView argument is false.
        VM.ScrollToBottomCallback = () =>
        {
            if (chatScrollViewer != null)
            {
                chatScrollViewer.ChangeView(null, chatScrollViewer.ScrollableHeight, null, false);
            }
        };

        VM.GetXamlRootCallback = () => this.XamlRoot;

        Loaded += HomePage_Loaded;
        Unloaded += Page_Unloaded;

        // This runs after InitializeComponent because askProgressBar exists only once the XAML has
        // loaded.
        VM.AskProgressBar = askProgressBar;
        VM.AskProgressBar.MinDuration = TimeSpan.FromSeconds(20);

        VM.ChatMessages.CollectionChanged += OnChatMessagesChanged;

        // Only under Uno 5 does the page paint its own background, from the dark or light RGB
        // triple applied through the brush callback.
        if (AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;
            ThemeColorVM.DarkThemeColor = (41, 43, 48);
            ThemeColorVM.LightThemeColor = (219, 219, 219);
            ThemeColorVM.BrushCallback = brush => this.Background = brush;
            ThemeColorVM.ReloadThemeColor();
        }
    }

    private async void HomePage_Loaded(object sender, RoutedEventArgs e)
    {
        await ThemeColorVM.LoadAsync();
        await VM.LoadAsync();
    }

    private void Page_Unloaded(object sender, RoutedEventArgs e)
    {
        // Unsubscribing stops the collection from reaching this page through the handler.
        VM.ChatMessages.CollectionChanged -= OnChatMessagesChanged;
    }

    private void OnChatMessagesChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
        {
            // The scroll is queued so it runs after this handler returns, and only additions
            // trigger it.
            DispatcherQueue.TryEnqueue(() =>
            {
                chatScrollViewer.ChangeView(null, chatScrollViewer.ScrollableHeight, null);
            });
        }
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        e.AcceptedOperation = Windows.ApplicationModel.DataTransfer.DataPackageOperation.Copy;
        e.DragUIOverride.Caption = "Drop XLSX/Excel file here";
    }

    /// <summary>
    /// Only the first file among the dropped items is used, if GlobalApp.IsAvailable accepts it;
    /// with its extension lower-cased, Report.XLSX passes, while data.csv or a folder alone is
    /// ignored.
    /// </summary>
    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(Windows.ApplicationModel.DataTransfer.StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();
            if (items.Count > 0)
            {
                if (items.Any(c => c.IsOfType(StorageItemTypes.File)))
                {
                    var file = items.FirstOrDefault(c => c.IsOfType(StorageItemTypes.File)) as StorageFile;
                    if (file != null && GlobalApp.IsAvailable(file))
                    {
                        var ext = file.FileType.ToLower();
                        if (ext == ".xlsx" || ext == ".xls")
                        {
                            VM.PickXLSXCommand?.Execute(file);
                        }
                    }
                }
            }
        }
    }

    private void QuestionTextBox_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        // Marking Enter handled stops the text box from also taking the key, and the question goes
        // out only while CanAskQuestion holds.
        if (e.Key == Windows.System.VirtualKey.Enter && VM.CanAskQuestion)
        {
            e.Handled = true;
            VM.AskQuestionCommand?.Execute(null);
        }
    }
}
