using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>
/// The conversation style choice (balanced / precise / creative / customize) of the local LLM chat
/// (AppGlobalSettings.XChatGPTChatLLMShowConversationStyleControl); the choice sets the inference parameters.
/// </summary>
public sealed partial class ConversationStyleControl : UserControl
{
    public ConversationStyleControlViewModel VM = IOC.Container.GetInstance<ConversationStyleControlViewModel>();

    public ConversationStyleControl()
    {
        this.InitializeComponent();

        Loaded += ConversationStyleControl_Loaded;
    }

    private async void ConversationStyleControl_Loaded(object sender, RoutedEventArgs e)
    {
        Loaded -= ConversationStyleControl_Loaded;
        if (VM.MenuItems.Count == 0)
        {
            await VM.LoadAsync();
        }
    }
}
