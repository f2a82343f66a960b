/*
 * Hosts the live dictation page in a borderless 1280×180 floating window that is hidden from the
 * taskbar and task switchers. Its always-on-top, resizable and backdrop settings come from
 * AppGlobalSettings and are re-applied whenever those settings change. The last non-origin
 * position is kept in a static field shared by all instances, so a newly created window can call
 * RestorePosition to reopen where the previous one was. A maximize is not carried out as usual but
 * is reported through RequestRestore for the owner to handle.
 */
using System;
using Microsoft.UI;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using Microsoft.Win32;
using WinRT.Interop;
using WindowId = Microsoft.UI.WindowId;


namespace WhisperUI;

public sealed partial class ImmerseWindow : Window
{
    /// <summary>
    /// Shared by every instance and starts at (0,0); Wm_PositionChanged writes it and
    /// RestorePosition reads it.
    /// </summary>
    public static (int, int) LastPosition = default;
    /// <summary>
    /// Set only by FloatWindow_Closed and never reset, so once true it stays true for this
    /// instance.
    /// </summary>
    public bool IsClosed { get; private set; }
    
    private AppWindow _apw;
    private OverlappedPresenter _presenter;

    public ImmerseWindow()
    {
        InitializeComponent();
        // Must run first, because the next two lines dereference _apw and _presenter.
        GetAppWindowAndPresenter();

        _apw.IsShownInSwitchers = false;
        _presenter.SetBorderAndTitleBar(false, false);

        // With the system border and title bar removed, MyTitleBar becomes the drag region.
        ExtendsContentIntoTitleBar = true;
        SetTitleBar(MyTitleBar);

        var wm = WinUIEx.WindowManager.Get(this);
        wm.IsAlwaysOnTop = AppGlobalSettings.FloatWindowAlwaysOnTop;
        wm.IsResizable = AppGlobalSettings.FloatWindowIsResize;
        wm.Height = 180;
        wm.Width = 1280;
        wm.PositionChanged += Wm_PositionChanged;
        wm.WindowMessageReceived += Wm_WindowMessageReceived;
        wm.WindowStateChanged += Wm_WindowStateChanged;

        UpdateCurrentWindowBackground();

        // Keeps the open window in step with later settings edits; a change to any other property
        // name is ignored.
        AppGlobalSettings.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(AppGlobalSettings.FloatWindowAlwaysOnTop))
            {
                wm.IsAlwaysOnTop = AppGlobalSettings.FloatWindowAlwaysOnTop;
            }
            if (e.PropertyName == nameof(AppGlobalSettings.FloatWindowIsResize))
            {
                wm.IsResizable = AppGlobalSettings.FloatWindowIsResize;
            }
            if (e.PropertyName == nameof(AppGlobalSettings.FloatWindowIsTransparent))
            {
                this.UpdateCurrentWindowBackground();
            }
        };

        // Every caption and button colour is made transparent so the title bar area paints nothing
        // over the content or backdrop.
        var titleBar = _apw.TitleBar;
        titleBar.BackgroundColor = Colors.Transparent;
        titleBar.ForegroundColor = Colors.Transparent;
        titleBar.InactiveBackgroundColor = Colors.Transparent;
        titleBar.InactiveForegroundColor = Colors.Transparent;
        titleBar.ButtonBackgroundColor = Colors.Transparent;
        titleBar.ButtonForegroundColor = Colors.Transparent;
        titleBar.ButtonInactiveBackgroundColor = Colors.Transparent;
        titleBar.ButtonInactiveForegroundColor = Colors.Transparent;
        titleBar.ButtonHoverBackgroundColor = Colors.Transparent;
        titleBar.ButtonHoverForegroundColor = Colors.Transparent;
        titleBar.ButtonPressedBackgroundColor = Colors.Transparent;
        titleBar.ButtonPressedForegroundColor = Colors.Transparent;

        VisibilityChanged += FloatWindow_VisibilityChanged;
        Closed += FloatWindow_Closed;
    }

    /// <summary>
    /// Called once by the constructor and again whenever FloatWindowIsTransparent changes; each
    /// call replaces the previous backdrop.
    /// </summary>
    private void UpdateCurrentWindowBackground()
    {
        if (AppGlobalSettings.FloatWindowIsTransparent)
        {
            this.SystemBackdrop = new WinUIEx.TransparentTintBackdrop();
        }
        else
        {
            var backdrop = new DesktopAcrylicBackdrop();
            this.SystemBackdrop = backdrop;
        }
    }

    /// <summary>
    /// A maximized state is not acted on here; subscribers to RequestRestore decide what to do
    /// instead.
    /// </summary>
    private void Wm_WindowStateChanged(object? sender, WinUIEx.WindowState e)
    {
        if (e == WinUIEx.WindowState.Maximized)
        {
            RequestRestore?.Invoke(this, EventArgs.Empty);
        }
    }

    public event EventHandler? RequestRestore;

    private void Wm_WindowMessageReceived(object? sender, WinUIEx.Messaging.WindowMessageEventArgs e)
    {
    }

    /// <summary>
    /// Unsubscribes before navigating, so the page is loaded only on the first visibility change
    /// and later show or hide cycles do not reload and reset it.
    /// </summary>
    private void FloatWindow_VisibilityChanged(object sender, WindowVisibilityChangedEventArgs args)
    {
        VisibilityChanged -= FloatWindow_VisibilityChanged;
        rootFrame.Navigate(typeof(LiveDictationPage), null, new Microsoft.UI.Xaml.Media.Animation.SuppressNavigationTransitionInfo());
    }

    public void RestorePosition()
    {
        // If no move was ever recorded, this places the window at (0,0).
        AppWindow.Move(new Windows.Graphics.PointInt32(LastPosition.Item1, LastPosition.Item2));
    }

    private void Wm_PositionChanged(object? sender, Windows.Graphics.PointInt32 e)
    {
        // A move to exactly the origin is not stored: (0,0) is skipped, while (0,250) and (40,0)
        // are saved.
        if (e.X != 0 || e.Y != 0)
            LastPosition = (e.X, e.Y);
    }

    private void FloatWindow_Closed(object sender, WindowEventArgs args)
    {
        IsClosed = true;
    }

    public void GetAppWindowAndPresenter()
    {
        // Converts the native window handle to a WindowId and from that gets the AppWindow; the
        // presenter is taken as an OverlappedPresenter for the border and title bar calls.
        WindowId myWndId =
        Win32Interop.GetWindowIdFromWindow(WindowNative.GetWindowHandle(this));
        _apw = AppWindow.GetFromWindowId(myWndId);
        _presenter = _apw.Presenter as OverlappedPresenter;
    }
}
