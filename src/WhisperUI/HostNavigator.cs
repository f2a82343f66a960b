/*
 * Navigates the app's Frame with a drill-in transition and no parameter; GoBack does nothing when
 * there is no back history.
 */
using Microsoft.UI.Xaml.Media.Animation;

namespace WhisperUI;
public class HostNavigator : IHostNavigator
{
    public Microsoft.UI.Xaml.Controls.Frame AppFrame { get; set; }
    public void GoBack()
    {
        if (AppFrame.CanGoBack)
        {
            AppFrame.GoBack();
        }
    }

    public void NavigateTo(Type page)
    {
        AppFrame.Navigate(page, null, new DrillInNavigationTransitionInfo());
    }
}
