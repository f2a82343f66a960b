/*
 * Exposes the current language from XamarinExtension through a static call.
 */
namespace WhisperUI;

public class UserLanguage
{
    public static string CurrentLanguage()
    {
        return XamarinExtension.GetCurrentLanguage();
    }
}
