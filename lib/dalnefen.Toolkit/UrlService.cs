namespace dalnefen.Toolkit;

/// <summary>Values the app reads from its remote configuration (the global feature flags), with a default.</summary>
public static class UrlService
{
    public static string Get(string key, string defaultValue)
    {
        var value = WhisperUI.RuntimeService.GetGlobalFeatureFlagStringValue(key);
        return string.IsNullOrEmpty(value) ? defaultValue : value;
    }
}
