/*
 * Fills the shared NativeHandlers table, which maps string codes to async handlers that the
 * settings-driven UI runs when an item is activated. InitNativeHandler first prepares every shared
 * runtime-config handler with a context that holds this same table, the alert and translate
 * callbacks and the IOC container. It then registers handlers for watch tracking, purchases, cloud
 * connection tests, server setup, menus, backup and restore, login, theme colours and profiles.
 * Each handler reads the invocation context (SelectedItem, Payload dictionary, RuntimeSettings,
 * Indicator, UISource, Group) and returns a NativeHandlerInvokeResult or null. Some handlers
 * forward to others by looking up the table when they run.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using MoviesFinder;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace WhisperUI
{
    public static partial class ConstantValues
    {
        /// <summary>
        /// Registers every handler by indexer assignment, so an entry already present under the
        /// same key is replaced rather than added twice. Run it once at startup, before any UI item
        /// tries to invoke a handler code.
        /// </summary>
        public static void InitNativeHandler()
        {
            // Stores a lambda instead of a snapshot, so each later call to GetAllHandlers on the
            // helper asks the shared class again.
            RuntimeConfigHandlerHelper.GetAllHandlers =
                () => RuntimeConfigHandlerShared.GetAllHandlers();

            // Each runtime-config handler gets its own context object, but all of them share one
            // NativeHandlers dictionary, the alert callback and the container.
            foreach (var item in RuntimeConfigHandlerShared.GetAllHandlers())
            {
                // Called on each handler before its native-handler context is built and passed in.
                item.InitDelegateMediaCategorizer();
                // Alerts raised by shared handlers are routed to this class's Alert, so they
                // appear the same way as alerts from the handlers below.
                var context = new NativeHandlerRuntimeConfigHandlerContext
                {
                    AlertCallback = _Alert => Alert(_Alert)
                };
                ((RuntimeConfigHandlerContext)context).Container = IOC.Container;
                // The dictionary is passed by reference, so shared handlers also see the entries
                // registered later in this method once they run.
                context.NativeHandlers = NativeHandlers;
                // Lets shared code translate text through the same Translate extension used
                // throughout this file.
                context.TranslatableCallback = _Translate => _Translate.Translate();
                item.InitNativeHandler(context);
            }

            NativeHandlers["AIChatGPT"] = async (x) =>
            {
                return default;
            };

            // Runs the Run delegate of the selected item's executable runtime object. If the item,
            // its runtime object or Run is missing, nothing happens.
            NativeHandlers["ViewDetails"] = async (c) =>
            {
                (c?.SelectedItem?.RuntimeObj as IExecutable)?.Run?.Invoke();
                return null;
            };

            // Runs the in-app subscription purchase and shows its message. The global loading
            // overlay and the item's indicator are turned off in finally, whether the purchase
            // succeeds or throws.
            NativeHandlers["BuyPremiumSubscription"] = async x =>
            {
                // Resolved outside the try so that finally can always clear IsBusy, even when the
                // first line inside the try throws.
                IGlobalLoading gl = IOC.Container.GetInstance<IGlobalLoading>();
                try
                {
                    x.Indicator?.Start();
                    IAppSettings a = IOC.Container.GetInstance<IAppSettings>();
                    gl.IsBusy = true;
                    // The product identifier is lowercase on Android and uppercase on other
                    // platforms. The purchase is made for the current user ID, and the purchase
                    // callback does nothing.
                    var r = await new SubscriptionPurchase(XamarinExtension.IsDROID ? "premium" : "PREMIUM", 1, "https://subscriptions.mediaplayer.example").TryPurchase(a.UserID, purchase => { });
                    // Any message from the purchase result, success or failure, is shown to the
                    // user and also returned as the result Message.
                    if (r.Message != null)
                    {
                        Alert(r.Message.Translate());
                    }
                    // OK is true whenever TryPurchase returns without throwing, even if it
                    // returned an error message.
                    return new NativeHandlerInvokeResult
                    {
                        OK = true,
                        Message = r.Message?.Translate(),
                    };
                }
                catch (Exception ex)
                {
                    // On an exception the message is shown and the error is tracked, and control
                    // reaches the null return below.
                    Alert(ex.Message);
                    XamarinExtension.TrackError(ex);
                }
                finally
                {
                    x.Indicator?.Stop();
                    gl.IsBusy = false;
                }
                return null;
            };

            // Marks a title as watched. It needs an IMDbID entry in a string dictionary Payload
            // and an IExecutable runtime object on the selected item; if either is missing,
            // nothing is written.
            NativeHandlers["TagWatched"] = async c =>
            {
                string mid = null;
                // Only a Dictionary<string, string> payload is read. Other payload types leave mid
                // null, and the handler exits without changes.
                if (c.Payload is Dictionary<string, string> pp)
                {
                    var id = pp.GetStringValueByKey("IMDbID");
                    if (id != null)
                    {
                        mid = id;
                    }
                }
                if (c?.SelectedItem?.RuntimeObj is IExecutable executable &&
                        mid != null)
                {
                    // Begin and End bracket the remote write, so the item can show progress while
                    // the awaits run.
                    executable?.Begin?.Invoke();
                    // The value stored is the current local time as DateTime.ToBinary, written as
                    // a string, under the key built from the ID with both extra arguments 0.
                    await FinderService.SetValueAsync(FinderService.WatchedKeyFull(mid, 0, 0), DateTime.Now.ToBinary().ToString());
                    // Reads the full watched list back after the write so the finder service's
                    // view reflects the change before End runs.
                    await FinderService.GetValuesAsync(FinderService.WatchedKey);
                    executable?.End?.Invoke();
                }
                return null;
            };
            // Same checks as TagWatched, but deletes the watched entry for the ID and then
            // re-reads the watched list.
            NativeHandlers["TagUnwatched"] = async c =>
            {
                string mid = null;
                if (c.Payload is Dictionary<string, string> pp)
                {
                    var id = pp.GetStringValueByKey("IMDbID");
                    if (id != null)
                    {
                        mid = id;
                    }
                }
                if (c?.SelectedItem?.RuntimeObj is IExecutable executable &&
                        mid != null)
                {
                    executable?.Begin?.Invoke();
                    await FinderService.DeleteAsync(FinderService.WatchedKeyDeleteFull(mid, 0, 0));
                    await FinderService.GetValuesAsync(FinderService.WatchedKey);
                    executable?.End?.Invoke();
                }
                return null;
            };
            // Adds the payload's IMDbID to the user's watchlist through IUserActionService. The
            // action runs only when both the ID and an IExecutable runtime object are present.
            NativeHandlers["AddWatchlist"] = async c =>
            {
                string mid = null;
                if (c.Payload is Dictionary<string, string> pp)
                {
                    var id = pp.GetStringValueByKey("IMDbID");
                    if (id != null)
                    {
                        mid = id;
                    }
                }
                if (c?.SelectedItem?.RuntimeObj is IExecutable executable &&
                        mid != null)
                {
                    IUserActionService us = IOC.Container.GetInstance<IUserActionService>();
                    executable?.Begin?.Invoke();
                    await us.AddWatchListAsync(mid);
                    executable?.End?.Invoke();
                }
                return null;
            };
            // Mirror of AddWatchlist that removes the IMDbID from the watchlist under the same
            // preconditions.
            NativeHandlers["RemoveWatchlist"] = async c =>
            {
                string mid = null;
                if (c.Payload is Dictionary<string, string> pp)
                {
                    var id = pp.GetStringValueByKey("IMDbID");
                    if (id != null)
                    {
                        mid = id;
                    }
                }
                if (c?.SelectedItem?.RuntimeObj is IExecutable executable &&
                        mid != null)
                {
                    IUserActionService us = IOC.Container.GetInstance<IUserActionService>();
                    executable?.Begin?.Invoke();
                    await us.RemoveWatchListAsync(mid);
                    executable?.End?.Invoke();
                }
                return null;
            };
            // Marks the payload with ActionPerform = AppendNext and passes the same context on to
            // the TheFilesUnifyFind handler. The dictionary is changed in place, so the caller's
            // payload keeps the new entry.
            NativeHandlers["ContextualEnqueue"] = async c =>
            {
                if (c?.SelectedItem?.RuntimeObj is IExecutable executable)
                {
                    if (c.Payload is Dictionary<string, string> dic)
                    {
                        dic["ActionPerform"] = "AppendNext";
                        // The target is looked up when this runs, not when it is registered, so
                        // TheFilesUnifyFind only needs to be present by invocation time. The
                        // returned task is not awaited.
                        NativeHandlers["TheFilesUnifyFind"]?.Invoke(c);
                    }
                }
                return null;
            };
            // Each TheFilesUnifyFind variant writes its source name and a logo URL into the
            // payload dictionary and forwards to TheFilesUnifyFind. The variants differ only in
            // those two values.
            NativeHandlers["TheFilesUnifyFindSonarr"] = async c =>
            {
                if (c?.SelectedItem?.RuntimeObj is IExecutable executable)
                {
                    if (c.Payload is Dictionary<string, string> dic)
                    {
                        dic["TheFilesUnifyFind"] = "Sonarr";
                        dic["TheFilesUnifyFindLogo"] = "https://img.mediaplayer.example/dl/img/sonarr75.png";
                        NativeHandlers["TheFilesUnifyFind"]?.Invoke(c);
                    }
                }
                return null;
            };
            NativeHandlers["TheFilesUnifyFindRadarr"] = async c =>
            {
                if (c?.SelectedItem?.RuntimeObj is IExecutable executable)
                {
                    if (c.Payload is Dictionary<string, string> dic)
                    {
                        dic["TheFilesUnifyFind"] = "Radarr";
                        dic["TheFilesUnifyFindLogo"] = "https://img.mediaplayer.example/dl/img/radarr75.png";
                        NativeHandlers["TheFilesUnifyFind"]?.Invoke(c);
                    }
                }
                return null;
            };
            NativeHandlers["TheFilesUnifyFindJackett"] = async c =>
            {
                if (c?.SelectedItem?.RuntimeObj is IExecutable executable)
                {
                    if (c.Payload is Dictionary<string, string> dic)
                    {
                        dic["TheFilesUnifyFind"] = "Jackett";
                        dic["TheFilesUnifyFindLogo"] = "https://img.mediaplayer.example/dl/img/jacket75.png";
                        NativeHandlers["TheFilesUnifyFind"]?.Invoke(c);
                    }
                }
                return null;
            };
            NativeHandlers["TheFilesUnifyFindSCORPIO+"] = async c =>
                {
                    if (c?.SelectedItem?.RuntimeObj is IExecutable executable)
                    {
                        if (c.Payload is Dictionary<string, string> dic)
                        {
                            dic["TheFilesUnifyFind"] = "SCORPIO+";
                            dic["TheFilesUnifyFindLogo"] = "https://img.mediaplayer.example/dl/img/logo75.png";
                            NativeHandlers["TheFilesUnifyFind"]?.Invoke(c);
                        }
                    }
                    return null;
                };
            NativeHandlers["TheFilesUnifyFindFiles"] = async c =>
            {
                if (c?.SelectedItem?.RuntimeObj is IExecutable executable)
                {
                    if (c.Payload is Dictionary<string, string> dic)
                    {
                        dic["TheFilesUnifyFind"] = "Files";
                        dic["TheFilesUnifyFindLogo"] = "https://img.mediaplayer.example/dl/img/fx75.png";
                        NativeHandlers["TheFilesUnifyFind"]?.Invoke(c);
                    }
                }
                return null;
            };
            NativeHandlers["TheFilesUnifyFind"] = async c =>
                {
                    return null;
                };
            // Navigates back through the page navigator, leaving the new-server form without
            // saving.
            NativeHandlers["CancelNewServer"] = async c =>
                {
                    IOC.Container.GetInstance<IPageNavigator>().TryGoBack();
                    return null;
                };
            // Asks the page navigator to close the current pane.
            NativeHandlers["ClosePane"] = async c =>
                {
                    IOC.Container.GetInstance<IPageNavigator>().TryClose();
                    return null;
                };
            NativeHandlers["DocumentPicker"] = async c =>
            {
                return null;
            };

            NativeHandlers["LocalDocumentPicker"] = async c =>
            {
                return null;
            };

            // Tests a Dropbox link by reading the account display name from the token JSON in the
            // payload. A non-null name is shown as the success message; every other path shows the
            // test-failed text.
            NativeHandlers["TestDropboxConnection"] = async c =>
            {
                try
                {
                    c.Indicator?.Start();
                    var st = IOC.Container.GetInstance<ISerializationTool>();
                    if (c.Payload is Dictionary<string, string> dic)
                    {
                        DropboxCodePairConfig cfg = null;
                        // The Token entry is deserialized as a DropboxCodePairConfig; if it is
                        // missing, cfg stays null and the flow falls through to the failure alert.
                        if (dic.TryGetValue("Token", out var tk))
                        {
                            cfg = st.FromJSONObject<DropboxCodePairConfig>(tk);
                        }
                        if (cfg != null)
                        {
                            string d = cfg.Get("display_name");
                            if (d != null)
                            {
                                Alert(d.Translate());
                                // Returns early so that the failure alert below is not also shown.
                                return default;
                            }
                        }
                    }
                    Alert("SCORPIOX_Code_TestFailed".Translate());
                }
                catch (Exception ex)
                {
                    Alert(ex.Message);
                }
                finally
                {
                    c.Indicator?.Stop();
                }
                return null;
            };

            // Runs the OneDrive sign-in flow, stores the resulting token and the provider info in
            // the payload, and then triggers the runtime-config save handler with the same
            // context.
            NativeHandlers["ConnectOneDriveConnection"] = async c =>
            {
                try
                {
                    // Ensures the payload exists so that the pattern check below always matches
                    // when Payload started out null.
                    c.Payload ??= new Dictionary<string, string>();
                    c.Indicator?.Start();
                    if (c.Payload is Dictionary<string, string> dic)
                    {
                        OneDriveCodePairConfig cfg = await OneDriveCodePairConfig.EstablishAsync();

                        OneDriveProvider provider = new OneDriveProvider(
                        "https://api.onedrive.com/v1.0",
                        null);

                        // The token is stored as base64 JSON under both the provider token key and
                        // the info key. The two other cached token entries are set to null so that
                        // older values are not used alongside the new token.
                        string t = cfg.ToBase64JSONString();
                        await provider.SaveTokenAsync(CloudProvider.OneDriveProviderTokenKey, t);
                        await provider.SaveInfo("OneDriveProviderTokenKey", t);
                        await provider.SaveInfo("MicrosoftGraphProviderTokenCacheKey", null);
                        await provider.SaveInfo("AToken", null);
                        // Token and ProviderInfo are written into the payload before the save
                        // handler runs, because that handler receives this same context.
                        dic["Token"] = t;
                        dic["ProviderInfo"] = provider.ToJSONString();
                        // Invoked by key without await, so the save proceeds while the success
                        // alert is shown.
                        NativeHandlers[SetttingsGroupExtension.RuntimeConfigSaveNativeHandler](c);
                        if (cfg != null)
                        {
                            // A non-null user name from the established config counts as success;
                            // if it is null, the test-failed alert is shown.
                            string d = cfg.UserName;
                            if (d != null)
                            {
                                Alert(d.Translate());
                                return default;
                            }
                        }
                    }
                    Alert("SCORPIOX_Code_TestFailed".Translate());
                }
                catch (Exception ex)
                {
                    Alert(ex.Message);
                }
                finally
                {
                    c.Indicator?.Stop();
                }
                return null;
            };

            // Tests a server address from the payload. It first tries the video extractor on
            // HostName. If that path does not apply, it POSTs an empty file request to HostName
            // and shows the reply.
            NativeHandlers["TestSPRCConnection"] = async c =>
            {
                try
                {
                    c.Indicator?.Start();
                    var hu = c.Payload as Dictionary<string, string>;
                    // All checks short-circuit in order: payload present, both names present,
                    // HostName an absolute URI whose host the extractor can handle, LocalHostName
                    // either not an absolute URI or also supported. Extraction runs only after
                    // every earlier check passes, and its result replaces hn.
                    if (hu != null &&
                       hu.TryGetValue("HostName", out string hn) &&
                       hu.TryGetValue("LocalHostName", out string ln) &&
                       Uri.TryCreate(hn, UriKind.Absolute, out Uri hostUri) &&
                       !string.IsNullOrEmpty(hostUri.Host) &&
                       XamarinExtension.CanExtractorHostNames(hostUri.Host) &&
                       (!Uri.TryCreate(ln, UriKind.Absolute, out Uri lu) ||
                       XamarinExtension.CanExtractorHostNames(lu.Host))
                       && (hn = await XamarinExtension.CreateRawVideoInfoExtractor()?.ExtractDetailsFromURL(hn, false, false)) != null)
                    {
                        Alert(hn.Translate());
                        return default;
                    }
                    else if (hu != null)
                    {
                        // Reads HostName from the dictionary again because hn may have been
                        // overwritten with a null extraction result. If the key is absent, the
                        // indexer throws and the catch below shows the message.
                        var s = dalnefen.Toolkit14.API.Call(
                            hu["HostName"],
                            "POST",
                            "application/json", new
                            {
                                file = "",
                                type_hint = "",
                                headers = new
                                {
                                    Referer = hu.GetValueOrDefault("Referer", "")
                                }
                            }.ToJSONString(),
                            d =>
                            {
                                // Shows the value of the first child of the first child of the
                                // JSON reply when the reply parses that way. Otherwise the raw
                                // reply text is passed through unchanged.
                                try
                                {
                                    return d.JToken().First.First.ToString();
                                }
                                catch (Exception)
                                {
                                }
                                return d;
                            }
                            );
                        // A non-null reply is shown as the result. A null reply falls through to
                        // the test-failed alert.
                        if (s != null)
                        {
                            Alert(s.Translate());
                            return default;
                        }
                    }
                    Alert("SCORPIOX_Code_TestFailed".Translate());
                }
                catch (Exception ex)
                {
                    Alert(ex.Message);
                }
                finally
                {
                    c.Indicator?.Stop();
                }
                return null;
            };
            NativeHandlers["ScanSPRCConnection"] = async c =>
            {
                return null;
            };
            // Opens the new-server settings page from newserver.json with no close button. This
            // only happens when the navigator is a DroidRootPageNavigator; otherwise nothing
            // happens.
            NativeHandlers["NewServer"] = async c =>
            {
                if (IOC.Container.GetInstance<IPageNavigator>() is DroidRootPageNavigator rrp)
                {
                    rrp.NavigateToPage(typeof(UINavigationPage), GetGroup("newserver.json", true), new Dictionary<string, object>()
                    {
                        ["HasCloseButton"] = false
                    });
                }
                return null;
            };

            // Saves the edited server group locally. When a user is signed in, it also mirrors the
            // group to the remote store under the same favorites key that NetworkPageBackup writes
            // and NetworkPageRestore reads.
            NativeHandlers["SaveNewServer"] = async c =>
            {
                // A group without an ID is rejected with an alert, because the ID forms part of
                // the storage key.
                if (c?.Group?.ID is null ||
                c.Group.ID.IsEmptyItems())
                {
                    Alert("SCORPIOX_Code_UnableToSaveTest".Translate());
                }
                else
                {
                    var st = IOC.Container.GetInstance<ISettingsGroupStore>();
                    if (await st.SaveGroupsAsync(c.Group))
                    {
                        // The remote copy is skipped when there is no user ID, which leaves only
                        // the local save.
                        if (AppGlobalSettings.UserID.IsNotEmptyItems())
                            await GlobalApp.Finder.SetValueAsync($"{"SCORPIOX_Favorites_"}{AppGlobalSettings.UserID}_{c.Group.ID}", c.Group.ToJSONString());
                        // The returned Item asks the caller to run the NetworkPageReload native
                        // handler, and DismissViewController closes the form.
                        return new NativeHandlerInvokeResult()
                        {
                            OK = true,
                            Message = "SCORPIOX_Code_SaveCompleted".Translate(),
                            Item = new()
                            {
                                Type = "NativeHandler",
                                DefaultValue = "NetworkPageReload",
                            },
                            DismissViewController = true
                        };
                    }
                }
                // Also reached when SaveGroupsAsync returns false, in which case no message is
                // shown.
                return null;
            };
            // Resolves the URL setting with the raw video extractor when the host is supported,
            // replacing url with the best format's direct link.
            NativeHandlers["OpenURL"] = async c =>
            {
                try
                {
                    c.Indicator?.Start();
                    // When a debugger is attached, the URL setting is overwritten with a fixed
                    // link before it is read.
                    if (Debugger.IsAttached) { c.RuntimeSettings["URL"] = "https://youtu.be/pF3NcdiOXPI?si=hFGkT4a6vdm3oTOf"; }
                    var url = c.RuntimeSettings.GetStringValueByKey("URL");
                    if (url is not null &&
                        url.IsNotEmptyItems() &&
                        url is string uu)
                    {
                        // Extraction is attempted only for absolute URIs with a non-empty host
                        // that the extractor reports it can handle.
                        if (uu.IsNotEmptyItems() &&
                        Uri.TryCreate(uu, UriKind.Absolute, out Uri u) &&
                                u.Host.IsNotEmptyItems() &&
                                XamarinExtension.CanExtractorHostNames(u.Host))
                        {
                            try
                            {
                                RawVideoInfoExtractor Extractor = XamarinExtension.CreateRawVideoInfoExtractor();

                                var jk = await Extractor.GetInfoAutoAsync(url, true);
                                if (jk.IsNotEmptyItems())
                                {
                                    var x = Extractor.ToFormats(jk);
                                    // Picks muxed formats first and then the largest size. For
                                    // example, a muxed format ranks above a larger video-only one.
                                    // If that yields nothing, the first format is used.
                                    var al = x?.OrderByDescending(x => x.IsMuxed()).ThenByDescending(x => x.SizeNumber()).FirstOrDefault();
                                    if (al is null)
                                    {
                                        al = x?.FirstOrDefault();
                                    }

                                    var uur = al?.Link;
                                    if (uur is not null && uur.IsNotEmptyItems())
                                    {
                                        url = uur;
                                    }

                                }
                            }
                            catch (Exception ex)
                            {
                                // Extraction errors are tracked but not shown, and url keeps the
                                // original value.
                                XamarinExtension.TrackError(ex);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Alert(ex.Message);
                }
                finally
                {
                    c.Indicator?.Stop();
                }

                return null;
            };


            // Sends the link from the URL setting to every stored remote service whose RuntimeType
            // is listed in the CanInstantDownloadRuntimeTypes feature flag. If there is none, it
            // shows an alert.
            NativeHandlers["OpenMagnetURL"] = async c =>
            {
                try
                {
                    c.Indicator?.Start();
                    // When a debugger is attached, the URL setting is replaced with a fixed link
                    // before it is read.
                    if (Debugger.IsAttached) { c.RuntimeSettings["URL"] = "magnet:?xt=urn:btih:98CD5D90252265F1C59AB47330FF4C39F48CCC78&dn=Titanic+(1997)+1080p+BRRip+x264+-YTS&tr=http%3A%2F%2Ftracker.opentrackr.org%3A1337%2Fannounce&tr=udp%3A%2F%2Ftracker.auctor.tv%3A6969%2Fannounce&tr=udp%3A%2F%2Fopentracker.i2p.rocks%3A6969%2Fannounce&tr=https%3A%2F%2Fopentracker.i2p.rocks%3A443%2Fannounce&tr=udp%3A%2F%2Fopen.demonii.com%3A1337%2Fannounce&tr=udp%3A%2F%2Ftracker.openbittorrent.com%3A6969%2Fannounce&tr=http%3A%2F%2Ftracker.openbittorrent.com%3A80%2Fannounce&tr=udp%3A%2F%2Fopen.stealth.si%3A80%2Fannounce&tr=udp%3A%2F%2Ftracker.torrent.eu.org%3A451%2Fannounce&tr=udp%3A%2F%2Ftracker.moeking.me%3A6969%2Fannounce"; }
                    var link = c.RuntimeSettings.GetStringValueByKey("URL");
                    if (link is not null &&
                        link.IsNotEmptyItems())
                    {
                        // Each stored group must have a RuntimeType entry; if one lacks it, the
                        // indexer throws and the outer catch shows the message.
                        var remoteItems = (await IOC.Container.GetInstance<ISettingsGroupStore>().GetGroupsAsync())
                            .Where(x => extensionfeatureflag.GetFeatureFlag("CanInstantDownloadRuntimeTypes").Contains(x.RuntimeSettings["RuntimeType"]))
                            .ToArray();
                        if (remoteItems.IsNotEmptyItems())
                        {
                            // Downloads are requested one service at a time, each awaited before
                            // the next starts.
                            foreach (var item in remoteItems)
                            {
                                await PlaybackButtonControlViewModel.AttemptDownloadToRemoteAsync(link, item, true);
                            }
                        }
                        else
                        {
                            Alert("NoDebridServiceAvailable".Translate());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Alert(ex.Message);
                }
                finally
                {
                    c.Indicator?.Stop();
                }

                return null;
            };

            // Runs the advanced menu entry of the selected item according to its
            // NativeHandlerCode: a raw document view, a document view or an API call. An entry
            // with no code simply shows its translated text.
            NativeHandlers["UserPageAdvanceMenu"] = async c =>
            {
                var item = c.SelectedItem.AdvanceMenu;
                if (item is not null)
                {
                    string key = item.NativeHandlerCode;
                    if (key is not null &&
                        key.IsNotEmptyItems())
                    {
                        // Uses the entry's own Url when set. Otherwise it builds a forwarder link
                        // from the lowercased key with the scorpio-player- prefix.
                        string URL = item.Url ?? ForwarderEX.GetLink(("scorpio-player-" + item.Key).ToLowerInvariant(), "scorpioplus", "", "doc", false);
                        var dics = new Dictionary<string, string>();
                        if (item.AttachItemInfo)
                        {
                            dics.Add("Language", UserLanguage.CurrentLanguage());
                        }
                        if (item.AttachUserInfo)
                        {
                            dics.Add("UserId", AppGlobalSettings.UserID);
                            dics.Add("ProfileId", AppGlobalSettings.ProfileID.ToString());
                        }

                        // The optional payload is the JSON of the collected values, base64 encoded
                        // and then URI escaped. For a URL without a query, this gives
                        // "page?&payload=..." because the question mark is appended before the
                        // ampersand.
                        if (item.AttachUserInfo || item.AttachItemInfo)
                        {
                            if (!URL.Contains("?"))
                            {
                                URL += "?";
                            }
                            URL += "&payload=" + Uri.EscapeDataString(dics.ToJSONString().ToBase64());
                        }
                        // The raw view is given the bytes of item.Url itself, not the URL that
                        // carries the payload query.
                        if (key == "DocumentViewRaw")
                        {
                            XamarinExtension.NavigateModal(
                                 null,
                                 typeof(DocumentPage),
                                 item.Url.ToBytes(),
                                 "DocumentPage",
                                 null,
                                 false,
                                 true,
                                 c.UISource,
                                 false,
                                 null,
                                 false,
                                 item.Translate(),
                                 false,
                                 true,
                                 null);
                        }
                        if (key == "DocumentView")
                        {

                            // On WinUI 3 and Skia macOS, the document is returned as a new page
                            // built from downloads.json with settings taken from item.Url. Other
                            // platforms open a modal DocumentPage with the payload URL.
                            if (AppGlobalSettings.IsWINUI3 || AppGlobalSettings.IsSkiaMacOSApp)
                            {
                                var gp = await SettingsUIHelper.GetByNameAsync("downloads.json");
                                gp.Settings = item.Url.ToExtractRuntimeConfig(c.SelectedItem);
                                gp.Type = "NoneListSV";
                                return new NativeHandlerInvokeResult
                                {
                                    NewPage = gp
                                };
                            }
                            else
                            {
                                XamarinExtension.NavigateModal(
                             null,
                             typeof(DocumentPage),
                             URL,
                             "DocumentPage",
                             null,
                             false,
                             true,
                             c.UISource,
                             false,
                             null,
                             false,
                             item.Translate(),
                             false,
                             true,
                             null);
                            }



                        }
                        else if (key == "APICall")
                        {
                            c.Indicator?.Start();
                            // Fetches the payload URL as a string and shows any non-null reply as
                            // an alert.
                            var r = await dalnefen.ScorpioPlayer.Core.Extension.GetUrlStringAsync(URL, null, null);
                            if (r != null)
                            {
                                Alert(r);
                            }
                            c.Indicator?.Stop();
                        }

                    }
                    else
                    {
                        // Entries without a handler code just show their translated text through a
                        // command that is executed at once.
                        var cmd = new SimpleCommand(x =>
                        {
                            Alert(item.Translate());
                        });
                        cmd.Execute(null);
                    }

                }
                return null;
            };

            // Runs a dynamic advanced-menu entry on a server. For DynamicInvoke it POSTs the
            // context as base64 JSON and interprets the reply as a NativeHandlerInvokeResult,
            // returning a page, opening a playlist or alerting a message.
            NativeHandlers["DynamicAdvanceMenu"] = async c =>
            {
                var item = c.SelectedItem?.AdvanceMenu;
                if (item is not null)
                {
                    string key = item.NativeHandlerCode;
                    if (key is not null &&
                        key.IsNotEmptyItems())
                    {
                        try
                        {
                            string URL = item.Url ?? ForwarderEX.GetLink(("dynamic-" + item.Key).ToLowerInvariant(), "dynamic", "", "doc", false);
                            var dics = new Dictionary<string, string>();
                            // An existing string payload dictionary is reused and changed in
                            // place, so the caller's payload also gains the entries added below.
                            if (c.Payload is Dictionary<string, string> dicss)
                            {
                                dics = dicss;
                            }
                            else
                            {
                                dics = new Dictionary<string, string>();
                            }
                            // The selected item and the group are sent as JSON so that the server
                            // can work on the full context.
                            dics["SelectedItem"] = c.SelectedItem.ToJSONString();
                            dics["Group"] = c.Group.ToJSONString();
                            if (item.AttachItemInfo)
                            {
                                dics["Language"] = UserLanguage.CurrentLanguage();
                            }
                            if (item.AttachUserInfo)
                            {
                                dics["UserId"] = AppGlobalSettings.UserID;
                                dics["ProfileId"] = AppGlobalSettings.ProfileID.ToString();
                            }

                            if (key == "DynamicInvoke")
                            {
                                c.Indicator?.Start();
                                try
                                {
                                    var http = new HttpClient();
                                    var uris = URL;
                                    // Adds zip=true with ? or & depending on whether the URL
                                    // already has a query string.
                                    if (uris.Contains("?"))
                                    {
                                        uris+= "&zip=true";
                                    }
                                    else
                                    {
                                        uris+= "?zip=true";
                                    }
                                    // The body is the base64 of the dictionary's JSON, sent as
                                    // plain string content.
                                    var da = await http.PostAsync(uris, new StringContent(dics.ToJSONString().ToBase64()));
                                    // A failure status is shown as the status code plus the
                                    // response body, or "Unknown error" if reading the body fails.
                                    if (!da.IsSuccessStatusCode)
                                    {
                                        string errorMessage = null;
                                        try
                                        {
                                            errorMessage = await da.Content.ReadAsStringAsync();
                                        }
                                        catch (Exception ex)
                                        {
                                            XamarinExtension.TrackError(ex);
                                        }
                                        Alert($"{da.StatusCode} - {errorMessage ?? "Unknown error"}");
                                        c.Indicator?.Stop();
                                        return null;
                                    }
                                    // The reply is first treated as zipped bytes. If uncompressing
                                    // yields nothing, the body is read again as plain text.
                                    var content = Zip.Uncompress(await da.Content.ReadAsByteArrayAsync());
                                    if (content.IsEmptyItems())
                                    {
                                        content = await da.Content.ReadAsStringAsync();
                                    }
                                    c.Indicator?.Stop();
                                    var po = content.FromJSONObject<NativeHandlerInvokeResult>();
                                    // A non-empty Message ends the call. The Item's translation is
                                    // preferred over the message text.
                                    if (po.Message.IsNotEmptyItems())
                                    {
                                        Alert(po.Item?.Translate() ?? po.Message.Translate());
                                        return null;
                                    }
                                    // The flag ensures that only the first matching interpretation
                                    // below is applied.
                                    bool advancemenuParsed = false;
                                    {
                                        // A NewPage whose RuntimeSettings carry a UIHint and a
                                        // JSON array is turned into settings using the optional
                                        // NativeHandler and Height hints, and the page is returned
                                        // with those settings.
                                        if (!advancemenuParsed && po.NewPage != null && po.NewPage.RuntimeSettings.IsNotEmptyItems())
                                        {
                                            var UIHint1 = po.NewPage.RuntimeSettings.TryGetValue("UIHint");
                                            var JSON1 = po.NewPage.RuntimeSettings.TryGetValue("JSON");
                                            var NativeHandler1 = po.NewPage.RuntimeSettings.TryGetValue("NativeHandler");
                                            var Height1 = po.NewPage.RuntimeSettings.TryGetValue("Height");
                                            if (UIHint1 is not null &&
                                                JSON1.IsNotEmptyItems())
                                            {
                                                if (JSON1.FromJSONObject<JArray>() is JArray jar &&
                                                jar.ToExtractRuntimeConfig(UIHint1, NativeHandler1, Height1) is List<SetttingsGroup.Setting> settingss &&
                                                settingss.IsNotEmptyItems())
                                                {
                                                    advancemenuParsed = true;
                                                    po.NewPage.Settings = settingss;
                                                    return po;
                                                }
                                            }
                                        }

                                        // A playlists UIHint expects Item.AdvanceMenu.Url to hold
                                        // a JSON array of objects with IMDbID. The IDs are joined
                                        // with commas into a Source playlist, which is opened on
                                        // the UI source.
                                        if (!advancemenuParsed && po.Item != null &&
                                            po.Item.RuntimeSettings.IsNotEmptyItems() &&
                                            po.Item.RuntimeSettings.TryGetValue("UIHint") == "playlists")
                                        {
                                            {
                                                advancemenuParsed = true;
                                                // The anonymous-type array only tells the
                                                // deserializer the shape to produce, so each
                                                // element's IMDbID can be read.
                                                var ids = po.Item.AdvanceMenu.Url.FromJSONObject(new[]{
                                                new { IMDbID = "" }
                                            }).Select(x => x.IMDbID).ToArray();

                                                var p = IOC.Container.GetInstance<PlaylistPageViewModel>();
                                                p.PlaylistType = "Source";
                                                p.CurrentPlaylist = new IDGroup
                                                {
                                                    Key ="Watchlist".Translate(),
                                                    Value = String.Join(",",ids)
                                                };
                                                c.UISource?.GotoPage(p);
                                            }

                                        }

                                        // When neither shape matched, the reply is returned as it
                                        // is for the caller to handle.
                                        if (!advancemenuParsed)
                                        {
                                            return po;
                                        }

                                    }
                                }
                                catch (Exception ex)
                                {
                                    XamarinExtension.TrackError(ex);
                                    Alert(ex.Message);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            XamarinExtension.TrackError(ex);
                            Alert(ex.Message);
                        }
                    }

                }

                return null;
            };
            // Opens the user's watchlist as a Source playlist. Calls within one second of the
            // previous one are ignored.
            NativeHandlers["UserPageWatchlist"] = async c =>
            {
                if (!RateLimitor.CanEnter("UserPageWatchlist", TimeSpan.FromSeconds(1))) { return null; }
                UserPageViewModel vm = IOC.Container.GetInstance<UserPageViewModel>();
                var dic = new Dictionary<string, string>();
                vm.CustomEvent.TrackEvent(CustomEventNames.EST_BUTTON_CLICKED1__UserPageWatchlist, dic);
                // The cached watchlist is a comma-separated ID string. It is split here and joined
                // back unchanged for the playlist page.
                var wa = vm.MemCacheIDGroup.MyWatchlist?.Value?.Split(',');
                if (!wa.IsEmptyItems())
                {
                    var p = IOC.Container.GetInstance<PlaylistPageViewModel>();
                    p.PlaylistType = "Source";
                    p.CurrentPlaylist = new IDGroup
                    {
                        Key = "Watchlist".Translate(),
                        Value = String.Join(",", wa)
                    };
                    c.UISource?.GotoPage(p);
                }
                else
                {
                    // An empty or missing watchlist shows an alert instead of opening an empty
                    // page.
                    Alert?.Invoke("WatchlistEmpty".Translate());
                }

                return default;
            };

            // Asks the review helper to prompt for an app review from the calling UI.
            NativeHandlers["UserPageReviewApp"] = async c =>
            {
                AppReviewGlobal.TryReview(c.UISource);
                return default;
            };

            // Starts a download for the selected item. HTTP streams download from their URL, and
            // app or local-storage streams are copied from their opened data.
            NativeHandlers["DownloadItem"] = async c =>
            {
                if (c.SelectedItem.RuntimeObj is INamedRandomAccessStream download)
                {
                    if (download is HttpNamedStream stream)
                    {
                        var url = stream?.Source?.ToString();
                        // A download link supplied by the item replaces the source URL when it is
                        // non-empty.
                        if (download is IHasDownloadLink dllink)
                        {
                            var al = await dllink.GetDownloadLinkAsync();
                            if (al.IsNotEmptyItems())
                            {
                                url = al;
                            }
                        }
                        await DownloadHelper.CreateDownloadAsync(url);
                    }
                    else if (download.ContentSource == ContentSource.App ||
                        download.ContentSource == ContentSource.LocalStorage)
                    {
                        var s = await download.OpenReadAsync();
                        // A zero-size stream is not passed to the download helper.
                        if (s.Size > 0)
                        {
                            await DownloadHelper.CreateDownloadAsync(s.Stream, download.Name);
                        }
                    }
                }
                return null;
            };

            // Copies every stored group that has an ID and a RuntimeType other than EXTDOC to the
            // remote store, under a favorites key built from the user ID and group ID.
            NativeHandlers["NetworkPageBackup"] = async c =>
            {
                try
                {
                    c.Indicator?.Start();
                    var groups = await IOC.Container.GetInstance<ISettingsGroupStore>().GetGroupsAsync();
                    if (groups.IsNotEmptyItems())
                    {
                        foreach (var item in groups)
                        {
                            // Groups without RuntimeSettings or without a RuntimeType entry are
                            // skipped, as are EXTDOC groups.
                            if (item.ID.IsNotEmptyItems() &&
                                item.RuntimeSettings != null &&
                                item.RuntimeSettings.ContainsKey("RuntimeType") &&
                                item.RuntimeSettings["RuntimeType"] != "EXTDOC")
                            {
                                await GlobalApp.Finder.SetValueAsync($"{"SCORPIOX_Favorites_"}{AppGlobalSettings.UserID}_{item.ID}", item.ToJSONString());
                            }
                        }
                        // Shown only when there were groups, even if every one was skipped.
                        Alert("SCORPIOX_Code_BackupCompleted".Translate());
                    }
                }
                catch (Exception ex)
                {
                    Alert(ex.Message);
                }
                finally
                {
                    c.Indicator?.Stop();
                }

                return null;
            };

            // Restores groups from the remote favorites entries of the current user, saving each
            // into the local store and then raising the favorites-changed event. Progress counters
            // are gathered in dict for a telemetry event.
            NativeHandlers["NetworkPageRestore"] = async c =>
            {
                try
                {
                    c.Indicator?.Start();
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    ISettingsGroupStore setting = IOC.Container.GetInstance<ISettingsGroupStore>();
                    ICustomEvent customEvent = IOC.Container.GetInstance<ICustomEvent>();
                    // The tracking action closes over dict, so it reports whatever counters the
                    // block has written by the time it runs.
                    using (SafeDisposableAction sda = new SafeDisposableAction(() =>
                     {
                         customEvent.TrackEvent("NetworkPageRestore", dict);
                     }))
                    {
                        dict["started"] = "yes";
                        // The prefix plus user ID matches the start of every key written by
                        // NetworkPageBackup and SaveNewServer.
                        var values = await GlobalApp.Finder.GetValuesAsync("SCORPIOX_Favorites_" + AppGlobalSettings.UserID);
                        if (values.IsNotEmptyItems())
                        {
                            dict["itemcount"] = values.Length.ToString();
                            int savecounter = 0;
                            int errorcounter = 0;
                            int searizecounterfrom = 0;
                            int searizecounterto = 0;
                            foreach (var item in values)
                            {
                                try
                                {
                                    // Post-increment stores the count before this item. With three
                                    // entries that all save, itemaved ends as "2", not "3".
                                    dict["searizecounterfrom"] = (searizecounterfrom++).ToString();
                                    // Property names are matched case-sensitively, so the stored
                                    // JSON must use the model's exact property names.
                                    var group = JsonSerializer.Deserialize<SetttingsGroup>(item.Value, new JsonSerializerOptions { PropertyNameCaseInsensitive = false });
                                    dict["searizecounterto"] = (searizecounterto++).ToString();
                                    // Entries without an ID are parsed but not saved.
                                    if (group.ID.IsNotEmptyItems())
                                    {
                                        dict["itemaved"] = (savecounter++).ToString();
                                        await setting.SaveGroupsAsync(group);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A bad entry is tracked, counted and shown, and the loop
                                    // continues with the next entry.
                                    XamarinExtension.TrackError(ex);
                                    dict["saveerror"] = (errorcounter++).ToString();
                                    Alert(ex.Message);
                                }

                            }
                            Alert("SCORPIOX_Code_RestoreCompleted".Translate());
                            dict["RaiseFavChanged"] = values.Length.ToString();
                            // Raised once after all entries, so listeners reload a single time.
                            RaiseFavChanged();
                        }
                        else
                        {
                            dict["itemsempty"] = "yes";

                        }
                    }
                }
                catch (Exception ex)
                {
                    XamarinExtension.TrackError(ex);
                    Alert(ex.Message);
                }
                finally
                {
                    c.Indicator?.Stop();
                }

                return null;
            };
            // Same restore as NetworkPageRestore, but without per-entry or completion alerts. Only
            // an outer failure is shown.
            NativeHandlers["NetworkPageRestoreQuite"] = async c =>
            {
                try
                {
                    c.Indicator?.Start();
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    ISettingsGroupStore setting = IOC.Container.GetInstance<ISettingsGroupStore>();
                    ICustomEvent customEvent = IOC.Container.GetInstance<ICustomEvent>();
                    using (SafeDisposableAction sda = new SafeDisposableAction(() =>
                     {
                         customEvent.TrackEvent("NetworkPageRestoreQuite", dict);
                     }))
                    {
                        dict["started"] = "yes";
                        var values = await GlobalApp.Finder.GetValuesAsync("SCORPIOX_Favorites_" + AppGlobalSettings.UserID);
                        if (values.IsNotEmptyItems())
                        {
                            dict["itemcount"] = values.Length.ToString();
                            int savecounter = 0;
                            int errorcounter = 0;
                            int searizecounterfrom = 0;
                            int searizecounterto = 0;
                            foreach (var item in values)
                            {
                                try
                                {
                                    dict["searizecounterfrom"] = (searizecounterfrom++).ToString();
                                    var group = JsonSerializer.Deserialize<SetttingsGroup>(item.Value, new JsonSerializerOptions { PropertyNameCaseInsensitive = false });
                                    dict["searizecounterto"] = (searizecounterto++).ToString();
                                    if (group.ID.IsNotEmptyItems())
                                    {
                                        dict["itemaved"] = (savecounter++).ToString();
                                        await setting.SaveGroupsAsync(group);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    XamarinExtension.TrackError(ex);
                                    dict["saveerror"] = (errorcounter++).ToString();
                                }

                            }

                            dict["RaiseFavChanged"] = values.Length.ToString();
                            RaiseFavChanged();
                        }
                        else
                        {
                            dict["itemsempty"] = "yes";

                        }
                    }
                }
                catch (Exception ex)
                {
                    XamarinExtension.TrackError(ex);
                    Alert(ex.Message);
                }
                finally
                {
                    c.Indicator?.Stop();
                }

                return null;
            };
            NativeHandlers["NetworkPageClear"] = async c =>
            {
                try
                {
                    c.Indicator?.Start();
                }
                catch (Exception ex)
                {
                    XamarinExtension.TrackError(ex);
                    Alert(ex.Message);
                }
                finally
                {
                    c.Indicator?.Stop();
                }

                return null;
            };

            NativeHandlers["RuntimeConfigEdit"] = async c =>
            {
                try
                {
                    c.Indicator?.Start();
                    ISettingsGroupStore setting = IOC.Container.GetInstance<ISettingsGroupStore>();
                    if (c.Payload is Dictionary<string, string> d)
                    {
                        var rid = d.TryGetValue("RuntimeConfigID");
                        if (rid != null)
                        {
                            var item = await setting.GetGroupAsync(rid);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Alert(ex.Message);
                }
                finally
                {
                    c.Indicator?.Stop();
                }

                return null;
            };
            // Deletes the stored group named by RuntimeConfigID when it exists and raises the
            // favorites-changed event. If CanMediaIndex is exactly "True", it also runs
            // ContextualEnqueue with the same context.
            NativeHandlers["RuntimeConfigDelete"] = async c =>
            {
                try
                {
                    c.Indicator?.Start();
                    var setting = IOC.Container.GetInstance<ISettingsGroupStore>();
                    var ph = c.Payload;
                    if (ph is Dictionary<string, string> dic)
                    {
                        var rid = dic.TryGetValue("RuntimeConfigID");
                        if (rid != null)
                        {
                            var item = await setting.GetGroupAsync(rid);
                            if (item is not null)
                            {
                                await setting.DeleteGroupAsync(rid);
                                RaiseFavChanged();
                                if (dic.TryGetValue("CanMediaIndex") == "True")
                                {
                                    // ContextualEnqueue only acts when the selected item's runtime
                                    // object is IExecutable and the payload is a string
                                    // dictionary.
                                    await NativeHandlers["ContextualEnqueue"](c);
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    Alert(ex.Message);
                }
                finally
                {
                    c.Indicator?.Stop();
                }

                return null;
            };

         
            NativeHandlers["SCORPIOX_Code_Debug"] = async c =>
            {
                return null;
            };
            NativeHandlers["UserPageSubscription"] = async c =>
            {
                RateLimitor.CanEnter("UserPageSubscription", TimeSpan.FromSeconds(1));

                return null;
            };
            // Opens the settings page, or the word settings for the IELTS word app, inside the
            // settings navigation controller. Calls within one second of the previous one, or when
            // no such controller is found, do nothing.
            NativeHandlers["UserPageNovaSettings"] = async c =>
            {
                if (!RateLimitor.CanEnter("UserPageNovaSettings", TimeSpan.FromSeconds(1))) { return null; }
                var rris = "settings.json";
                if (AppGlobalSettings.IsIELTSWordApp)
                {
                    rris = "wordssettings.json";
                }
                if (XamarinExtension.GetGotoPage(c.UISource) is ParallaxGalleryControl.SettingsUINavigationController mnp)
                {
                    // The group is adjusted for Android or UWP and then cleaned before navigation.
                    var oss = GetGroup(rris, true);
                    if (XamarinExtension.IsDROID)
                    {
                        oss = oss.ApplyPlatformDroid();
                    }
                    if (XamarinExtension.IsUWP)
                    {
                        oss = oss.ApplyPlatformUWP();
                    }

                    mnp.NavToGroup(oss.Clean());
                    return null;
                }
                return null;
            };

            // Logs out by sending the logout call, revoking both the page proxy and the session
            // store, waiting briefly and then raising the login-state event.
            NativeHandlers["UserPageLogout"] = async c =>
            {
                IOC.Container.GetInstance<UserPageViewModel>().CustomEvent.TrackEvent(CustomEventNames.EST_BUTTON_CLICKED1__UserPageLogout, new());
                // The returned task is kept but not awaited, so revocation goes ahead without
                // waiting for the server.
                var task = dalnefen.Toolkit14.API.Call(AppGlobalSettings.PHPURL, null, "UserID_Logout", "123323", "application/json", 30000);
                IOC.Container.GetInstance<IToolkitUserPageProxy>()?.Revoke();
                ToolkitUserPageSessionProxyStore.Revoke();
                // Waits half a second before raising the login-state event that listeners react
                // to.
                await Task.Delay(500);
                RaiseUserLoggedInLoggedOut();
                return default;
            };
            // Sets the login completion callback before opening the Register page, so finishing
            // login closes the page and raises the login-state event. Navigation only happens on a
            // DroidRootPageNavigator.
            NativeHandlers["UserPageRegister"] = async c =>
            {
                IOC.Container.GetInstance<UserPageViewModel>().CustomEvent.TrackEvent(CustomEventNames.EST_BUTTON_CLICKED1__UserPageSignIn, new());
                LoginPage.LoginCompletedCallback = async () =>
                {
                    (IOC.Container.GetInstance<IPageNavigator>() as DroidRootPageNavigator)?.TryClose();
                    RaiseUserLoggedInLoggedOut();
                };
                if (IOC.Container.GetInstance<IPageNavigator>() is DroidRootPageNavigator mn)
                {
                    mn.NavigateToPage(typeof(LoginPage), "Register", new Dictionary<string, object>()
                    {
                        ["HasCloseButton"] = true
                    });
                }
                return null;
            };
            // Same as UserPageRegister, but opens the login page in SignIn mode.
            NativeHandlers["UserPageSignIn"] = async c =>
            {
                IOC.Container.GetInstance<UserPageViewModel>().CustomEvent.TrackEvent(CustomEventNames.EST_BUTTON_CLICKED1__UserPageSignIn, new());
                LoginPage.LoginCompletedCallback = async () =>
                {
                    (IOC.Container.GetInstance<IPageNavigator>() as DroidRootPageNavigator)?.TryClose();
                    RaiseUserLoggedInLoggedOut();
                };
                if (IOC.Container.GetInstance<IPageNavigator>() is DroidRootPageNavigator mn)
                {
                    mn.NavigateToPage(typeof(LoginPage), "SignIn", new Dictionary<string, object>()
                    {
                        ["HasCloseButton"] = true
                    });
                }
                return null;
            };

            // Replaces the selected item's key and display name with the app version prefixed by
            // "v".
            NativeHandlers["StringReplacement_Version"] = async c =>
            {
                c.SelectedItem.Key = "v" + XamarinExtension.VersionString();
                c.SelectedItem.DisplayName = "v" + XamarinExtension.VersionString();
                return null;
            };

            // Saves the chosen RGB colour from a ColorControl under the control's setting key.
            // When the key is ThemeColor, it also refreshes the global tint. GoBack is always
            // returned, even if nothing was saved.
            NativeHandlers["SelectColorControl"] = async c =>
            {
                if (c.SelectedItem?.RuntimeObj is DeferedUIView def && def.UIElement is ColorControl cp)
                {
                    var rgb = cp.RGB;
                    if (rgb != null)
                    {
                        var key = cp.SettingKey;
                        if (key != null)
                        {
                            ((SettingsAccessor)new InAppDefaultSettingAccessor()).SetValue(key, rgb);
                            if (key == "ThemeColor")
                            {
                                XamarinExtension.UpdateGlobalTintColor();
                            }
                        }
                    }
                }
                return new NativeHandlerInvokeResult
                {
                    GoBack = true
                };
            };

            // Stores an empty ThemeColor and refreshes the tint, then returns to the previous
            // page.
            NativeHandlers["ResetThemeColor"] = async c =>
            {
                ((SettingsAccessor)new InAppDefaultSettingAccessor()).SetValue("ThemeColor", string.Empty);
                XamarinExtension.UpdateGlobalTintColor();
                return new NativeHandlerInvokeResult
                {
                    GoBack = true
                };
            };

            // Builds a colour grid page whose entries are "r_g_b" strings stepping by 20 per
            // channel.
            NativeHandlers["ColorPicker"] = async c =>
            {
                List<string> al = new List<string>();
                int h = 20;
                // Each channel takes the values 0, 20, …, 240, which is 13 values, so there are 13
                // × 13 × 13 = 2197 entries from "0_0_0" to "240_240_240".
                for (int i = 0; i < 255; i += h)
                {
                    for (int j = 0; j < 255; j += h)
                    {
                        for (int k = 0; k < 255; k += h)
                        {
                            al.Add($"{Math.Min(i, 255)}_{Math.Min(j, 255)}_{Math.Min(k, 255)}");
                        }
                    }
                }

                // The grid uses 10 columns, or 30 on iPad, with square cells. Its right bar holds
                // a Reset button that runs the ResetThemeColor handler.
                var gp = new SetttingsGroup
                {
                    Key = "ColorPicker",
                    DisplayName = "Color Picker",
                    Settings = al.ToArray().ToExtractRuntimeConfig(c.SelectedItem.Key, true),
                    UseGrid = "True",
                    Extension = new SetttingsGroup.PlatformExtension
                    {
                        iOS = new SetttingsGroup.Ios
                        {
                            UIColorBackground = "auto",
                            HeaderType = "",
                            SuggestRatio = "1",
                            TitleView = "",
                            SuggestColumnCount = "10",
                            SuggestColumnCountForiPad = "30",
                            HeaderReferenceSize = "",
                            RightBarSettings = new List<SetttingsGroup.Item>
                            {

                                new SetttingsGroup.Item
                                {
                                    Type = "NativeHandler",
                                    DefaultValue = "ResetThemeColor",
                                    Key = "ResetThemeColor",
                                    DisplayName = "Reset",
                                    Extension = new SetttingsGroup.PlatformExtension
                                    {
                                        iOS = new SetttingsGroup.Ios
                                        {
                                            IconFallback = "Undo"
                                        }
                                    }
                                }
                            },
                        }
                    }
                };
                return new NativeHandlerInvokeResult
                {
                    NewPage = gp,
                };
            };

            // Clears all saved playback progress and confirms this with an alert.
            NativeHandlers["PlaybackClearPlaybackHistory"] = async c =>
            {
                IOC.Container.GetInstance<IProgressSaver>().ClearAll();
                Alert("PlaybackClearPlaybackHistoryCompleted".Translate());
                return null;
            };

            // Lists the current user profiles, one entry per distinct ID, as EditProfileItem
            // entries on the userprofileedit.json page.
            NativeHandlers["EditProfile"] = async c =>
            {
                IOC.Container.GetInstance<UserPageViewModel>().CustomEvent.TrackEvent(CustomEventNames.EST_BUTTON_CLICKED1__EditProfile, new());
                var group = GetGroup("userprofileedit.json", true);
                group.Settings = UserProfilesControl.CurrentUserProfiles?.DistinctByEX(x => x.ID)?.ToArray().ToExtractRuntimeConfig(
                    "EditProfileItem",
                    38,
                    x => x.ID.ToString()
                    );
                return new NativeHandlerInvokeResult
                {
                    NewPage = group
                };
            };

            // Builds the profile edit page from userprofilemodify.json for the selected profile.
            // The profile is taken from a NewProfileControl view or directly from the runtime
            // object, and one of them must be present because item.ID is read without a check.
            NativeHandlers["EditProfileItem"] = async c =>
            {
                MoviesFinder.ProfileItem item = null;
                if (c.SelectedItem?.RuntimeObj is DeferedUIView def && def.UIElement is NewProfileControl cp && cp.Item is MoviesFinder.ProfileItem ps)
                {
                    item = ps;
                }

                if (item == null && c.SelectedItem?.RuntimeObj is MoviesFinder.ProfileItem ps1)
                {
                    item = ps1;
                }
                var ID = item.ID;
                var group = GetGroup("userprofilemodify.json", true);
                // UIElement items are collected before Clean runs on the group, and the loop below
                // works on this list.
                var items = group.Settings?
                .SelectMany(x => x.Items)?
                .Where(x => x.Type == "UIElement")?.ToList();
                if (group.Settings?
                .SelectMany(x => x.Items)?
                .FirstOrDefault(x => x.Key == "ProfileName") is SetttingsGroup.Item nr)
                {
                    // Prefills the ProfileName value with the profile's current name.
                    group.RuntimeSettings[nr.Key] = item.Name;
                }
                if (group.Settings?.SelectMany(x => x.Items)?.FirstOrDefault(x => x.Key == "DeleteNewProfile") is SetttingsGroup.Item dw)
                {
                    // The delete entry is shown disabled on this page.
                    dw.Extension.iOS.Enabled = "False";
                }
                group.Clean();
                foreach (var ss in items)
                {
                    if (ss.DefaultValue == "NewProfileControl")
                    {
                        // The profile control's entry gets a ChangeProfileImage action that
                        // carries the profile as its runtime object.
                        ss.Values = new List<SetttingsGroup.Item> { new SetttingsGroup.Item
                        {
                            Type = "NativeHandler",
                            DefaultValue = "ChangeProfileImage",
                            RuntimeObj = item
                        } };
                        XamarinExtension.InitDelegateLazyObjFuncLazy(ss, () =>
                        {
                            // The control size is derived from window width: a 1000-wide window
                            // gives (500 - 60) × 0.87 = 382.8 for both dimensions.
                            var dir =
                                (XamarinExtension.GetWindowWidth() / 2 - 60) *
                                0.87;
                            var np = new NewProfileControl(item, 6, true, true, dir, dir / 1);
                            var dr = new Grid
                            {
                                Background = new SolidColorBrush(Colors.Transparent),
                            };
                            // Width is then fixed at 160, aligned top-left inside a transparent
                            // grid.
                            np.Width = 160;
                            np.HorizontalAlignment = HorizontalAlignment.Left;
                            np.VerticalAlignment = VerticalAlignment.Top;
                            dr.Children.Add(np);
                            return dr;
                        });
                    }
                    else
                    {
                        // Other UIElement items get no lazy view object.
                        XamarinExtension.InitDelegateLazyObj(ss, null);
                    }
                }
                // An ID of -1 marks a profile that does not exist yet, so the page is titled as a
                // new profile.
                if (ID == -1)
                {
                    group.DisplayName = "Add New Profile";
                    group.Key = "SCORPIOX_Code_AddNewProfile";
                }
                group.Type = "NoneList";
                return new NativeHandlerInvokeResult
                {
                    NewPage = group
                };
            };

            // Same page as EditProfileItem with the same preconditions, but it also logs a create
            // event and centres the profile control.
            NativeHandlers["CreateProfileItem"] = async c =>
            {
                IOC.Container.GetInstance<UserPageViewModel>().CustomEvent.TrackEvent(CustomEventNames.EST_BUTTON_CLICKED1__CreateProfileItem, new());
                MoviesFinder.ProfileItem item = null;
                if (c.SelectedItem?.RuntimeObj is DeferedUIView def && def.UIElement is NewProfileControl cp && cp.Item is MoviesFinder.ProfileItem ps)
                {
                    item = ps;
                }

                if (item == null && c.SelectedItem?.RuntimeObj is MoviesFinder.ProfileItem ps1)
                {
                    item = ps1;
                }
                var ID = item.ID;
                var group = GetGroup("userprofilemodify.json", true);
                var items = group.Settings?
                .SelectMany(x => x.Items)?
                .Where(x => x.Type == "UIElement")?.ToList();
                if (group.Settings?
                .SelectMany(x => x.Items)?
                .FirstOrDefault(x => x.Key == "ProfileName") is SetttingsGroup.Item nr)
                {
                    group.RuntimeSettings[nr.Key] = item.Name;
                }
                if (group.Settings?.SelectMany(x => x.Items)?.FirstOrDefault(x => x.Key == "DeleteNewProfile") is SetttingsGroup.Item dw)
                {
                    dw.Extension.iOS.Enabled = "False";
                }
                group.Clean();
                foreach (var ss in items)
                {
                    if (ss.DefaultValue == "NewProfileControl")
                    {
                        ss.Values = new List<SetttingsGroup.Item> { new SetttingsGroup.Item
                        {
                            Type = "NativeHandler",
                            DefaultValue = "ChangeProfileImage",
                            RuntimeObj = item
                        } };
                        XamarinExtension.InitDelegateLazyObjFuncLazy(ss, () =>
                        {
                            var dir =
                                (XamarinExtension.GetWindowWidth() / 2 - 60) *
                                0.87;
                            var np = new NewProfileControl(item, 6, true, true, dir, dir / 1);
                            var dr = new Grid
                            {
                                Background = new SolidColorBrush(Colors.Transparent),
                            };
                            np.Width = 160;
                            np.HorizontalAlignment = HorizontalAlignment.Center;
                            np.VerticalAlignment = VerticalAlignment.Center;
                            dr.Children.Add(np);
                            return dr;
                        });
                    }
                    else
                    {
                        XamarinExtension.InitDelegateLazyObj(ss, null);
                    }
                }
                if (ID == -1)
                {
                    group.DisplayName = "Add New Profile";
                    group.Key = "SCORPIOX_Code_AddNewProfile";
                }
                group.Type = "NoneList";
                return new NativeHandlerInvokeResult
                {
                    NewPage = group
                };
            };

            // Only asks the caller to redraw, so the profile image control can refresh.
            NativeHandlers["ChangeProfileImage"] = async c =>
            {
                return new NativeHandlerInvokeResult
                {
                    RedrawRequired = true
                };
            };
            NativeHandlers["SaveNewProfile"] = async c =>
            {
                return null;
            };


            NativeHandlers["DeleteNewProfile"] = async c =>
            {
                return null;
            };
        }
    }
}
