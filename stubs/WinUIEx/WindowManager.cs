// Stand-in for the WinUIEx package (not served by NuGet here): WindowManager, WindowState,
// TransparentTintBackdrop and WinUIEx.Messaging.WindowMessageEventArgs, only the members the
// project calls. Built on the Windows App SDK AppWindow/OverlappedPresenter and, for window
// messages, on comctl32's SetWindowSubclass.
using System.Runtime.InteropServices;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using WinUIEx.Messaging;

namespace WinUIEx
{
    /// <summary>State of a window as WinUIEx reports it.</summary>
    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized,
    }

    /// <summary>
    /// Per-window helper: size limits, always-on-top, resizability and change events.
    /// One instance per window (<see cref="Get"/>).
    /// </summary>
    public sealed class WindowManager : IDisposable
    {
        private static readonly Dictionary<Window, WindowManager> managers = new();
        private static readonly object gate = new();

        private readonly Window window;
        private readonly AppWindow appWindow;
        private double minWidth, minHeight;
        private double maxWidth = double.NaN, maxHeight = double.NaN;
        private WindowState lastState;
        private Windows.Graphics.PointInt32 lastPosition;
        private SubclassProc? subclassProc;
        private EventHandler<WindowMessageEventArgs>? windowMessageReceived;

        private WindowManager(Window window)
        {
            this.window = window;
            appWindow = window.AppWindow;
            lastState = ReadState();
            lastPosition = appWindow.Position;
            appWindow.Changed += AppWindow_Changed;
            window.Closed += (_, _) => Dispose();
        }

        /// <summary>Returns the manager of <paramref name="window"/>, creating it on first use.</summary>
        public static WindowManager Get(Window window)
        {
            ArgumentNullException.ThrowIfNull(window);
            lock (gate)
            {
                if (!managers.TryGetValue(window, out var manager))
                {
                    manager = new WindowManager(window);
                    managers[window] = manager;
                }
                return manager;
            }
        }

        private OverlappedPresenter? Presenter => appWindow.Presenter as OverlappedPresenter;

        private double Scale
        {
            get
            {
                var scale = window.Content?.XamlRoot?.RasterizationScale ?? 1d;
                return scale > 0 ? scale : 1d;
            }
        }

        public bool IsAlwaysOnTop
        {
            get => Presenter?.IsAlwaysOnTop ?? false;
            set { if (Presenter is { } p) p.IsAlwaysOnTop = value; }
        }

        public bool IsResizable
        {
            get => Presenter?.IsResizable ?? false;
            set { if (Presenter is { } p) p.IsResizable = value; }
        }

        /// <summary>Window width in device-independent pixels.</summary>
        public double Width
        {
            get => appWindow.Size.Width / Scale;
            set => Resize(value, Height);
        }

        /// <summary>Window height in device-independent pixels.</summary>
        public double Height
        {
            get => appWindow.Size.Height / Scale;
            set => Resize(Width, value);
        }

        public double MinWidth
        {
            get => minWidth;
            set { minWidth = value; ApplyLimits(); }
        }

        public double MinHeight
        {
            get => minHeight;
            set { minHeight = value; ApplyLimits(); }
        }

        public double MaxWidth
        {
            get => maxWidth;
            set { maxWidth = value; ApplyLimits(); }
        }

        public double MaxHeight
        {
            get => maxHeight;
            set { maxHeight = value; ApplyLimits(); }
        }

        /// <summary>Raised when the window moves; the argument is the new top-left corner in screen pixels.</summary>
        public event EventHandler<Windows.Graphics.PointInt32>? PositionChanged;

        /// <summary>Raised when the window is minimized, maximized or restored.</summary>
        public event EventHandler<WindowState>? WindowStateChanged;

        /// <summary>Raised for each message sent to the window procedure.</summary>
        public event EventHandler<WindowMessageEventArgs>? WindowMessageReceived
        {
            add
            {
                windowMessageReceived += value;
                EnsureSubclass();
            }
            remove => windowMessageReceived -= value;
        }

        private void Resize(double width, double height)
        {
            width = Clamp(width, minWidth, maxWidth);
            height = Clamp(height, minHeight, maxHeight);
            appWindow.Resize(new Windows.Graphics.SizeInt32((int)Math.Round(width * Scale), (int)Math.Round(height * Scale)));
        }

        private static double Clamp(double value, double min, double max)
        {
            if (!double.IsNaN(max) && max > 0 && value > max) value = max;
            if (min > 0 && value < min) value = min;
            return value;
        }

        private void ApplyLimits()
        {
            if (Presenter is { } p)
            {
                p.PreferredMinimumWidth = minWidth > 0 ? (int)Math.Round(minWidth * Scale) : null;
                p.PreferredMinimumHeight = minHeight > 0 ? (int)Math.Round(minHeight * Scale) : null;
                p.PreferredMaximumWidth = !double.IsNaN(maxWidth) && maxWidth > 0 ? (int)Math.Round(maxWidth * Scale) : null;
                p.PreferredMaximumHeight = !double.IsNaN(maxHeight) && maxHeight > 0 ? (int)Math.Round(maxHeight * Scale) : null;
            }
            // Bring the current size inside the new limits.
            var w = Clamp(Width, minWidth, maxWidth);
            var h = Clamp(Height, minHeight, maxHeight);
            if (Math.Abs(w - Width) > 0.5 || Math.Abs(h - Height) > 0.5)
            {
                Resize(w, h);
            }
        }

        private WindowState ReadState() => Presenter?.State switch
        {
            OverlappedPresenterState.Maximized => WindowState.Maximized,
            OverlappedPresenterState.Minimized => WindowState.Minimized,
            _ => WindowState.Normal,
        };

        private void AppWindow_Changed(AppWindow sender, AppWindowChangedEventArgs args)
        {
            if (args.DidPositionChange)
            {
                var position = sender.Position;
                if (position.X != lastPosition.X || position.Y != lastPosition.Y)
                {
                    lastPosition = position;
                    PositionChanged?.Invoke(this, position);
                }
            }
            if (args.DidPresenterChange || args.DidSizeChange)
            {
                var state = ReadState();
                if (state != lastState)
                {
                    lastState = state;
                    WindowStateChanged?.Invoke(this, state);
                }
            }
        }

        #region window procedure subclass

        private delegate nint SubclassProc(nint hWnd, uint uMsg, nint wParam, nint lParam, nuint uIdSubclass, nuint dwRefData);

        [DllImport("comctl32.dll", ExactSpelling = true)]
        private static extern bool SetWindowSubclass(nint hWnd, SubclassProc pfnSubclass, nuint uIdSubclass, nuint dwRefData);

        [DllImport("comctl32.dll", ExactSpelling = true)]
        private static extern bool RemoveWindowSubclass(nint hWnd, SubclassProc pfnSubclass, nuint uIdSubclass);

        [DllImport("comctl32.dll", ExactSpelling = true)]
        private static extern nint DefSubclassProc(nint hWnd, uint uMsg, nint wParam, nint lParam);

        private nint Hwnd => Microsoft.UI.Win32Interop.GetWindowFromWindowId(appWindow.Id);

        private void EnsureSubclass()
        {
            if (subclassProc is not null) return;
            subclassProc = WindowProc;
            SetWindowSubclass(Hwnd, subclassProc, 0x5758, 0);
        }

        private nint WindowProc(nint hWnd, uint uMsg, nint wParam, nint lParam, nuint uIdSubclass, nuint dwRefData)
        {
            var handlers = windowMessageReceived;
            if (handlers is not null)
            {
                var e = new WindowMessageEventArgs(hWnd, uMsg, wParam, lParam);
                handlers(this, e);
                if (e.Handled) return e.Result;
            }
            return DefSubclassProc(hWnd, uMsg, wParam, lParam);
        }

        #endregion

        public void Dispose()
        {
            appWindow.Changed -= AppWindow_Changed;
            if (subclassProc is not null)
            {
                try { RemoveWindowSubclass(Hwnd, subclassProc, 0x5758); } catch { }
                subclassProc = null;
            }
            lock (gate)
            {
                managers.Remove(window);
            }
        }
    }

    /// <summary>A system backdrop that leaves the window background fully transparent (tinted by <see cref="TintColor"/>).</summary>
    public class TransparentTintBackdrop : SystemBackdrop
    {
        private Windows.UI.Composition.Compositor? compositor;

        public TransparentTintBackdrop()
        {
        }

        public TransparentTintBackdrop(Windows.UI.Color tintColor)
        {
            TintColor = tintColor;
        }

        public Windows.UI.Color TintColor { get; set; } = Windows.UI.Color.FromArgb(0, 0, 0, 0);

        protected override void OnTargetConnected(Microsoft.UI.Composition.ICompositionSupportsSystemBackdrop connectedTarget, XamlRoot xamlRoot)
        {
            base.OnTargetConnected(connectedTarget, xamlRoot);
            compositor ??= new Windows.UI.Composition.Compositor();
            connectedTarget.SystemBackdrop = compositor.CreateColorBrush(TintColor);
        }

        protected override void OnTargetDisconnected(Microsoft.UI.Composition.ICompositionSupportsSystemBackdrop disconnectedTarget)
        {
            base.OnTargetDisconnected(disconnectedTarget);
            disconnectedTarget.SystemBackdrop = null;
        }
    }
}

namespace WinUIEx.Messaging
{
    /// <summary>A message sent to a window procedure.</summary>
    public sealed class WindowMessageEventArgs : EventArgs
    {
        public WindowMessageEventArgs(nint hwnd, uint messageId, nint wParam, nint lParam)
        {
            Message = new Message(hwnd, messageId, wParam, lParam);
        }

        public Message Message { get; }

        /// <summary>Set to stop the default window procedure from handling the message.</summary>
        public bool Handled { get; set; }

        /// <summary>Value returned to the sender when <see cref="Handled"/> is set.</summary>
        public nint Result { get; set; }
    }

    /// <summary>A raw window message.</summary>
    public readonly struct Message
    {
        public Message(nint hwnd, uint messageId, nint wParam, nint lParam)
        {
            Hwnd = hwnd;
            MessageId = messageId;
            WParam = wParam;
            LParam = lParam;
        }

        public nint Hwnd { get; }
        public uint MessageId { get; }
        public nint WParam { get; }
        public nint LParam { get; }
    }
}
