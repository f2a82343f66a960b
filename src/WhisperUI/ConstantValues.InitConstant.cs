/*
 * Defines, inside InitConstant, local async handlers that each take a settings-group event
 * argument and return the default NativeHandlerInvokeResult. One handler rewrites an iOS
 * title-view setting on a cloned configuration from payload values. Two start Dropbox or OneDrive
 * sign-in by setting the static WebViewPage members and then opening that page modally. Two find
 * an SPRC server, either at one configured address or by sweeping the gateway's subnet, and write
 * the server address, runtime type and, when absent, a new ID into RuntimeSettings. The last opens
 * a platform store or review link; most handlers bracket their work with the indicator and report
 * exceptions through Alert.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using dalnefen.ScorpioPlayer.Core.SPRC;
using Windows.System;

namespace WhisperUI
{
    public static partial class ConstantValues
    {
        public static void InitConstant()
        {
            // Bracketed by the executable's Begin and End callbacks, and runs only when the
            // selected item's runtime object is an IExecutable and the payload is a string
            // dictionary; otherwise it returns the default result without side effects.
            async Task<dalnefen.Toolkit14.NativeHandlerInvokeResult> onCompleted1Request(dalnefen.Toolkit14.SetttingsGroupEventArgs c)
            {
                if (c?.SelectedItem?.RuntimeObj is dalnefen.Toolkit14.IExecutable exec && c.Payload is Dictionary<string, string> keyValuePairs)
                {
                    exec.Begin?.Invoke();
                    // Both platform branches vibrate, but only iOS goes on to edit a configuration
                    // copy.
                    if (XamarinExtension.IsIOS)
                    {
                        AppGlobalSettings.TryVibration();
                        // The change is made on a clone, so IndexerConfigSafe itself is not
                        // modified by this handler.
                        var copy = IndexerConfigSafe.Clone();
                        // Each step is null-conditional, so a missing extension, empty
                        // CenterBarSettings or another title view skips the rewrite instead of
                        // throwing.
                        if (copy.Extension?.iOS?.CenterBarSettings?.FirstOrDefault()?.Extension?.iOS?.TitleView == "LogoControl")
                        {
                            // The Dictionary indexer requires both payload keys here; a missing
                            // key throws KeyNotFoundException, faulting the returned task before
                            // End is invoked.
                            copy.Extension.iOS.CenterBarSettings.First().Extension.iOS.TitleViewArgs = new { imdb = keyValuePairs["TheFilesUnifyFindLogo"], theMovieDb = keyValuePairs["TheFilesUnifyFind"] }.ToJSONString().FromJObject();
                        }
                        var imdb = keyValuePairs.GetStringValueByKey("IMDbID");
                    }
                    else
                    {
                        AppGlobalSettings.TryVibration();
                    }
                    exec.End?.Invoke();
                }
                return default;
            }
            // Opens the Dropbox authorization page; the indicator runs for the whole attempt and
            // is stopped in finally whether authorization succeeds or throws.
            async Task<dalnefen.Toolkit14.NativeHandlerInvokeResult> onCompleted2Request(dalnefen.Toolkit14.SetttingsGroupEventArgs cc)
            {
                try
                {
                    cc.Indicator?.Start();

                    var id = cc.RuntimeSettings?.TryGetValue("ID");
                    var access_token = cc.RuntimeSettings?.TryGetValue("access_token");
                    var path = cc.RuntimeSettings?.TryGetValue("Path");
                    if (Debugger.IsAttached)
                    {
                        path ??= "";
                    }
                    // The authorization URL must be awaited first, because the page reads it from
                    // the static Url member when NavigateModal opens it by type.
                    WebViewPage.Url = await new DropBoxService().AuthorizeAsync();
                    WebViewPage.OAuthProvider = "Dropbox";
                    var hub = new dalnefen.Toolkit14.NativeHandlerEventHub();
                    WebViewPage.OAuthCompleted = (str) =>
                    {
                    };
                    // The page is opened by its type, so the static Url, OAuthProvider and
                    // OAuthCompleted values are assigned above before this call.
                    XamarinExtension.NavigateModal(
                                    null,
                                    typeof(WebViewPage),
                                    null,
                                    "WebViewPage",
                                    null,
                                    false,
                                    true,
                                    cc.UISource,
                                    false,
                                    null,
                                    false,
                                    null,
                                    false,
                                    true,
                                    hub);
                }
                catch (Exception ex)
                {
                    // Any failure, including from AuthorizeAsync, is shown to the user as its
                    // message rather than propagated.
                    Alert(ex.Message);
                }
                finally
                {
                    cc.Indicator?.Stop();
                }
                return default;
            }

            // Same flow as the Dropbox handler, but the authorization URL depends on the ReadWrite
            // setting and the provider is OneDrive.
            async Task<dalnefen.Toolkit14.NativeHandlerInvokeResult> onCompleted4Request(dalnefen.Toolkit14.SetttingsGroupEventArgs cc)
            {
                try
                {
                    cc.Indicator?.Start();
                    var id = cc.RuntimeSettings?.TryGetValue("ID");
                    var access_token = cc.RuntimeSettings?.TryGetValue("access_token");
                    var path = cc.RuntimeSettings?.TryGetValue("Path");
                    var read_only = cc.RuntimeSettings?.TryGetValue("ReadOnly");
                    var read_write = cc.RuntimeSettings?.TryGetValue("ReadWrite");
                    bool IsReadWrite = false;
                    // bool.TryParse is case-insensitive, so "true" or "True" gives read-write
                    // access; a missing, null or other value such as "yes" leaves IsReadWrite
                    // false.
                    if (bool.TryParse(read_write, out var result_write))
                    {
                        IsReadWrite = result_write;
                    }
                    if (Debugger.IsAttached)
                    {
                        path ??= "";
                    }
                    var service = new DropBoxService();
                    var url = await service.AuthorizeOneDriveCodeAsync(IsReadWrite);
                    WebViewPage.Url = url;
                    WebViewPage.OAuthProvider = "OneDrive";
                    var hub = new dalnefen.Toolkit14.NativeHandlerEventHub();
                    WebViewPage.OAuthCompleted = (code) =>
                    {
                    };
                    XamarinExtension.NavigateModal(
                                    null,
                                    typeof(WebViewPage),
                                    null,
                                    "WebViewPage",
                                    null,
                                    false,
                                    true,
                                    cc.UISource,
                                    false,
                                    null,
                                    false,
                                    null,
                                    false,
                                    true,
                                    hub);
                }
                catch (Exception ex)
                {
                    Alert(ex.Message);
                }
                finally
                {
                    cc.Indicator?.Stop();
                }
                return default;
            }

            // Registers with an SPRC server at the configured ServerIP, waiting at most three
            // seconds for the listener to report a server.
            async Task<dalnefen.Toolkit14.NativeHandlerInvokeResult> onCompleted6Request(dalnefen.Toolkit14.SetttingsGroupEventArgs cc)
            {
                try
                {
                    cc.Indicator?.Start();
                    var server_ip = cc.RuntimeSettings?.TryGetValue("ServerIP");
                    var id = cc.RuntimeSettings?.TryGetValue("ID");
                    {
                        // Whichever comes first, the listener callback or the timeout below, sets
                        // the result; later TrySetResult calls do nothing.
                        TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
                        SPRCSocketRemoteService.StartListener((str) =>
                        {
                            tcs.TrySetResult(str);
                        },
                        null);

                        // Fire-and-forget timeout: after 3000 ms it completes the wait with an
                        // empty string so the await below cannot hang.
                        _ = Task.Run(async () =>
                        {
                            await Task.Delay(3000);
                            tcs.TrySetResult(string.Empty);
                        });
                        var ip = server_ip;
                        // The Register command is sent only if neither the listener nor the
                        // timeout has completed the wait yet.
                        if (!tcs.Task.IsCompleted)
                        {
                            var response = new SPRCSocketRemoteService();
                            response.SendCmd(new SPRCPayload()
                            {
                                Command = SPRCCommand.Register
                            }, ip);
                        }
                        if (await tcs.Task is string serverIP && serverIP.IsNotEmptyItems())
                        {
                            var __serverIP = serverIP.Split(':').FirstOrDefault();
                            cc.RuntimeSettings["ServerIP"] = __serverIP;
                            cc.RuntimeSettings["RuntimeType"] = "SPRC";
                            // A new GUID becomes the ID only when none is stored; an existing ID
                            // is kept, and both branches show the same success message.
                            if (id.IsEmptyItems())
                            {
                                cc.RuntimeSettings["ID"] = Guid.NewGuid().ToString();
                                Alert($"{"Success".Translate()}{Environment.NewLine}{__serverIP}");
                            }
                            else
                            {
                                Alert($"{"Success".Translate()}{Environment.NewLine}{__serverIP}");
                            }
                            // Returning inside try still runs finally, so the indicator is stopped
                            // on success too.
                            return default;
                        }
                        else
                        {
                            Alert($"{"Failed".Translate()}{Environment.NewLine}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Alert(ex.Message);
                }
                finally
                {
                    cc.Indicator?.Stop();
                }
                return default;
            }
            // Finds an SPRC server without a configured address by sending Register to every host
            // on the gateway's last-octet range.
            async Task<dalnefen.Toolkit14.NativeHandlerInvokeResult> onCompleted7Request(dalnefen.Toolkit14.SetttingsGroupEventArgs cc)
            {
                try
                {
                    cc.Indicator?.Start();
                    var id = cc.RuntimeSettings?.TryGetValue("ID");
                    var name = new Network().GetGateWayIP();
                    // An empty or unparseable gateway address ends the handler early; finally
                    // still stops the indicator.
                    if (string.IsNullOrEmpty(name))
                    {
                        return default;
                    }

                    if (System.Net.IPAddress.TryParse(name, out var address) is false)
                    {
                        return default;
                    }
                    var bytes = address.GetAddressBytes();
                    {
                        TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
                        SPRCSocketRemoteService.StartListener((str) =>
                        {
                            tcs.TrySetResult(str);
                        },
                        null);
                        // The timeout here is 30000 ms, longer than the single-address handler, to
                        // leave time for replies to the whole sweep.
                        _ = Task.Run(async()=>
                        {
                            await Task.Delay(30000);
                            tcs.TrySetResult(string.Empty);
                        });
                        for (byte i = 1; i < 255; i++)
                        {
                            // Errors for one address are swallowed so a failed send does not stop
                            // the rest of the sweep.
                            try
                            {
                                bytes[3]= i;
                                var ip_CW = $"{bytes[0]}.{bytes[1]}.{bytes[2]}.{bytes[3]}";
                                // Once any reply or the timeout has completed the wait, the
                                // remaining addresses are skipped.
                                if (!tcs.Task.IsCompleted)
                                {
                                    var response = new SPRCSocketRemoteService();
                                    response.SendCmd(new SPRCPayload()
                                    {
                                        Command = SPRCCommand.Register
                                    }, ip_CW);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // Success requires the awaited result to pass IsNotEmptyItems; the
                        // 30-second timeout's empty string is the fallback result when no reply
                        // has set it first.
                        if(await tcs.Task is string serverIP&&serverIP.IsNotEmptyItems())
                        {
                            var __serverIP = serverIP.Split(':').FirstOrDefault();
                            cc.RuntimeSettings["ServerIP"] = __serverIP;
                            cc.RuntimeSettings["RuntimeType"] = "SPRC";
                            if (id.IsEmptyItems())
                            {
                                cc.RuntimeSettings["ID"] = Guid.NewGuid().ToString();
                                Alert($"{"Success".Translate()}{Environment.NewLine}{__serverIP}");
                            }
                            else
                            {
                                Alert($"{"Success".Translate()}{Environment.NewLine}{__serverIP}");
                            }
                            return default;
                        }
                        else
                        {
                            Alert($"{"Failed".Translate()}{Environment.NewLine}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Alert(ex.Message);
                }
                finally
                {
                    cc.Indicator?.Stop();
                }
                return default;
            }
            // Opens a store page chosen by platform through link keys resolved with GetLink.
            async Task<dalnefen.Toolkit14.NativeHandlerInvokeResult> onCompleted8Request(dalnefen.Toolkit14.SetttingsGroupEventArgs c)
            {
                if (XamarinExtension.IsDROID)
                {
                    // On Android the store link is opened only when the AndroidUseInAppReview
                    // feature flag is not set.
                    if (extensionfeatureflag.HasFeatureFlag("AndroidUseInAppReview"))
                    {
                    }
                    else
                    {
                        await Launcher.LaunchUriAsync(new Uri("scorpio-plus-for-android-play-store".GetLink("scorpioplus")));
                    }
                }
                else
                {
                    // Every non-Android platform opens the review link key instead.
                    await Launcher.LaunchUriAsync(new Uri("scorpio-player-apple-store-review".GetLink("scorpioplus")));
                }
                return default;
            }
        }
    }
}
