/*
 * View model for the PIN page that keeps the injected custom-event service and WebView2 hub for
 * the page to reach. On load it calls StartOp on that event service with an operation name built
 * from the class name.
 */
using System;
using System.Threading.Tasks;

using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using ComputeSharp;
using Microsoft.ML.OnnxRuntimeGenAI;
using Microsoft.UI;
using Microsoft.UI.Composition.SystemBackdrops;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Input;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Shapes;
using Microsoft.Web.WebView2.Core;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Graphics;
using Windows.Graphics.Display;
using Windows.Graphics.Effects;
using Windows.Media.Core;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Search;
using Windows.Storage.Streams;
using Windows.System;
using Windows.UI;

using WinUIEx;

using static Microsoft.UI.Xaml.Controls.RefreshContainer;

namespace WhisperUI;
public class PinPageViewModel : ViewModelBase
{
    private readonly IWebView2Hub webView2Hub;
    public PinPageViewModel(ICustomEvent customEvent, IWebView2Hub webView2Hub) : base()
    {
        UseLocalDispather = true;
        CustomEvent = customEvent;
        this.webView2Hub = webView2Hub;
    }
    public ICustomEvent CustomEvent { get; }
    public Action Callback { get; set; }
    /// <summary>
    /// Read-only access to the hub held in the private readonly field, which the constructor sets
    /// once.
    /// </summary>
    public IWebView2Hub WebView2Hub => webView2Hub;
    public override async Task LoadAsync()
    {
        // Because nameof is used, the name is "PinPageViewModel_LoadAsync" and follows a class
        // rename; with no await in the method, the returned task is already complete once StartOp
        // returns.
        CustomEvent.StartOp(nameof(PinPageViewModel) + "_LoadAsync");
    }
}
