// Stand-in for the WinUI part of H.NotifyIcon (H.NotifyIcon.WinUI, not served by NuGet here; the served
// core package H.NotifyIcon is used underneath): the XAML element TaskbarIcon and the ContextMenuMode enum,
// only the members MainWindow.xaml and its code use. The tray icon is a core TrayIconWithContextMenu; the
// items of the element's MenuFlyout become its native popup menu, a left click runs LeftClickCommand.
using System.Runtime.InteropServices;
using System.Windows.Input;
using H.NotifyIcon.Core;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace H.NotifyIcon
{
    /// <summary>How the context menu of a tray icon is shown.</summary>
    public enum ContextMenuMode
    {
        PopupMenu,
        SecondWindow,
        ActiveWindow,
    }

    /// <summary>A notification-area (tray) icon declared in XAML.</summary>
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        public static readonly DependencyProperty LeftClickCommandProperty = DependencyProperty.Register(
            nameof(LeftClickCommand), typeof(ICommand), typeof(TaskbarIcon), new PropertyMetadata(null));

        public static readonly DependencyProperty LeftClickCommandParameterProperty = DependencyProperty.Register(
            nameof(LeftClickCommandParameter), typeof(object), typeof(TaskbarIcon), new PropertyMetadata(null));

        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register(
            nameof(ToolTipText), typeof(string), typeof(TaskbarIcon), new PropertyMetadata(string.Empty, OnToolTipTextChanged));

        private TrayIconWithContextMenu? trayIcon;
        private long visibilityToken;

        public TaskbarIcon()
        {
            Loaded += (_, _) => UpdateIcon();
            visibilityToken = RegisterPropertyChangedCallback(VisibilityProperty, (_, _) => UpdateIcon());
        }

        public ICommand? LeftClickCommand
        {
            get => (ICommand?)GetValue(LeftClickCommandProperty);
            set => SetValue(LeftClickCommandProperty, value);
        }

        public object? LeftClickCommandParameter
        {
            get => GetValue(LeftClickCommandParameterProperty);
            set => SetValue(LeftClickCommandParameterProperty, value);
        }

        public string ToolTipText
        {
            get => (string)GetValue(ToolTipTextProperty);
            set => SetValue(ToolTipTextProperty, value);
        }

        /// <summary>
        /// This stub never reads the mode and always builds the native popup menu from the flyout,
        /// whereas the library shows the MenuFlyout itself in a second window or the active window
        /// for those modes.
        /// </summary>
        public ContextMenuMode ContextMenuMode { get; set; } = ContextMenuMode.PopupMenu;

        public bool IsCreated => trayIcon?.IsCreated ?? false;

        public bool IsDisposed { get; private set; }

        /// <summary>Creates the tray icon now, even if the element is not in the visual tree.</summary>
        public void ForceCreate()
        {
            EnsureCreated();
        }

        private static void OnToolTipTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TaskbarIcon { trayIcon: { IsCreated: true } icon })
            {
                icon.UpdateToolTip(e.NewValue as string ?? string.Empty);
            }
        }

        private void UpdateIcon()
        {
            if (IsDisposed) return;
            if (Visibility == Visibility.Visible)
            {
                EnsureCreated();
                trayIcon!.Show();
            }
            else if (trayIcon is { IsCreated: true })
            {
                trayIcon.Hide();
            }
        }

        private void EnsureCreated()
        {
            ObjectDisposedException.ThrowIf(IsDisposed, this);
            if (trayIcon is not null) return;

            trayIcon = new TrayIconWithContextMenu
            {
                ToolTip = ToolTipText ?? string.Empty,
                Icon = LoadProcessIcon(),
                ContextMenu = BuildMenu(),
            };
            trayIcon.Create();
            trayIcon.MessageWindow.MouseEventReceived += (_, e) =>
            {
                if (e.MouseEvent == MouseEvent.IconLeftMouseUp)
                {
                    DispatcherQueue.TryEnqueue(() =>
                    {
                        var command = LeftClickCommand;
                        var parameter = LeftClickCommandParameter;
                        if (command?.CanExecute(parameter) == true)
                        {
                            command.Execute(parameter);
                        }
                    });
                }
            };
        }

        /// <summary>The MenuFlyout items (text + command) as a native popup menu.</summary>
        private PopupMenu? BuildMenu()
        {
            if (ContextFlyout is not MenuFlyout flyout) return null;
            var menu = new PopupMenu();
            foreach (var item in flyout.Items)
            {
                switch (item)
                {
                    case MenuFlyoutSeparator:
                        menu.Items.Add(new PopupMenuSeparator());
                        break;
                    case MenuFlyoutItem flyoutItem:
                        var text = flyoutItem.Text;
                        menu.Items.Add(new PopupMenuItem(text, (_, _) => DispatcherQueue.TryEnqueue(() =>
                        {
                            var command = flyoutItem.Command;
                            var parameter = flyoutItem.CommandParameter;
                            if (command?.CanExecute(parameter) == true)
                            {
                                command.Execute(parameter);
                            }
                        })));
                        break;
                }
            }
            return menu;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern nint ExtractIconW(nint hInst, string pszExeFileName, uint nIconIndex);

        private static nint LoadProcessIcon()
        {
            try
            {
                var path = Environment.ProcessPath;
                return string.IsNullOrEmpty(path) ? 0 : ExtractIconW(0, path, 0);
            }
            catch (DllNotFoundException)
            {
                return 0;
            }
        }

        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            UnregisterPropertyChangedCallback(VisibilityProperty, visibilityToken);
            trayIcon?.Dispose();
            trayIcon = null;
            GC.SuppressFinalize(this);
        }
    }
}
