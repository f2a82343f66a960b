/*
 * Resolves its view model from IOC.Container and awaits its asynchronous load once the control is
 * loaded.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI
{
    public sealed partial class NewProjectControl : UserControl
    {
        public NewProjectControlViewModel VM = IOC.Container.GetInstance<NewProjectControlViewModel>();

        public NewProjectControl()
        {
            InitializeComponent();
            // Every Loaded event reruns LoadAsync.
            Loaded += TTSBlockControl_Loaded;
        }

        private async void TTSBlockControl_Loaded(object sender, RoutedEventArgs e)
        {
            await VM.LoadAsync();
        }
    }
}
