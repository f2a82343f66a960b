using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;

namespace WhisperUI.Services;

/// <summary>Bearer token for the IxreVik cloud API (chatbot, photo ops, cloud image/video generation).</summary>
public static class IxreVikApiTokenService
{
    static readonly ApiTokenSource Source = new ApiTokenSource("IxreVik");

    public static Task<string> GetApiTokenAsync() => Source.GetAsync();
}

/// <summary>Bearer token for the ScorpioX cloud API (video creator, photo generator).</summary>
public static class ScorpioXApiTokenService
{
    static readonly ApiTokenSource Source = new ApiTokenSource("ScorpioX");

    public static Task<string> GetApiTokenAsync() => Source.GetAsync();
}

/// <summary>
/// Gets a service's bearer token: a token set in the feature flag "{name}ApiToken", otherwise one issued by the
/// token endpoint in the feature flag "{name}ApiTokenEndpoint" for this installation (the app's authentication
/// API key and installed id), cached until shortly before it expires. Null when neither is available.
/// </summary>
sealed class ApiTokenSource
{
    readonly string _name;
    readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
    string _token;
    DateTimeOffset _expires;

    public ApiTokenSource(string name) => _name = name;

    public async Task<string> GetAsync()
    {
        var configured = (_name + "ApiToken").GetFeatureFlag();
        if (!string.IsNullOrWhiteSpace(configured))
        {
            return configured;
        }
        var endpoint = (_name + "ApiTokenEndpoint").GetFeatureFlag();
        if (string.IsNullOrWhiteSpace(endpoint))
        {
            return null;
        }
        await _lock.WaitAsync();
        try
        {
            if (_token != null && DateTimeOffset.UtcNow < _expires)
            {
                return _token;
            }
            var apiKey = IOC.Container.IsRegistered(typeof(WhisperUI.IAIKeyProvider))
                ? IOC.Container.GetInstance<WhisperUI.IAIKeyProvider>()?.AuthenticationApiKey
                : null;
            var body = new JObject
            {
                ["apiKey"] = apiKey,
                ["installedId"] = AppGlobalSettings.InstalledID,
            };
            using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            using var response = await client.PostAsync(endpoint, new StringContent(body.ToString(), Encoding.UTF8, "application/json"));
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            var text = (await response.Content.ReadAsStringAsync()).Trim();
            var lifetime = TimeSpan.FromMinutes(30);
            string token = text.Trim('"');
            if (text.StartsWith("{"))
            {
                var json = JObject.Parse(text);
                token = json.Value<string>("token") ?? json.Value<string>("access_token") ?? json.Value<string>("accessToken");
                if (json.Value<int?>("expires_in") is int seconds && seconds > 0)
                {
                    lifetime = TimeSpan.FromSeconds(seconds);
                }
            }
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            _token = token;
            _expires = DateTimeOffset.UtcNow + lifetime - TimeSpan.FromSeconds(Math.Min(60, lifetime.TotalSeconds / 2));
            return _token;
        }
        catch (Exception)
        {
            return null;
        }
        finally
        {
            _lock.Release();
        }
    }
}
