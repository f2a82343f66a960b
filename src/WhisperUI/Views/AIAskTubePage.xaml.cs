/*
 * A WinUI page that links a chat view model to its controls. The constructor gives the view model
 * a XamlRoot callback and the progress bar, and subscribes to chat message changes; under Uno 5 it
 * also sets theme colours that paint the page background. On load, the theme and then the page
 * view model are loaded in sequence, and on unload the message subscription is dropped. Enter in
 * either text box runs the load or ask command when that command is allowed.
 */
using CommunityToolkit.WinUI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using System;
using System.Collections.Specialized;

namespace WhisperUI;

public sealed partial class AIAskTubePage : Page
{
    public AIAskTubePageViewModel VM { get; } = IOC.Container.GetInstance<AIAskTubePageViewModel>();
    public ThemeColorViewModel ThemeColorVM { get; } = IOC.Container.GetInstance<ThemeColorViewModel>();

    public AIAskTubePage()
    {
        InitializeComponent();
        VM.GetXamlRootCallback = () => XamlRoot;
        Loaded += HomePage_Loaded;
        Unloaded += Page_Unloaded;
        VM.AskProgressBar = askProgressBar;
        VM.AskProgressBar.MinDuration = TimeSpan.FromSeconds(20);
        // This handler is removed again in Page_Unloaded.
        VM.ChatMessages.CollectionChanged += OnChatMessagesChanged;

        if (AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () => XamlRoot;
            // The colours are RGB tuples; BrushCallback writes the resulting brush to the page
            // Background.
            ThemeColorVM.DarkThemeColor = (41, 43, 48);
            ThemeColorVM.LightThemeColor = (219, 219, 219);
            ThemeColorVM.BrushCallback = c => Background = c;

            ThemeColorVM.ReloadThemeColor();
        }
    }

    private async void HomePage_Loaded(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        // The theme view model finishes loading before the page view model starts.
        await ThemeColorVM.LoadAsync();
        await VM.LoadAsync();
    }

    private void Page_Unloaded(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        // 清理事件订阅
        VM.ChatMessages.CollectionChanged -= OnChatMessagesChanged;
    }

    private void OnChatMessagesChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            // 延迟调度到 UI 线程处理，确保滚动进行
            DispatcherQueue.TryEnqueue(() =>
            {
                // 计算滚动高度
                var scrollHeight = chatScrollViewer.ScrollableHeight;
                // Scrolling to ScrollableHeight moves the view to the bottom, where the newest
                // message is; the null arguments keep the horizontal offset and zoom.
                chatScrollViewer.ChangeView(null, scrollHeight, null);
            });
        }
    }

    private void YouTubeUrlTextBox_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == Windows.System.VirtualKey.Enter)
        {
            // Enter is marked handled only when the command can run; otherwise the text box still
            // receives the key.
            if (VM.CanLoadVideo)
            {
                e.Handled = true;
                VM.LoadVideoCommand?.Execute(null);
            }
        }
    }

    private void QuestionTextBox_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == Windows.System.VirtualKey.Enter)
        {
            if (VM.CanAskQuestion)
            {
                e.Handled = true;
                VM.AskQuestionCommand?.Execute(null);
            }
        }
    }



}
