/*
 * Hosts the subtitle generator page, taking its view model and theme color view model from the IOC
 * container and giving both a callback to this page's XamlRoot. On Uno 5 builds the constructor
 * also sets theme colors and a background callback, and on Skia macOS it sizes the window and
 * copies its visible bounds into global settings. The view model loads only after the page's
 * Loaded event.
 */
using CommunityToolkit.WinUI.Animations;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Navigation;
using WinUIEx;

namespace WhisperUI;

public sealed partial class SubtitleGeneratorPage : Page
{
    public Apps.WhisperUI.SubtitleGeneratorViewModel VM = IOC.Container.GetInstance<Apps.WhisperUI.SubtitleGeneratorViewModel>();

    public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();

    public SubtitleGeneratorPage()
    {
        InitializeComponent();

        Loaded += DictationPage_Loaded;

        VM.GetXamlRootCallback = () => XamlRoot;

        if (AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () => XamlRoot;
            ThemeColorVM.DarkThemeColor = (41, 43, 48);
            ThemeColorVM.LightThemeColor = (219, 219, 219);
            // The theme view model applies its chosen brush by assigning it to this page's
            // Background.
            ThemeColorVM.BrushCallback = (c) => Background = c;
            ThemeColorVM.ReloadThemeColor();

            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                // Any exception from the view API is caught, so the page still constructs.
                try
                {
                    Windows.UI.ViewManagement.ApplicationView.GetForCurrentView().TryResizeView(AppGlobalSettings.PreferWindowSize);
                    Windows.UI.ViewManagement.ApplicationView.GetForCurrentView().VisibleBoundsChanged += (s, e) =>
                    {
                        // The uint cast drops fractional pixels, so a width of 800.6 is stored as
                        // 800.
                        AppGlobalSettings.WindowWidth = (uint)s.VisibleBounds.Width;
                        AppGlobalSettings.WindowHeight = (uint)s.VisibleBounds.Height;
                    };
                }
                catch (Exception)
                { }
            }

        }
    }


    private async void DictationPage_Loaded(object sender, RoutedEventArgs e)
    {

        await Task.Delay(500);

        // Loading runs on the UI thread after a half-second wait.
        IOC.RunAtUI(async () =>
        {

            await VM.LoadAsync();
        });



    }
}
