/*
 * Code-behind for a sign-in page that uses Microsoft Passport through MicrosoftPassportHelper. On
 * navigation it checks whether Passport is available and sets the status text; if it is not, it
 * also recolors the status panel and disables the sign-in button. Clicking the button clears the
 * error text and tries to create a passport key. Success navigates to PassMainPage; failure shows
 * a translated invalid-credentials message.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;

using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;

using CommunityToolkit.WinUI.Animations;

using Microsoft.ML.OnnxRuntimeGenAI;
using Microsoft.UI;
using Microsoft.UI.Composition.SystemBackdrops;
using Microsoft.UI.Input;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.Web.WebView2.Core;
using Windows.ApplicationModel;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Graphics;
using Windows.System;
using Windows.System.Profile;
using Windows.UI;

using WinUIEx;

using PasswordHello.Services;

using NAVBTN = Microsoft.UI.Xaml.Controls.NavigationViewItem;
using DispatcherQueueHandler = Microsoft.UI.Dispatching.DispatcherQueueHandler;
using Microsoft.UI.Xaml.Input;
namespace WhisperUI;
public sealed partial class PinPage : Page
{
    /// <summary>
    /// The field initializer runs before the constructor, so the view model is resolved from the
    /// container before InitializeComponent builds the XAML.
    /// </summary>
    public PinPageViewModel VM = IOC.Container.GetInstance<PinPageViewModel>();

    public PinPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Overrides the OnNavigatedTo
    /// </summary>
    /// <param name="e">NavigationEventArgs</param>
    protected async override void OnNavigatedTo(NavigationEventArgs e)
    {
        // Check if the Microsoft Passport is available
        if (await MicrosoftPassportHelper.MicrosoftPassportAvailableCheckAsync() == true)
        {
            PassportStatusText.Text = "PasswordHello_PassportStatusText_IsReady".Translate();
        }
        else
        {
            // Fully opaque (alpha 255) brush with RGB 50, 170, 207.
            PassportStatus.Background = new SolidColorBrush(Windows.UI.Color.FromArgb(255, 50, 170, 207));
            PassportStatusText.Text = "PasswordHello_PassportStatusText_NotReady".Translate();
            // With the button disabled, SignInPassportAsync cannot be started from the button.
            PassportSignInButton.IsEnabled = false;
        }
    }

    /// <summary>
    /// Event when the button has pressed
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">RoutedEventArgs</param>
    private async void PassportSignInButton_Click(object sender, RoutedEventArgs e)
    {
        // Cleared before the await so a message from an earlier failed attempt is not shown while
        // key creation runs.
        ErrorMessage.Text = string.Empty;

        await SignInPassportAsync();
    }


    private void RegisterButtonTextBlock_OnPointerPressed(object sender, PointerRoutedEventArgs e)
    {
        // Pressing the register text only clears the error message.
        ErrorMessage.Text = string.Empty;
    }

    /// <summary>
    /// Signs into the application using Microsoft Passport
    /// </summary>
    private async Task SignInPassportAsync()
    {
        // Attempt to create a passport key
        if (await MicrosoftPassportHelper.CreatePassportKeyAsync())
        {
            // Reached only when CreatePassportKeyAsync returns true.
            Frame.Navigate(typeof(PassMainPage));
        }
        else
        {
            ErrorMessage.Text = "PasswordHello_InvalidCredentials".Translate();
        }
    }
}
