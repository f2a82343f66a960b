/*
 * Wraps a XAML Frame for page navigation and back-stack handling. Each call does nothing when no
 * frame has been assigned.
 */
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

public class NavigationService : INavigation
{
    public Frame? AppFrame { get; set; }

    /// <summary>
    /// Empties the back stack so the user cannot go back past the current page.
    /// </summary>
    public void Clear()
    {
        if (AppFrame == null)
        {
            return;
        }
        AppFrame?.BackStack?.Clear();
    }
    public void Navigate(Type page, object p)
    {
        if (AppFrame == null)
        {
            return;
        }
        AppFrame?.Navigate(page, p);
    }

    public void Navigate(Type page)
    {
        AppFrame?.Navigate(page);
    }


    /// <summary>
    /// Returns true only when the frame existed and had a page to go back to.
    /// </summary>
    public bool TryGoBack()
    {
        if (AppFrame == null)
        {
            return false;
        }
        if (AppFrame.CanGoBack)
        {
            AppFrame?.GoBack();
            return true;
        }
        else
        {
            return false;
        }
    }
}
