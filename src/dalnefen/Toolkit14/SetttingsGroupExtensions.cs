/*
 * Reads boolean runtime flags from string dictionaries; the group overload falls back to a global
 * setting when the flag is absent.
 */
using System.Text.Json.Nodes;

namespace dalnefen.Toolkit14;

public static class SetttingsGroupExtensions
{
    public static bool IsRuntimeFlagOn(this SetttingsGroup group, string flagName, Func<bool> globalConfig)
    {
        if(group is not null && group.RuntimeFlags.IsNotEmptyItems() && group.RuntimeFlags.ContainsKey(flagName))
        {
            // Values other than true or false, in any letter case, throw FormatException.
            return bool.Parse(group.RuntimeFlags[flagName]);
        }
        // A null globalConfig gives false.
        return globalConfig?.Invoke() ?? false;
    }

    public static bool IsRuntimeFlagOn(this Dictionary<string, string> group, string flagName)
    {
        if (group.IsNotEmptyItems() && group.ContainsKey(flagName))
        {
            return bool.Parse(group[flagName]);
        }
        return false;
    }
}
