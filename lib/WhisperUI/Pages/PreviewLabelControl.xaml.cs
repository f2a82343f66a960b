using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>
/// The "Preview" label the local LLM chat shows above the messages (AppGlobalSettings.XChatGPTChatLLMShowPreviewLabelControl).
/// </summary>
public sealed partial class PreviewLabelControl : UserControl
{
    public PreviewLabelControl()
    {
        this.InitializeComponent();

        labelText.Text = "Preview".Translate();
    }
}
