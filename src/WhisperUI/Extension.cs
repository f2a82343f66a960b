/*
 * Forwards the URL and media-type helpers to the toolkit's Extension class, and adds Translate to
 * turn a key into display text. A matching translatable with a non-empty DisplayName wins first.
 * Otherwise the localization table is used, and it is loaded from the "strings.json" runtime
 * config when it has no items. Before that lookup the current culture is aligned with the primary
 * language override. When neither source gives a value, the key itself comes back.
 */
using dalnefen.Toolkit14;
using static dalnefen.Toolkit14.SetttingsGroup;

namespace WhisperUI;

public static class Extension
{
    public static Task<string> GetUrlStringAsync(string url) => dalnefen.Toolkit14.Extension.GetUrlStringAsync(url);
    public static Task<string> PostUrlStringAsync(string url, string body) => dalnefen.Toolkit14.Extension.PostUrlStringAsync(url, body);
    public static bool IsVideoType(string path) => dalnefen.Toolkit14.Extension.IsVideoType(path);
    public static bool IsPictureType(string path) => dalnefen.Toolkit14.Extension.IsPictureType(path);

    public static string Translate(this string key)
    {
        var ta = LocalizationUI.GetAllTranslatables().FirstOrDefault(t => t.Key == key);
        if (ta != null)
        {
            if (!string.IsNullOrEmpty(ta.DisplayName))
                return ta.DisplayName;
        }

        // The JSON is parsed only while RS has no items, so the table loads on first use; if the
        // config has no items, RS is left as it was.
        if (dalnefen.ScorpioPlayer.Core.Localization.Tool.RS.IsEmptyItems())
        {
            var filedata = RuntimeService.RuntimeConfigs?.TryGetValue("strings.json");

            if (filedata.IsNotEmptyItems())
                dalnefen.ScorpioPlayer.Core.Localization.Tool.RS = filedata.FromJSONObject<Dictionary<string, Dictionary<string, string>>>();
        }

        // The CultureInfo constructor throws on an unknown culture name, and the empty catch lets
        // translation carry on with the existing culture.
        try
        {
            if (Windows.Globalization.ApplicationLanguages.PrimaryLanguageOverride.IsNotEmptyItems())
            {
                if (System.Globalization.CultureInfo.CurrentCulture?.Name != Windows.Globalization.ApplicationLanguages.PrimaryLanguageOverride)
                    System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(Windows.Globalization.ApplicationLanguages.PrimaryLanguageOverride);
            }
        }
        catch (Exception)
        {

        }

        var r = dalnefen.ScorpioPlayer.Core.Localization.Tool.Get(key);
        // The table result is used only when it is non-empty and differs from the key; for
        // example, Get("Save") returning "Save" falls through to the final return.
        if (r.IsNotEmptyItems() && r != key)
            return r;
        return key;
    }
}
