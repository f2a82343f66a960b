using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;

namespace WhisperUI;

/// <summary>
/// Root page of the AI SSH app: connect to a server, describe a task, let the AI write the shell command and run it.
/// </summary>
public sealed partial class AISSHPage : Page
{
    public AISSHPageViewModel VM { get; }

    public AISSHPage()
    {
        VM = IOC.Container.GetInstance<AISSHPageViewModel>();
        InitializeComponent();

        VM.RelativeProgress = relativeProgressBar;
        VM.RelativeProgress.MinDuration = TimeSpan.FromSeconds(15);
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
        if (e.Key == Windows.System.VirtualKey.Enter && !VM.IsBusy)
        {
            e.Handled = true;
            VM.UserInput = (sender as TextBox)?.Text ?? VM.UserInput;
            VM.GenerateCommandCommand?.Execute(null);
        }
    }
}
