/*
 * Stores typed values in the app's local settings, falling back to an in-process dictionary when
 * local settings cannot be reached. Dates are kept as fixed-format fourteen-digit strings.
 */
using System.Globalization;
using Windows.Storage;

namespace WhisperUI;
public class SettingService
{
    // Used when ApplicationData is unavailable (not a packaged Windows app), so values set in-process read back.
    static readonly System.Collections.Concurrent.ConcurrentDictionary<string, object> fallback = new();

    public static void Clear(Func<string, bool> callback)
    {
        var LocalSettings = ApplicationData.Current.LocalSettings;
        // ToArray takes a snapshot so entries can be removed while looping.
        foreach (var item in LocalSettings.Values.ToArray())
        {
            if (callback(item.Key))
            {
                LocalSettings.Values.Remove(item);
            }
        }
    }

    public static void Set<T>(string key, T value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        try
        {
            ApplicationData.Current.LocalSettings.Values[key] = value;
        }
        catch (Exception)
        {
            fallback[key] = value;
        }
    }

    public static T Get<T>(string key, T defaultValue)
    {
        if (string.IsNullOrEmpty(key))
        {
            return defaultValue;
        }

        try
        {
            var LocalSettings = ApplicationData.Current.LocalSettings;
            if (LocalSettings.Values.ContainsKey(key))
            {
                // A stored value of another type makes this cast throw, sending control to the
                // catch.
                return (T)LocalSettings.Values[key];
            }
        }
        catch (Exception)
        {
            // The fallback is consulted first; otherwise a key whose value failed the cast is
            // removed, so later reads return the default. If local settings is unreachable, the
            // removal fails too and is ignored.
            if (fallback.TryGetValue(key, out var v)) return v is T t ? t : defaultValue;
            try
            {
                var LocalSettings = ApplicationData.Current.LocalSettings;
                if (LocalSettings.Values.ContainsKey(key))
                {
                    LocalSettings.Values.Remove(key);
                }
            }
            catch
            {
            }
        }

        return defaultValue;
    }

    /// <summary>
    /// 将日期时间保存到本地设置中
    /// </summary>
    public static void SetDateTime(string key, DateTime value)
    {
        // Fixed en-US formatting keeps the text independent of the user's culture; DateTime kind
        // is not stored and seconds are the finest unit kept.
        Set(key, value.ToString("yyyyMMddHHmmss", new CultureInfo("en-US")));
    }

    /// <summary>
    /// 从本地设置中获取日期时间
    /// </summary>
    public static DateTime GetDateTime(string key, DateTime defaultValue)
    {
        var v = Get(key, string.Empty);
        if (string.IsNullOrEmpty(v))
        {
            return defaultValue;
        }

        // ParseExact throws if the stored text does not fit the fourteen-digit pattern.
        return DateTime.ParseExact(v, "yyyyMMddHHmmss", new CultureInfo("en-US"));
    }

}
