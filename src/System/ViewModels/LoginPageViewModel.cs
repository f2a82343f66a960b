/*
 * Drives a multi-step email sign-in flow in which PageType selects the current step and
 * ContinueCommand branches on it to validate the email, look up the account, send or check a pass
 * code, set a new password, or log in with a password. Paths that obtain a token pass it to
 * TryLogInAsync, which stores it globally and raises LogInCompleted. The constructor subscribes to
 * the view model's own PropertyChanged so each PageType notification records a page view. Commands
 * hold IsBusy true while they run, and some prompts are shown with platform-specific dialogs for
 * iOS, Android or Windows popups.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;

namespace System
{
    /// <summary>
    /// Steps of the login flow; ContinueCommand dispatches on the current value, and a new view
    /// model starts on SignUp because it is the first member (value 0) and _pageType is never
    /// initialised.
    /// </summary>
    public enum LoginPageType
    {
        SignUp,
        LogIn,
        Password,
        CreatePassword,
        Code,
    }
}

namespace WhisperUI
{
    public class LoginPageViewModel : ViewModelBase
    {
        private readonly IAppSettings appSettings;
        private readonly IUserNotificationCenter userNotificationCenter;
        private readonly IDialogAlertFactory dialogAlertFactory;
        private readonly INavigation navigation;
        private readonly IUserManagement userManagement;
        /// <summary>
        /// Backend used for account lookup, pass code sending and checking, password update and
        /// password login, all keyed by Email.
        /// </summary>
        private readonly ISPIMDbService sPIMDbService;

        /// <summary>
        /// These public command fields are assigned by InitCommands, which runs first in the
        /// constructor, so they are set before the constructor returns.
        /// </summary>
        public SimpleCommand LogInCommand;

        public SimpleCommand SignUpCommand;

        public SimpleCommand SignInCommand;

        public SimpleCommand ConfirmCommand;

        public SimpleCommand ResendEmailCommand;

        public SimpleCommand ContinueCommand;

        public SimpleCommand CreatePasswordCommand;

        public SimpleCommand PasswordLogInCommand;

        public SimpleCommand ForgotPasswordCommand;

        /// <summary>
        /// Backs Error; the Email and PassCode setters clear it when the user edits either field.
        /// </summary>
        private string _errorMessage;

        private string _desc;
        private string _PassCode;
        private string _mail;
        /// <summary>
        /// Backs PasswordLevel, which the Password setter derives from the advisor score.
        /// </summary>
        private double _passwordLevel;
        private string _password;
        private bool _wantEmail;
        private LoginPageType _pageType;
        private ObservableCollection<IItem> _item2;

        /// <summary>
        /// The customEvent argument goes into the get-only CustomEvent property rather than a
        /// field, which the tracking handler and the StartOp scopes rely on.
        /// </summary>
        public LoginPageViewModel(IAppSettings appSettings, IUserNotificationCenter userNotificationCenter, IDialogAlertFactory dialogAlertFactory, INavigation navigation, IUserManagement userManagement, ICustomEvent customEvent, ISPIMDbService sPIMDbService)
        {
            // Calling InitCommands before the services are stored works because the command
            // lambdas read the fields only when they execute, not when they are created.
            InitCommands();

            this.appSettings = appSettings;
            this.userNotificationCenter = userNotificationCenter;
            this.dialogAlertFactory = dialogAlertFactory;
            this.navigation = navigation;
            this.userManagement = userManagement;
            CustomEvent = customEvent;
            this.sPIMDbService = sPIMDbService;
            // Every PropertyChanged raised by this object reaches the handler, which filters for
            // PageType.
            PropertyChanged += LoginPageViewModel_PropertyChanged;
        }

        /// <summary>
        /// Records a login page view with the new PageType name and the current Email; Email can
        /// still be null here, which the string dictionary accepts as a value.
        /// </summary>
        private void LoginPageViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PageType))
            {
                CustomEvent.TrackView(CustomPageViewNames.LoginPage, new Dictionary<string, string>() { { "PageType", PageType.ToString() }, { "Email", Email } });
            }
        }

        private void InitCommands()
        {
            // Token-based sign-in through userManagement; an empty token is ignored by
            // TryLogInAsync, so the page stays as it is and IsBusy returns to false.
            SignInCommand = new SimpleCommand(
             async (_) =>
             {
                 IsBusy = true;
                 string token = await userManagement.SignInAsync();
                 await TryLogInAsync(token);
                 IsBusy = false;
             });

            // SignUpCommand and LogInCommand only switch PageType; the page-view tracking reacts
            // through the PropertyChanged handler.
            SignUpCommand = new SimpleCommand(
             async (_) =>
             {
                 PageType = LoginPageType.SignUp;
             });

            LogInCommand = new SimpleCommand(
           async (_) =>
           {
               PageType = LoginPageType.LogIn;
           });

            CreatePasswordCommand = new SimpleCommand(
           async (_) =>
           {
           });

            PasswordLogInCommand = new SimpleCommand(
           async (_) =>
           {
           });

            // Resends the pass code to Email and, on success, shows a confirmation; a false result
            // shows nothing and only clears IsBusy.
            ResendEmailCommand = new SimpleCommand(
           async (_) =>
           {
               IsBusy = true;
               // ConfigureAwait(true) resumes on the captured context, so the dialogs and property
               // sets that follow run where the await began.
               if (await sPIMDbService.SentPassCodeAsync(Email).ConfigureAwait(true))
               {
                   // iOS shows the message on the page at the top of the IDismissables stack; the
                   // null-conditional passes null if that stack itself is null.
                   if (AppGlobalSettings.IsIOSApp)
                   {
                       await XamarinExtension.WriteMessage(Extension.Translate("SCORPIOX_Code_ResendEmail_Content"), MessageTarget.Both, LogLevel.Message, Extension.Translate("SCORPIOX_Code_ResendEmail_Title"),
                       XamarinExtension.IDismissables?.Peek() as Microsoft.UI.Xaml.Controls.Page, null, null);

                   }
                   else
                   {
                       if (AppGlobalSettings.IsDroidApp)
                       {
                           // The Android dialog call is not awaited, so IsBusy drops to false as
                           // soon as the dialog is started, not when it is dismissed.
                           dialogAlertFactory.Create("LoginPageCommand")
                           .StartDialog(Extension.Translate("SCORPIOX_Code_ResendEmail_Title"),
                           Extension.Translate("SCORPIOX_Code_ResendEmail_Content"),
                           null, Extension.Translate("OK"), () =>
                           {
                           }, () =>
                           {
                           });
                       }
                       else
                       {
                           // The Windows popup is awaited, so IsBusy stays true until the user
                           // picks one of the two commands; DefaultCommandIndex 1 makes the second
                           // (OK) the default.
                           await new Windows.UI.Popups.MessageDialog(Extension.Translate("SCORPIOX_Code_ResendEmail_Content"),
                           Extension.Translate("SCORPIOX_Code_ResendEmail_Title"))
                           {
                               Commands =
                               {
                               new Windows.UI.Popups.UICommand
                               {
                                   Label = Extension.Translate("SCORPIOX_Code_ResendEmail_HelpCentre"), Invoked =(a)=>
                                   {

                                   },
                                   },
                               new Windows.UI.Popups.UICommand
                               {
                                   Label = Extension.Translate("SCORPIOX_Code_ResendEmail_OK"), Invoked =(a)=>
                                   {

                                   }
                                   },
                               },
                               DefaultCommandIndex = 1
                           }.ShowAsync();
                       }
                   }
               }
               IsBusy = false;
           });

            // Sends a pass code and, on success, moves to the Code step with a description whose
            // "XXX" placeholder is replaced by the Email value; on failure the page does not
            // change.
            ForgotPasswordCommand = new SimpleCommand(
           async (_) =>
           {
               IsBusy = true;
               if (await sPIMDbService.SentPassCodeAsync(Email).ConfigureAwait(true))
               {
                   PageType = LoginPageType.Code;
                    Desc = Extension.Translate("SCORPIOX_Code_CheckEmailBox").Replace("XXX", Email);
                   Error = string.Empty;
               }
               IsBusy = false;
           });

            // Single Continue action whose behaviour depends on the current step; each branch runs
            // inside a StartOp scope that the using disposes even if an await throws.
            ContinueCommand = new SimpleCommand(
           async (_) =>
           {
               IsBusy = true;


               // LogIn step: an email failing either check shows the invalid-email error; a found
               // account advances to Password, otherwise the user is offered sign-up or retry, and
               // retry leaves the step unchanged.
               if (PageType == LoginPageType.LogIn)
               {
                   using (CustomEvent.StartOp("LoginPageViewModel_Login"))
                   {
                       // Both checks must pass: EmailIsValid and a non-empty Email.
                       if (!EmailValidator.EmailIsValid(Email) || Email.IsEmptyItems())
                       {
                           Error = Extension.Translate("SCORPIOX_Code_EmailInvalid");
                       }
                       else
                       {
                           Error = string.Empty;
                           bool result = await sPIMDbService.FindAsync(Email).ConfigureAwait(true);
                           if (result)
                           {
                               PageType = LoginPageType.Password;
                           }
                           else
                           {
                               // Only iOS devices that are not iPads take the BuildMenu path;
                               // every other case falls through to the Android check below.
                               if (AppGlobalSettings.IsIOSApp && !XamarinExtension.IsiPad)
                               {
                                   XamarinExtension.BuildMenu(new Dictionary<string, Action> {
                                       { Extension.Translate("SCORPIOX_Code_SIGNUP"), () =>
                                           {
                                               PageType = LoginPageType.SignUp;
                                           }  },
                                     { Extension.Translate("SCORPIOX_Code_TRYAGAIN"), () =>
                                               {

                                               }},
                                   }, LoginPage.Instance, LoginPage.Instance, Extension.Translate("SCORPIOX_Code_NoAccountFound_Title"),
                                   Extension.Translate("SCORPIOX_Code_NoAccountFound_Content"), null, null, null);
                               }
                               else
                               {
                                   if (AppGlobalSettings.IsDroidApp)
                                   {
                                       // The first action (sign up) switches to the SignUp step
                                       // and the second (try again) does nothing; as with the
                                       // resend dialog, the call is not awaited.
                                       dialogAlertFactory.Create("LoginPageCommand")
                                       .StartDialog(Extension.Translate("SCORPIOX_Code_NoAccountFound_Title"),
                                       Extension.Translate("SCORPIOX_Code_NoAccountFound_Content"),
                                       Extension.Translate("SCORPIOX_Code_SIGNUP"),
                                       Extension.Translate("SCORPIOX_Code_TRYAGAIN"), () =>
                                       {
                                           PageType = LoginPageType.SignUp;
                                       }, () =>
                                       {
                                       });
                                   }
                                   else
                                   {
                                       // Awaited Windows popup: Invoked on the first command
                                       // switches to SignUp, and the default second command leaves
                                       // the LogIn step in place.
                                       await new Windows.UI.Popups.MessageDialog(Extension.Translate("SCORPIOX_Code_NoAccountFound_Content"),
                                       Extension.Translate("SCORPIOX_Code_NoAccountFound_Title"))
                                       {
                                           Commands =
                                             {
                                             new Windows.UI.Popups.UICommand
                                             {
                                                 Label = Extension.Translate("SCORPIOX_Code_SIGNUP"), Invoked =(a)=>
                                                 {
                                                     PageType = LoginPageType.SignUp;
                                                 },
                                                 },
                                             new Windows.UI.Popups.UICommand
                                             {
                                                 Label = Extension.Translate("SCORPIOX_Code_TRYAGAIN"), Invoked =(a)=>
                                                 {

                                                     }
                                                 },
                                             },
                                         DefaultCommandIndex = 1
                                       }.ShowAsync();
                                   }

                               }
                           }
                       }
                   }
               }
               else if (PageType == LoginPageType.SignUp)
               {
                   // SignUp step: an email that already has an account is sent to the Password
                   // step instead; otherwise a pass code is sent and the flow moves to Code with
                   // the same placeholder-filled description as ForgotPasswordCommand.
                   using (CustomEvent.StartOp("LoginPageViewModel_SignUp"))
                   {
                       if (!EmailValidator.EmailIsValid(Email) || Email.IsEmptyItems())
                       {
                           Error = Extension.Translate("SCORPIOX_Code_EmailInvalid");
                       }
                       else
                       {
                           Error = string.Empty;
                           if (await sPIMDbService.FindAsync(Email).ConfigureAwait(true))
                           {
                               PageType = LoginPageType.Password;
                           }
                           else
                           {
                               if (await sPIMDbService.SentPassCodeAsync(Email).ConfigureAwait(true))
                               {
                                   PageType = LoginPageType.Code;
                                   Desc = Extension.Translate("SCORPIOX_Code_CheckEmailBox").Replace("XXX", Email);
                                   Error = string.Empty;
                               }
                           }
                       }
                   }
               }
               else if (PageType == LoginPageType.CreatePassword)
               {
                   // CreatePassword step: the pass code verified on the Code step authorises the
                   // update, and then the new password is used to log in; if the update returns
                   // false, nothing changes and no error is shown.
                   using (CustomEvent.StartOp("LoginPageViewModel_CreatePassword"))
                   {
                       if (await sPIMDbService.UpdatePasswordAsync(Email, Password, PassCode).ConfigureAwait(true))
                       {
                           string token = await sPIMDbService.LogInAsync(Email, Password).ConfigureAwait(true);
                           await TryLogInAsync(token).ConfigureAwait(true);
                       }
                   }
               }
               else if (PageType == LoginPageType.Password)
               {
                   using (CustomEvent.StartOp("LoginPageViewModel_Password"))
                   {
                       // An empty token from LogInAsync is treated as a wrong password; a
                       // non-empty one completes the login.
                       string token = await sPIMDbService.LogInAsync(Email, Password).ConfigureAwait(true);
                       if (token.IsEmptyItems())
                       {
                           Error = Extension.Translate("SCORPIOX_Code_PasswordWrong");
                       }
                       else
                       {
                           await TryLogInAsync(token).ConfigureAwait(true);
                       }
                   }

               }
               else if (PageType == LoginPageType.Code)
               {
                   using (CustomEvent.StartOp("LoginPageViewModel_ResetPassword"))
                   {
                       // Code step: a rejected code shows an error, while an accepted one moves to
                       // CreatePassword and blanks Password, which through its setter also
                       // recomputes PasswordLevel for the empty value.
                       if (!await sPIMDbService.CheckPassCodeAsync(Email, PassCode).ConfigureAwait(true))
                       {
                           Error = Extension.Translate("SCORPIOX_Code_PassCodeWrong");
                       }
                       else
                       {
                           PageType = LoginPageType.CreatePassword;
                           Password = string.Empty;
                           Error = string.Empty;
                       }
                   }
               }
               // Reached after whichever branch ran, including a PageType that matched no branch.
               IsBusy = false;
           });
        }

        /// <summary>
        /// Raised by TryLogInAsync only after AppGlobalSettings.UserID has been set; null-safe when
        /// no handler is attached.
        /// </summary>
        public Action LogInCompleted
        {
            get; set;
        }

        /// <summary>
        /// Receives the login token under the name userId and stores it as the global UserID; an
        /// empty value is ignored. There is no await inside, so the returned task is already
        /// complete.
        /// </summary>
        private async Task TryLogInAsync(string userId)
        {
            if (userId.IsNotEmptyItems())
            {
                AppGlobalSettings.UserID = userId;
                LogInCompleted?.Invoke();
            }
        }

        public string Error
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                Set(nameof(Error), ref _errorMessage, value);
            }
        }

        public string Desc
        {
            get => _desc;
            set
            {
                Set(nameof(Desc), ref _desc, value);
            }
        }

        public string PassCode
        {
            // Editing the code clears any shown error before the new value is stored, so a
            // wrong-code message disappears as soon as the user types.
            get => _PassCode; set
            {
                if(Error.IsNotEmptyItems())
                {
                    Error = string.Empty;
                }
                Set(nameof(PassCode), ref _PassCode, value);
            }
        }

        public string Email
        {
            // Same error clearing as PassCode, so the invalid-email or not-found state is reset on
            // edit.
            get => _mail; set
            {
                if (Error.IsNotEmptyItems())
                {
                    Error = string.Empty;
                }
                Set(nameof(Email), ref _mail, value);
            }
        }

        public double PasswordLevel
        {
            get
            {
                return _passwordLevel;
            }
            set
            {
                Set(nameof(PasswordLevel), ref _passwordLevel, value);
            }
        }

        /// <summary>
        /// Each assignment stores the value and then recomputes PasswordLevel from it, so the
        /// strength meter follows every keystroke.
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                Set(nameof(Password), ref _password, value);
                int score = PasswordAdvisor.CheckScore(value);
                // The factor is 100/7, so a score of 7 gives 100 and a score of 3 gives about
                // 42.86.
                PasswordLevel = score * 14.285714285714286;
            }
        }

        public bool WantEmail
        {
            get
            {
                return _wantEmail;
            }
            set
            {
                Set(nameof(WantEmail), ref _wantEmail, value);
            }
        }

        public LoginPageType PageType
        {
            get
            {
                return _pageType;
            }
            set
            {
                Set(nameof(PageType), ref _pageType, value);
            }
        }

        public ObservableCollection<IItem> Items
        {
            get => _item2; set
            {
                Set(nameof(Items), ref _item2, value);
            }
        }

        /// <summary>
        /// Assigned only in the constructor; used for page-view tracking and for the StartOp scopes
        /// in ContinueCommand.
        /// </summary>
        public ICustomEvent CustomEvent
        {
            get;
        }

        /// <summary>
        /// Loading does no work; the finally block only ensures IsBusy ends false.
        /// </summary>
        public override async Task LoadAsync()
        {
            try
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
