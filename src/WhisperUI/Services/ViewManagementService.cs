/*
 * Window helpers: one recolours the main window's title bar according to the dark-theme setting,
 * and the other searches the visual tree for the first element of a requested type.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;

namespace WhisperUI
{
    public class ViewManagementService
    {
        public static void ChangeTitleBarTheme()
        {
            var appView = App.MainWindow.AppWindow;
            if (AppGlobalSettings.UseDarkTheme)
            {
                // In dark theme the bar and buttons are transparent with white button glyphs,
                // including when the window is inactive.
                appView.TitleBar.BackgroundColor = Microsoft.UI.Colors.Transparent;
                appView.TitleBar.InactiveBackgroundColor = Microsoft.UI.Colors.Transparent;
                appView.TitleBar.ButtonBackgroundColor = Microsoft.UI.Colors.Transparent;
                appView.TitleBar.ButtonInactiveBackgroundColor = Microsoft.UI.Colors.Transparent;
                appView.TitleBar.ButtonInactiveForegroundColor = Microsoft.UI.Colors.White;
                appView.TitleBar.ButtonForegroundColor = Microsoft.UI.Colors.White;
            }
            else
            {
                appView.TitleBar.BackgroundColor = Windows.UI.Color.FromArgb(0xa0, 0x77, 0x19, 0xAA);
                appView.TitleBar.ButtonBackgroundColor = Windows.UI.Color.FromArgb(0xa0, 0x77, 0x19, 0xAA);
                // The inactive colours reuse the active RGB values with a lower alpha (0x32 rather
                // than 0xa0), so the bar fades when the window loses focus.
                appView.TitleBar.InactiveBackgroundColor = Windows.UI.Color.FromArgb(0x32, 0x77, 0x19, 0xAA);
                appView.TitleBar.ButtonInactiveBackgroundColor = Windows.UI.Color.FromArgb(0x32, 0x77, 0x19, 0xAA);
            }
        }

        /// <summary>
        /// Depth-first pre-order search: each child is tested before its descendants, and a child's
        /// whole subtree is searched before its next sibling. It returns null when depObj is null
        /// or no match exists.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }

                    T childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }

            return null;
        }
    }
}
