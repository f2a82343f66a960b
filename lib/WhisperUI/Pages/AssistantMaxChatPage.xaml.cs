/*
 * Hosts the Assistant Max chat view model. The page hands it the progress bar and a callback that
 * scrolls the chat to its end on the UI thread, and sends the typed message when Enter is pressed.
 */
using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;

namespace WhisperUI;

/// <summary>
/// Root page of the Assistant Max app: a chat with the AI assistant.
/// </summary>
public sealed partial class AssistantMaxChatPage : Page
{
    public AssistantMaxChatPageViewModel VM { get; }

    public AssistantMaxChatPage()
    {
        VM = IOC.Container.GetInstance<AssistantMaxChatPageViewModel>();
        InitializeComponent();

        VM.RelativeProgress = relativeProgressBar;
        VM.RelativeProgress.MinDuration = TimeSpan.FromSeconds(20);
        VM.ScrollToBottomCallback = () =>
        {
            DispatcherQueue.TryEnqueue(() => chatScrollViewer?.ChangeView(null, chatScrollViewer.ScrollableHeight, null));
        };

        Loaded += Page_Loaded;
    }

    private async void Page_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }

    private void InputTextBox_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == Windows.System.VirtualKey.Enter)
        {
            e.Handled = true;
            // The box text is copied in before CanSend is checked, since the binding may not have
            // updated yet; Enter is consumed even when nothing is sent.
            VM.UserInput = (sender as TextBox)?.Text ?? VM.UserInput;
            if (VM.CanSend)
            {
                VM.SendMessageCommand?.Execute(null);
            }
        }
    }
}
