/*
 * Keeps the localisation state: a case-insensitive table of loaded translations and a lazily built
 * table of default texts read by reflection. The Translate overloads consult these before
 * formatting with string.Format, and the remaining members pass straight through to
 * SystemExtension.
 */
using System.Collections.Concurrent;
using System.Reflection;

namespace dalnefen.Toolkit14;

/// <summary>Localisation: the loaded translations (key to text) and lookups with fall-back to the default texts.</summary>
public static class Extension
{
    /// <summary>Translations of the current language, key to text. Empty until a language pack is loaded.</summary>
    public static ConcurrentDictionary<string, string> Translations { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// This is null until the first DefaultTexts read builds it. The reflection scan is not
    /// repeated after that.
    /// </summary>
    static Dictionary<string, string> _defaultTexts;

    /// <summary>Default (English) texts: the DisplayName of every ITranslatable of the app's LocalizationUI.</summary>
    static Dictionary<string, string> DefaultTexts => _defaultTexts ??= LoadDefaultTexts();

    static Dictionary<string, string> LoadDefaultTexts()
    {
        var texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // A name without an assembly part is searched only in the calling assembly and the core
        // library. When the type is not found, the table stays empty and lookups fall back to the
        // key.
        var type = Type.GetType("WhisperUI.LocalizationUI");
        if (type == null) return texts;
        foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Static))
        {
            if (!typeof(ITranslatable).IsAssignableFrom(property.PropertyType)) continue;
            // A getter that throws skips only that property. With duplicate keys, the later
            // property's DisplayName overwrites the earlier one.
            try
            {
                if (property.GetValue(null) is ITranslatable t && t.Key != null)
                {
                    texts[t.Key] = t.DisplayName;
                }
            }
            catch (Exception)
            {
            }
        }
        return texts;
    }

    public static string Translate(string key, params object[] args)
    {
        // Lookup order is loaded translation, then default text, then the key itself. For example,
        // Translate("Save") with neither returns "Save".
        if (string.IsNullOrEmpty(key)) return key;
        var text = Translations.TryGetValue(key, out var translated) ? translated
            : DefaultTexts.TryGetValue(key, out var defaultText) ? defaultText
            : key;
        return Format(text, args);
    }

    public static string Translate(ITranslatable translatable, params object[] args)
    {
        if (translatable == null) return null;
        // The default-texts table is not consulted here. The item's own DisplayName is the
        // fallback, then its Key.
        var text = translatable.Key != null && Translations.TryGetValue(translatable.Key, out var translated)
            ? translated
            : translatable.DisplayName ?? translatable.Key;
        return Format(text, args);
    }

    static string Format(string text, object[] args)
    {
        // With arguments, a malformed pattern such as "{x}" makes string.Format throw, and the
        // unformatted text is returned.
        if (args == null || args.Length == 0 || text == null) return text;
        try
        {
            return string.Format(text, args);
        }
        catch (FormatException)
        {
            return text;
        }
    }

    public static bool IsVideoType(string pathOrExtension) => SystemExtension.IsVideoType(pathOrExtension);

    public static bool IsPictureType(string pathOrExtension) => SystemExtension.IsPictureType(pathOrExtension);

    public static Task<string> GetUrlStringAsync(string url) => SystemExtension.GetUrlStringAsync(url);

    public static Task<string> PostUrlStringAsync(string url, string body) => SystemExtension.PostUrlStringAsync(url, body);
}
