/*
 * Loads the current user's active memberships from a web API, exposes them as a bindable
 * collection, and decides whether to offer a subscription and a PayPal link. LoadAsync drives the
 * flow in this order: it marks the view model busy, records telemetry, fetches and filters
 * memberships, and caches them on SPIMDbService. It then sets CanSubscribe and PaypalLink from the
 * membership types and feature flags. Property setters go through Set so that bound views are
 * notified.
 */
using CommunityToolkit.WinUI.UI.Controls;

namespace WhisperUI
{
    using dalnefen.ScorpioPlayer.Core;
    using dalnefen.Toolkit14;
    using DORTAREL.Toolkit.Std;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;

    public class SubscriptionPageViewModel : ViewModelBase
    {
        private readonly IAppSettings appSettings;
        private readonly IUserNotificationCenter userNotificationCenter;
        private readonly INavigation navigation;
        private readonly IUserManagement userManagement;

        public SimpleCommand ContinueCommand;
        public SimpleCommand ToggleManageCommand;

        private string _errorMessage;
        private SubscriptionPageType _pageType;
        private bool _cansubscribe;
        private ObservableCollection<IItem> _item2;

        public SubscriptionPageViewModel(
            IAppSettings appSettings,
            IUserNotificationCenter userNotificationCenter,
            INavigation navigation,
            IUserManagement userManagement,
            ICustomEvent customEvent
            )
        {
            UseLocalDispather = true;
            // Commands are created before the services are stored, which works because the command
            // body reads only PageType and IsBusy.
            InitCommands();

            this.appSettings = appSettings;
            this.userNotificationCenter = userNotificationCenter;
            this.navigation = navigation;
            this.userManagement = userManagement;
            CustomEvent = customEvent;

        }

        private void InitCommands()
        {
            // IsBusy is set when the command runs and is cleared again only when PageType is
            // ReceivingRemote, so for other page types it stays true afterwards.
            ContinueCommand = new SimpleCommand(async (_) =>
            {
                IsBusy = true;
                if (PageType == SubscriptionPageType.ReceivingRemote)
                {
                    IsBusy = false;
                }
            });
        }

        public string Error
        {
            get => _errorMessage;
            set => Set(() => Error, ref _errorMessage, value);
        }

        public SubscriptionPageType PageType
        {
            get => _pageType;
            set => Set(() => PageType, ref _pageType, value);
        }

        public bool CanSubscribe
        {
            get => _cansubscribe;
            set => Set(() => CanSubscribe, ref _cansubscribe, value);
        }

        public ObservableCollection<IItem> Items
        {
            get => _item2;
            set => Set(() => Items, ref _item2, value);
        }

        /// <summary>
        /// This is a plain auto-property that does not notify on its own, so LoadAsync raises
        /// PropertyChanged for it after assigning it.
        /// </summary>
        public Uri? PaypalLink { get; set; }


        public ICustomEvent CustomEvent { get; }
        public string UserId => appSettings.UserID;

        public async override Task LoadAsync()
        {
            try
            {
                try
                {
                    IsBusy = true;
                    using var op = CustomEvent.StartOp("SubscriptionPageViewModel_LoadAsync");
                    // Memberships start as an empty array so the subscription check below still
                    // runs when there is no user id or the request returns null.
                    var memberships = Array.Empty<Membership>();
                    CustomEvent.TrackView(CustomPageViewNames.SubscriptionPageViewModel, new Dictionary<string, string>()
                    {
                        ["PageType"] = PageType.ToString(),
                    });
                    string? userid = appSettings.UserID;
                    // Comparing to true makes a null user id behave like an empty one, so no
                    // request is made.
                    if (userid?.IsNotEmptyItems() == true)
                    {
                        var relative = $"https://api.mediaservice.example/api/AAA/GetUserInfos?userId={userid}";
                        var res = await Extension.GetUrlStringAsync(relative);
                        if (res is not null)
                        {
                            var userinfo = res.FromJSONObject<UserInfo>();
                            // Only active memberships are kept, and the same array is both cached
                            // on SPIMDbService and wrapped as the page's Items.
                            memberships = userinfo?
                                .Memberships?.Where(c => c.IsActive)
                                .ToArray();
                            SPIMDbService.CachedMemberships = memberships;
                            Items = new ObservableCollection<IItem>(memberships);
                        }
                    }
                    // A subscription is offered only when no loaded membership is Premium, a user
                    // id exists, and the DisableSubscription flag is off; for example, one active
                    // Premium membership makes CanSubscribe false.
                    if (memberships.Where(c => c.Type == MembershipType.Premium)
                        .IsEmptyItems() &&
                        appSettings.UserID!.IsNotEmptyItems() &&
                        !extensionfeatureflag.HasFeatureFlag("DisableSubscription"))
                    {
                        CanSubscribe = true;
                        if (!extensionfeatureflag.HasFeatureFlag("DisablePaypalSubscription"))
                        {
                            var link = "https://www.paypal.com/webapps/billing/plans/subscribe?plan_id=PAYPAL_PLAN_ID_PLACEHOLDER&custom_id=";
                            // The link prefix comes from the PaypalSubscriptionPremiumPrefix flag,
                            // or the built-in link when that flag is empty, and the user id is
                            // appended as the custom_id value.
                            PaypalLink = new Uri(extensionfeatureflag.GetFeatureFlag("PaypalSubscriptionPremiumPrefix").IfEmptyUse(link) + appSettings.UserID);
                            RaisePropertyChanged(nameof(PaypalLink));
                        }
                    }
                    else
                    {
                        CanSubscribe = false;
                    }
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // This runs whether loading succeeded or threw, so IsBusy is always cleared once
                // LoadAsync finishes.
                IsBusy = false;
            }
        }
    }
}
