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
    }
}
