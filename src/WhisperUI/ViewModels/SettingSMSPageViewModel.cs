/*
 * Backs a settings page with commands that navigate back, open a feedback mail draft or open
 * external web pages, plus two toggles stored in the injected settings store. The toggles read
 * their value from the store as text parsed to bool and write it back as the bool's text, so the
 * backing fields are only passed to the base class Set call. Links go through
 * GlobalApp.OpenFileAsync when the macOS Skia flag is set, and to the Windows shell otherwise.
 */
using System;
using System.Threading.Tasks;

namespace WhisperUI
{
    public class SettingSMSPageViewModel : dalnefen.Toolkit14.ViewModelBase
    {
        private readonly IHostNavigator hostNavigator;
        private readonly ISMSAppSettings appSettings;
        public Func<string> GetIMDbIDAction;
        /// <summary>
        /// The commands are built before the fields are assigned, which works because the lambdas
        /// only read hostNavigator and appSettings when a command runs, after the constructor has
        /// finished.
        /// </summary>
        public SettingSMSPageViewModel(IHostNavigator hostNavigator, ISMSAppSettings appSettings)
        {
            InitCommands();
            this.hostNavigator = hostNavigator;
            this.appSettings = appSettings;
        }

        public SimpleCommand GobackCommand { get; set; }
        public SimpleCommand FeedbackCommand { get; set; }
        public SimpleCommand PrivacyCommand { get; set; }
        public SimpleCommand HelpCommand { get; set; }
        public SimpleCommand WebSiteCommand { get; set; }
        #region Private methods
        private void InitCommands()
        {
            // Going back is left entirely to the injected navigator; this command, like the
            // others, ignores its parameter.
            GobackCommand = new(p =>
            {
                hostNavigator.GoBack();
            });

            FeedbackCommand = new(async (p) =>
            {
                var email = "support@mediaapp.example";
                // The subject is a fixed prefix plus the stored user tracking ID, escaped with
                // Uri.EscapeDataString so spaces and reserved characters stay intact inside the
                // mailto query.
                var subject = $"mailto:{email}?subject={Uri.EscapeDataString("Scorpio Media Server v6 - REF: " + appSettings.UserIDTracker)}&body={Uri.EscapeDataString("")}";
                // On the non-macOS path, UseShellExecute lets the OS default handler open the
                // mailto URI instead of treating it as an executable path.
                if (AppGlobalSettings.IsSkiaMacOSApp)
                    await GlobalApp.OpenFileAsync(subject);
                else
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(subject) { UseShellExecute = true });
            });

            PrivacyCommand = new(async (p) =>
            {
                var url = "https://docs.mediaapp.example/documents/pp.html";
                // On the non-macOS path, cmd.exe with /c start asks the Windows shell to open the
                // URL with its default handler, and the console then exits.
                if (AppGlobalSettings.IsSkiaMacOSApp)
                    await GlobalApp.OpenFileAsync(url);
                else
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("cmd.exe", "/c start " + url));
            });

            HelpCommand = new(async (p) =>
            {
                var url = "https://blog.mediaapp.example";
                if (AppGlobalSettings.IsSkiaMacOSApp)
                    await GlobalApp.OpenFileAsync(url);
                else
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("cmd.exe", "/c start " + url));
            });

            WebSiteCommand = new(async (p) =>
            {
                var url = "https://mediaapp.example";
                if (AppGlobalSettings.IsSkiaMacOSApp)
                    await GlobalApp.OpenFileAsync(url);
                else
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("cmd.exe", "/c start " + url));
            });
        }
        #endregion
        private string _dropUrl;
        public string BackdropUrl
        {
            get
            {
                return _dropUrl;
            }
            set
            {
                Set("BackdropUrl", ref _dropUrl, value);
            }
        }
        private bool _AutoStart;
        public bool AutoStart
        {
            get
            {
                // The stored setting is text: bool.Parse accepts True or False in any letter case
                // and throws on anything else.
                return bool.Parse(appSettings.AutoStart);
            }
            set
            {
                Set("AutoStart", ref _AutoStart, value);
                // value.ToString() writes True or False, the exact forms that bool.Parse reads
                // back in the getter.
                appSettings.AutoStart = value.ToString();
                // The startup registration follows every assignment, so setting true twice calls
                // AddInStartUp twice.
                if (value)
                {
                    StartUpManager.AddInStartUp();
                }
                else
                    StartUpManager.RemoveFromStartUp();
            }
        }

        private bool _SendLog;
        public bool SendLog
        {
            get
            {
                // Like AutoStart, this getter ignores its backing field and parses the stored text
                // on every read.
                return bool.Parse(appSettings.SendLog);
            }
            set
            {
                Set("SendLog", ref _SendLog, value);
                appSettings.SendLog = value.ToString();
            }
        }
        public override async Task LoadAsync()
        {

        }
    }

}
