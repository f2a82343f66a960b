/*
 * Hosts the voice-creation view model taken from the IOC container, gives it a way to reach this
 * control's XamlRoot, and runs its LoadAsync once the control has loaded.
 */
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

public sealed partial class TTSCreateVoiceControl : UserControl
{
    public TTSCreateVoiceControlViewModel VM = IOC.Container.GetInstance<TTSCreateVoiceControlViewModel>();

    public TTSCreateVoiceControl()
    {
        InitializeComponent();
        Loaded += TTSBlockControl_Loaded;

        VM.GetXamlRootCallback = () => XamlRoot;

    }
    private async void TTSBlockControl_Loaded(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }
}
