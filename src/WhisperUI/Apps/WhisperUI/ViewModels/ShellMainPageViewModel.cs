/*
 * Builds the main navigation shell, whose menu depends on app settings. LoadAsync assembles the
 * entries and creates one Frame per entry keyed by its translated title. It then selects the first
 * entry and gives its frame to the shared INavigation. Frames raise CanGoBack on every navigation,
 * and BackRequested tries INavigation before the window's root frame.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage.Pickers;

namespace WhisperUI.Apps.WhisperUI;

public class ShellMainPageViewModel : ViewModelBase
{
    public SimpleCommand ProfileCommand;
    public SimpleCommand SignCommand;
    public Func<XamlRoot> GetXamlRootCallback;
    public INavigation Navigation { get; }
    public Action<UIElement> AddNewCallback { get; set; }
    public Grid AddNewGrid { get; set; }
    object _item;
    ObservableCollection<ActionItem> _actionMenus;
    Frame _frame;

    private readonly IPlatformFeature _platformFeature;
    private readonly ISPIMDbService sPIMDbService;
    private readonly IMemCacheIDGroup memCacheIDGroup;
    private readonly IUserNotificationCenter userNotificationCenter;
    private readonly IDeviceTunnel _deviceTunnel;
    private readonly IUserManagement userManagement;
    private readonly IAppSettings appSettings;
    private readonly IHttpStartServer httpStartServer;
    private readonly ICustomEvent customEvent;

    public ShellMainPageViewModel(INavigation navigation, IHttpStartServer httpStartServer, ICustomEvent customEvent)
    {
        UseLocalDispather = true;
        // Commands are set up before the services are stored, but their bodies are empty and use
        // none of them.
        InitCommands();
        Navigation = navigation;
        this.httpStartServer = httpStartServer;
        this.customEvent = customEvent;
    }
    void InitCommands()
    {
        ProfileCommand = new SimpleCommand(async (_) =>
        {
        }
        );
        SignCommand = new SimpleCommand(async (_) =>
        {
        }
        );
    }
    public object SelectedItem
    {
        get => _item; set => Set(ref _item, value);
    }
    public ObservableCollection<MenuItem> MenuItems = new ObservableCollection<MenuItem>();
    public ObservableCollection<ActionItem> ActionMenus { get => _actionMenus; set => Set(ref _actionMenus, value); }
    public Dictionary<string, Frame> Frames = new Dictionary<string, Frame>();
    public Frame Frame { get => _frame; set => Set(ref _frame, value); }
    public override async Task LoadAsync()
    {
        using (MakeBusy())
        using (customEvent.StartOp(nameof(ShellIWPageViewModel) + "_" + nameof(LoadAsync)))
        {
            // In the media server app the menu gets TCP/IP, then the HTTP page when ASP.NET Core
            // is present, then logs, and settings always comes last. With both flags on there are
            // four entries with TCP/IP first, and with the first flag off only settings remains.
            if (AppGlobalSettings.IsScorpioMediaServerApp)
            {
                MenuItems.Add(new MenuItem() { ID = Guid.NewGuid().ToString(), Title = Extension.Translate("Code_HomePage_TCPIP"), Key = Extension.Translate("Code_HomePage_TCPIP"), PageType = typeof(TCPIPPage) });
                if (AppGlobalSettings.HasAspNetCore)
                {
                    MenuItems.Add(new MenuItem() { ID = Guid.NewGuid().ToString(), Title = Extension.Translate("Code_HomePage_HTTPMode"), Key = Extension.Translate("Code_HomePage_HTTPMode"), PageType = typeof(HTTPPage) });
                }
                MenuItems.Add(new MenuItem() { ID = Guid.NewGuid().ToString(), Title = Extension.Translate("Code_HomePage_Logs"), Key = Extension.Translate("Code_HomePage_Logs"), PageType = typeof(MessageBarPage) });
            }
            // Settings is added unconditionally, so the list always holds at least one entry and
            // FirstOrDefault below finds an item.
            MenuItems.Add(new MenuItem() { ID = Guid.NewGuid().ToString(), Title = Extension.Translate("SCORPIOX_UIElement_Settings"), Key = Extension.Translate("SCORPIOX_UIElement_Settings"), PageType = typeof(SettingsSMSPage) });

            SelectedItem = MenuItems.FirstOrDefault();
            // Frames are built only on the first load. Because titles are keys, two entries with
            // the same translated title would make Dictionary.Add throw.
            if (Frames.Count == 0)
            {
                foreach (var item in MenuItems)
                {
                    var frame = new Frame();
                    frame.Navigated += (a, b) =>
                    {
                        RaisePropertyChanged(nameof(CanGoBack));
                    };
                    Frames.Add(item.Title, frame);
                }
            }
            // The first entry's frame becomes both the visible Frame and the app frame used by
            // INavigation.
            Frame = Frames[MenuItems.FirstOrDefault().Title];
            Navigation.AppFrame = Frame;
        }
    }
    public event EventHandler MenuSelected;
    public bool CanGoBack
    {
        get
        {
            // This reads the current Frame, so each raise from a Navigated handler reflects the
            // selected frame's back history at that moment.
            if (Frame != null && Frame.CanGoBack)
            {
                return true;
            }
            return false;
        }
    }
    public void BackRequested(object sender, object args)
    {
        // The root frame is a fallback reached only when INavigation cannot go back. A missing
        // window or content that is not a Frame leaves nothing to do.
        if (!Navigation.TryGoBack())
        {
            Frame? rootFrame = Window.Current?.Content as Frame;
            if (rootFrame != null && rootFrame.CanGoBack)
            {
                rootFrame.GoBack();
            }
        }
    }
}
