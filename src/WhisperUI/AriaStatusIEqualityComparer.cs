/*
 * Compares AriaStatus objects by TaskId alone. Two statuses match only when both ids are non-empty
 * and equal, so items with empty ids never match, not even themselves. Hashing uses a stable hash
 * of the same id.
 */
using AriaNet.Attributes;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace WhisperUI;

public class AriaStatusIEqualityComparer : IEqualityComparer<AriaStatus>
{
    public static readonly AriaStatusIEqualityComparer Instance = new();

    public bool Equals(AriaStatus x, AriaStatus y)
    {
        if (x.TaskId.IsNotEmptyItems() && y.TaskId.IsNotEmptyItems()
            && x.TaskId == y.TaskId)
        {
            return true;
        }
        return false;
    }

    public int GetHashCode([DisallowNull] AriaStatus obj)
    {
        return obj.TaskId.GetStringStableHashCode();
    }
}
