/*
 * Starts the local HTTP server and builds one WebView2 aimed at it on the first LoadAsync; later
 * calls reuse that control, and the page uses Callback to detach it from its old host before
 * re-adding it.
 */
using System;
using System.Threading.Tasks;

using dalnefen.Toolkit14;
using H.NotifyIcon;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Newtonsoft.Json;

using WinRT.Interop;

using WinUIEx;

namespace WhisperUI;


[Singleton]
public class FaceFusionWebPageViewModel : ViewModelBase
{
    public ICustomEvent CustomEvent { get; }

    private readonly IHttpStartServer httpStartServer;

    /// <summary>
    /// Null until the first LoadAsync, so setup runs once.
    /// </summary>
    public WebView2? WebView2 { get; private set; }

    public FaceFusionWebPageViewModel(ICustomEvent customEvent, IHttpStartServer httpStartServer)
    {
        UseLocalDispather = true;

        CustomEvent = customEvent;

        this.httpStartServer = httpStartServer;
    }

    /// <summary>
    /// Lets the page remove the shared WebView2 from its previous host.
    /// </summary>
    public Action? Callback { get; set; }

    public async override Task LoadAsync()
    {
        // 启动
        if (WebView2 is null)
        {
            await httpStartServer.StartServerAsync();

            WebView2 = new WebView2 { Opacity = 1 };

            // Busy lasts to the end of the if block, covering core initialization and navigation.
            using var _ = MakeBusy();

            await WebView2.EnsureCoreWebView2Async();

            var url = "http://127.0.0.1:7860";

            WebView2.Source = new Uri(url);
        }
    }
}
