/*
 * Code-behind for a page that answers questions about a PDF. It gets its two view models from the
 * container and hands them callbacks to scroll the chat, reach the XamlRoot and paint the
 * background, plus the progress bar. On load, theme data is awaited before the page model loads.
 * Added chat messages scroll to the end, a dropped .pdf goes to the pick command, and Enter asks
 * the question.
 */
using System;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml;
using Windows.Storage;
using System.Linq;
using Windows.ApplicationModel.DataTransfer;

namespace WhisperUI;

public sealed partial class AIPDFQnAPage : Page
{
    public AIPDFQnAPageViewModel VM { get; }

    public ThemeColorViewModel ThemeColorVM { get; }

    public AIPDFQnAPage()
    {
        VM = IOC.Container.GetInstance<AIPDFQnAPageViewModel>();
        ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();
        InitializeComponent();

        // Lets the view model scroll to the end without a reference to the view, with animation
        // turned off by the final false.
        VM.ScrollToBottomCallback = () =>
        {
            if (chatScrollViewer != null)
            {
                chatScrollViewer.ChangeView(null, chatScrollViewer.ScrollableHeight, null, false);
            }
        };

        VM.GetXamlRootCallback = () =>
        {
            return XamlRoot;
        };

        Loaded += HomePage_Loaded;
        Unloaded += Page_Unloaded;        

        VM.AskProgressBar = askProgressBar;
        VM.AskProgressBar.MinDuration = TimeSpan.FromSeconds(20);

        VM.ChatMessages.CollectionChanged += OnChatMessagesChanged;

        // Theme colours are applied only on Uno 5 builds, given as RGB tuples for dark and light
        // themes.
        if (AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () =>
            {
                return XamlRoot;
            };
            ThemeColorVM.DarkThemeColor = (41, 43, 48);
            ThemeColorVM.LightThemeColor = (219, 219, 219);
            ThemeColorVM.BrushCallback = (c) =>
            {
                this.Background = c;
            };
            ThemeColorVM.ReloadThemeColor();
        }
    }

    private async void HomePage_Loaded(object sender, RoutedEventArgs e)
    {
        // Theme data is loaded and awaited before the page model starts loading.
        await ThemeColorVM.LoadAsync();
        await VM.LoadAsync();
    }

    private void Page_Unloaded(object sender, RoutedEventArgs e)
    {
        VM.ChatMessages.CollectionChanged -= OnChatMessagesChanged;
    }

    private void OnChatMessagesChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        //Scroll to last message when new message is added
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
        {
            // The scroll is queued on the dispatcher so it runs after the current collection
            // change has been handled.
            DispatcherQueue.TryEnqueue(() =>
            {
                chatScrollViewer.ChangeView(null, chatScrollViewer.ScrollableHeight, null);
            });
        }
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Every drag is accepted as a copy, and the file is filtered only on drop.
        e.AcceptedOperation = DataPackageOperation.Copy;
        e.DragUIOverride.Caption = "Drop PDF file here";
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();
            if (items.Count > 0)
            {
                if (items.Any(c => c.IsOfType(StorageItemTypes.File)))
                {
                    // Only the first file item counts, so dropping b.txt then a.pdf does nothing,
                    // while ToLower lets ".PDF" pass.
                    var file = items.FirstOrDefault(c => c.IsOfType(StorageItemTypes.File)) as StorageFile;
                    if (file != null && GlobalApp.IsAvailable(file) && file.FileType.ToLower() == ".pdf")
                    {
                        VM.PickPDFCommand?.Execute(file);
                    }
                }
            }
        }
    }

    private void QuestionTextBox_KeyDown(object sender, Microsoft.UI.Xaml.Input.KeyRoutedEventArgs e)
    {
        if (e.Key == Windows.System.VirtualKey.Enter && VM.CanAskQuestion)
        {
            // Marking the key handled stops the Enter from being processed further by the text
            // box.
            e.Handled = true;
            VM.AskQuestionCommand?.Execute(null);
        }
    }
}
