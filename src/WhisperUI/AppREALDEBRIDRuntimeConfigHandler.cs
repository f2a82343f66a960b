/*
 * Registers a native handler that connects a REALDEBRID account through a device-code OAuth flow
 * and stores the resulting credentials in the caller's runtime settings. The handler asks for a
 * device code, then opens a modal web view at the verification URL. A background task polls for
 * credentials and exchanges them for a token. It writes every token field plus client id, secret,
 * runtime type and ID into RuntimeSettings, then closes the web view through the shared event hub.
 * Client id and host come from runtime settings first, then feature flags, then built-in defaults.
 */
using BD.WTTS.Models.Impl.JackettMetadata.Extractors;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using WhisperUI;

namespace WhisperUI;

public class AppREALDEBRIDRuntimeConfigHandler : IRuntimeConfigHandler
{
    public string RuntimeType => "REALDEBRID";
    public IPlayListFolder CreateRootFolder(PlayListFolderRuntimeConfigHandlerContext context)
    {
        return null;
    }

    public async Task<INamedRandomAccessStream> CreatePlaybackStreamAsync(CreateStreamRuntimeConfigHandlerContext context)
    {
        return null;
    }
    public async Task<string> DownloadAsync(DownloadRuntimeConfigHandlerContext context)
    {
        return null;
    }
    public void InitDelegateMediaCategorizer()
    {
    }
    public void InitNativeHandler(NativeHandlerRuntimeConfigHandlerContext context)
    {
        // The key is "ConnectREALDEBRIDConnection", built from RuntimeType, so callers look the
        // handler up by that exact string.
        ConstantValues.NativeHandlers[$"Connect{RuntimeType}Connection"] = async c =>
        {
            c.Indicator?.Start();
            var client_id = c?.RuntimeSettings?.TryGetValue("client_id");
            if (client_id.IsEmptyItems())
                client_id = extensionfeatureflag.GetFeatureFlag("REALDEBRIDClientId").IfEmptyUse("YOUR_REALDEBRID_CLIENT_ID");

            var host = c?.RuntimeSettings?.TryGetValue("host");
            if (host.IsEmptyItems())
                host = extensionfeatureflag.GetFeatureFlag("REALDEBRIDHost").IfEmptyUse("api.real-debrid.com");

            var grant_type = extensionfeatureflag.GetFeatureFlag("REALDEBRIDGrantType").IfEmptyUse("http://oauth.net/grant_type/device/1.0");

            // Read before polling starts so an existing connection keeps its ID when it is
            // reconnected; a new GUID is used only when none exists.
            var id = c?.RuntimeSettings?.TryGetValue("ID");
            try
            {
                var d = await $"https://{host}/oauth/v2/device/code?client_id={client_id}&new_credentials=yes".GetUrlStringAsync();
                if (d.IsNotEmptyItems())
                {
                    var auth = d.FromJSONObject<RealDebridAuth>();
                    WebViewPage.Url = auth.direct_verification_url;
                    WebViewPage.OAuthProvider = "REALDEBRID";
                    var hub = new NativeHandlerEventHub();

                    // Fire-and-forget: the handler does not await this loop, so the finally block
                    // stops the indicator once the web view is opened, not when polling ends.
                    _ = Task.Run(async () =>
                    {
                        var sw = Stopwatch.StartNew();
                        // Polling is bounded by the code's lifetime; with expires_in 600 and
                        // interval 5 there are at most about 120 credential requests.
                        while (sw.Elapsed < TimeSpan.FromSeconds(auth.expires_in))
                        {
                            await Task.Delay(TimeSpan.FromSeconds(auth.interval));
                            var d = await $"https://{host}/oauth/v2/device/credentials?client_id={client_id}&code={auth.device_code}".GetUrlStringAsync();
                            // Only a non-null response is treated as issued credentials and moves
                            // on to the token exchange.
                            if (d != null)
                            {
                                var client = d.FromJSONObject<RealDebridClient>();
                                var content = new FormUrlEncodedContent(new KeyValuePair<string, string>[]
                                {
                            new KeyValuePair<string, string>("client_id", client.client_id),
                            new KeyValuePair<string, string>("client_secret", client.client_secret),
                            new KeyValuePair<string, string>("code", auth.device_code),
                            new KeyValuePair<string, string>("grant_type", grant_type),
                                });
                                var token = await $"https://{host}/oauth/v2/token".PostUrlStringAsync(null, false, timeout: null, content: content);
                                if (token.IsNotEmptyItems())
                                {
                                    var tok = token.FromJSONObject<RealDebridToken>();
                                    // The token JSON is parsed a second time as a string
                                    // dictionary so that every field is kept, not only those
                                    // RealDebridToken declares.
                                    var obj = token.FromJSONObject<Dictionary<string, string>>();
                                    foreach (var item in obj)
                                        c.RuntimeSettings[item.Key] = item.Value;

                                    // These writes come after the copied token fields, so they win
                                    // over any token field with the same key.
                                    c.RuntimeSettings["ClientId"] = client.client_id;
                                    c.RuntimeSettings["ClientSecret"] = client.client_secret;
                                    c.RuntimeSettings["RuntimeType"] = RuntimeType;

                                    // The loop continues polling until a non-empty access token
                                    // arrives or the code expires.
                                    if (tok.access_token.IsNotEmptyItems())
                                    {
                                        c.RuntimeSettings["ID"] = id.IfEmptyUse(Guid.NewGuid().ToString());
                                        // Closes the web view, which received this hub as its
                                        // binding context.
                                        hub.RaiseCloseNeed(null);
                                        ConstantValues.Alert($"{"Success".Translate()}{Environment.NewLine}");
                                        break;
                                    }
                                }
                            }
                        }
                    });
                    XamarinExtension.NavigateModal(typeof(WebViewPage), "WebViewPage", uiSource: c.UISource, bindingContext: hub);
                }
            }
            catch (Exception ex)
            {
                ConstantValues.Alert(ex.Message);
            }
            finally
            {
                c.Indicator?.Stop();
            }
            return default;
        };
    }
}
