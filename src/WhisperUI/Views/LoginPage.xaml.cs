/*
 * Code-behind for a login page. The constructor stores the newest instance in a static field,
 * wires Enter-key handlers on the email and password boxes, and gives the view model a completion
 * callback. The navigation parameter sets the page mode: the string "SignIn" selects LogIn, and
 * anything else selects SignUp. Pressing Enter runs the view model's continue command only when
 * the mode fits that box and the needed fields are filled.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using MoviesFinder;
using System;
using static System.SystemExtension;
using Windows.Media.Capture.Core;
using Windows.Storage;

namespace WhisperUI
{
    public sealed partial class LoginPage : Page, NativeNavigable, IDismissable
    {
        private LoginPageViewModel VM = (LoginPageViewModel)IOC.Container.GetInstance(typeof(LoginPageViewModel));

        public static LoginPage Instance;
        public LoginPage()
        {
            // Each new page overwrites this static field, so it refers to the most recently
            // constructed page.
            Instance = this;
            this.InitializeComponent();
            this.Loaded += Page_Loaded;
            this.IXREVIK_LoginPage_EnterEmailTextBlock.KeyDown += IXREVIK_LoginPage_EnterEmailTextBlock_KeyDown;
            this.IXREVIK_LoginPage_EnterEmailPasswordBox.KeyDown += IXREVIK_LoginPage_EnterEmailPasswordBox_KeyDown;

            // When login completes, the page first hides itself through HideSelf, then runs the
            // shared static callback, then invokes a native handler looked up by name with a null
            // argument.
            VM.LogInCompleted = async () =>
            {
                this.HideSelf?.Invoke();
                LoginCompletedCallback?.Invoke();
                ConstantValues.NativeHandlers["NetworkPageRestoreQuite"]?.Invoke(null);
            };

            // The apple element stays in its default state unless this is an iOS build with the
            // named feature flag.
            if (AppGlobalSettings.IsIOSApp && extensionfeatureflag.HasFeatureFlag("IXREVIK_IOS_APPLEIN"))
            {
                apple.Visibility = Visibility.Visible;
            }
        }

        private void IXREVIK_LoginPage_EnterEmailPasswordBox_KeyDown(object sender, Microsoft.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                // Submits only in Password mode, and only when both email and password are
                // non-empty.
                if (VM.PageType == LoginPageType.Password && VM.Email.IsNotEmptyItems() && VM.Password.IsNotEmptyItems())
                {
                    VM.ContinueCommand?.Execute(null);
                }
            }
        }

        private void IXREVIK_LoginPage_EnterEmailTextBlock_KeyDown(object sender, Microsoft.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                if (VM.PageType == LoginPageType.LogIn && VM.Email.IsNotEmptyItems())
                {
                    VM.ContinueCommand?.Execute(null);
                }
            }
        }

        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
        }

        protected override void OnNavigatedTo(Microsoft.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            RaiseOnNavigatedTo(e.Parameter);
        }


        public void RaiseOnNavigatedTo(object e)
        {

            if (e is string str)
            {
                switch (str)
                {
                    case "SignIn":
                        VM.PageType = LoginPageType.LogIn;
                        break;
                    default:
                        VM.PageType = LoginPageType.SignUp;
                        break;
                }
            }
            else
            {
                // A null or non-string parameter also falls back to SignUp.
                VM.PageType = LoginPageType.SignUp;
            }
        }


        public System.Action HideSelf { get; set; }
        /// <summary>
        /// Because this is static, a callback set here applies to every page instance.
        /// </summary>
        public static System.Action LoginCompletedCallback { get; set; }
    }
}
