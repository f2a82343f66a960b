using System;
using System.Buffers.Text;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>
/// Shows the AriaNg web UI (bundled in the install folder's "ariang") for the aria2 download engine.
/// One WebView2 is kept for the app; <see cref="Callback"/> detaches it from the page that showed it last.
/// </summary>
[Singleton]
public class Aria2NgPageViewModel : ViewModelBase
{
    /// <summary>The page, given aria2's RPC port and secret (set by DownloaderHttpStartServer) through AriaNg's settings route,
    /// whose secret is base64url.</summary>
    public string PageUrl => $"http://appassets/index.html#!/settings/rpc/set/http/localhost/{GlobalApp.RpcPort}/jsonrpc/"
        + Base64Url.EncodeToString(Encoding.UTF8.GetBytes(GlobalApp.RpcSecret));

    /// <summary>The install folder's "ariang", mapped as http://appassets.</summary>
    public string Folder => Path.Combine(NativeResource.appxFolder, "ariang");

    public Aria2NgPageViewModel(ICustomEvent customEvent)
    {
        CustomEvent = customEvent;
    }

    public ICustomEvent CustomEvent { get; }

    public WebView2 WebView2 { get; private set; }

    /// <summary>
    /// Removes <see cref="WebView2"/> from the host it was added to.
    /// </summary>
    public Action Callback { get; set; }

    public override async Task LoadAsync()
    {
        if (WebView2 != null)
        {
            return;
        }

        var loader = CustomEvent.StartOp(nameof(Aria2NgPageViewModel) + "_" + nameof(LoadAsync));
        var busy = MakeBusy();

        WebView2 = new WebView2
        {
            Opacity = 0,
            HorizontalAlignment = Microsoft.UI.Xaml.HorizontalAlignment.Stretch,
            VerticalAlignment = Microsoft.UI.Xaml.VerticalAlignment.Stretch
        };

        await WebView2.EnsureCoreWebView2Async();

        WebView2.NavigationCompleted += (sender, e) =>
        {
            loader.Dispose();
            busy.Dispose();
            WebView2.Opacity = 1;
        };

        WebView2.CoreWebView2.SetVirtualHostNameToFolderMapping("appassets", Folder, Microsoft.Web.WebView2.Core.CoreWebView2HostResourceAccessKind.Allow);
        WebView2.Source = new Uri(PageUrl);
    }
}
