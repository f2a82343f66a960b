namespace dalnefen.Toolkit;

/// <summary>General helpers of the older toolkit (kept for callers that name it directly).</summary>
public static class Extension
{
    /// <summary>The character of a hexadecimal code point ("E946" -> "\uE946"), e.g. a font icon glyph.</summary>
    public static string ToUnicode(string hex) => System.SystemExtension.ToUnicode(hex);

    public static IEnumerable<T> DistinctByEX<T, TKey>(IEnumerable<T> items, Func<T, TKey> keySelector) => System.SystemExtension.DistinctByEX(items, keySelector);

    public static bool IsNotNull(object value) => value != null;

    /// <summary>The value as a one-item sequence (empty for null).</summary>
    public static IEnumerable<T> AsIEnumerableEX<T>(T value) => value == null ? Enumerable.Empty<T>() : new[] { value };
}
