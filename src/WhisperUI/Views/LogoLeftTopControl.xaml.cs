/*
 * Builds a header control with a back command. The command clears both runtime app flags and asks
 * the main window to navigate the root to AppSelectionPage. When IsAIPhotoVideoUpscalerAppForced
 * is true, a root-change handler hides the back button on AppSelectionPage and shows it on any
 * other page.
 */
using ParallaxGalleryControl;
using Windows.System;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml;

namespace WhisperUI;

public sealed partial class LogoLeftTopControl : UserControl
{
    public SimpleCommand BackCommand;

    public LogoLeftTopControl()
    {
        this.InitializeComponent();

        // A null flag counts as false here, so the XAML margin is kept unless the flag is exactly
        // true.
        if (AppGlobalSettings.IsSkiaMacOSApp == true)
        {
            appNameText.Margin = new Thickness(0, 0, 0, 0);
        }

        BackCommand = new SimpleCommand((_) =>
        {
            // Both nullable flags go back to null before navigating, so the next page sees neither
            // runtime choice set.
            AppGlobalSettings.RuntimeIsAIPhotoVideoUpscalerApp = default(bool?);
            AppGlobalSettings.RuntimeIsMegaZoomApp = default(bool?);
            // If no root callback is registered, the ?. makes this do nothing.
            MainWindow.NavigateRootCallback?.Invoke(typeof(AppSelectionPage));
        });

        MainWindow.NavigateRootChanged += (a, b) =>
        {
            if (AppGlobalSettings.IsAIPhotoVideoUpscalerAppForced == true)
            {
                // When the forced flag is not true, the button's visibility is left as it was.
                if (a is AppSelectionPage)
                    backbutton.Visibility = Visibility.Collapsed;
                else
                    backbutton.Visibility = Visibility.Visible;
            }
        };
    }
}
