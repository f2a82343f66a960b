/*
 * XAML markup extension that turns Key into display text. "Special_AppName" returns the
 * application name. Other keys are translated, and when that gives an empty result or the key
 * back, the DisplayName of a matching translatable entry is used when one exists.
 */
using System.Linq;

namespace WhisperUI;

public class TranslateExtension : Microsoft.UI.Xaml.Markup.MarkupExtension
{
    public string Key { get; set; }
    protected override object ProvideValue()
    {
        if (Key == "Special_AppName")
        {
            return ApplicationShared.UpdateAppName();
        }
        var translated = Key?.Translate();
        if (translated == Key || string.IsNullOrEmpty(translated))
        {
            var possibleTranslatedType = LocalizationUI.GetAllTranslatables().FirstOrDefault(t => t.Key == this.Key);
            if (possibleTranslatedType != null && !string.IsNullOrEmpty(possibleTranslatedType.DisplayName))
            {
                return possibleTranslatedType.DisplayName;
            }
        }
        // This may still be the key itself, or null when Key is null.
        return translated;
    }
}
