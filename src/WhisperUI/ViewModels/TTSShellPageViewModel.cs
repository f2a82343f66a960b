/*
 * Builds the shell page's navigation menu, gives each menu entry its own Frame, exposes back
 * navigation, and starts an HTTP server when the page loads. The constructor stores the injected
 * services and creates two commands. LoadAsync then fills MenuItems, picks the first entry, maps
 * entry titles to frames, and hands the first entry's frame to Navigation. GetXamlRootCallback
 * must be assigned before LoadAsync, which calls it without a null check.
 */
using dalnefen.Toolkit14;

using CommunityToolkit.WinUI.UI.Controls;

using H.NotifyIcon;


using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;


using static System.Net.WebRequestMethods;

using MenuItem = dalnefen.Toolkit14.MenuItem;

namespace WhisperUI
{
    public class TTSShellPageViewModel : dalnefen.Toolkit14.ViewModelBase
    {
        private readonly dalnefen.Toolkit14.IPlatformFeature _platformFeature;
        private readonly dalnefen.Toolkit14.ISPIMDbService sPIMDbService;
        private readonly dalnefen.Toolkit14.IMemCacheIDGroup memCacheIDGroup;
        private readonly dalnefen.Toolkit14.IUserNotificationCenter userNotificationCenter;
        private readonly dalnefen.Toolkit14.IDeviceTunnel _deviceTunnel;
        private readonly dalnefen.Toolkit14.IUserManagement userManagement;
        private readonly dalnefen.Toolkit14.IAppSettings appSettings;
        private readonly IHttpStartServer httpStartServer;
        private readonly dalnefen.Toolkit14.ICustomEvent customEvent;

        public INavigation Navigation { get; }
        public IDownloadManager DownloadManager { get; }

        /// <summary>
        /// Starts empty and is filled only by LoadAsync, so bindings see entries appear in the
        /// order they are added there.
        /// </summary>
        public ObservableCollection<MenuItem> MenuItems = new ObservableCollection<MenuItem>();
        /// <summary>
        /// Keyed by translated menu title; Dictionary.Add throws on a repeated key, so every menu
        /// entry needs a distinct title.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, Microsoft.UI.Xaml.Controls.Frame> Frames = new System.Collections.Generic.Dictionary<string, Microsoft.UI.Xaml.Controls.Frame>();
        public SimpleCommand ProfileCommand, SignCommand;
        public System.Func<Microsoft.UI.Xaml.XamlRoot> GetXamlRootCallback;
        public Action<Microsoft.UI.Xaml.UIElement> AddNewCallback { get; set; }
        public Microsoft.UI.Xaml.Controls.Grid AddNewGrid { get; set; }

        public TTSShellPageViewModel(INavigation navigation, IHttpStartServer httpStartServer, ICustomEvent customEvent, IDownloadManager downloadManager)
        {
            UseLocalDispather = true;
            InitCommands();
            this.Navigation = navigation;
            this.httpStartServer = httpStartServer;
            this.customEvent = customEvent;
            this.DownloadManager = downloadManager;
        }

        private void InitCommands()
        {
            ProfileCommand = new SimpleCommand(async (_) =>
            {
                await Task.CompletedTask;
            });
            SignCommand = new SimpleCommand(async (_) =>
            {
                await Task.CompletedTask;
            });
        }

        private object _item;
        public object SelectedItem { get => _item; set => Set(ref _item, value); }

        private ObservableCollection<ActionItem> _actionMenus;
        public ObservableCollection<ActionItem> ActionMenus { get => _actionMenus; set => Set(ref _actionMenus, value); }

        private Microsoft.UI.Xaml.Controls.Frame _frame;
        public Microsoft.UI.Xaml.Controls.Frame Frame { get => _frame; set => Set(ref _frame, value); }

        public override async Task LoadAsync()
        {
            // Both scopes end when the method exits, including through an exception, and are
            // disposed in reverse order: the custom-event operation first, then the busy state.
            using var _ = MakeBusy();
            using var op = customEvent.StartOp($"ShellPageViewModel_LoadAsync");

            MenuItems.Add(new MenuItem { ID = Guid.NewGuid().ToString(), Title = "WhisperUI_Code_Home".Translate(), Key = "WhisperUI_Code_Home".Translate(), PageType = typeof(TTSHomePage) });
            MenuItems.Add(new MenuItem { ID = Guid.NewGuid().ToString(), Title = "WhisperUI_Code_TTS".Translate(), Key = "WhisperUI_Code_TTS".Translate(), PageType = typeof(ChatTTSPage) });
            // This check and the next one are exact opposites. A Faster Speech Studio build gets
            // Home, TTS, Speakers (FasterSpeakerPage) and Settings, which is 4 entries. Any other
            // build gets Home, TTS, Voice Cloning, Speakers (TTSSpeakerPage) and Settings, which
            // is 5.
            if (!AppGlobalSettings.IsFasterSpeechStudioApp)
            {
                MenuItems.Add(new MenuItem { ID = Guid.NewGuid().ToString(), Title = "LocoTTS_Code_VoiceCloning".Translate(), Key = "LocoTTS_Code_VoiceCloning".Translate(), PageType = typeof(TTSVoicePage) });
                MenuItems.Add(new MenuItem { ID = Guid.NewGuid().ToString(), Title = "LocoTTS_Code_Speakers".Translate(), Key = "LocoTTS_Code_Speakers".Translate(), PageType = typeof(TTSSpeakerPage) });
            }

            if (AppGlobalSettings.IsFasterSpeechStudioApp)
            {
                MenuItems.Add(new MenuItem { ID = Guid.NewGuid().ToString(), Title = "LocoTTS_Code_Speakers".Translate(), Key = "LocoTTS_Code_Speakers".Translate(), PageType = typeof(FasterSpeakerPage) });
            }
            MenuItems.Add(new MenuItem { ID = Guid.NewGuid().ToString(), Title = "IXREVIK_UIElement_Settings".Translate(), Key = "IXREVIK_UIElement_Settings".Translate(), PageType = typeof(SettingsPage) });
            // MenuItems is never empty at this point, so the Home entry is always the initial
            // selection.
            SelectedItem = MenuItems.FirstOrDefault();

            // Frames are built only while the dictionary is empty, so a later LoadAsync call keeps
            // the frames that already exist.
            if (Frames.Count == 0)
            {
                foreach (var item in MenuItems)
                {
                    var f = new Microsoft.UI.Xaml.Controls.Frame();
                    f.Navigated += (a, b) =>
                    {
                        // CanGoBack is computed rather than stored, so each navigation must
                        // announce it again for bindings to re-read it.
                        RaisePropertyChanged(nameof(CanGoBack));
                    };
                    Frames.Add(item.Title, f);
                }
            }
            // Looks up the Home entry's frame by the same title used as its key. That frame
            // becomes the view model's current Frame and the frame Navigation drives.
            Frame = Frames[MenuItems.FirstOrDefault().Title];
            Navigation.AppFrame = Frame;

            // 启动httpwa
            await ShellPageViewModel.StartHttpServerAsync(httpStartServer, GetXamlRootCallback());

            return;
        }

        public event EventHandler MenuSelected;
        /// <summary>
        /// Reflects only the currently assigned Frame; it returns false while Frame is still null
        /// before loading.
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                if (Frame != null && Frame.CanGoBack) { return true; }
                return false;
            }
        }
        public void BackRequested(object sender, object args)
        {
            // Back navigation goes through Navigation first. Only when that reports failure does
            // it fall back to the window's root content, and only if that content is a Frame with
            // history.
            bool didGoBack = Navigation.TryGoBack();
            if (!didGoBack)
            {
                var frame = Microsoft.UI.Xaml.Window.Current?.Content as Microsoft.UI.Xaml.Controls.Frame;
                if (frame != null && frame.CanGoBack)
                {
                    frame.GoBack();
                }
            }
        }
    }
}
