using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>
/// The home page of the text-to-speech apps (TTSShellPage's "Home", <see cref="TTSHomePageViewModel"/>): new project and
/// open project.
/// </summary>
public sealed partial class TTSHomePage : Page
{
    public TTSHomePageViewModel VM = IOC.Container.GetInstance<TTSHomePageViewModel>();

    public TTSHomePage()
    {
        this.InitializeComponent();

        VM.GetXamlRootCallback = () => this.XamlRoot;

        maintxt.Text = ApplicationShared.UpdateAppName();
        newButton.Content = "LocoTTS_Code_NewProject".Translate();
        openButton.Content = "LocoTTS_Code_OpenProject".Translate();
    }
}
