/*
 * Wraps the Microsoft Translator text API v3 for listing translation languages, with a static
 * holder for the shared client. InitializeAsync only records the subscription key.
 * GetLanguageNamesAsync fetches the language list localized to Language and maps each entry to a
 * ServiceLanguage.
 */
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace WhisperUI;

/// <summary>Holds the translator client the app uses (set in IOC.Initialize).</summary>
public static class TranslatorService
{
    public static TranslatorServiceClient Instance { get; set; }
}

/// <summary>A language the translator offers (code such as "en", display name, native name).</summary>
public class ServiceLanguage
{
    public string Code { get; set; }
    public string Name { get; set; }
    public string NativeName { get; set; }
    public string Directionality { get; set; }

    /// <summary>
    /// Falls back to the code when the API gave no name, so an entry without a name still shows its
    /// code in lists.
    /// </summary>
    public override string ToString() => Name ?? Code;
}

/// <summary>Client of the Microsoft Translator text API (v3).</summary>
public class TranslatorServiceClient
{
    const string BaseUrl = "https://api.cognitive.microsofttranslator.com";

    /// <summary>
    /// One HttpClient is shared by every client instance, so connections are reused across calls.
    /// </summary>
    static readonly HttpClient Http = new HttpClient();

    public string SubscriptionKey { get; private set; }

    public string Language { get; set; } = "en";

    public Task InitializeAsync(string subscriptionKey)
    {
        SubscriptionKey = subscriptionKey;
        return Task.CompletedTask;
    }

    /// <summary>The translation languages, named in <see cref="Language"/>.</summary>
    public async Task<IEnumerable<ServiceLanguage>> GetLanguageNamesAsync()
    {
        using var request = new HttpRequestMessage(HttpMethod.Get, $"{BaseUrl}/languages?api-version=3.0&scope=translation");
        // The Accept-Language header picks the language the names come back in; with Language set
        // to "de", English is listed under its German name.
        request.Headers.TryAddWithoutValidation("Accept-Language", Language);
        using var response = await Http.SendAsync(request);
        if (!response.IsSuccessStatusCode)
        {
            return Array.Empty<ServiceLanguage>();
        }
        var root = JObject.Parse(await response.Content.ReadAsStringAsync());
        // The response maps each language code to an object with name, nativeName and dir, and
        // without a translation section there is nothing to list.
        if (root["translation"] is not JObject translation)
        {
            return Array.Empty<ServiceLanguage>();
        }
        return translation.Properties().Select(p => new ServiceLanguage
        {
            Code = p.Name,
            Name = p.Value.Value<string>("name"),
            NativeName = p.Value.Value<string>("nativeName"),
            Directionality = p.Value.Value<string>("dir"),
        }).ToArray();
    }
}
