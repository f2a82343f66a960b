/*
 * Offers a start page that switches between two apps. Each command sets the two runtime app flags
 * to opposite values and then asks the main window's root navigation callback to show the matching
 * page. When IsUno5App is set, the constructor also has ThemeColorVM paint this page's background.
 * It does this by supplying a XamlRoot getter, dark and light RGB triples and a brush callback,
 * and then reloading the theme color.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.Windows.AppNotifications;
using Microsoft.Windows.ApplicationModel.DynamicDependency;
using Microsoft.Windows.ApplicationModel.Resources;
using Microsoft.Windows.ApplicationModel.WindowsAppRuntime;
using Microsoft.Windows.AppLifecycle;
using Microsoft.Windows.AppNotifications.Builder;
using Microsoft.Windows.PushNotifications;
using Microsoft.Windows.System;
using Windows.ApplicationModel.Core;

namespace WhisperUI;

/// <summary>
/// App selection page that allows user to launch different WhisperUI applications
/// </summary>
public sealed partial class AppSelectionPage : Page
{
    public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();

    public SimpleCommand PhotoPageCommand;
    public SimpleCommand VideoPageCommand;

    /// <summary>
    /// Constructor for AppSelectionPage
    /// </summary>
    public AppSelectionPage()
    {
        InitializeComponent();

        Loaded += ChatLLMPage_Loaded;

        PhotoPageCommand = new SimpleCommand(
            async (object _) =>
            {
                // The flags are set before navigating, so they already hold when the target page
                // is created.
                AppGlobalSettings.RuntimeIsAIPhotoVideoUpscalerApp = false;
                AppGlobalSettings.RuntimeIsMegaZoomApp = true;
                // When no root callback is registered, the null-conditional call makes this do
                // nothing.
                MainWindow.NavigateRootCallback?.Invoke(typeof(MegaZoomPage));
            }
        );

        VideoPageCommand = new SimpleCommand(
            async (object _) =>
            {
                AppGlobalSettings.RuntimeIsAIPhotoVideoUpscalerApp = true;
                AppGlobalSettings.RuntimeIsMegaZoomApp = false;
                MainWindow.NavigateRootCallback?.Invoke(typeof(VideoUpscalerPage));
            }
        );

        if (AppGlobalSettings.IsUno5App)
        {
            // A lambda is passed so that XamlRoot is read each time it is needed rather than
            // captured during construction.
            ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;
            ThemeColorVM.DarkThemeColor = (41, 43, 48);
            ThemeColorVM.LightThemeColor = (219, 219, 219);
            ThemeColorVM.BrushCallback = (c) =>
            {
                Background = c;
            };
            ThemeColorVM.ReloadThemeColor();
        }
    }

    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
    }
}
