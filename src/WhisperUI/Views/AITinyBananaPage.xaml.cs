/*
 * Hosts a page that hands its view model a XamlRoot callback and the progress bar rbar, and on Uno
 * 5 sets up theme colors that repaint the page background. When the page loads, the view model
 * loads after a 500 ms delay. When it unloads, the page detaches its handlers, cancels work and
 * clears what it gave the view model.
 */
using System.Threading.Tasks;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

public sealed partial class AITinyBananaPage : Page
{
    public AITinyBananaPageViewModel VM = IOC.Container.GetInstance<AITinyBananaPageViewModel>();
    public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();

    public AITinyBananaPage()
    {
        this.InitializeComponent();
        Loaded += AITinyBananaPage_Loaded;
        Unloaded += AITinyBananaPage_Unloaded;
        // The lambda runs when the view model calls it, so it returns the page's XamlRoot at that
        // time.
        VM.GetXamlRootCallback = () => this.XamlRoot;

        VM.RelativeProgress = rbar;

        if (AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;
            ThemeColorVM.DarkThemeColor = (41, 43, 48);
            ThemeColorVM.LightThemeColor = (219, 219, 219);

            ThemeColorVM.BrushCallback = (c) =>
            {
                this.Background = c;
            };

            ThemeColorVM.ReloadThemeColor();
        }
    }

    async void AITinyBananaPage_Loaded(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        await Task.Delay(500);

        // Loading waits 500 ms after Loaded, then runs through IOC.RunAtUI.
        IOC.RunAtUI(async () =>
        {
            await VM.LoadAsync();
        });
    }

    private void AITinyBananaPage_Unloaded(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        // With both handlers removed, a later Loaded on this same instance will not call LoadAsync
        // again.
        this.Unloaded -= this.AITinyBananaPage_Unloaded;
        this.Loaded -= this.AITinyBananaPage_Loaded;

        // Clearing these afterwards leaves the shared view model holding no reference to rbar or
        // this page.
        VM.CancelCommand?.Execute(null);
        VM.RelativeProgress = null;
        VM.GetXamlRootCallback = null;
    }
}
