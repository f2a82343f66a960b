/*
 * Code-behind for a WinUI page that colours its download button according to which app variant is
 * running, and hands its view model a callback for reaching the page's XamlRoot.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

using CommunityToolkit.WinUI;

using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;

using WhisperUI;
using WhisperUI.Apps.Downloader;

using Whisper.net.Wave;

using WinUIEx;
using Windows.ApplicationModel.Activation;

namespace TPlayer.Views;

public sealed partial class FRPUIPage : Page, INotifyPropertyChangedSystem, INotifyPropertyChanged
{
    /// <summary>
    /// The field initializer resolves the view model from the container before the constructor body
    /// runs, so VM is already set when the callback is attached.
    /// </summary>
    public FRPUIPageViewModel VM = IOC.Container.GetInstance<FRPUIPageViewModel>();
    public FRPUIPage()
    {
        this.InitializeComponent();
        // These checks are independent, so if several flags are true the last match wins: Brush7,
        // then Brush6, then Brush3.
        if (AppGlobalSettings.IsYtDlpMusicApp)
        {
            downloadNowBtn.Background = this.Resources["Brush3"] as Brush;
        }

        if (AppGlobalSettings.IsYtDlpApp)
        {
            downloadNowBtn.Background = this.Resources["Brush6"] as Brush;
        }

        if (AppGlobalSettings.IsPodcastDLApp)
        {
            downloadNowBtn.Background = this.Resources["Brush7"] as Brush;
        }

        // The lambda reads XamlRoot at call time rather than now, because XamlRoot is null until
        // the page is in the visual tree.
        VM.GetXamlRootCallback = () =>
        {
            return this.XamlRoot;
        };
        this.Loaded += FRPUIPage_Loaded;
    }

    private async void FRPUIPage_Loaded(object sender, RoutedEventArgs e)
    {
    }

    public event PropertyChangedEventHandler PropertyChanged;
}
