/*
 * Keeps one WebView2 that browses YouTube and treats each change of its Source as a possible
 * video. Every change runs a yt-dlp info check on the new URL, and when the returned info holds a
 * non-empty formats array, it navigates to VideoPlayerPage with that info. Each check gets its own
 * cancellation token, and that token is cancelled when the next navigation starts. The WebView2 is
 * created only on the first LoadAsync; a timer then re-raises URL every three seconds on the UI
 * thread.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Buffers.Text;
using System.ComponentModel.Design;
using System.Reflection.Metadata;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;
using Windows.Security.Authorization.AppCapabilityAccess;
using WinRT;

namespace WhisperUI.Apps.Downloader;

[Singleton]
public class YoutubePageViewModel : ViewModelBase
{
    private readonly IYtDlpDownloader ytDlpDownloader;
    private readonly INavigation navigation;
    public YoutubePageViewModel(ICustomEvent customEvent, IYtDlpDownloader ytDlpDownloader, INavigation navigation)
    {
        UseLocalDispather = true;
        CustomEvent = customEvent;
        this.ytDlpDownloader= ytDlpDownloader;
        this.navigation = navigation;
    }
    public ICustomEvent CustomEvent { get; }
    /// <summary>
    /// Called during each check to get the XamlRoot passed to yt-dlp as Source.
    /// </summary>
    public Func<XamlRoot> GetXamlRootCallback;
    public WebView2 TheWebView2 { get; private set; }
    public string URL => TheWebView2?.Source?.ToString() ?? string.Empty;
    public Action Callback { get; set; }
    CancellationTokenSource TokenSource;
    public override async Task LoadAsync()
    {
        if(TheWebView2 == null)
        {
          
            // Hidden at opacity 0 until NavigationCompleted shows it and disposes the busy marker
            // taken below.
            TheWebView2 = new WebView2() { Opacity = 0 };
            var busy = MakeBusy();
            await TheWebView2.EnsureCoreWebView2Async();
            TheWebView2.NavigationStarting += (sender, e) =>
            {
                // Signals the token handed to the check for the previous Source.
                TokenSource?.Cancel();
                

            };
            TheWebView2.RegisterPropertyChangedCallback(WebView2.SourceProperty, async (a, b) =>
            {
                var url = TheWebView2.Source?.ToString();
                using var busy = MakeBusy();
                // A fresh source per Source change, so cancelling one check leaves the next
                // untouched.
                TokenSource = new CancellationTokenSource();
                var param = new YtDlpParam()
                {
                    Source = GetXamlRootCallback.Invoke(),
                    Url = url,
                    WriteInfoJSON = true,
                    Token = TokenSource.Token
                };
                await ytDlpDownloader.CheckDownloadAsync(param);
                if(param.Info is not null)
                {
                    // Pages without a non-empty formats array never reach the player page.
                    if(param.Info.TryGetValue("formats") is JArray ja2 && ja2.IsNotEmptyItems())
                    { 
                        // The key comes from the URL's stable hash, so the same URL is refused
                        // here within six seconds.
                        if(!RateLimitor.CanEnter($"VideoPlayerPage{url.GetStringStableHashCode()}",TimeSpan.FromSeconds(6)))
                        {
                            return;
                        }
                            navigation.Navigate(typeof(VideoPlayerPage), param.Info);
                    }
                }
            });
            TheWebView2.NavigationCompleted += async (sender, e) =>
            {
                TheWebView2.Opacity = 1;
                busy.Dispose();


            };
            TheWebView2.Source = new Uri("https://youtube.com");
            
        }

        // Source changes are not reported through URL, so polling every 3000 ms, first after 3000
        // ms, keeps bindings current.
        timer = new Timer((a) =>
        {
            IOC.RunAtUI(() => RaisePropertyChanged(nameof(URL)));
        },null,3000,3000);
    }
    Timer timer;
}
