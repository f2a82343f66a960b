/*
 * Shows one person's detail. The page turns a string navigation parameter into the view model's
 * IMDbId and listens to the view model's PropertyChanged: when an IMDbId notification arrives with
 * a non-null value, it awaits LoadAsync. LoadAsync fetches the detail and fills in related ids
 * from a name search when there are none. It then records a tracking event and may send the detail
 * to the current device. Finally it either exposes the related ids as Items for iOS or builds a
 * wrapping list, and the page's LoadMore forwards to that list.
 */
using System.ComponentModel;

using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using dalnefen.ScorpioPlayer.Core.IMDb;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;

using MoviesFinder;

using Windows.ApplicationModel.DataTransfer;

using WinRT.Interop;

namespace WhisperUI;

public sealed partial class PersonPage : Page, INotifyPropertyChanged, IHasMoreItems, NativeNavigable, IDismissable, HasModalParent
{
    PersonPageViewModel VM;

    public bool _old = false;

    public Action HideSelf { get; set; }

    public UIElementCollection TheModalParent
    {
        get;
        set;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Matches the parameterless constructor except that it also stores the old flag; the view
    /// model is resolved before InitializeComponent and its PropertyChanged handler is attached
    /// last.
    /// </summary>
    public PersonPage(bool old)
    {
        _old = old;

        // init vm
        VM = IOC.Container.GetInstance<PersonPageViewModel>();

        InitializeComponent();

        // Only on iOS with the OneModaliOS flag is the root pushed 56 units down; elsewhere the
        // XAML margin stays.
        if (extensionfeatureflag.HasFeatureFlag("OneModaliOS") && XamarinExtension.IsIOS)
        {
            root.Margin = new Thickness(0, 56, 0, 0);
        }

        Loaded += Page_Loaded;

        VM.PropertyChanged += VM_PropertyChanged;
    }

    public PersonPage()
    {
        // init vm
        VM = IOC.Container.GetInstance<PersonPageViewModel>();

        InitializeComponent();

        if (extensionfeatureflag.HasFeatureFlag("OneModaliOS") && XamarinExtension.IsIOS)
        {
            root.Margin = new Thickness(0, 56, 0, 0);
        }

        Loaded += Page_Loaded;

        VM.PropertyChanged += VM_PropertyChanged;
    }

    /// <summary>
    /// Notifications for other properties, or an IMDbId of null, start no load; LoadAsync catches
    /// its own exceptions inside this async void handler.
    /// </summary>
    private async void VM_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "IMDbId")
        {
            if (VM.IMDbId != null)
            {
                await VM.LoadAsync();
            }
        }
    }

    async void Page_Loaded(object sender, RoutedEventArgs e)
    {
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        RaiseOnNavigatedTo(e.Parameter);
    }

    public void LoadMore()
    {
        VM.LoadMore();
    }

    /// <summary>
    /// Only a string parameter is used as the id; null or any other type leaves IMDbId unchanged,
    /// so no load starts.
    /// </summary>
    public void RaiseOnNavigatedTo(object e)
    {
        if (e is string v)
        {
            VM.IMDbId = v;
        }
    }
}

public class PersonPageViewModel : ViewModelBase
{
    readonly IAppSettings _appSettings;
    readonly IUserNotificationCenter userNotificationCenter;
    readonly INavigation navigation;
    readonly IUserManagement userManagement;
    readonly IDeviceTunnel _deviceTunnel;
    readonly ISPIMDbService sPIMDbService;
    public SimpleCommand SignInCommand;

    private string _errorMessage;
    private string _id;
    private IPeopleDetail _item2;
    private Control _ic;

    public PersonPageViewModel(IAppSettings appSettings, IUserNotificationCenter userNotificationCenter, ICustomEvent customEvent, INavigation navigation, IUserManagement userManagement, IDeviceTunnel deviceTunnel, ISPIMDbService sPIMDbService)
    {
        InitCommands();

        _appSettings = appSettings;
        this.userNotificationCenter = userNotificationCenter;
        CustomEvent = customEvent;
        this.navigation = navigation;
        this.userManagement = userManagement;
        _deviceTunnel = deviceTunnel;
        this.sPIMDbService = sPIMDbService;
    }

    private void InitCommands()
    {
        SignInCommand = new(async _ =>
        {
        });
    }

    public string Error
    {
        get { return _errorMessage; }
        set { Set(nameof(Error), ref _errorMessage, value); }
    }

    public string IMDbId
    {
        get { return _id; }
        set { Set(nameof(IMDbId), ref _id, value); }
    }

    public IPeopleDetail ItemDetail
    {
        get { return _item2; }
        set { Set(nameof(ItemDetail), ref _item2, value); }
    }

    public Control ItemsControl
    {
        get { return _ic; }
        set { Set(nameof(ItemsControl), ref _ic, value); }
    }

    public ICustomEvent CustomEvent { get; }
    public bool ForIOS
    {
        get; internal set;
    }

    /// <summary>
    /// Assigned only on the non-iOS path of LoadAsync; while null, LoadMore does nothing.
    /// </summary>
    System.Action loadMoreAction;

    public void LoadMore()
    {
        loadMoreAction?.Invoke();
    }

    /// <summary>
    /// Sends a "PersonPage" command with the serialized detail, user id and profile id to the
    /// current device; any exception is swallowed so the load carries on.
    /// </summary>
    public async Task TrySendDeviceTunnelAsync()
    {
        try
        {
            await _deviceTunnel.SendAsync(AppGlobalSettings.CurrentDevice, new DeviceCommand { Command = "PersonPage", Payload = ItemDetail.ToJSONString(), UserId = _appSettings.UserID, ProfileID = _appSettings.ProfileID }.ToJSONString());
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Set only when ForIOS is true, to the related id array as returned.
    /// </summary>
    public string[] Items { get; set; }

    public override async Task LoadAsync()
    {
        try
        {
            using (CustomEvent.StartOp("PersonPageViewModel_LoadAsync"))
            {
                IsBusy = true;

                var detail = await sPIMDbService.GetPeopleDetailAsync(IMDbId);

                // A null detail skips everything below; IsBusy is still reset in finally.
                if (detail != null)
                {
                    // When the service gives no related ids, a search by the person's name
                    // supplies them before the detail is published.
                    if (detail.RelatedIMDbIds.IsEmptyItems())
                    {
                        detail.RelatedIMDbIds = await IMDbService.TryScorpioSearchMultipleIdAsync(detail.Name);
                    }

                    ItemDetail = detail;

                    CustomEvent.TrackEvent(CustomEventNames.PersonPageView, new Dictionary<string, string>()
                    {
                        { "PersonId", ItemDetail.ID.ToString() },
                        { "PersonIMDbID", ItemDetail?.IMDbId },
                        { "PersonTMDbId", ItemDetail?.ID.ToString() ?? "0" },
                        { "PersonName", ItemDetail.Name }
                    });

                    // Sending needs both the global cast flag and a non-empty current device id.
                    if (AppGlobalSettings.CastToDevice
                        && !string.IsNullOrEmpty(AppGlobalSettings.CurrentDevice))
                    {
                        await TrySendDeviceTunnelAsync();
                    }

                    if (ForIOS)
                    {
                        Items = detail.RelatedIMDbIds;
                    }
                    else
                    {
                        // The list is headed with the person's name and gets one IMDbItem per
                        // related id; InitLoadMore runs after the items are added, and the closure
                        // keeps this control so later LoadMore calls reach it.
                        var wrapfont = new WrapHListControl(3, 12, 12) { HeaderText = detail.Name };
                        wrapfont.Items.AddRange(detail.RelatedIMDbIds?.Select(c => new IMDbItem() { IMDbId = c }));
                        wrapfont.InitLoadMore();
                        loadMoreAction = () => wrapfont.LoadMore();

                        ItemsControl = wrapfont;
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            // Runs after success, a null detail or a swallowed exception alike, so the busy state
            // never sticks.
            IsBusy = false;
        }
    }
}
