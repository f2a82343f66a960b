#pragma warning disable CS8618
#pragma warning disable CA1416


using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;

using System;


using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace WhisperUI;

/// <summary>
/// A page that hosts the FaceFusion web interface in a WebView2.
/// </summary>
public sealed partial class FaceFusionWebPage : Page
{
    // 获取 ViewModel 实例
    public FaceFusionWebPageViewModel VM = IOC.Container.GetInstance<FaceFusionWebPageViewModel>();

    public FaceFusionWebPage()
    {
        this.InitializeComponent();

        Loaded += ThePage_Loaded;
    }

    /// <summary>
    ///  ThePage_Loaded
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void ThePage_Loaded(object sender, RoutedEventArgs e)
    {
        // 加载
        await VM.LoadAsync();

        // If loading produced no WebView2, nothing is hosted and the callback is left unchanged.
        if (VM.WebView2 != null)
        {
            // The previous host is cleared first. A UIElement can have only one parent, so the
            // shared WebView2 must leave its old host before it is added here.
            VM.Callback?.Invoke();

            // 添加 WebView2 到页面中
            webViewHost.Children.Add(VM.WebView2);
            // The next page instance uses this to detach the WebView2 from this host.
            VM.Callback = () => webViewHost.Children.Clear();
        }
    }
}
