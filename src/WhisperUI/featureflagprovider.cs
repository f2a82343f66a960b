/*
 * Forwards feature-flag lookups to the static extensionfeatureflag helpers without caching or
 * changing the results.
 */
using dalnefen.Toolkit14;

namespace WhisperUI;

public class featureflagprovider : IFeatureFlagProvider
{
    public string GetFeatureFlag(string flagName)
    {
        return extensionfeatureflag.GetFeatureFlag(flagName);
    }
    public bool HasFeatureFlag(string flagName)
    {
        return extensionfeatureflag.HasFeatureFlag(flagName);
    }
}
