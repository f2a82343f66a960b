/*
 * Maps SF Symbols names to Segoe MDL2 codes using a table read from a feature flag.
 */
namespace WhisperUI;

public static class IOSHelper
{
    private static Dictionary<string, string> SFSymbolsToSegoeMDL2;

    public static string? GetSegoeMDL2Code(string SFSymbols)
    {
        // The table is built on first use and rebuilt on each call while it stays empty.
        if (SystemExtension.IsEmptyItems(SFSymbolsToSegoeMDL2))
        {
            var featureFlag = extensionfeatureflag.GetFeatureFlag("SFSymbolsToSegoeMDL2");
            if (SystemExtension.IsNotEmptyItems(featureFlag))
            {
                SFSymbolsToSegoeMDL2 = featureFlag
                    .Split(",")
                    .Select(x =>
                    {
                        // Entries are comma-separated "name=>code" pairs; for example, "a=>b,c=>d"
                        // gives a→b and c→d, and an entry without "=>" maps to itself.
                        return (x.Split("=>").First(), x.Split("=>").Last());
                    })
                    .DistinctByEX(c => c.Item1)
                    .ToDictionary(x => x.Item1, x => x.Item2);
            }
        }

        if (SystemExtension.IsNotEmptyItems(SFSymbolsToSegoeMDL2))
        {
            return SFSymbolsToSegoeMDL2.GetStringValueByKey(SFSymbols);
        }

        // Null is returned when no table exists.
        return default;
    }
}
