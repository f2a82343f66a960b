/*
 * Resolves the page's main view model and a theme-colour view model from the container and gives
 * both a way to reach this page's XamlRoot. When the page loads, it loads the theme first and then
 * the page data. Under Uno 5 it also sets the page's dark and light background colours and applies
 * the resulting brush to the page background.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;

namespace WhisperUI
{
    public sealed partial class AIVoiceTypingPage : Page
    {
        public AIVoiceTypingPageViewModel VM { get; }
        public ThemeColorViewModel ThemeColorVM { get; }

        public AIVoiceTypingPage()
        {
            VM = IOC.Container.GetInstance<AIVoiceTypingPageViewModel>();
            ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();

            this.InitializeComponent();
            // The lambda reads XamlRoot each time it is called, so the view model gets the current
            // value rather than one captured during construction.
            VM.GetXamlRootCallback = () => this.XamlRoot;

            this.Loaded += AIVoiceTypingPage_Loaded;

            if (AppGlobalSettings.IsUno5App)
            {
                this.ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;
                this.ThemeColorVM.DarkThemeColor = (41, 43, 48);
                this.ThemeColorVM.LightThemeColor = (219, 219, 219);
                this.ThemeColorVM.BrushCallback = (c) => this.Background = c;
                // This runs after the colours and brush callback are set so that the reload can
                // use them.
                this.ThemeColorVM.ReloadThemeColor();
            }
        }

        private async void AIVoiceTypingPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The two loads are awaited in sequence, so the page data loads only after the theme
            // has finished loading.
            await ThemeColorVM.LoadAsync();
            await VM.LoadAsync();
        }
    }
}
