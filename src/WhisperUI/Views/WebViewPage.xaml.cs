/*
 * Code-behind for a page whose URL, OAuth provider and completion callback are static properties
 * shared by every instance. The constructor loads the XAML and, on macOS or iOS, replaces the page
 * background with a blur on blurLayer.
 */
using dalnefen.Toolkit14;
using CliWrap;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using MonoTorrent;
using Newtonsoft.Json;
using DORTAREL.Toolkit.Std;
using System.ComponentModel;
using Whisper.net.Wave;
using WinUIEx;
using SixLabors.ImageSharp.Formats.Bmp;
using static WhisperUI.WebViewPage;

namespace WhisperUI;


public sealed partial class WebViewPage : Page, IDismissable, INotifyPropertyChangedSystem, INotifyPropertyChanged
{
    public static Action<string>? OAuthCompleted;
    public static string Url { get; set; }
    public Action? HideSelf { get; set; }
    public bool IsBusy { get; set; } = true;

    public WebViewPage()
    {
        this.InitializeComponent();
        if (XamarinExtension.IsMacOS)
        {
            // The background is cleared so that the blur applied to blurLayer shows through.
            this.Background = null;
            XamarinExtension.AddBlurToGrid(this.blurLayer, "SubtitlePage", "Default", null, isEnabled: true, autoAdjustColors: false);
        }
        if (XamarinExtension.IsIOS)
        {
            this.Background = null;
            XamarinExtension.AddBlurToGrid(this.blurLayer, "SubtitlePage", "Default", null, isEnabled: true, autoAdjustColors: false);
        }
    }
    public static string? OAuthProvider { get; set; }
    public event PropertyChangedEventHandler? PropertyChanged;
}
