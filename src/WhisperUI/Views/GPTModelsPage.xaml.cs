/*
 * Page code-behind that takes its view model from the IOC container, lets it fetch the page's
 * XamlRoot, and starts its load once, after a short delay on first load.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using WhisperUI.Apps.WhisperUI;

namespace WhisperUI
{
    public sealed partial class GPTModelsPage : Page
    {
        public GPTModelsPageViewModel VM = IOC.Container.GetInstance<GPTModelsPageViewModel>();

        public GPTModelsPage()
        {
            this.InitializeComponent();
            this.Loaded += DictationPage_Loaded;
            VM.GetXamlRootCallback = () => this.XamlRoot;
        }

        private async void DictationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first means a later Loaded event does not run the load again.
            Loaded -= DictationPage_Loaded;
            await System.Threading.Tasks.Task.Delay(500);
            IOC.RunAtUI(async () => await VM.LoadAsync());
        }
    }
}
