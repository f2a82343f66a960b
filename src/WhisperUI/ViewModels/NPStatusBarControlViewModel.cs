/*
 * Backs a status bar with bindable state and commands. Language choice flows through the injected
 * hub: LanguageCommand lists the hub's languages in a flyout, a pick runs SetLanguageCommand, and
 * the hub's change event writes the result back into CurrentLanguage for binding. Word wrap and
 * always-on-top are not stored here; they read and write a global setting and static callbacks.
 * The view must supply GetXamlRootCallback and LanguageButton before the settings and language
 * commands run.
 */
using System;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Newtonsoft.Json.Linq;
using ParallaxGalleryControl;

namespace WhisperUI
{
    public class NPStatusBarControlViewModel : ViewModelBase
    {

        /// <summary>
        /// Always On Top Project Window
        /// </summary>
        public static Func<bool> AlwaysOnTopGetCallback;
        /// <summary>
        /// Both callbacks are static, so whatever is assigned serves every instance of this class.
        /// </summary>
        public static Action<bool> AlwaysOnTopSetCallback;
        public Func<XamlRoot> GetXamlRootCallback;
        public FrameworkElement LanguageButton { get; set; }

        public NPStatusBarControlViewModel(IWebView2Hub webView2Hub)
        {
            // The commands read webView2Hub only when they execute, so building them before the
            // field is assigned is harmless.
            InitCommands();

            this.webView2Hub = webView2Hub;

            this.webView2Hub.CurrentLangugeChanged += WebView2Hub_CurrentLangugeChanged;
        }

        private void WebView2Hub_CurrentLangugeChanged(object sender, JObject e)
        {
            CurrentLanguage = e;
        }

        public bool AlwaysOnTop
        {
            // Reports false when no getter is assigned, and setting with no setter assigned does
            // nothing; neither accessor raises PropertyChanged.
            get => AlwaysOnTopGetCallback?.Invoke() ?? false;
            set => AlwaysOnTopSetCallback?.Invoke(value);
        }

        /// <summary>
        /// Command
        /// </summary>
        public SimpleCommand LanguageCommand, SetLanguageCommand, SettingsCommand, StatusCommand, WordWrapCommand;

        private JObject _currentLanguage;

        private void InitCommands()
        {
            //Commands------

            WordWrapCommand = new SimpleCommand(async _ =>
            {
                AppGlobalSettings.NotepadWordWrap = !AppGlobalSettings.NotepadWordWrap;
                // NotepadWordWrap only reads the global setting, so bindings need this explicit
                // notification to refresh.
                RaisePropertyChanged("NotepadWordWrap");
            });

            StatusCommand = new SimpleCommand(async _ =>
            {
            });

            SettingsCommand = new SimpleCommand(async _ =>
            {
                var son = await ApplicationShared.GetUserPageGroupAsync();
                var propertyPage = new SettingsUINavigationController(son);
                propertyPage.Version = 2;
                // When the settings page reports a focusable control, that control gets
                // programmatic focus.
                propertyPage.GotFocusableControl += (c, e) => { if (c is Control cc) cc.Focus(FocusState.Programmatic); };
                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(), "SCORPIOX_Code_Settings".Translate(), propertyPage, null, null, null);
            });

            SetLanguageCommand = new SimpleCommand(async lang =>
            {
                // Parameters that are not a JObject are ignored.
                if (lang is JObject jo)
                {
                    webView2Hub.SetLanguage(jo);
                }
            });

            LanguageCommand = new SimpleCommand(async _ =>
            {
                // A new flyout is built on each click, so it reflects the hub's current language
                // list; each item shows the language's "id" value and passes the whole JObject to
                // SetLanguageCommand.
                var mf = new MenuFlyout();

                foreach (var item in webView2Hub.Languages)
                {
                    mf.Items.Add(new MenuFlyoutItem() { Text = item.GetStringValue(@"id"), Command = SetLanguageCommand, CommandParameter = item });
                }

                mf.ShowAt(LanguageButton);
            });
        }

        public JObject CurrentLanguage { get => _currentLanguage; set => Set(ref _currentLanguage, value); }

        public bool NotepadWordWrap => AppGlobalSettings.NotepadWordWrap;

        private string _ConnectionState;
        /// <summary>
        /// The connection and message strings are plain bindable values; nothing in this class
        /// writes them.
        /// </summary>
        public string ConnectionState { get => _ConnectionState; set => Set(ref _ConnectionState, value); }

        private string _ConnectionUpload;
        public string ConnectionUpload { get => _ConnectionUpload; set => Set(ref _ConnectionUpload, value); }

        private string _ConnectionDownload;
        public string ConnectionDownload { get => _ConnectionDownload; set => Set(ref _ConnectionDownload, value); }

        private string _Message;
        /// <summary>
        /// 状态栏通知消息
        /// </summary>
        public string Message { get => _Message; set => Set(ref _Message, value); }

        private readonly IWebView2Hub webView2Hub;

        public override async Task LoadAsync()
        {
        }
    }
}
