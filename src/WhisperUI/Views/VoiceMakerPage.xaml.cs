using System;
using System.ComponentModel;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml;

namespace WhisperUI
{
    public sealed partial class VoiceMakerPage : Page
    {
        /// <summary>
        /// The view model comes from the IOC container rather than being constructed here, so the
        /// container decides whether its state outlives this page.
        /// </summary>
        public VoiceMakerPageViewModel VM = IOC.Container.GetInstance<VoiceMakerPageViewModel>();
        public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();
        public VoiceMakerPage()
        {
            this.InitializeComponent();
            this.Loaded += ChatLLMPage_Loaded;
            // A callback is passed instead of a value, because XamlRoot is only set once the page
            // joins the visual tree, after the constructor has finished.
            VM.GetXamlRootCallback = () => this.XamlRoot;

            // The view model gets the progress bar declared in XAML so it can drive it directly;
            // this must come after InitializeComponent, which creates rbar.
            VM.RelativeProgress = this.rbar;

            if (AppGlobalSettings.IsUno5App)
            {
                ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;

                ThemeColorVM.DarkThemeColor = (41, 43, 48);
                ThemeColorVM.LightThemeColor = (219, 219, 219);
                ThemeColorVM.BrushCallback = (c) => this.Background = c;

                // Runs only after both colors and the background callback are assigned, so the
                // reload has everything it needs.
                ThemeColorVM.ReloadThemeColor();

                if (AppGlobalSettings.IsSkiaMacOSApp)
                {
                    try
                    {
                        // Any exception from resizing or subscribing is swallowed, so the page
                        // still finishes constructing.
                        Windows.UI.ViewManagement.ApplicationView.GetForCurrentView()
                            .TryResizeView(AppGlobalSettings.PreferWindowSize);
                        Windows.UI.ViewManagement.ApplicationView.GetForCurrentView().VisibleBoundsChanged += (s, e) =>
                        {
                            // The uint casts drop fractions, so a width of 1024.7 is stored as
                            // 1024.
                            AppGlobalSettings.WindowWidth = (uint)s.VisibleBounds.Width;
                            AppGlobalSettings.WindowHeight = (uint)s.VisibleBounds.Height;
                        };
                    }
                    catch (Exception) { }
                }
            }
        }
        async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading waits for the Loaded event rather than the constructor, so the page is in
            // the tree when the view model asks for XamlRoot.
            await VM.LoadAsync();
        }
    }
}
