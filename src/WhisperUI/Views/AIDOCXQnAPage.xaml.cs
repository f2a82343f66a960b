/*
 * Hosts a question-and-answer chat about a Word document, with both view models resolved from the
 * IOC container. The constructor gives the page view model callbacks to scroll the chat and reach
 * the XamlRoot, and hands it the progress bar. Loading awaits the theme view model and then the
 * page view model, in that order. A drop passes the first available .doc or .docx file to
 * PickDOCXCommand, and pressing Enter asks the question when the view model allows it.
 */
using Microsoft.UI.Dispatching;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using System.Collections.Specialized;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;

namespace WhisperUI;

public sealed partial class AIDOCXQnAPage : Page
{
    public AIDOCXQnAPageViewModel VM { get; }
    public ThemeColorViewModel ThemeColorVM { get; }

    public AIDOCXQnAPage()
    {
        this.VM = IOC.Container.GetInstance<AIDOCXQnAPageViewModel>();
        this.ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();
        this.InitializeComponent();

        this.VM.ScrollToBottomCallback = () =>
        {
            if (this.chatScrollViewer != null)
            {
                // Scrolling to ScrollableHeight puts the newest message in view; passing false for
                // disableAnimation keeps the scroll animated.
                this.chatScrollViewer.ChangeView(null, this.chatScrollViewer.ScrollableHeight, null, false);
            }
        };

        this.VM.GetXamlRootCallback = () =>
        {
            return this.XamlRoot;
        };

        this.Loaded += this.HomePage_Loaded;
        this.Unloaded += this.Page_Unloaded;

        // askProgressBar is created by InitializeComponent, so this assignment has to stay after
        // that call.
        this.VM.AskProgressBar = this.askProgressBar;
        this.VM.AskProgressBar.MinDuration = TimeSpan.FromSeconds(20);

        this.VM.ChatMessages.CollectionChanged += this.OnChatMessagesChanged;

        // Only in the Uno 5 build does ThemeColorVM paint the page background through
        // BrushCallback, using the RGB tuples for dark and light themes.
        if (AppGlobalSettings.IsUno5App)
        {
            this.ThemeColorVM.GetXamlRootCallback = () =>
            {
                return this.XamlRoot;
            };

            this.ThemeColorVM.DarkThemeColor = (41, 43, 48);
            this.ThemeColorVM.LightThemeColor = (219, 219, 219);

            this.ThemeColorVM.BrushCallback = (c) =>
            {
                this.Background = c;
            };

            this.ThemeColorVM.ReloadThemeColor();
        }
    }

    private async void HomePage_Loaded(object sender, RoutedEventArgs e)
    {
        await this.ThemeColorVM.LoadAsync();
        await this.VM.LoadAsync();
    }

    private void Page_Unloaded(object sender, RoutedEventArgs e)
    {
        this.VM.ChatMessages.CollectionChanged -= this.OnChatMessagesChanged;
    }

    private void OnChatMessagesChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            // Queuing the scroll lets layout finish first, so ScrollableHeight already includes
            // the added message.
            this.DispatcherQueue.TryEnqueue(() =>
            {
                this.chatScrollViewer.ChangeView(null, this.chatScrollViewer.ScrollableHeight, null);
            });
        }
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        e.AcceptedOperation = DataPackageOperation.Copy;
        e.DragUIOverride.Caption = "Drop DOCX/Word file here";
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();

            if (items.Count > 0)
            {
                // Folders are ignored and only the first file is used; FileType is lower-cased, so
                // ".DOCX" also matches.
                if (items.Any(c => c.IsOfType(StorageItemTypes.File)))
                {
                    var item = items.FirstOrDefault(c => c.IsOfType(StorageItemTypes.File)) as StorageFile;

                    if (item != null && GlobalApp.IsAvailable(item))
                    {
                        string extension = item.FileType.ToLower();

                        if (extension == ".docx" || extension == ".doc")
                        {
                            this.VM.PickDOCXCommand?.Execute(item);
                        }
                    }
                }
            }
        }
    }

    private void QuestionTextBox_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == Windows.System.VirtualKey.Enter)
        {
            // Enter is marked handled only when a question can be asked; otherwise the TextBox
            // processes the key normally.
            if (this.VM.CanAskQuestion)
            {
                e.Handled = true;
                this.VM.AskQuestionCommand?.Execute(null);
            }
        }
    }
}
