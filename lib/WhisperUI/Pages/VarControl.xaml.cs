using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>
/// The prompt cards of the local LLM chat (AppGlobalSettings.XChatGPTChatLLMShowPromptCards): hosts <see cref="QuestionsPresetsControl"/>.
/// </summary>
public sealed partial class VarControl : UserControl
{
    public VarControl()
    {
        this.InitializeComponent();
    }
}
