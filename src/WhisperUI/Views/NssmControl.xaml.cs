/*
 * Hosts a view model taken from the IOC container and gives it a callback that returns this
 * control's XamlRoot. The view model can then reach the visual tree root when it needs it. The
 * Loaded handler does nothing.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Windows.Foundation;
using Windows.Foundation.Collections;
using WhisperUI.Apps.WhisperUI;

namespace WhisperUI
{
    public sealed partial class NssmControl : UserControl
    {
        public NssmControlViewModel VM =  IOC.Container.GetInstance<NssmControlViewModel>();
        public NssmControl()
        {
            this.InitializeComponent();
            this.Loaded += BuyProControl_Loaded;
            // The lambda reads XamlRoot each time it is invoked, so it returns the root current at
            // that moment rather than the value from construction time.
            VM.GetXamlRootCallback = () => this.XamlRoot;
        }

        private async void BuyProControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

    }
}
