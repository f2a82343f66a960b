/*
 * Text-to-speech voice page that takes its view model from the container, lends it the page's
 * XamlRoot, and loads it once shown.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using WinRT.Interop;
using WinUIEx;

namespace WhisperUI;
public sealed partial class TTSVoicePage : Page {
    public TTSVoicePageViewModel VM = IOC.Container.GetInstance<TTSVoicePageViewModel>();
    public TTSVoicePage() {
        this.InitializeComponent();
        this.Loaded+=ChatLLMPage_Loaded;
        // A callback lets the view model read XamlRoot later, once the page is in the visual tree.
        VM.GetXamlRootCallback=() => {
            return this.XamlRoot;
        };
    }

    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e) {
        await VM.LoadAsync();
    }
}
