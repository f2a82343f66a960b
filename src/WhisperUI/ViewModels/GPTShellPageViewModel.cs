/*
 * Builds the shell page's navigation menu and keeps one navigation frame per menu entry. LoadAsync
 * adds menu items according to AppGlobalSettings flags, always ending with Settings, then creates
 * a Frame for each item. It selects the first item and hands that item's frame to the navigation
 * service as the app frame. CanGoBack reports on the active frame's history and is refreshed
 * whenever that frame navigates. BackRequested first asks the navigation service to go back and
 * otherwise falls back to the window's root frame.
 */
using ComputeSharp;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System.Collections.ObjectModel;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Dispatching;
using System.Security.Cryptography;
using System.Text.Json.Serialization;

namespace WhisperUI;

public class GPTShellPageViewModel : ViewModelBase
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

    public Microsoft.UI.Xaml.Controls.Grid AddNewGrid { get; set; }

    public Action<UIElement> AddNewCallback { get; set; }
    public INavigation Navigation { get; }
    public IDownloadManager DownloadManager { get; }
    /// <summary>
    /// Filled by LoadAsync in a fixed order; the first entry becomes both the selection and the
    /// active frame.
    /// </summary>
    public ObservableCollection<MenuItem> MenuItems = new ObservableCollection<MenuItem>();

    public SimpleCommand ProfileCommand;
    public SimpleCommand SignCommand;


    private object _item;
    private ObservableCollection<ActionItem> _actionMenus;
    private Frame _frame;



    public GPTShellPageViewModel(INavigation navigation,IHttpStartServer httpStartServer,
        ICustomEvent customEvent,IDownloadManager downloadManager)
    {
        UseLocalDispather = true;
        InitCommands();

        Navigation = navigation;
        this.httpStartServer = httpStartServer;
        this.customEvent=customEvent;
        this.DownloadManager = downloadManager;
    }

    private void InitCommands() {


        this.ProfileCommand = new SimpleCommand(async _ => {
            
        });
        this.SignCommand = new SimpleCommand(async _ => {
         
        });
    }

    public object SelectedItem
    {
        get => _item;
        set => Set(ref _item, value);
    }
    public ObservableCollection<ActionItem> ActionMenus
    {
        get => _actionMenus;
        set => Set(ref _actionMenus, value);
    }
    public Frame Frame
    {
        get => _frame;
        set => Set(ref _frame, value);
    }



    /// <summary>
    /// Keyed by each item's translated title, so every page keeps its own back stack; titles must
    /// differ because Dictionary.Add throws on a duplicate key.
    /// </summary>
    public Dictionary<string, Frame> Frames = new Dictionary<string, Frame>(); 
    public override async Task LoadAsync()
    {
        // The using blocks end the busy state and the timed operation even if the body throws.
        using (MakeBusy())
        {
            using (customEvent.StartOp("ShellPageViewModel_LoadAsync"))
            {
                if (AppGlobalSettings.UseChatGPT)
                {
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "WhisperUI_Code_Chat".Translate(),
                        Key = "WhisperUI_Code_Chat".Translate(),
                        PageType = typeof(ChatPage)
                    });
                }
                if (AppGlobalSettings.IsChatPDFApp)
                {
                    string menuTitle = "WhisperUI_Code_ChatPDF".Translate();
                    // When both flags are set, the VidQA title replaces the ChatPDF title, but the
                    // page type stays Llama2ChatPage.
                    if (AppGlobalSettings.IsChatVideoApp)
                    {
                        menuTitle = "WhisperUI_Code_VidQA".Translate();
                    }

                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = menuTitle,
                        Key = menuTitle,
                        PageType = typeof(Llama2ChatPage)
                    });
                }
                if (AppGlobalSettings.IsVectorsAPIApp)
                {
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "WhisperUI_Code_VectorsAPI".Translate(),
                        Key = "WhisperUI_Code_VectorsAPI".Translate(),
                        PageType = typeof(Llama2ChatPage)
                    });
                }

               
                if (AppGlobalSettings.IsChatGPTApp)
                {
                    MenuItems.Add(new MenuItem()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Title = "WhisperUI_Code_LlamaChat".Translate(),
                        Key = "WhisperUI_Code_LlamaChat".Translate(),
                        PageType = typeof(Llama2ChatPage)
                    });
                }
                // Settings is added unconditionally, so MenuItems is never empty here and the
                // FirstOrDefault calls below return an item.
                MenuItems.Add(new MenuItem()
                {
                    ID = Guid.NewGuid().ToString(),
                    Title = "IXREVIK_UIElement_Settings".Translate(),
                    Key = "IXREVIK_UIElement_Settings".Translate(),
                    PageType = typeof(SettingsPage)
                });
                // For example, with only UseChatGPT and IsChatPDFApp set, the menu is Chat,
                // ChatPDF, Settings, and Chat is selected.
                SelectedItem = MenuItems.FirstOrDefault();

                // Frames are created only on the first load, so later loads reuse the existing
                // frames and their histories.
                if (Frames.Count == 0)
                {
                    foreach (var item in MenuItems)
                    {
                        var f = new Frame();
                        // Each navigation raises a change for CanGoBack so a bound back button
                        // follows the frame's history.
                        f.Navigated+= (_,_) => RaisePropertyChanged("CanGoBack");
                        Frames.Add(item.Title, f);
                    }
                }
                Frame =Frames[MenuItems.FirstOrDefault().Title];
                // The navigation service then navigates inside the selected item's frame.
                Navigation.AppFrame = Frame;
            }
        }
    }

    public event EventHandler? MenuSelected;

    public bool CanGoBack
    {
        get
        {
            // Returns false while no frame has been assigned, which is the case until LoadAsync
            // finishes.
            if (Frame != null && Frame.CanGoBack) return true;
            return false;
        }
    }

    public void BackRequested(object sender, object args)
    {
        // If the navigation service cannot go back, the window's root frame is tried, and nothing
        // happens when it has no history either.
        if (!Navigation.TryGoBack())
        {
            if (App.MainWindow.Content is Frame frame &&
                frame.CanGoBack)
            {
                frame.GoBack();
            }
        }
    }

  
}
