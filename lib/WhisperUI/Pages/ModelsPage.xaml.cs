using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>
/// The whisper models of the transcription apps (<see cref="ModelsPageViewModel"/>): pick one, or download one that is
/// not on disk yet.
/// </summary>
public sealed partial class ModelsPage : Page
{
    public ModelsPageViewModel VM = IOC.Container.GetInstance<ModelsPageViewModel>();

    public ModelsPage()
    {
        this.InitializeComponent();
        VM.GetXamlRootCallback = () => this.XamlRoot;
        this.Loaded += ModelsPage_Loaded;
    }

    private async void ModelsPage_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }
}
