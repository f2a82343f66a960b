/*
 * Supplies a solid brush for the current app theme. On construction it subscribes to system color
 * changes, and each change rebuilds a brush from the dark or light RGB tuple and hands it to
 * BrushCallback.
 */
using dalnefen.Toolkit14;
using CommunityToolkit.WinUI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using System;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.Graphics;
using Windows.UI;
using Windows.UI.ViewManagement;
namespace WhisperUI;

[Singleton]
public class ThemeColorViewModel : ViewModelBase
{
    public ThemeColorViewModel()
    {
        // Retrieve the theme change event
        _UISettings = new UISettings();
        // Captured so that color-change events, which can arrive off the UI thread, are replayed
        // on the thread that created this object; if that thread has no queue, the reload runs
        // inline on the event's thread.
        _DispatcherQueue = Microsoft.UI.Dispatching.DispatcherQueue.GetForCurrentThread();
        _UISettings.ColorValuesChanged += (a, b) =>
        {
            if (_DispatcherQueue == null) ReloadThemeColor();
            else _DispatcherQueue.TryEnqueue(ReloadThemeColor);
        };
    }
    private readonly UISettings _UISettings;
    private readonly Microsoft.UI.Dispatching.DispatcherQueue _DispatcherQueue;
    public Func<XamlRoot> GetXamlRootCallback;

    public ApplicationTheme AppTheme => Application.Current.RequestedTheme;
    public (byte R, byte G, byte B) DarkThemeColor { get; set; }
    public (byte R, byte G, byte B) LightThemeColor { get; set; }

    /// <inheritdoc/>
    public override async Task LoadAsync()
    {
    }
    public void ReloadThemeColor()
    {
        if (AppTheme == ApplicationTheme.Dark)
        {
            // Alpha is fixed at 0xFF, so the brush is always opaque; unset tuples default to
            // 0,0,0, giving black. Nothing happens while BrushCallback is null.
            BrushCallback?.Invoke(new SolidColorBrush(Color.FromArgb(0xFF, DarkThemeColor.R, DarkThemeColor.G, DarkThemeColor.B)));
        }
        else
        {
            BrushCallback?.Invoke(new SolidColorBrush(Color.FromArgb(0xFF, LightThemeColor.R, LightThemeColor.G, LightThemeColor.B)));
        }
    }
    public Action<Brush> BrushCallback { get; set; }
}
