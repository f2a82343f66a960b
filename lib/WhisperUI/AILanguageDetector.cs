using System;
using dalnefen.ScorpioPlayer.Core.NTextCat;

namespace WhisperUI;

/// <summary>
/// Detects the language of a text (ISO 639-2/T code such as "eng", "spa", "zho"), used to pick the
/// Piper voice model of that language. Works on the NTextCat n-gram profiles that the app ships
/// (ntextcat/base64ofcore14profilexml.txt), loading them when no caller has set them yet.
/// </summary>
public class AILanguageDetector
{
    /// <summary>Language code of <paramref name="text"/>, or null when it can't be told.</summary>
    public string GetLanguage(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
            return null;

        try
        {
            if (string.IsNullOrEmpty(LanguageDetecter.base64ofcore14profilexml))
            {
                LanguageDetecter.base64iso6392tcsv = NativeResource.base64iso6392tcsv;
                LanguageDetecter.base64ofcore14profilexml = NativeResource.base64ofcore14profilexml;
            }
            return LanguageDetecter.Detect(text);
        }
        catch (Exception)
        {
            // profiles missing or unreadable: no language
            return null;
        }
    }
}
