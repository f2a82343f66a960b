using System;

namespace WhisperUI;

/// <summary>
/// A language of the AI Text Translator (code as the translator API names it, e.g. "en", "zh-Hans").
/// </summary>
public class TranslationLanguageItem
{
    public string Code { get; set; }

    /// <summary>
    /// English name, e.g. "Spanish".
    /// </summary>
    public string DisplayName { get; set; }

    /// <summary>
    /// Name in the language itself, e.g. "Español".
    /// </summary>
    public string NativeName { get; set; }

    public override string ToString() => DisplayName;
}

/// <summary>
/// A file attached to a translation request.
/// </summary>
public class TranslationFileItem
{
    public string FilePath { get; set; }

    public string FileName { get; set; }

    /// <summary>
    /// Size in bytes.
    /// </summary>
    public long FileSize { get; set; }

    public override string ToString() => FileName;
}

/// <summary>
/// A finished translation kept in the history list.
/// </summary>
public class TranslationHistoryItem
{
    public string SourceText { get; set; }

    public string TranslatedText { get; set; }

    public string SourceLanguageCode { get; set; }

    public string TargetLanguageCode { get; set; }

    /// <summary>
    /// "English → Spanish".
    /// </summary>
    public string LanguagePair { get; set; }

    /// <summary>
    /// Time shown in the list ("HH:mm").
    /// </summary>
    public string Timestamp { get; set; }

    public DateTime CreatedAt { get; set; }
}
