/*
 * View model for the downloader shell page. LoadAsync starts the HTTP server and then builds the
 * navigation menu for the app variant that the AppGlobalSettings flags select. It selects the
 * first menu item and creates one Frame per item, keyed by the item's title; the frames are
 * created only when the dictionary is still empty. The first item's frame becomes the current
 * Frame and also Navigation.AppFrame, which links this view model to the navigation service.
 * CanGoBack follows the current Frame and is refreshed after every navigation in any frame.
 * BackRequested asks the navigation service first and then falls back to the window's root frame.
 */
using dalnefen.Toolkit14;
using CommunityToolkit.WinUI.Animations;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TPlayer.Views;
using WhisperUI.Apps.Downloader;

namespace WhisperUI
{
    [Singleton]
    public class DLShellPageViewModel : ViewModelBase
    {
        private readonly IPlatformFeature _platformFeature;
        private readonly ISPIMDbService sPIMDbService;
        private readonly IMemCacheIDGroup memCacheIDGroup;
        private readonly IUserNotificationCenter userNotificationCenter;
        private readonly IDeviceTunnel _deviceTunnel;
        private readonly IUserManagement userManagement;
        private readonly IAppSettings appSettings;
        private readonly IHttpStartServer httpStartServer;
        private readonly ICustomEvent customEvent;

        public SimpleCommand ProfileCommand;
        public SimpleCommand SignCommand;
        public INavigation Navigation { get; }
        public IDownloadManager DownloadManager { get; }
        public Action<Microsoft.UI.Xaml.UIElement>? AddNewCallback { get; set; }
        public Microsoft.UI.Xaml.Controls.Grid? AddNewGrid { get; set; }

        public DLShellPageViewModel(INavigation navigation, IHttpStartServer httpStartServer, ICustomEvent customEvent, IDownloadManager downloadManager)
        {
            UseLocalDispather = true;
            InitCommands();
            Navigation = navigation;
            this.httpStartServer = httpStartServer;
            this.customEvent = customEvent;
            this.DownloadManager = downloadManager;
        }

        private void InitCommands()
        {
            ProfileCommand = new SimpleCommand(async (object _) =>
            {
            });
            SignCommand = new SimpleCommand(async (object _) =>
            {
            });
        }

        /// <summary>
        /// LoadAsync adds to this collection and never clears it, so a second call adds another
        /// full set of items.
        /// </summary>
        public ObservableCollection<MenuItem> MenuItems = new ObservableCollection<MenuItem>();
        /// <summary>
        /// Holds one Frame per menu item, keyed by the item's translated Title; Dictionary.Add
        /// throws if two items share a title.
        /// </summary>
        public Dictionary<string, Microsoft.UI.Xaml.Controls.Frame> Frames = new Dictionary<string, Microsoft.UI.Xaml.Controls.Frame>();
        private object? _item;
        public object? SelectedItem
        {
            get => _item;
            set => Set(ref _item, value);
        }
        private ObservableCollection<ActionItem> _actionMenus;
        public ObservableCollection<ActionItem> ActionMenus
        {
            get => _actionMenus;
            set => Set(ref _actionMenus, value);
        }
        private Microsoft.UI.Xaml.Controls.Frame? _frame;
        /// <summary>
        /// The frame currently shown; CanGoBack reads it, and LoadAsync sets it to the first menu
        /// item's frame.
        /// </summary>
        public Microsoft.UI.Xaml.Controls.Frame? Frame
        {
            get => _frame;
            set => Set(ref _frame, value);
        }


        public override async Task LoadAsync()
        {
            // Both scopes are disposed when the block exits, including when an awaited call
            // throws.
            using (MakeBusy())
            using(var op = customEvent.StartOp("ShellPageViewModel_LoadAsync"))
            {
                // Runs before any menu is built, so if starting the server throws, MenuItems stays
                // unchanged.
                await httpStartServer.StartServerAsync();
                // The flags are checked in order and only the first true one is used; for example,
                // with both IsYtDlpApp and IsPodcastDLApp set, only the download and settings pair
                // is added.
                if (AppGlobalSettings.IsYtDlpApp||AppGlobalSettings.IsYtDlpMusicApp) 
                {
                    // Title and Key both hold the same translated string; the Title is later used
                    // as the key into Frames.
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "IXREVIK_Code_Downloading".Translate(),
                        Key = "IXREVIK_Code_Downloading".Translate(),
                        PageType = typeof(YtDlpPage)
                    });
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "IXREVIK_UIElement_Settings".Translate(),
                        Key = "IXREVIK_UIElement_Settings".Translate(),
                        PageType = typeof(DLSettingsPage)
                    });
                }
                else if (AppGlobalSettings.IsYouTubeNextApp)
                {
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "IXREVIK_Code_Explore".Translate(),
                        Key = "IXREVIK_Code_Explore".Translate(),
                        PageType = typeof(YoutubePage)
                    });
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "IXREVIK_UIElement_Settings".Translate(),
                        Key = "IXREVIK_UIElement_Settings".Translate(),
                        PageType = typeof(DLSettingsPage)
                    });
                }
                else if (AppGlobalSettings.IsSubtitleDownloaderApp)
                {
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "SDownloader_SearchDownload".Translate(),
                        Key = "SDownloader_SearchDownload".Translate(),
                        PageType = typeof(SubhubPage)
                    });
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "IXREVIK_UIElement_Settings".Translate(),
                        Key = "IXREVIK_UIElement_Settings".Translate(),
                        PageType = typeof(DLSettingsPage)
                    });
                }
                else if (AppGlobalSettings.IsPodcastDLApp)
                {
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "IXREVIK_Code_Explore".Translate(),
                        Key = "IXREVIK_Code_Explore".Translate(),
                        PageType = typeof(PodcastExplorePage)
                    });
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "IXREVIK_Code_Downloading".Translate(),
                        Key = "IXREVIK_Code_Downloading".Translate(),
                        PageType = typeof(YtDlpPage)
                    });
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "IXREVIK_UIElement_Settings".Translate(),
                        Key = "IXREVIK_UIElement_Settings".Translate(),
                        PageType = typeof(DLSettingsPage)
                    });
                }
                else if (AppGlobalSettings.IsFRPCUIApp)
                {
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "IXREVIK_Code_Explore".Translate(),
                        Key = "IXREVIK_Code_Explore".Translate(),
                        PageType = typeof(FRPUIPage)
                    });
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "IXREVIK_UIElement_Settings".Translate(),
                        Key = "IXREVIK_UIElement_Settings".Translate(),
                        PageType = typeof(DLSettingsPage)
                    });
                }
                else
                {
                    // The default variant adds three Aria2NgPage entries that differ only in their
                    // hash-route Parameter, followed by settings.
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "IXREVIK_Code_Downloading".Translate(),
                        Key = "IXREVIK_Code_Downloading".Translate(),
                        PageType = typeof(Aria2NgPage),
                        Parameter = "#!/downloading"
                    });
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "IXREVIK_Code_Waiting".Translate(),
                        Key = "IXREVIK_Code_Waiting".Translate(),
                        PageType = typeof(Aria2NgPage),
                        Parameter = "#!/waiting"
                    });
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "IXREVIK_Code_Stopped".Translate(),
                        Key = "IXREVIK_Code_Stopped".Translate(),
                        PageType = typeof(Aria2NgPage),
                        Parameter = "#!/stopped"
                    });
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "IXREVIK_UIElement_Settings".Translate(),
                        Key = "IXREVIK_UIElement_Settings".Translate(),
                        PageType = typeof(DLSettingsPage)
                    });
                }
                // Every branch adds at least two items, so the first item is always selected.
                SelectedItem = MenuItems.FirstOrDefault();
                // Frames are built only on the first load; later loads reuse the existing frames,
                // which are looked up by title.
                if (Frames.Count == 0)
                {
                    foreach (var p in MenuItems)
                    {
                        var frame = new Microsoft.UI.Xaml.Controls.Frame()!;
                        // Each navigation raises a change notification for CanGoBack, so a bound
                        // back button updates no matter which frame navigated.
                        frame.Navigated += (a, b) =>
                        {
                            this.RaisePropertyChanged(nameof(CanGoBack));
                        };
                        Frames.Add(p.Title!, frame!);
                    }
                }
                // The lookup uses the first menu item's title; on the first load this returns the
                // frame created for that item just above.
                Frame = Frames[MenuItems!.FirstOrDefault()!.Title!];
                // Passes the frame to the navigation service so its navigation happens in the
                // current frame.
                Navigation.AppFrame= Frame;
            }
        }

        public event EventHandler? MenuSelected;

        public bool CanGoBack
        {
            get
            {
                // Returns false before LoadAsync has set a Frame.
                if (Frame != null && Frame.CanGoBack)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        public void BackRequested(object sender, object args)
        {
            // The root frame is used only when Navigation.TryGoBack returns false; the
            // null-conditional operator handles a missing current window.
            if (Navigation.TryGoBack()) { }
            else if (Microsoft.UI.Xaml.Window.Current?.Content is Microsoft.UI.Xaml.Controls.Frame rootFrame)
            {
                // Does nothing when the root frame has no back history.
                if (rootFrame.CanGoBack)
                    rootFrame.GoBack();
            }
        }
    }
}
