/*
 * Adds string extensions that answer feature flags from the app's local flag list, falling back to
 * RuntimeService's global flags.
 */
namespace WhisperUI
{
    public static class extensionfeatureflag
    {
        public static bool HasFeatureFlag(this string key)
        {
            // ToLower makes the check case-insensitive, so "True" counts.
            var flag = ConstantValues.FeatureFlags?.FirstOrDefault(c => c.Id == key)?.Value?.ToLower();
            if (flag=="true")
            {
                return true;
            }
            var inAppFeatureFlag = ConstantValues.FeatureFlags?.FirstOrDefault(c => c.Id == key);
            if (inAppFeatureFlag is null)
            {
                // These four keys default to on only when the local list has no entry with that
                // id; an entry valued "False" skips this and goes to the global lookup.
                if (new string[] { "FavoritesPage", "NewSearchPage", "OneModaliOS", "ResourcesDisabled" }.Contains(key))
                {
                    return true;
                }
            }
            return RuntimeService.GetGlobalFeatureFlag(key);
        }

        public static string? GetFeatureFlag(this string flag)
        {
            return RuntimeService.GetGlobalFeatureFlagStringValue(flag);
        }
    }
}
