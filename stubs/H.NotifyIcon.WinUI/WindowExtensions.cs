// Stand-in for H.NotifyIcon.WinUI's window extensions (not served by NuGet here): Hide(true), which App calls
// when the main window is closed to the tray. The window is hidden; the efficiency mode flag only lowers the
// process's priority in the real library and is not applied here.
using Microsoft.UI.Xaml;

namespace H.NotifyIcon
{
    public static class WindowExtensions
    {
        public static void Hide(this Window window, bool enableEfficiencyMode = true)
        {
            window.AppWindow.Hide();
        }
    }
}
