/*
 * Connects a video creator view model to this page's controls and, on Uno 5 builds, lets a theme
 * color view model paint the page background. The constructor hands callbacks and the progress bar
 * to the view model, loading is deferred onto the UI thread, and unloading cancels work and drops
 * page references.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media.Imaging;
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage.Pickers;
using Windows.UI.Text;
using WinRT;
using WinRT.Interop;

namespace WhisperUI;

public sealed partial class AIVideoCreatorPage : Page
{
    public AIVideoCreatorPageViewModel VM
        = IOC.Container.GetInstance<AIVideoCreatorPageViewModel>();

    public ThemeColorViewModel ThemeColorVM
    = IOC.Container.GetInstance<ThemeColorViewModel>();

    public AIVideoCreatorPage()
    {
        InitializeComponent();

        this.Loaded += AIVideoCreatorPage_Loaded;
        this.Unloaded += AIVideoCreatorPage_Unloaded;

        VM.GetXamlRootCallback = () => this.XamlRoot;
        VM.RelativeProgress = rbar;
        VM.SetMediaPlayerCallback = mp =>
        {
            videoPlayer.SetMediaPlayer(mp);
        };
        if (AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;
            ThemeColorVM.DarkThemeColor = (41, 43, 48);
            ThemeColorVM.LightThemeColor = (219, 219, 219);
            ThemeColorVM.BrushCallback = c => this.Background = c;
            ThemeColorVM.ReloadThemeColor();
        }
    }

    private async void AIVideoCreatorPage_Loaded(object sender, RoutedEventArgs e)
    {
        await LoadViewModelDelayedAsync();
    }

    private async Task LoadViewModelDelayedAsync()
    {
        // Loading starts half a second after the Loaded event, and the view model load is then
        // posted to the UI thread.
        await Task.Delay(500);

        IOC.RunAtUI(async () =>
        {
            await VM.LoadAsync();
        });
    }

    private void AIVideoCreatorPage_Unloaded(object sender, RoutedEventArgs e)
    {
        // Both handlers are detached, so showing this same page instance again will not rerun the
        // view model load.
        this.Unloaded -= AIVideoCreatorPage_Unloaded;
        this.Loaded -= AIVideoCreatorPage_Loaded;

        // The null-conditional call skips cancelling when no command is set.
        VM.CancelCommand?.Execute(null);
        VM.RelativeProgress = null;
        VM.GetXamlRootCallback = null;
    }
}
