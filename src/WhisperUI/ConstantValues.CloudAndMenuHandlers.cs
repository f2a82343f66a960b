/*
 * Handlers behind a settings UI: they delete a profile after confirmation, post a menu item's
 * native handler code, refresh active memberships, store cloud sign-in redirect results, change a
 * profile poster, open advanced-menu links and build a profile preview. Most receive a
 * SetttingsGroupEventArgs, read its SelectedItem or Group, and write their results into its
 * RuntimeSettings dictionary. Three small helpers complete a TaskCompletionSource<string>, either
 * with a given string or with an empty string after 3 or 30 seconds. Because all three use
 * TrySetResult, whichever call completes the source first wins and later calls change nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using ParallaxGalleryControl;
using Windows.System;
using Windows.UI.Popups;

namespace WhisperUI
{
    public static partial class ConstantValues
    {
        /// <summary>
        /// Acts only when RuntimeSettings holds a "ProfileName" key. It then flattens Settings,
        /// their Items and those items' Values, treating null lists as empty, and takes the first
        /// runtime object that is a ProfileItem. Deletion is a soft delete: the item is flagged
        /// Deleted and stored again under "UserProfileKey_ID". Always returns null.
        /// </summary>
        private static async Task<NativeHandlerInvokeResult> DeleteProfileAsync(SetttingsGroupEventArgs cc)
        {
            IOC.Container.GetInstance<UserPageViewModel>().CustomEvent.TrackEvent(CustomEventNames.DeleteProfile, new Dictionary<string, string>());
            try
            {
                // The inner catch turns any exception into an alert. The outer finally still stops
                // the indicator if that alert itself throws.
                try
                {
                    cc.Indicator?.Start();
                    if (cc.RuntimeSettings.TryGetValue("ProfileName", out _))
                    {
                        var pItem = cc.Group.Settings?
                            .SelectMany(x => x.Items ?? new List<SetttingsGroup.Item>())
                            .SelectMany(x => x.Values ?? new List<SetttingsGroup.Item>())
                            .Where(x => x?.RuntimeObj is MoviesFinder.ProfileItem)
                            .FirstOrDefault()?.RuntimeObj as MoviesFinder.ProfileItem;
                        if (pItem != null)
                        {
                            var dialog = new MessageDialog(Extension.Translate("Code_DeleteProfileDescription"), Extension.Translate("Code_DeleteProfileTitle"));
                            dialog.Commands.Add(new UICommand(Extension.Translate("Code_SignOutCancel")));
                            // Runs only when the user picks the confirm command. Navigation and
                            // cache changes happen only after the store call reports success.
                            dialog.Commands.Add(new UICommand(Extension.Translate("Code_SignOutYes"), async command =>
                            {
                                pItem.Deleted = true;
                                if (await MoviesFinder.FinderService.SetValueAsync($"{MoviesFinder.FinderService.UserProfileKey}_{pItem.ID}", pItem.ToJSONString()))
                                {
                                    SettingsUINavigationController controller = XamarinExtension.GetGotoPage(cc.UISource);
                                    // Keeps calling GoBackToRoot for as long as the controller
                                    // still reports CanGoback.
                                    while (controller != null && controller.CanGoback)
                                    {
                                        controller.GoBackToRoot();
                                    }
                                    // Clearing the cached profile list makes the next read rebuild
                                    // it, so the deleted profile drops out.
                                    CachedProfileItems = null;
                                    // Not awaited, so the reload may still be running when the
                                    // callback returns.
                                    UserProfilesControl.Instance?.ReloadProfilesAsync();
                                }
                            }));
                            await dialog.ShowAsync();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Alert.Invoke(ex.Message);
                }
            }
            finally
            {
                cc.Indicator?.Stop();
            }
            return null;
        }

        /// <summary>
        /// Begin and End on the selected item's IExecutable bracket the work and also run when
        /// there is no handler code. The payload is sent as a JSON string, or as null when the
        /// event payload is not a string dictionary.
        /// </summary>
        private static async Task<NativeHandlerInvokeResult> InvokeNativeHandlerAsync(SetttingsGroupEventArgs c)
        {
            var executable = c?.SelectedItem?.RuntimeObj as IExecutable;
            var payload = c?.Payload as Dictionary<string, string>;
            IOC.Container.GetInstance<IUserActionService>();
            executable?.Begin?.Invoke();
            string handlerCode = c?.SelectedItem?.AdvanceMenu?.NativeHandlerCode;
            if (handlerCode != null)
            {
                bool result = HttpHelper.EnqueuePOST(handlerCode, new UserProfileItem
                {
                    UserId = AppGlobalSettings.UserID,
                    ProfileId = AppGlobalSettings.ProfileID,
                    Payload = payload != null ? payload.ToJSONString() : null
                });
                // The bool result picks the message through its string form. For example, false
                // looks for a value whose Type is "FalseMessage", and true looks for
                // "TrueMessage".
                var messageItem = c.SelectedItem?.Values?.FirstOrDefault(d => d.Type == $"{result}Message");
                string message = messageItem == null ? null : XamarinExtension.Translate(messageItem);
                if (message.IsNotEmptyItems())
                {
                    Alert?.Invoke(message);
                }
            }
            executable?.End?.Invoke();
            return null;
        }

        /// <summary>
        /// Returns early when there is no user id. A null response leaves the cache untouched, and
        /// a response without Memberships sets it to null.
        /// </summary>
        private static async Task RefreshMembershipsAsync()
        {
            string userId = AppGlobalSettings.UserID;
            if (!userId.IsNotEmptyItems())
            {
                return;
            }
            string json = await dalnefen.ScorpioPlayer.Core.Extension.GetUrlStringAsync("https://service.example/api/AAA/GetUserInfos?userId=" + userId, null, null);
            if (json != null)
            {
                // Only memberships with IsActive set are kept.
                SPIMDbService.CachedMemberships = json.FromJSONObject<UserInfo>()?.Memberships?.Where(m => m.IsActive).ToArray();
            }
        }

        /// <summary>
        /// The token data is read from the URI fragment. Every pair overwrites any same-named key
        /// in RuntimeSettings.
        /// </summary>
        private static void OnDropBoxRedirect(SetttingsGroupEventArgs c, string id, NativeHandlerEventHub hub, string u)
        {
            Dictionary<string, string> values = ParseUriFragment(u);
            if (values.IsNotEmptyItems())
            {
                foreach (var pair in values)
                {
                    c.RuntimeSettings[pair.Key] = pair.Value;
                }
                string accessToken = c.RuntimeSettings == null ? null : SystemHelper.TryGetValue(c.RuntimeSettings, "access_token");
                // RuntimeType is set even when no access token arrived. Closing the hub and
                // showing the alert happen only when a token is present.
                c.RuntimeSettings["RuntimeType"] = "DROPBOX";
                if (accessToken.IsNotEmptyItems())
                {
                    // Keeps the given id unless it is empty, in which case a new GUID is used.
                    c.RuntimeSettings["ID"] = id.IfEmptyUse(Guid.NewGuid().ToString());
                    hub.RaiseCloseNeed(null);
                    Alert.Invoke(string.Concat(Extension.Translate("Success"), Environment.NewLine, accessToken));
                }
            }
        }

        /// <summary>
        /// Acts only when the selected item's runtime object is an IUIViewLazyer. Its Id becomes
        /// the poster, Raise is called on the profile, and GoBack tells the caller to leave the
        /// page. Otherwise it returns null.
        /// </summary>
        private static async Task<NativeHandlerInvokeResult> ChangeProfilePosterAsync(UserPageViewModel uvm, MoviesFinder.ProfileItem profileItem, SetttingsGroupEventArgs cc)
        {
            uvm.CustomEvent.TrackEvent(CustomEventNames.ChangeProfilePoster, new Dictionary<string, string>());
            if (cc.SelectedItem?.RuntimeObj is IUIViewLazyer lazyer)
            {
                profileItem.Poster = lazyer.Id;
                profileItem.Raise();
                return new NativeHandlerInvokeResult { GoBack = true };
            }
            return null;
        }

        /// <summary>
        /// As async void, any exception here cannot be awaited or caught by the caller. It returns
        /// silently when the query has no "code" or when the code exchange returns null.
        /// </summary>
        private static async void OnOneDriveRedirect(SetttingsGroupEventArgs c, string id, DropBoxService service, NativeHandlerEventHub hub, string u)
        {
            if (!ParseQueryString(new Uri(u).Query).TryGetValue("code", out string code))
            {
                return;
            }
            string json = await service.AuthorizeOneDriveCodeAsync(code);
            if (json == null)
            {
                return;
            }
            // The exchange response is read as a flat string dictionary and merged into
            // RuntimeSettings, followed by the client id, client secret and runtime type.
            var values = json.FromJSONObject<Dictionary<string, string>>();
            if (values.IsNotEmptyItems())
            {
                foreach (var pair in values)
                {
                    c.RuntimeSettings[pair.Key] = pair.Value;
                }
                string accessToken = c?.RuntimeSettings == null ? null : SystemHelper.TryGetValue(c.RuntimeSettings, "access_token");
                c.RuntimeSettings["ClientId"] = DropBoxService.OnedriveClientID;
                c.RuntimeSettings["ClientSecret"] = DropBoxService.OnedriveSecret;
                c.RuntimeSettings["RuntimeType"] = "ONEDRIVE";
                if (accessToken.IsNotEmptyItems())
                {
                    c.RuntimeSettings["ID"] = id.IfEmptyUse(Guid.NewGuid().ToString());
                    hub.RaiseCloseNeed(null);
                    Alert.Invoke(string.Concat(Extension.Translate("Success"), Environment.NewLine, accessToken));
                }
            }
        }

        private static void SetSourceResult(TaskCompletionSource<string> source, string str)
        {
            source.TrySetResult(str);
        }

        /// <summary>
        /// After 3 seconds, completes the source with an empty string unless it was already
        /// completed.
        /// </summary>
        private static async Task ExpireSourceAfterShortDelayAsync(TaskCompletionSource<string> source)
        {
            await Task.Delay(3000);
            source.TrySetResult(string.Empty);
        }

        private static async Task ExpireSourceAfterLongDelayAsync(TaskCompletionSource<string> source)
        {
            // The same expiry as the short version, with a 30-second wait.
            await Task.Delay(30000);
            source.TrySetResult(string.Empty);
        }

        /// <summary>
        /// Uses item.Url when set. Otherwise it builds a link from "scorpio-player-" plus the key,
        /// lower-cased. Failures are logged to the console as the message followed by the stack
        /// trace.
        /// </summary>
        private static async void OpenAdvanceMenu(AdvanceMenu item, SetttingsGroupEventArgs c)
        {
            try
            {
                string url = item.Url ?? ForwarderEX.GetLink(("scorpio-player-" + item.Key).ToLowerInvariant(), "scorpioplus", "", "doc", false);
                var payload = new Dictionary<string, string>();
                if (item.AttachItemInfo)
                {
                    payload.Add("Language", UserLanguage.CurrentLanguage());
                }
                if (item.AttachUserInfo)
                {
                    payload.Add("UserId", AppGlobalSettings.UserID);
                    payload.Add("ProfileId", AppGlobalSettings.ProfileID.ToString());
                }
                if (item.AttachUserInfo || item.AttachItemInfo)
                {
                    if (!url.Contains("?"))
                    {
                        url += "?";
                    }
                    url = url + "&payload=" + Uri.EscapeDataString(payload.ToJSONString().ToBase64());
                }
                // Opening mode is chosen in this order: the system launcher first, then the web
                // view page, and otherwise a modal blank page that opens the web view.
                if (item.UseLanucher)
                {
                    await Launcher.LaunchUriAsync(new Uri(url));
                }
                else if (item.UseWebView)
                {
                    WebViewPage.Url = url;
                    XamarinExtension.IIMDbItemTappedStatic(null, null, null, typeof(WebViewPage), null, false, true);
                }
                else
                {
                    XamarinExtension.NavigateModal(null, typeof(BlankPage), null, "BlankPage", frame =>
                    {
                        XamarinExtension.IIMDbItemTappedStatic(null, null, null, typeof(WebViewPage), null, false, true);
                    }, false, true, c.UISource, true, url, item.EnabledReaderMode, null, false, true, null);
                }
            }
            catch (Exception ex)
            {
                XamarinExtension.WriteMessage(ex.Message, dalnefen.ScorpioPlayer.Core.MessageTarget.Console, dalnefen.ScorpioPlayer.Core.LogLevel.Error, "", null, null, null);
                XamarinExtension.WriteMessage(ex.StackTrace, dalnefen.ScorpioPlayer.Core.MessageTarget.Console, dalnefen.ScorpioPlayer.Core.LogLevel.Error, "", null, null, null);
            }
        }

        private static object CreateProfilePreview(MoviesFinder.ProfileItem profileItem)
        {
            // For a window 800 wide, this gives (800/2 − 60) × 0.87 = 295.8, which is passed as
            // both size values.
            double size = (XamarinExtension.GetWindowWidth() / 2d - 60d) * 0.87;
            var control = new NewProfileControl(profileItem, 6d, true, true, size, size / 1d);
            var grid = new Grid();
            grid.Background = new SolidColorBrush(Colors.Transparent);
            // The fixed Width of 160 is set after construction, so it takes the place of the
            // computed size as the control's width inside the transparent, centering grid.
            control.Width = 160d;
            control.HorizontalAlignment = HorizontalAlignment.Center;
            control.VerticalAlignment = VerticalAlignment.Center;
            grid.Children.Add(control);
            return grid;
        }
    }
}
