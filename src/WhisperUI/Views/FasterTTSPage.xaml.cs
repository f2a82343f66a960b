/*
 * Sets up a page that takes its view model and theme view model from the IOC container, hands them
 * callbacks into the page, and starts loading data once the page is in the visual tree. Theme
 * colours are only set up when AppGlobalSettings.IsUno5App is true.
 */
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using ParallaxGalleryControl;

namespace WhisperUI;

public sealed partial class FasterTTSPage : Page
{
    public FasterTTSPageViewModel VM = IOC.Container.GetInstance<FasterTTSPageViewModel>();
    public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();

    public FasterTTSPage()
    {
        this.InitializeComponent();
        this.Loaded += ChatLLMPage_Loaded;

        // XamlRoot is read through a callback because it stays null until the page is loaded.
        VM.GetXamlRootCallback = () => this.XamlRoot;
        VM.RelativeProgress = rbar;

        if (AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;
            ThemeColorVM.DarkThemeColor = ((byte)41, (byte)43, (byte)48);
            ThemeColorVM.LightThemeColor = ((byte)219, (byte)219, (byte)219);
            ThemeColorVM.BrushCallback = (c) => this.Background = c;
            // Called after the callback assignments so the first brush can reach the page
            // Background.
            ThemeColorVM.ReloadThemeColor();

            if (AppGlobalSettings.IsSkiaMacOSApp|| System.Diagnostics.Debugger.IsAttached)
            {
                // Any exception from resizing is swallowed, so the window keeps its current size.
                try
                {
                    ApplicationView.GetForCurrentView().TryResizeView(AppGlobalSettings.PreferWindowSize);
                    ApplicationView.GetForCurrentView().VisibleBoundsChanged += (s, e) =>
                    {
                        // The uint casts drop any fractional part of the visible bounds.
                        AppGlobalSettings.WindowWidth = (uint)s.VisibleBounds.Width;
                        AppGlobalSettings.WindowHeight = (uint)s.VisibleBounds.Height;
                    };
                }
                catch (Exception) { }
            }
        }
    }

    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        // Data loading waits for Loaded rather than running in the constructor.
        await VM.LoadAsync();
    }

}
