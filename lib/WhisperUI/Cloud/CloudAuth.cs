/*
 * Handles the OAuth steps behind the Dropbox and OneDrive connections: it builds
 * authorization-page URLs, redeems a OneDrive authorization code, runs the OneDrive device-code
 * sign-in, stores values in the app settings and reads stored JSON back. Client ids, the secret
 * and redirect URIs are read from feature flags on every access. A missing client id therefore
 * shows up as an InvalidOperationException only when a URL is built or a device sign-in starts.
 * The code-flow methods only return URLs, and the string overload of AuthorizeOneDriveCodeAsync
 * redeems the code that comes back.
 */
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WhisperUI;

/// <summary>Keys under which the cloud providers keep their tokens.</summary>
public static class CloudProvider
{
    public const string OneDriveProviderTokenKey = "OneDriveProviderTokenKey";
    public const string DropboxProviderTokenKey = "DropboxProviderTokenKey";
}

/// <summary>
/// OAuth helper for the Dropbox and OneDrive (Microsoft identity platform) connections of the settings pages.
/// The app ids come from the feature flags (OnedriveClientID, OnedriveSecret, DropboxClientID, ...).
/// </summary>
public class DropBoxService
{
    const string MicrosoftAuthority = "https://login.microsoftonline.com/common/oauth2/v2.0";
    const string NativeClientRedirect = "https://login.microsoftonline.com/common/oauth2/nativeclient";

    public static string OnedriveClientID => "OnedriveClientID".GetFeatureFlag();
    public static string OnedriveSecret => "OnedriveSecret".GetFeatureFlag();
    /// <summary>
    /// This falls back to the native-client redirect when the flag is empty. The same value goes
    /// into both the authorize URL and the token redemption, because the authority requires the two
    /// to match.
    /// </summary>
    public static string OnedriveRedirectUri => "OnedriveRedirectUri".GetFeatureFlag().IfEmptyUse(NativeClientRedirect);
    public static string DropboxClientID => "DropboxClientID".GetFeatureFlag();
    public static string DropboxRedirectUri => "DropboxRedirectUri".GetFeatureFlag();

    /// <summary>Dropbox authorization page (code flow) to show in the web view.</summary>
    public Task<string> AuthorizeAsync()
    {
        if (DropboxClientID.IsEmptyItems())
        {
            throw new InvalidOperationException("Dropbox is not configured (feature flag DropboxClientID).");
        }
        // token_access_type=offline asks Dropbox for a refresh token along with the access token.
        var url = "https://www.dropbox.com/oauth2/authorize?response_type=code&token_access_type=offline"
            + "&client_id=" + Uri.EscapeDataString(DropboxClientID);
        // When no redirect is configured, the parameter is left out entirely rather than sent
        // empty.
        if (DropboxRedirectUri.IsNotEmptyItems())
        {
            url += "&redirect_uri=" + Uri.EscapeDataString(DropboxRedirectUri);
        }
        return Task.FromResult(url);
    }

    /// <summary>Microsoft sign-in page (code flow) for OneDrive, read-only or read/write.</summary>
    public Task<string> AuthorizeOneDriveCodeAsync(bool isReadWrite)
    {
        if (OnedriveClientID.IsEmptyItems())
        {
            throw new InvalidOperationException("OneDrive is not configured (feature flag OnedriveClientID).");
        }
        // For example, isReadWrite true gives "Files.ReadWrite.All User.Read offline_access".
        // offline_access is what makes the token endpoint also return a refresh_token.
        var scope = (isReadWrite ? "Files.ReadWrite.All" : "Files.Read.All") + " User.Read offline_access";
        // response_mode=query makes the authority put the code into the query string of the
        // redirect.
        var url = MicrosoftAuthority + "/authorize?response_type=code&response_mode=query"
            + "&client_id=" + Uri.EscapeDataString(OnedriveClientID)
            + "&redirect_uri=" + Uri.EscapeDataString(OnedriveRedirectUri)
            + "&scope=" + Uri.EscapeDataString(scope);
        return Task.FromResult(url);
    }

    /// <summary>Redeems the code from the redirect; returns the token response (access_token, refresh_token, expires_in, ...) as JSON, or null.</summary>
    public async Task<string> AuthorizeOneDriveCodeAsync(string code)
    {
        if (code.IsEmptyItems())
        {
            return null;
        }
        var form = new Dictionary<string, string>
        {
            ["client_id"] = OnedriveClientID,
            ["grant_type"] = "authorization_code",
            ["code"] = code,
            ["redirect_uri"] = OnedriveRedirectUri,
        };
        // The secret is only sent when the flag holds one; otherwise the request goes out as a
        // public client.
        if (OnedriveSecret.IsNotEmptyItems())
        {
            form["client_secret"] = OnedriveSecret;
        }
        using var client = new HttpClient();
        using var response = await client.PostAsync(MicrosoftAuthority + "/token", new FormUrlEncodedContent(form));
        // The body is read before the status check, and an error body is discarded because the
        // method returns null.
        var json = await response.Content.ReadAsStringAsync();
        if (!response.IsSuccessStatusCode)
        {
            return null;
        }
        var obj = JObject.Parse(json);
        // Each top-level property is flattened to its string form, so a number such as expires_in
        // 3599 becomes "3599" and a nested object becomes its JSON text.
        return obj.Properties().ToDictionary(p => p.Name, p => p.Value.ToString()).ToJSONString();
    }
}

/// <summary>Stored Dropbox token: the flat JSON of the token/account response (access_token, display_name, ...).</summary>
public class DropboxCodePairConfig : Dictionary<string, string>
{
    /// <summary>
    /// A null or missing key gives null instead of throwing.
    /// </summary>
    public string Get(string key) => key != null && TryGetValue(key, out var value) ? value : null;
}

/// <summary>
/// OneDrive sign-in by device code ("code pair"): the user enters the shown code at the verification page
/// while the app polls the token endpoint.
/// </summary>
public class OneDriveCodePairConfig
{
    /// <summary>
    /// The consumers tenant limits this sign-in to personal Microsoft accounts.
    /// </summary>
    const string Authority = "https://login.microsoftonline.com/consumers/oauth2/v2.0";

    public string AccessToken { get; set; }
    public string RefreshToken { get; set; }
    public DateTimeOffset ExpiresOn { get; set; }
    public string UserName { get; set; }

    /// <summary>
    /// The result is base64 of the UTF-8 JSON of all four properties, which
    /// JsonSerializationTool.FromJSONObject can read back because it decodes text that does not
    /// start with { or [.
    /// </summary>
    public string ToBase64JSONString() => Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(this)));

    public static async Task<OneDriveCodePairConfig> EstablishAsync(CancellationToken cancellationToken = default)
    {
        var clientId = DropBoxService.OnedriveClientID;
        if (clientId.IsEmptyItems())
        {
            throw new InvalidOperationException("OneDrive is not configured (feature flag OnedriveClientID).");
        }
        using var client = new HttpClient();
        using var codeResponse = await client.PostAsync(Authority + "/devicecode", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["client_id"] = clientId,
            ["scope"] = "Files.ReadWrite.All User.Read offline_access",
        }), cancellationToken);
        // The body is parsed before the status check so that the error fields can go into the
        // exception; a body that is not JSON makes JObject.Parse throw.
        var code = JObject.Parse(await codeResponse.Content.ReadAsStringAsync());
        if (!codeResponse.IsSuccessStatusCode)
        {
            throw new InvalidOperationException(code.Value<string>("error_description") ?? code.Value<string>("error"));
        }
        var deviceCode = code.Value<string>("device_code");
        var verificationUri = code.Value<string>("verification_uri");
        // The poll interval is at least one second and defaults to 5; the code lifetime defaults
        // to 900 seconds.
        var interval = Math.Max(1, code.Value<int?>("interval") ?? 5);
        var deadline = DateTimeOffset.UtcNow.AddSeconds(code.Value<int?>("expires_in") ?? 900);

        // The server's own message is shown when present; otherwise the verification address and
        // the user code are joined with a space.
        ConstantValues.Alert?.Invoke(code.Value<string>("message") ?? $"{verificationUri} {code.Value<string>("user_code")}");
        // A failure to open the browser is ignored, because the alert already gives the user the
        // address and the code.
        try
        {
            await Windows.System.Launcher.LaunchUriAsync(new Uri(verificationUri));
        }
        catch (Exception)
        {
        }

        // The loop waits before every poll, so the first token request comes one interval after
        // the code is shown. Cancellation throws out of Task.Delay or PostAsync.
        while (DateTimeOffset.UtcNow < deadline)
        {
            await Task.Delay(TimeSpan.FromSeconds(interval), cancellationToken);
            using var tokenResponse = await client.PostAsync(Authority + "/token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "urn:ietf:params:oauth:grant-type:device_code",
                ["client_id"] = clientId,
                ["device_code"] = deviceCode,
            }), cancellationToken);
            var token = JObject.Parse(await tokenResponse.Content.ReadAsStringAsync());
            if (tokenResponse.IsSuccessStatusCode)
            {
                var config = new OneDriveCodePairConfig
                {
                    AccessToken = token.Value<string>("access_token"),
                    RefreshToken = token.Value<string>("refresh_token"),
                    ExpiresOn = DateTimeOffset.UtcNow.AddSeconds(token.Value<int?>("expires_in") ?? 3600),
                };
                // UserName stays null when the profile request fails, and the tokens are still
                // returned.
                config.UserName = await GetUserNameAsync(client, config.AccessToken, cancellationToken);
                return config;
            }
            // slow_down stretches the interval by five seconds each time, for example 5, then 10,
            // then 15. authorization_pending keeps polling, and any other error ends the sign-in
            // with an exception.
            var error = token.Value<string>("error");
            if (error == "slow_down")
            {
                interval += 5;
            }
            else if (error != "authorization_pending")
            {
                throw new InvalidOperationException(token.Value<string>("error_description") ?? error);
            }
        }
        throw new TimeoutException("The OneDrive sign-in code expired.");
    }

    static async Task<string> GetUserNameAsync(HttpClient client, string accessToken, CancellationToken cancellationToken)
    {
        using var request = new HttpRequestMessage(HttpMethod.Get, "https://graph.microsoft.com/v1.0/me");
        request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);
        using var response = await client.SendAsync(request, cancellationToken);
        if (!response.IsSuccessStatusCode)
        {
            return null;
        }
        var me = JObject.Parse(await response.Content.ReadAsStringAsync());
        // userPrincipalName is preferred, with displayName as the fallback.
        return me.Value<string>("userPrincipalName") ?? me.Value<string>("displayName");
    }
}

/// <summary>A OneDrive connection (API base address) whose token and info are kept in the app settings.</summary>
public class OneDriveProvider
{
    public OneDriveProvider(string baseUrl, string token)
    {
        BaseUrl = baseUrl;
        Token = token;
    }

    public string BaseUrl { get; set; }

    /// <summary>
    /// The token is kept out of serialization; SaveTokenAsync sets it and also writes it to the
    /// settings under the given key.
    /// </summary>
    [JsonIgnore]
    public string Token { get; private set; }

    public Task SaveTokenAsync(string key, string token)
    {
        Token = token;
        return SaveInfo(key, token);
    }

    public Task SaveInfo(string key, string value)
    {
        // When no settings accessor is set, nothing is stored and the task still completes;
        // GetInfo then returns null.
        AppGlobalSettings.CurrentSettingsAccessor?.SetValue(key, value);
        return Task.CompletedTask;
    }

    public string GetInfo(string key) => AppGlobalSettings.CurrentSettingsAccessor?.GetValue(key);
}

/// <summary>JSON (de)serialization used by the settings handlers; accepts plain JSON or base64-encoded JSON.</summary>
public interface ISerializationTool
{
    T FromJSONObject<T>(string json);
    string ToJSONString(object value);
}

public class JsonSerializationTool : ISerializationTool
{
    public T FromJSONObject<T>(string json)
    {
        if (json.IsEmptyItems())
        {
            // Null, empty or whitespace-free emptiness as IsEmptyItems judges it gives default(T),
            // which is null for reference types.
            return default;
        }
        // Base64 decoding is only tried when the text does not start with { or [; if decoding
        // fails, the trimmed text is passed on unchanged.
        var text = json.Trim();
        if (!text.StartsWith("{") && !text.StartsWith("["))
        {
            try
            {
                text = Encoding.UTF8.GetString(Convert.FromBase64String(text));
            }
            catch (FormatException)
            {
            }
        }
        return JsonConvert.DeserializeObject<T>(text);
    }

    public string ToJSONString(object value) => JsonConvert.SerializeObject(value);
}
