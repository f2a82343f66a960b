/*
 * Gets its view model from the container when the page is constructed, and on first load adds a
 * settings navigation controller built from the user page group.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;

namespace WhisperUI
{
    public sealed partial class SettingsSMSPage : Page
    {
        public SettingSMSPageViewModel VM = IOC.Container.GetInstance<SettingSMSPageViewModel>();
        public SettingsSMSPage()
        {
            this.InitializeComponent();
            this.Loaded += SettingsSMSPage_Loaded;
        }

        private async void SettingsSMSPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first means that later Loaded events, raised when the page re-enters
            // the tree, add no further controllers.
            this.Loaded -= SettingsSMSPage_Loaded;
            root.Children.Add(new ParallaxGalleryControl.SettingsUINavigationController(await ApplicationShared.GetUserPageGroupAsync()));
        }
    }

}
