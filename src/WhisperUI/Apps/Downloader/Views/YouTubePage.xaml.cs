/*
 * Gets the shared view model, lets it read this page's XamlRoot, and on each Loaded moves its
 * single WebView2 into webViewHost.
 */
using Microsoft.UI.Xaml.Controls;
using System;
using Windows.System.UserProfile;

namespace WhisperUI.Apps.Downloader;

public sealed partial class YoutubePage : Page
{
    public YoutubePageViewModel VM = IOC.Container.GetInstance<YoutubePageViewModel>();
    public YoutubePage()
    {
        this.InitializeComponent();
        VM.GetXamlRootCallback = () => this.XamlRoot;
        this.Loaded += ThisPage_Loaded;
    }

    private async void ThisPage_Loaded(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        await VM.LoadAsync();
        if (VM.TheWebView2 != null)
        {
            // The previous page's callback clears its host first, since the WebView2 can have only
            // one parent.
            VM.Callback?.Invoke();
            this.webViewHost.Children.Add(VM.TheWebView2);
            VM.Callback = () => this.webViewHost.Children.Clear();
        }
    }
}
