
/*
 * Code-behind for a chat page where the user asks questions about a PowerPoint file. The
 * constructor resolves two view models from the container and gives the page view model callbacks
 * to scroll the chat and reach the XamlRoot. It also gives that view model the progress bar
 * control. On load, theme colours are loaded first and then the view model. A dropped file is
 * passed to the view model's pick command, and pressing Enter runs its ask command.
 */
using Microsoft.UI;
using Microsoft.UI.Composition;
using Microsoft.UI.Input;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;

using Windows.Media.Core;
using Windows.Media.Playback;
using Windows.UI.Core;
using Microsoft.UI.Dispatching;


namespace WhisperUI;

public sealed partial class AIPPTXQnAPage : Page
{
    public AIPPTXQnAPageViewModel VM { get; }
    public ThemeColorViewModel ThemeColorVM { get; }

    public AIPPTXQnAPage()
    {
        this.VM = IOC.Container.GetInstance<AIPPTXQnAPageViewModel>();
        this.ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();

        this.InitializeComponent();

        // The null check covers calls made before the named scroll viewer exists. Passing false
        // lets the jump to the bottom animate.
        this.VM.ScrollToBottomCallback = () =>
        {
            if (chatScrollViewer != null)
            {
                chatScrollViewer.ChangeView(null, chatScrollViewer.ScrollableHeight, null, false);
            }
        };

        this.VM.GetXamlRootCallback = () => this.XamlRoot;

        this.Loaded += this.HomePage_Loaded;
        this.Unloaded += this.Page_Unloaded;

        this.VM.AskProgressBar = this.askProgressBar;
        // The view model receives the control itself, which gets a minimum duration of 20 seconds.
        this.VM.AskProgressBar.MinDuration = TimeSpan.FromSeconds(20);
        this.VM.ChatMessages.CollectionChanged += this.OnChatMessagesChanged;

        // Only Uno 5 apps tint the page background, using the given dark and light colours.
        // ReloadThemeColor applies the brush at once through the callback.
        if (AppGlobalSettings.IsUno5App)
        {
            this.ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;
            this.ThemeColorVM.DarkThemeColor = (41, 43, 48);
            this.ThemeColorVM.LightThemeColor = (219, 219, 219);
            this.ThemeColorVM.BrushCallback = (c) => this.Background = c;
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
        // This removes the handler added in the constructor, so collection changes stop reaching
        // this page.
        this.VM.ChatMessages.CollectionChanged -= this.OnChatMessagesChanged;
    }

    private void OnChatMessagesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Auto scroll to bottom when new messages are added (after layout updates)
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
        {
            this.DispatcherQueue.TryEnqueue(() =>
            {
                this.chatScrollViewer.ChangeView(null, this.chatScrollViewer.ScrollableHeight, null);
            });
        }
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Accept all files - we'll filter after drop
        e.AcceptedOperation = Windows.ApplicationModel.DataTransfer.DataPackageOperation.Copy;
        e.DragUIOverride.Caption = "Drop PPTX/PowerPoint file here";
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        // Handle file drop
        if (e.DataView.Contains(Windows.ApplicationModel.DataTransfer.StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();
            if (items.Count > 0)
            {
                // Check for PPTX files
                var pptxFile = items.FirstOrDefault(c => c.IsOfType(Windows.Storage.StorageItemTypes.File));
                if (pptxFile is Windows.Storage.StorageFile file && GlobalApp.IsAvailable(file))
                {
                    // Lowercasing makes the check case-insensitive, so ".PPTX" also passes.
                    var ext = file.FileType.ToLower();
                    if (ext == ".pptx" || ext == ".ppt")
                    {
                        this.VM.PickPPTXCommand?.Execute(file);
                    }
                }
            }
        }
    }

    private void QuestionTextBox_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        // Handle Enter key to ask question
        if (e.Key == Windows.System.VirtualKey.Enter && this.VM.CanAskQuestion)
        {
            // Enter is marked handled only when a question can be asked. Otherwise the TextBox
            // still receives the key.
            e.Handled = true;
            this.VM.AskQuestionCommand?.Execute(null);
        }
    }
}
