/*
 * Shows a small borderless status window that stays on top of other windows, can be at most 120 by
 * 120 pixels, and is hidden from the task switcher. The custom MyTitleBar element is used as the
 * drag area, and every caption colour is transparent. The window keeps its last non-origin screen
 * position in a static field that all instances share, so RestorePosition can put a new instance
 * back in the same place. A maximize request is not carried out; it is passed to the owner through
 * RequestRestore. The first visibility change loads the status view model and starts it listening.
 */
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using System;
using Microsoft.UI;
using WinRT.Interop;
using WinUIEx;
using H.NotifyIcon;

namespace WhisperUI
{
    public sealed partial class FloatWindow : Window
    {
        /// <summary>
        /// Set by GetAppWindowAndPresenter; the constructor dereferences it with the null-forgiving
        /// operator, so that call has to come first.
        /// </summary>
        private AppWindow? _apw;
        private OverlappedPresenter? _presenter;
        public bool IsClosed { get; private set; } = false;
        /// <summary>
        /// Static, so the value outlives a closed window and is shared by all FloatWindow
        /// instances; it stays (0, 0) until a move is recorded.
        /// </summary>
        public static (int, int) LastPosition;
        /// <summary>
        /// Resolved from the container by the field initializer, so it exists before the
        /// constructor body runs.
        /// </summary>
        private DLStatusBarControlViewModel VM = IOC.Container.GetInstance<DLStatusBarControlViewModel>();

        public FloatWindow()
        {
            this.InitializeComponent();
            // Has to run before the next two lines, which dereference _apw and _presenter.
            this.GetAppWindowAndPresenter();
            this._apw!.IsShownInSwitchers = false;
            this._presenter!.SetBorderAndTitleBar(hasBorder: false, hasTitleBar: false);
            this.ExtendsContentIntoTitleBar = true;
            // The window has no border or system title bar, so MyTitleBar is the only area the
            // user can drag to move it.
            this.SetTitleBar(this.MyTitleBar);
            WindowManager wm = WindowManager.Get(this);
            wm.IsAlwaysOnTop = true;
            wm.IsResizable = false;
            wm.MaxHeight = 120;
            wm.MaxWidth = 120;
            wm.PositionChanged += Wm_PositionChanged;
            wm.WindowMessageReceived += Wm_WindowMessageReceived;
            wm.WindowStateChanged += Wm_WindowStateChanged;
            this.SystemBackdrop = new DesktopAcrylicBackdrop();
            // All normal, inactive, hover and pressed caption colours are transparent, so no
            // caption strip or caption buttons show over the content that extends into the title
            // bar.
            var titleBar = this._apw.TitleBar;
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
            Closed += FloatWindow_Closed;
            VisibilityChanged += FloatWindow_VisibilityChanged;
        }

        private void Wm_WindowStateChanged(object? sender, WindowState e)
        {
            // The window is not maximized here; subscribers to RequestRestore decide what happens
            // instead.
            if(e == WindowState.Maximized)
            {
                this.RequestRestore?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Wm_WindowMessageReceived(object? sender, WinUIEx.Messaging.WindowMessageEventArgs e)
        {
        }

        private async void FloatWindow_VisibilityChanged(object sender, WindowVisibilityChangedEventArgs args)
        {
            // Unsubscribes before the first await, so loading and StartListen run only once, on
            // the first visibility change.
            VisibilityChanged -= FloatWindow_VisibilityChanged;
            await VM.LoadAsync();
            VM.StartListen();
        }

        public void RestorePosition()
        {
            // Uses the shared LastPosition; if no move has been recorded yet, the window goes to
            // (0, 0).
            this.AppWindow.Move(new(LastPosition.Item1, LastPosition.Item2));
        }

        private void Wm_PositionChanged(object? sender, Windows.Graphics.PointInt32 e)
        {
            // Reports at exactly (0, 0) are not stored, so a window moved to the top-left corner
            // keeps its previous saved position.
            if (e.X != 0 || e.Y != 0)
            {
                LastPosition = (e.X, e.Y);
            }
        }

        public event EventHandler? RequestRestore;

        private void FloatWindow_Closed(object sender, WindowEventArgs args)
        {
            // Lets whoever holds this instance see that it has been closed and should not be
            // reused.
            IsClosed = true;
        }

        public void GetAppWindowAndPresenter()
        {
            // Goes from the HWND to a WindowId and then to the AppWindow; _presenter stays null if
            // the presenter is not an OverlappedPresenter.
            var hWnd = WindowNative.GetWindowHandle(this);
            var wndId = Microsoft.UI.Win32Interop.GetWindowIdFromWindow(hWnd);
            _apw = Microsoft.UI.Windowing.AppWindow.GetFromWindowId(wndId);
            _presenter = _apw.Presenter as OverlappedPresenter;
        }
    }
}
