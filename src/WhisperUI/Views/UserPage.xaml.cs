/*
 * A WinUI page that shows the signed-in user's profiles in a horizontal list, above a menu of
 * actions built from the sign-in state and from configuration. The constructor builds the menu and
 * hooks the Loaded handler. EnsureLoaded and TryReload fetch profile values on a background task,
 * then call ReloadProfilesAsync on the UI thread, which rebuilds both the profile list and the
 * menu. UserProfiles holds the shown profiles plus a trailing add-profile placeholder, and is
 * handed to the edit page. Menu clicks go through OnCastItemSelected, which runs the command
 * stored on the clicked entry.
 */
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using Microsoft.UI.Composition;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using MoviesFinder;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Web;
using Windows.UI.Popups;
using WinUIEx;
using static System.TimeZoneInfo;

namespace WhisperUI;

public sealed partial class UserPage : Page, NativeNavigable, IDismissable
{
    /// <summary>
    /// Set to the most recently constructed page, so each new UserPage overwrites it.
    /// </summary>
    public static UserPage Instance;

    public Action HideSelf { get; set; }

    private UserPageViewModel VM = IOC.Container.GetInstance<UserPageViewModel>();
    /// <summary>
    /// After a reload this holds the non-deleted profiles ordered by ID, followed by the
    /// placeholder with ID -1. Its count is therefore one more than the real profiles, which
    /// TryReload's comparison relies on.
    /// </summary>
    public List<ProfileItem> UserProfiles = new List<ProfileItem>();
    public ObservableCollection<UIElement> Items { get; set; } = new ObservableCollection<UIElement>();
    SimpleCommand GotoEditProfilesCommand;

    public UserPage()
    {
        // Passes the UserProfiles list itself, placeholder included, as the navigation parameter
        // to EditProfilesPage.
        GotoEditProfilesCommand = new SimpleCommand(a =>
        {
            VM.CustomEvent.TrackEvent(CustomEventNames.userpage_goto_edit_profile, []);
            Frame.Navigate(typeof(EditProfilesPage), UserProfiles);
        });
        Instance = this;
        // Menus must exist before InitMenu runs, because InitMenu starts by clearing it.
        Menus = new ObservableCollection<UserPageMenu>();
        InitMenu();
        this.InitializeComponent();
        this.Loaded += UserPage_Loaded;
    }

    private async void UserPage_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            VM.CustomEvent.TrackEvent(CustomEventNames.userpage_view, []);
            var a = VM.MemCacheIDGroup.MyWatchlist?.Value?.Split(',');
        }
        catch (Exception ex)
        {
            XamarinExtension.WriteMessage(ex.Message);
            XamarinExtension.WriteMessage(ex.StackTrace);
        }
    }

    /// <summary>
    /// Whatever force is passed, a forced reload starts only when Items is empty.
    /// </summary>
    public void EnsureLoaded(bool force = false)
    {
        if (Items.IsEmptyItems())
        {
            TryReload(true);
        }
    }

    public void TryReload(bool force = false)
    {
        // The fetch runs on the thread pool. ReloadProfilesAsync edits profileGrid, so it is
        // marshalled back through IOC.RunAtUI.
        Task.Run(async () =>
        {
            await GlobalApp.Finder.GetValuesAsync(GlobalApp.Finder.UserProfileKey);
            if (force)
            {
                IOC.RunAtUI(new Action(async () =>
                {
                    await ReloadProfilesAsync();
                }));
            }
            else
            {
                // Example: the finder holds 3 non-deleted profiles and UserProfiles holds those 3
                // plus the placeholder, so 4 - 1 = 3 and no reload happens. After a profile is
                // added the counts differ and the list is rebuilt. An empty UserProfiles gives -1,
                // which never matches a count, so it always reloads.
                if ((GlobalApp.Finder.UserProfiles?.Where(c => !c.Value.FromJSONObject<ProfileItem>().Deleted).Count() ?? 0) != ((UserProfiles?.Count ?? 0) - 1))
                {
                    IOC.RunAtUI(new Action(async () =>
                    {
                        await ReloadProfilesAsync();
                    }));
                }
            }
        });
    }

    /// <summary>
    /// With an empty UserID nothing is cleared or rebuilt, and the previous list and menu stay as
    /// they are.
    /// </summary>
    private async Task ReloadProfilesAsync()
    {
        if (AppGlobalSettings.UserID.IsNotEmptyItems())
        {
            UserProfiles.Clear();
            // The first existing list control is removed before a new one is inserted at index 0,
            // so repeated reloads replace the list instead of stacking another one.
            var las = profileGrid.Children.OfType<HeaderdHListControl>().FirstOrDefault();
            if (las != null)
            {
                profileGrid.Children.Remove(las);
            }
            HeaderdHListControl fi = new HeaderdHListControl();
            fi.ShowSeeAll = false;
            fi.PageSizeOverride = 30;
            var pItems = new List<ProfileItem>();

            var finder = GlobalApp.Finder;
            // Cached items take precedence but are used only once. The cache is nulled afterwards,
            // so the next reload reads from the finder.
            if (ConstantValues.CachedProfileItems.IsNotEmptyItems())
            {
                foreach (var item in ConstantValues.CachedProfileItems.OrderBy(c => c.ID))
                {
                    if (!item.Deleted)
                    {
                        pItems.Add(item);
                        UserProfiles.Add(item);
                    }
                }
                ConstantValues.CachedProfileItems = null;
            }
            else
            {
                // Fetches from the finder only when it has no profile values yet.
                if (finder.UserProfiles.IsEmptyItems())
                {
                    await finder.GetValuesAsync(finder.UserProfileKey);
                }
                if (finder.UserProfiles.IsNotEmptyItems())
                {
                    foreach (var item in finder.UserProfiles.Select(c => c.Value.FromJSONObject<ProfileItem>()).OrderBy(c => c.ID))
                    {
                        if (!item.Deleted)
                        {
                            pItems.Add(item);
                            UserProfiles.Add(item);
                        }
                    }
                }
            }
            // Only the profile whose ID equals the current ProfileID ends up with IsEnabled true;
            // every other profile gets false.
            foreach (var item in pItems)
            {
                item.IsEnabled = AppGlobalSettings.ProfileID == item.ID;
            }
            // The placeholder is marked IsEmpty with ID -1 and is appended last to both the
            // control and UserProfiles, after the real profiles.
            var pii = new ProfileItem { ID = -1, Name = "Addprofile".Translate(), Poster = ConstantValues.DefaultCDN + "/dl/img/icons/000.png", IsEmpty = true, };
            fi.Items.AddRange(pItems);
            fi.Items.Add(pii);
            UserProfiles.Add(pii);
            fi.InitLoadMore();
            profileGrid.Children.Insert(0, fi);
            // The menu is rebuilt because its entries depend on UserID.
            InitMenu();
        }
    }
    public string VersionStr => XamarinExtension.VersionString();

    public void InitMenu()
    {
        SimpleCommand outc = new SimpleCommand(async _ =>
        {
            var dialog = new MessageDialog(
                "Code_SignOutDescription".Translate(),
                "Code_CodeSignOutTitle".Translate());
            GlobalApp.InitializeCore(dialog);
            // This first command has no handler, so choosing it only closes the dialog.
            var yesCommand = new UICommand("Code_SignOutCancel".Translate());
            dialog.Commands.Add(yesCommand);
            var noCommand = new UICommand("Code_SignOutYes".Translate(), a =>
            {
                HeaderdHListControl las = profileGrid.Children.OfType<HeaderdHListControl>().FirstOrDefault();
                // Profiles and cached items are cleared only when a list control is found, but
                // UserID and ProfileID are reset either way.
                if (las != null)
                {
                    profileGrid.Children.Remove(las);
                    UserProfiles.Clear();
                    ConstantValues.CachedProfileItems = null;
                }
                // An empty UserID makes the following InitMenu drop Watchlist and Logout and add
                // Login instead.
                AppGlobalSettings.UserID = "";
                AppGlobalSettings.ProfileID = 0;
                InitMenu();
            });
            dialog.Commands.Add(noCommand);
            await dialog.ShowAsync();
        });

        SimpleCommand myw = new SimpleCommand(a =>
        {
            try
            {
                VM.CustomEvent.TrackEvent(CustomEventNames.userpage_goto_mywatchlist, []);
                (VM.MemCacheIDGroup.MyWatchlist?.Value?.Split(',')).IsEmptyItems();
            }
            catch (Exception ex)
            {
                XamarinExtension.WriteMessage(ex.Message);
                XamarinExtension.WriteMessage(ex.StackTrace);
            }
        });

        SimpleCommand acc = new SimpleCommand(async _ =>
        {
            try
            {
                // Opens the link from ForwarderEX with the system's default handler. A failure is
                // logged, not rethrown.
                await Windows.System.Launcher.LaunchUriAsync(new Uri(ForwarderEX.GetLink("scorpio-player-apple-store-review", "scorpioplus", "", "doc", false)));
            }
            catch (Exception ex)
            {
                XamarinExtension.WriteMessage(ex.Message);
                XamarinExtension.WriteMessage(ex.StackTrace);
            }
        });

        // The About or Appsettings entry only records a tracking event.
        SimpleCommand acfeda = new SimpleCommand(a =>
        {
            VM.CustomEvent.TrackEvent(CustomEventNames.userpage_goto_feedback, []);
        });
        SimpleCommand wfewe = new SimpleCommand(c =>
        {
            VM.CustomEvent.TrackEvent(CustomEventNames.userpage_add_profile, []);
            // Opens LoginPage to sign in or add a profile.
            XamarinExtension.IIMDbItemTappedStatic(null, this, null, typeof(LoginPage), "SignIn", true, true);
        });

        // Resulting order: Watchlist if signed in, then About or Appsettings, then Review on iOS,
        // then extension entries, then Logout or Login.
        Menus.Clear();
        if (AppGlobalSettings.UserID.IsNotEmptyItems())
        {
            Menus.Add(new UserPageMenu { Label = "Watchlist".Translate(), Action = myw });
        }

        // The presence of the settings.json group changes only the label; both branches use the
        // same command.
        if (ConstantValues.GetGroup("settings.json") != null)
        {
            Menus.Add(new UserPageMenu { Label = "IXREVIK_Code_About".Translate(), Action = acfeda });
        }
        else
        {
            Menus.Add(new UserPageMenu { Label = "Appsettings".Translate(), Action = acfeda });
        }

        if (XamarinExtension.IsIOS)
        {
            Menus.Add(new UserPageMenu { Label = "IXREVIK_Code_Review".Translate(), Action = acc });
        }

        if (ConstantValues.ExtendMenuAdvance.IsNotEmptyItems())
        {
            // Only entries whose Group is "UserPage" are used, sorted by OrderIndex. Each loop
            // iteration captures its own item for its command.
            foreach (var item in ConstantValues.ExtendMenuAdvance.Select(c => c.Value.FromJSONObject<AdvanceMenu>()).ToArray().Where(c => c.Group == "UserPage").OrderBy(c => c.OrderIndex))
            {
                SimpleCommand ewewew = new SimpleCommand(async a =>
                {
                    try
                    {
                        // An explicit Url wins. Otherwise a link is built from the key, prefixed
                        // and lowercased.
                        var url = item.Url ?? ForwarderEX.GetLink(("scorpio-player-" + item.Key).ToLowerInvariant(), "scorpioplus", "", "doc", false);
                        Dictionary<string, string> dpds = new Dictionary<string, string>();
                        if (item.AttachUserInfo)
                        {
                            dpds.Add("UserId", AppGlobalSettings.UserID);
                            dpds.Add("ProfileId", AppGlobalSettings.ProfileID.ToString());
                        }
                        // With only AttachItemInfo set the dictionary stays empty, yet a payload
                        // is still appended. The JSON is Base64-encoded and then URL-escaped,
                        // because Base64 can contain +, / and =.
                        if (item.AttachUserInfo || item.AttachItemInfo)
                        {
                            url = url + "&payload=" + Uri.EscapeDataString(dpds.ToJSONString().ToBase64()); ;
                        }

                        // The web view reads its address from the static WebViewPage.Url, so that
                        // field must be set before navigating. The other branch instead passes the
                        // url as webKey to a modal BlankPage, whose callback opens WebViewPage.
                        if (item.UseWebView)
                        {
                            WebViewPage.Url = url;
                            XamarinExtension.IIMDbItemTappedStatic(obj: null, parent: this, sourceType: typeof(WebViewPage));
                        }
                        else
                        {
                            XamarinExtension.NavigateModal(this, typeof(BlankPage), null, "BlankPage", (Microsoft.UI.Xaml.UIElement frame) =>
                            {
                                XamarinExtension.IIMDbItemTappedStatic(obj: null, parent: this, sourceType: typeof(WebViewPage));
                            }, webKey: url, readerMode: item.EnabledReaderMode);
                        }
                    }
                    catch (Exception ex)
                    {
                        XamarinExtension.WriteMessage(ex.Message);
                        XamarinExtension.WriteMessage(ex.StackTrace);
                    }
                });
                var text = "IXREVIK_Code_" + item.Key;
                // A Translate result equal to its input is taken to mean no translation exists, so
                // the label falls back to DisplayName and then to Key.
                if (text.Translate() == text)
                {
                    text = item.DisplayName ?? item.Key;
                }
                else
                {
                    text = text.Translate();
                }
                Menus.Add(new UserPageMenu { Label = text, Action = ewewew });
            }
        }

        if (AppGlobalSettings.UserID.IsNotEmptyItems())
        {
            Menus.Add(new UserPageMenu { Label = "Logout".Translate(), Action = outc });
        }
        else
        {
            if (AppGlobalSettings.UserID.IsEmptyItems())
            {
                Menus.Add(new UserPageMenu { Label = "IXREVIK_Code_Login".Translate(), Action = wfewe });
            }
        }
    }

    public ObservableCollection<UserPageMenu> Menus { get; set; }
    /// <summary>
    /// Clicks on anything other than a UserPageMenu are ignored, and the command runs with a null
    /// parameter.
    /// </summary>
    void OnCastItemSelected(object sender, ItemClickEventArgs e)
    {
        var item = e.ClickedItem as UserPageMenu;
        if (item != null)
        {
            item.Action.Execute(null);
        }
    }

    #region nav
    public void RaiseOnNavigatedTo(object e)
    {
    }
    #endregion
}
