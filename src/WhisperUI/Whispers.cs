/*
 * Supplies constant default strings for subtitle font color and user language.
 */
using Microsoft.UI.Dispatching;

namespace WhisperUI;

public class DefaultValue
{
    /// <summary>
    /// Hex in ARGB order, giving fully opaque white.
    /// </summary>
    public static string SubtitleCustomFontColor { get { return "#FFFFFFFF"; } }
    public static string UserLanguage { get { return "Auto"; } }
}
