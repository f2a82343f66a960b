/*
 * Wires this status bar control to a view model taken from the shared container, gives it the
 * language button and late access to XamlRoot, and hides regions by app flag.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using static WhisperUI.AppGlobalSettings;

namespace WhisperUI
{
    public sealed partial class NPStatusBarControl : UserControl
    {
        private NPStatusBarControlViewModel VM = IOC.Container.GetInstance<NPStatusBarControlViewModel>();
        public NPStatusBarControl()
        {
            this.InitializeComponent();
            // A callback lets the view model read XamlRoot when needed, since it stays null until
            // the control joins the visual tree.
            VM.GetXamlRootCallback = () => this.XamlRoot;
            VM.LanguageButton = langBtn;
            this.Loaded += Page_Loaded;
            // The left region stays visible only when IsJustNotepadApp is true.
            if (IsJustNotepadApp == false)
            {
                justnotepadLeftRegion.Visibility = Visibility.Collapsed;
            }
            if (IsTranscribeProApp)
            {
                topButton.Visibility = Visibility.Collapsed;
            }
        }
        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
             
        }
    }
}
