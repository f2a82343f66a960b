/*
 * Hosts the image-generation page: the constructor fills the mode list, gives the view model a
 * XamlRoot getter and the progress bar, and on Uno 5 sets theme colors that repaint the page
 * background. On load, after a half-second delay, the view model loads on the UI thread.
 */
#pragma warning disable CS4014

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using System;
using System.Threading.Tasks;
using Windows.Graphics;
using WinRT.Interop;

namespace WhisperUI;

public sealed partial class ImagineItPage : Page
{
    public StableDiffusionPageViewModel VM = IOC.Container.GetInstance<StableDiffusionPageViewModel>();
    public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();
    public ImagineItPage()
    {
        this.InitializeComponent();
        GenerationModeComboBox.ItemsSource = new[] { LocalizationUI.ImagineIt_LocalMode.Translate(), LocalizationUI.ImagineIt_CloudMode.Translate() };
        this.Loaded += ChatLLMPage_Loaded;

        // A callback rather than a value, so the view model reads XamlRoot when it needs it, since
        // XamlRoot is null until the page is in the visual tree.
        VM.GetXamlRootCallback = () => this.XamlRoot;

        VM.RelativeProgress = rbar;

        if(AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;
            ThemeColorVM.DarkThemeColor = (0x29, 0x2B, 0x30);
            ThemeColorVM.LightThemeColor = (0xDB, 0xDB, 0xDB);
            ThemeColorVM.BrushCallback = (c) => this.Background = c;
            ThemeColorVM.ReloadThemeColor();
        }
    }

    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        // Postpones loading by half a second after the page is shown.
        await Task.Delay(500);

        IOC.RunAtUI(async () =>
        {
            await VM.LoadAsync();
        });
    }
}
