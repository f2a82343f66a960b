using System;
using System.IO;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml.Controls;
using Windows.ApplicationModel;

namespace WhisperUI;

/// <summary>
/// Shows the AriaNg web UI (bundled in the package folder "ariang") for the aria2 download engine.
/// One WebView2 is kept for the app; <see cref="Callback"/> detaches it from the page that showed it last.
/// </summary>
[Singleton]
public class Aria2NgPageViewModel : ViewModelBase
{
    const string PageUrl = "http://appassets/index.html";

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

        var folder = Path.Combine(Package.Current.InstalledLocation.Path, "ariang");
        WebView2.CoreWebView2.SetVirtualHostNameToFolderMapping("appassets", folder, Microsoft.Web.WebView2.Core.CoreWebView2HostResourceAccessKind.Allow);
        WebView2.Source = new Uri(PageUrl);
    }
}
