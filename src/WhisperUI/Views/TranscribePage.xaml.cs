/*
 * Resolves the page's view model from the IOC container and hides the openai element when
 * IsTranscribeProApp is set. It also drives a horizontal scroller whose back and forward buttons
 * move it one viewport width at a time.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace WhisperUI;

public sealed partial class TranscribePage : Page
{
    public TranscribePageViewModel VM = IOC.Container.GetInstance<TranscribePageViewModel>();
    public TranscribePage()
    {
        this.InitializeComponent();
        if (AppGlobalSettings.IsTranscribeProApp)
        {
            openai.Visibility = Visibility.Collapsed;
        }
    }

    private void scroller_ViewChanging(object sender, ScrollViewerViewChangingEventArgs e)
    {
        // A 1.0 tolerance decides the back button: an offset of 0.5 hides it, 1.5 shows it, and
        // exactly 1.0 leaves it unchanged.
        if (e.FinalView.HorizontalOffset < 1.0)
        {
            ScrollBackBtn.Visibility = Visibility.Collapsed;
        }
        else if (e.FinalView.HorizontalOffset > 1.0)
        {
            ScrollBackBtn.Visibility = Visibility.Visible;
        }

        // The same tolerance applies at the far end: with ScrollableWidth 500, a final offset of
        // 499.5 hides the forward button and 498 shows it.
        if (e.FinalView.HorizontalOffset > scroller.ScrollableWidth - 1.0)
        {
            ScrollForwardBtn.Visibility = Visibility.Collapsed;
        }
        else if (e.FinalView.HorizontalOffset < scroller.ScrollableWidth - 1.0)
        {
            ScrollForwardBtn.Visibility = Visibility.Visible;
        }
    }

    private void scroller_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        UpdateScrollButtonsVisibility();
    }

    /// <summary>
    /// Only the forward button is set here, and it shows whenever the content is wider than the
    /// viewport; the back button changes only in scroller_ViewChanging.
    /// </summary>
    private void UpdateScrollButtonsVisibility()
    {
        if (scroller.ScrollableWidth > 0.0)
        {
            ScrollForwardBtn.Visibility = Visibility.Visible;
        }
        else
        {
            ScrollForwardBtn.Visibility = Visibility.Collapsed;
        }
    }

    private void ScrollBackBtn_Click(object sender, RoutedEventArgs e)
    {
        scroller.ChangeView(scroller.HorizontalOffset - scroller.ViewportWidth, null, null);
        // Focus moves to the forward button, because scroller_ViewChanging can collapse the back
        // button once the target offset falls below 1.
        this.ScrollForwardBtn.Focus(FocusState.Programmatic);
    }

    private void ScrollForwardBtn_Click(object sender, RoutedEventArgs e)
    {
        scroller.ChangeView(scroller.HorizontalOffset + scroller.ViewportWidth, null, null);
        this.ScrollBackBtn.Focus(FocusState.Programmatic);
    }
}
