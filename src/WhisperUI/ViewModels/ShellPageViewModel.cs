/*
 * Builds the shell's navigation menu from the app flags in AppGlobalSettings and keeps one Frame
 * per entry, keyed by its translated title. LoadAsync fills MenuItems, selects the first entry,
 * hands that entry's frame to the navigation service, then starts the local HTTP server, asking
 * through a dialog about GPU use when needed. The view must set GetXamlRootCallback before
 * LoadAsync runs. CanGoBack follows the current Frame and is re-raised after each navigation of
 * any frame in Frames.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.Windows.AppLifecycle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
namespace WhisperUI
{
    public class ShellPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplies the XamlRoot for the GPU dialog; LoadAsync invokes it even when no dialog is
        /// shown, so it must be assigned first.
        /// </summary>
        public Func<XamlRoot> GetXamlRootCallback;
        private readonly IPlatformFeature _platformFeature;
        private readonly ISPIMDbService sPIMDbService;
        private readonly IMemCacheIDGroup memCacheIDGroup;
        private readonly IUserNotificationCenter userNotificationCenter;
        private readonly IDeviceTunnel _deviceTunnel;
        private readonly IUserManagement userManagement;
        private readonly IAppSettings appSettings;
        private readonly IHttpStartServer httpStartServer;
        private readonly ICustomEvent customEvent;

        public Action<UIElement> AddNewCallback
        {
            get;
            set;
        }

        public Microsoft.UI.Xaml.Controls.Grid AddNewGrid
        {
            get;
            set;
        }

        public SimpleCommand ProfileCommand;
        public SimpleCommand SignCommand;

        public ObservableCollection<MenuItem> MenuItems = new();

        /// <summary>
        /// Filled only on the first LoadAsync, keyed by MenuItem.Title, so two entries with the
        /// same title would make Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, Microsoft.UI.Xaml.Controls.Frame> Frames = new Dictionary<string, Microsoft.UI.Xaml.Controls.Frame>();

        public ShellPageViewModel(INavigation navigation,
            IHttpStartServer httpStartServer,
            ICustomEvent customEvent)
        {
            UseLocalDispather = true;
            InitCommands();
            Navigation = navigation;
            this.httpStartServer = httpStartServer;
            this.customEvent = customEvent;
        }

        private void InitCommands()
        {
            ProfileCommand = new SimpleCommand(async (obj) =>
            {

            });

            SignCommand = new SimpleCommand(async (obj) =>
            {
            });
        }

        public object SelectedItem
        {
            get => _item;
            set => this.Set(ref _item, value);
        }

        public ObservableCollection<ActionItem> ActionMenus
        {
            get => _actionMenus;
            set => this.Set(ref _actionMenus, value);
        }

        public Microsoft.UI.Xaml.Controls.Frame Frame
        {
            get => _frame;
            set => this.Set(ref _frame, value);
        }

        object _item;
        ObservableCollection<ActionItem> _actionMenus;
        Microsoft.UI.Xaml.Controls.Frame _frame;
        public INavigation Navigation {  get;}

        public event EventHandler MenuSelected;

        public override async Task LoadAsync()
        {
            // The busy state and an operation scope named for this method last for the whole load;
            // the using declarations release both when the method returns or throws.
            using var _ = MakeBusy();
            using var __ = customEvent.StartOp("ShellPageViewModel_LoadAsync");

            // PDF converter builds get five entries; four share PDFHomePage and differ only by
            // Parameter, which the page receives when navigated to.
            if (AppGlobalSettings.IsPDFConverterApp)
            {
                MenuItems.Add(new MenuItem() { ID=Guid.NewGuid().ToString(),Title = "WhisperUI_Code_Home".Translate(), Key = "WhisperUI_Code_Home".Translate(), PageType = typeof(PDFHomePage) });
                MenuItems.Add(new MenuItem() { ID=Guid.NewGuid().ToString(),Title = "WhisperUI_Code_Organize".Translate(), Key = "WhisperUI_Code_Organize".Translate(), PageType = typeof(PDFHomePage), Parameter = "Organize" });
                MenuItems.Add(new MenuItem() { ID=Guid.NewGuid().ToString(),Title = "WhisperUI_Code_Convert".Translate(), Key = "WhisperUI_Code_Convert".Translate(), PageType = typeof(PDFHomePage), Parameter = "Converters" });
                MenuItems.Add(new MenuItem() { ID=Guid.NewGuid().ToString(),Title = "WhisperUI_Code_Security".Translate(), Key = "WhisperUI_Code_Security".Translate(), PageType = typeof(PDFHomePage), Parameter = "SignSecurity" });
                MenuItems.Add(new MenuItem() { ID=Guid.NewGuid().ToString(),Title = "SCORPIOX_UIElement_Settings".Translate(), Key = "SCORPIOX_UIElement_Settings".Translate(), PageType = typeof(SettingsPage) });
            }
            else
            {
                // A build that is neither TranscribePro nor SkiaMacOS and lacks the
                // DisableWhisperUI_Code_Live flag gets six entries: Home, Transcribe, Live, Edit,
                // Models and Settings; TranscribePro drops Home and Settings.
                if (!AppGlobalSettings.IsTranscribeProApp)
                {
                    MenuItems.Add(new MenuItem() { ID=Guid.NewGuid().ToString(),Title = "WhisperUI_Code_Home".Translate(), Key = "WhisperUI_Code_Home".Translate(), PageType = typeof(TranscribePage) });
                }
                // Transcribe is added in every non-PDF build, so MenuItems is never empty here,
                // which the later FirstOrDefault().Title relies on.
                MenuItems.Add(new MenuItem() { ID=Guid.NewGuid().ToString(),Title = "WhisperUI_Code_Transcribe".Translate(), Key = "WhisperUI_Code_Transcribe".Translate(), PageType = typeof(DictationPage) });
                if (!AppGlobalSettings.IsSkiaMacOSApp
               && !extensionfeatureflag.HasFeatureFlag("DisableWhisperUI_Code_Live"))
                {
                    MenuItems.Add(new MenuItem() { ID=Guid.NewGuid().ToString(), Title = "WhisperUI_Code_Live".Translate(), Key = "WhisperUI_Code_Live".Translate(), PageType = typeof(LiveHomePage) });
                }

                MenuItems.Add(new MenuItem() { ID=Guid.NewGuid().ToString(),Title = "WhisperUI_Code_Edit".Translate(), Key = "WhisperUI_Code_Edit".Translate(), PageType = typeof(EditorPage) });

                if (!AppGlobalSettings.IsSkiaMacOSApp)
                {
                    MenuItems.Add(new MenuItem() { ID=Guid.NewGuid().ToString(),Title = "WhisperUI_Code_Models".Translate(), Key = "WhisperUI_Code_Models".Translate(), PageType = typeof(ModelsPage) });
                }

                if (!AppGlobalSettings.IsTranscribeProApp)
                {
                    MenuItems.Add(new MenuItem() { ID=Guid.NewGuid().ToString(),Title = "SCORPIOX_UIElement_Settings".Translate(), Key = "SCORPIOX_UIElement_Settings".Translate(), PageType = typeof(SettingsPage) });
                }
            }

            // For a TranscribePro build the first entry, and so the selection, is Transcribe
            // (DictationPage) rather than Home.
            SelectedItem = MenuItems.FirstOrDefault();

            // Frames is built only while empty, so a repeated LoadAsync keeps the frames already
            // created.
            if (Frames.Count == 0)
            {
                foreach(var item in MenuItems)
                {
                    Microsoft.UI.Xaml.Controls.Frame frame = new Microsoft.UI.Xaml.Controls.Frame();
                    frame.Navigated += (sender, e) =>
                    {
                        this.RaisePropertyChanged("CanGoBack");
                    };
                    Frames.Add(item.Title, frame);
                }
            }
            
            // Only the first entry's frame becomes the visible Frame and the navigation service's
            // AppFrame; the other frames stay in the dictionary.
            Frame = Frames[MenuItems.FirstOrDefault().Title];
            Navigation.AppFrame = Frame;

            await StartHttpServerAsync(httpStartServer, GetXamlRootCallback());
        }

        /// <summary>
        /// The server is started either at once or after GPU use is settled; a server that matches
        /// neither path is not started.
        /// </summary>
        public static async Task StartHttpServerAsync(IHttpStartServer httpStartServer, Microsoft.UI.Xaml.XamlRoot xamlRoot)
        {
            // FasterSpeechStudio and InstantMicToText builds, and TTS builds without the
            // TTSEnableGPU flag, skip the GPU choice and start straight away.
            if (AppGlobalSettings.IsFasterSpeechStudioApp
                || AppGlobalSettings.IsInstantMicToTextApp
                || (AppGlobalSettings.IsTTSApp && !extensionfeatureflag.HasFeatureFlag("TTSEnableGPU")))
            {
                await httpStartServer.StartServerAsync();
                return;
            }

            if (httpStartServer is ICanUseGPU gpu)
            {
                if (AppGlobalSettings.XChatGPTUseGPU)
                {
                    gpu.UseGPU = true;
                }
                else
                {
                    // The dialog is awaited, so the chosen button sets UseGPU before
                    // StartServerAsync runs; Always Allow also stores XChatGPTUseGPU, so later
                    // starts take the branch above without asking, while Allow Once and Use CPU
                    // affect this start only.
                    await WinUI3Helper.DisplayDialogAsync(xamlRoot, "SCORPIOX_Code_RequiresAdminTitle".Translate(), "SCORPIOX_Code_RequiresAdminDesc".Translate(),
                        new WinUI3Helper.DialogButtonAction("SCORPIOX_Code_AllowOnce".Translate(), () =>
                        {
                            gpu.UseGPU = true;
                        }),
                        new WinUI3Helper.DialogButtonAction("SCORPIOX_Code_AlwaysAllow".Translate(), () =>
                        {
                            gpu.UseGPU = true;
                            AppGlobalSettings.XChatGPTUseGPU = true;
                        }),
                        new WinUI3Helper.DialogButtonAction("SCORPIOX_Code_UseCPU".Translate(), () =>
                        {
                            gpu.UseGPU = false;
                        }));
                }
                await httpStartServer.StartServerAsync();
            }
        }

        /// <summary>
        /// False until LoadAsync assigns Frame.
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                if (Frame != null && Frame.CanGoBack)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Asks the navigation service first; only if that fails does it fall back to the window's
        /// root frame, and it does nothing when that frame is missing or has no history.
        /// </summary>
        public void BackRequested(object sender, object args)
        {
            if (!Navigation.TryGoBack())
            {
                var rootFrame=Window.Current?.Content as Microsoft.UI.Xaml.Controls.Frame;
                if (rootFrame != null && rootFrame.CanGoBack)
                {
                    rootFrame.GoBack();
                }
            }
        }
    }
}
