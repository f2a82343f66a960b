/*
 * Provides English default text for the UI of several AI tools and a T-SQL formatter, as static
 * ITranslatable properties on the partial LocalizationUI class. Every getter builds a new
 * SetttingsGroup.Translatable on each read. It sets Key to the same string as the property's own
 * name and DisplayName to the English text. Nothing is cached or shared between reads, so callers
 * can read any entry at any time in any order. A few texts contain a {0} placeholder that the
 * caller has to fill in before showing the text.
 */
using dalnefen.Toolkit14;

namespace WhisperUI;

/// <summary>
/// AI-related localization resources including AIDOCXQnA, AIImageQnA, AITextTranslator, ReportAI, TSQLFormatter, and AITinyBanana dialogs.
/// </summary>
public static partial class LocalizationUI
{
    #region AIDOCXQnA Localization

    /// <summary>
    /// The {0} marks where a count goes. If this text is passed to string.Format with 3, it becomes
    /// "3 Word documents loaded, ready to answer questions". If it is passed to string.Format with
    /// no argument, string.Format throws a FormatException.
    /// </summary>
    public static ITranslatable AIDOCXQnA_MultipleDOCXFilesLoaded
    {
        // Each read creates a fresh object, so two reads give two distinct instances and
        // ReferenceEquals on them is false. Changing one instance does not affect the next read,
        // because the next read sets Key and DisplayName again from these literals.
        get { return new SetttingsGroup.Translatable() { Key = "AIDOCXQnA_MultipleDOCXFilesLoaded", DisplayName = "{0} Word documents loaded, ready to answer questions" }; }
    }

    /// <summary>
    /// The quoted 'Add Word Documents' is plain text inside this string, not a link to another
    /// entry. If a button's wording changes elsewhere, this message must be edited by hand to keep
    /// the two in step.
    /// </summary>
    public static ITranslatable AIDOCXQnA_NoDOCXsLoaded
    {
        get { return new SetttingsGroup.Translatable() { Key = "AIDOCXQnA_NoDOCXsLoaded", DisplayName = "No Word documents loaded. Click 'Add Word Documents' to begin." }; }
    }

    /// <summary>
    /// The count 1 is fixed in the text, so the caller fills only the {0} after the colon. For
    /// example, formatting with "Report.docx" gives "1 Word document loaded: Report.docx".
    /// </summary>
    public static ITranslatable AIDOCXQnA_OneDOCXLoaded
    {
        get { return new SetttingsGroup.Translatable() { Key = "AIDOCXQnA_OneDOCXLoaded", DisplayName = "1 Word document loaded: {0}" }; }
    }

    /// <summary>
    /// The English text is word for word the same as AIDOCXQnA_MultipleDOCXFilesLoaded, but the Key
    /// differs, so the two are separate entries. Editing one DisplayName leaves the other
    /// unchanged, and both expect a single {0} argument.
    /// </summary>
    public static ITranslatable AIDOCXQnA_MultipleDOCXsLoaded
    {
        get { return new SetttingsGroup.Translatable() { Key = "AIDOCXQnA_MultipleDOCXsLoaded", DisplayName = "{0} Word documents loaded, ready to answer questions" }; }
    }

    #endregion AIDOCXQnA Localization

    #region AIImageQnA Localization

    /// <summary>
    /// None of the AIImageQnA texts contain placeholders, so each DisplayName can be shown as it
    /// is, without formatting arguments.
    /// </summary>
    public static ITranslatable AIImageQnA_DragDropImage
    {
        get { return new SetttingsGroup.Translatable() { Key = "AIImageQnA_DragDropImage", DisplayName = "Drop image here or click to browse" }; }
    }

    public static ITranslatable AIImageQnA_SupportedFormats
    {
        // The list of formats is display text only and nothing here limits which files are
        // accepted. If the set of accepted image types changes, this string has to be updated by
        // hand.
        get { return new SetttingsGroup.Translatable() { Key = "AIImageQnA_SupportedFormats", DisplayName = "Supports: JPG, PNG, BMP, GIF, TIFF, WebP" }; }
    }

    public static ITranslatable AIImageQnA_QuestionPlaceholder
    {
        get { return new SetttingsGroup.Translatable() { Key = "AIImageQnA_QuestionPlaceholder", DisplayName = "Ask a question about this image..." }; }
    }

    public static ITranslatable AIImageQnA_ClearHistory
    {
        get { return new SetttingsGroup.Translatable() { Key = "AIImageQnA_ClearHistory", DisplayName = "Clear History" }; }
    }

    public static ITranslatable AIImageQnA_AskButton
    {
        get { return new SetttingsGroup.Translatable() { Key = "AIImageQnA_AskButton", DisplayName = "Ask" }; }
    }

    /// <summary>
    /// AITinyBanana_Ready carries the same text "Ready" under its own Key, so the two status labels
    /// can be reworded separately.
    /// </summary>
    public static ITranslatable AIImageQnA_Ready
    {
        get { return new SetttingsGroup.Translatable() { Key = "AIImageQnA_Ready", DisplayName = "Ready" }; }
    }

    public static ITranslatable AIImageQnA_ImageLoaded
    {
        get { return new SetttingsGroup.Translatable() { Key = "AIImageQnA_ImageLoaded", DisplayName = "Image loaded" }; }
    }

    public static ITranslatable AIImageQnA_ErrorLoadingImage
    {
        get { return new SetttingsGroup.Translatable() { Key = "AIImageQnA_ErrorLoadingImage", DisplayName = "Error loading image" }; }
    }

    public static ITranslatable AIImageQnA_PleaseSelectImage
    {
        get { return new SetttingsGroup.Translatable() { Key = "AIImageQnA_PleaseSelectImage", DisplayName = "Please select an image" }; }
    }

    public static ITranslatable AIImageQnA_PleaseEnterQuestion
    {
        get { return new SetttingsGroup.Translatable() { Key = "AIImageQnA_PleaseEnterQuestion", DisplayName = "Please enter a question" }; }
    }

    public static ITranslatable AIImageQnA_AnalyzingImage
    {
        get { return new SetttingsGroup.Translatable() { Key = "AIImageQnA_AnalyzingImage", DisplayName = "Analyzing image..." }; }
    }

    public static ITranslatable AIImageQnA_CompletedSuccessfully
    {
        // The Key ends in CompletedSuccessfully but the text says "Answered successfully". Only
        // the Key string names the entry, so the wording can change freely. Changing the Key
        // string, however, turns it into a different entry.
        get { return new SetttingsGroup.Translatable() { Key = "AIImageQnA_CompletedSuccessfully", DisplayName = "Answered successfully" }; }
    }

    public static ITranslatable AIImageQnA_Failed
    {
        // This bare "Failed" status carries no {0} slot, so this entry cannot supply any error
        // detail. Any detail would have to be shown beside it.
        get { return new SetttingsGroup.Translatable() { Key = "AIImageQnA_Failed", DisplayName = "Failed" }; }
    }

    public static ITranslatable AIImageQnA_ConversationCleared
    {
        // The status texts of this region, from "Ready" through "Conversation cleared", have no
        // ordering between them here. Which one appears when is decided by the caller.
        get { return new SetttingsGroup.Translatable() { Key = "AIImageQnA_ConversationCleared", DisplayName = "Conversation cleared" }; }
    }

    #endregion AIImageQnA Localization

    #region AITextTranslator Localization

    /// <summary>
    /// Unlike the other translator entries, this Key has no underscore after the prefix. Because
    /// every Key here is spelled exactly like its property name, any lookup by string must use
    /// "AITextTranslatorAppName" with this spelling.
    /// </summary>
    public static ITranslatable AITextTranslatorAppName
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslatorAppName", DisplayName = "AI Text Translator" }; }
    }

    public static ITranslatable AITextTranslator_AttachedFiles
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_AttachedFiles", DisplayName = "Attached Files" }; }
    }

    public static ITranslatable AITextTranslator_AddFile
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_AddFile", DisplayName = "Add File" }; }
    }

    /// <summary>
    /// Each visible label in this region is paired with a separate tooltip entry ending in Tooltip,
    /// for example AddFile and AddFileTooltip. Label and tooltip are therefore independent strings,
    /// and renaming one does not rename the other.
    /// </summary>
    public static ITranslatable AITextTranslator_AddFileTooltip
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_AddFileTooltip", DisplayName = "Add files to translate" }; }
    }

    public static ITranslatable AITextTranslator_RemoveFile
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_RemoveFile", DisplayName = "Remove file" }; }
    }

    public static ITranslatable AITextTranslator_ClearAll
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_ClearAll", DisplayName = "Clear All" }; }
    }

    public static ITranslatable AITextTranslator_ClearAllTooltip
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_ClearAllTooltip", DisplayName = "Clear all files" }; }
    }

    public static ITranslatable AITextTranslator_NoFiles
    {
        // The quoted 'Add File' repeats the DisplayName of AITextTranslator_AddFile by hand. If
        // that label's text is changed, this hint must be edited too, or the two will disagree.
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_NoFiles", DisplayName = "No files attached. Click 'Add File' or drag and drop files here." }; }
    }

    public static ITranslatable AITextTranslator_SourceLanguage
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_SourceLanguage", DisplayName = "Source Language" }; }
    }

    public static ITranslatable AITextTranslator_TargetLanguage
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_TargetLanguage", DisplayName = "Target Language" }; }
    }

    /// <summary>
    /// TSQLFormatter_Swap carries the same text "Swap" under a different Key, so the translator and
    /// formatter swap buttons stay separately editable.
    /// </summary>
    public static ITranslatable AITextTranslator_SwapLanguages
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_SwapLanguages", DisplayName = "Swap" }; }
    }

    /// <summary>
    /// This entry and AITextTranslator_Detecting both concern language detection, but each has its
    /// own Key. Neither contains a placeholder, so neither text can name a language.
    /// </summary>
    public static ITranslatable AITextTranslator_AutoDetect
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_AutoDetect", DisplayName = "Auto Detect" }; }
    }

    public static ITranslatable AITextTranslator_SearchLanguages
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_SearchLanguages", DisplayName = "Search languages..." }; }
    }

    public static ITranslatable AITextTranslator_EnterText
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_EnterText", DisplayName = "Enter text to translate..." }; }
    }

    public static ITranslatable AITextTranslator_Translate
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_Translate", DisplayName = "Translate" }; }
    }

    public static ITranslatable AITextTranslator_Original
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_Original", DisplayName = "Original" }; }
    }

    public static ITranslatable AITextTranslator_Translation
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_Translation", DisplayName = "Translation" }; }
    }

    /// <summary>
    /// AITextTranslator_History and AITextTranslator_ClearHistory are distinct entries.
    /// ClearHistory's text "Clear History" is also used by AIImageQnA_ClearHistory under a
    /// different Key.
    /// </summary>
    public static ITranslatable AITextTranslator_History
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_History", DisplayName = "Translation History" }; }
    }

    /// <summary>
    /// EmptyState, EmptyPrompt and EmptyHint are three separate texts with no placeholders.
    /// Whichever ones a view shows, and in what order, are not decided here.
    /// </summary>
    public static ITranslatable AITextTranslator_EmptyState
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_EmptyState", DisplayName = "No translations yet" }; }
    }

    public static ITranslatable AITextTranslator_EmptyPrompt
    {
        // The AITinyBanana_EmptyPrompt entry shares this property's suffix but has its own prefix.
        // So the two Keys differ and hold unrelated texts: this one invites input, the other asks
        // for a prompt.
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_EmptyPrompt", DisplayName = "Enter text or attach files to start translating" }; }
    }

    public static ITranslatable AITextTranslator_EmptyHint
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_EmptyHint", DisplayName = "Translations will appear here as you use the translator" }; }
    }

    public static ITranslatable AITextTranslator_ClearHistory
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_ClearHistory", DisplayName = "Clear History" }; }
    }

    public static ITranslatable AITextTranslator_ClearHistoryTooltip
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_ClearHistoryTooltip", DisplayName = "Clear all translation history" }; }
    }

    public static ITranslatable AITextTranslator_Copy
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_Copy", DisplayName = "Copy" }; }
    }

    /// <summary>
    /// The tooltip text speaks of the last translation only, while the label text is just "Copy".
    /// The tooltip is the only place that wording lives, so the two must be kept consistent by
    /// hand.
    /// </summary>
    public static ITranslatable AITextTranslator_CopyTooltip
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_CopyTooltip", DisplayName = "Copy last translation to clipboard" }; }
    }

    public static ITranslatable AITextTranslator_Export
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_Export", DisplayName = "Export" }; }
    }

    public static ITranslatable AITextTranslator_ExportTooltip
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_ExportTooltip", DisplayName = "Export translation history to file" }; }
    }

    /// <summary>
    /// "Translating..." ends in three periods rather than a single ellipsis character, like the
    /// other progress texts in this class such as "Analyzing image..." and "Generating image...".
    /// </summary>
    public static ITranslatable AITextTranslator_Loading
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_Loading", DisplayName = "Translating..." }; }
    }

    public static ITranslatable AITextTranslator_Clear
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_Clear", DisplayName = "Clear" }; }
    }

    public static ITranslatable AITextTranslator_Share
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_Share", DisplayName = "Share" }; }
    }

    public static ITranslatable AITextTranslator_Detecting
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITextTranslator_Detecting", DisplayName = "Detecting language..." }; }
    }

    #endregion AITextTranslator Localization

    #region ReportAI Localization

    /// <summary>
    /// This is the shortest Key in the class and has no suffix. Its tooltip lives in
    /// ReportAI_Tooltip, and AITinyBanana_ReportAIContent is a separate entry with its own text
    /// "Report AI Content".
    /// </summary>
    public static ITranslatable ReportAI
    {
        get { return new SetttingsGroup.Translatable() { Key = "ReportAI", DisplayName = "Report AI" }; }
    }

    public static ITranslatable ReportAI_Tooltip
    {
        get { return new SetttingsGroup.Translatable() { Key = "ReportAI_Tooltip", DisplayName = "Report inappropriate AI-generated content" }; }
    }

    #endregion ReportAI Localization

    #region TSQLFormatter Localization

    /// <summary>
    /// The TSQLFormatter texts are labels and option names only, with no placeholders. Settings
    /// such as spaces per tab or max width are just captions here and carry no values.
    /// </summary>
    public static ITranslatable TSQLFormatter_Title
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_Title", DisplayName = "T-SQL Formatter" }; }
    }

    public static ITranslatable TSQLFormatter_InputPlaceholder
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_InputPlaceholder", DisplayName = "Paste your SQL query here..." }; }
    }

    /// <summary>
    /// The input and output placeholders are a pair of separate entries, so changing the prompt
    /// wording for one box does not change the other.
    /// </summary>
    public static ITranslatable TSQLFormatter_OutputPlaceholder
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_OutputPlaceholder", DisplayName = "Formatted SQL will appear here..." }; }
    }

    public static ITranslatable TSQLFormatter_Format
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_Format", DisplayName = "Format SQL" }; }
    }

    /// <summary>
    /// "Clear" is also the text of AITextTranslator_Clear, and "Copy" and "Paste" nearby are common
    /// labels. Each still has its own Key, so every tool keeps its own entry.
    /// </summary>
    public static ITranslatable TSQLFormatter_Clear
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_Clear", DisplayName = "Clear" }; }
    }

    public static ITranslatable TSQLFormatter_Copy
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_Copy", DisplayName = "Copy" }; }
    }

    public static ITranslatable TSQLFormatter_Paste
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_Paste", DisplayName = "Paste" }; }
    }

    public static ITranslatable TSQLFormatter_Swap
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_Swap", DisplayName = "Swap" }; }
    }

    public static ITranslatable TSQLFormatter_InputLabel
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_InputLabel", DisplayName = "Input SQL" }; }
    }

    public static ITranslatable TSQLFormatter_OutputLabel
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_OutputLabel", DisplayName = "Formatted SQL" }; }
    }

    /// <summary>
    /// TSQLFormatter_FormattingOptions carries the identical text "Formatting Options" under a
    /// different Key, so editing one title does not update the other.
    /// </summary>
    public static ITranslatable TSQLFormatter_SettingsTitle
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_SettingsTitle", DisplayName = "Formatting Options" }; }
    }

    /// <summary>
    /// FormatMode is the caption for a choice among the next three entries: FullFormatting, Minify
    /// and ColorizeOnly. Each mode name is a separate string.
    /// </summary>
    public static ITranslatable TSQLFormatter_FormatMode
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_FormatMode", DisplayName = "Format Mode" }; }
    }

    public static ITranslatable TSQLFormatter_FullFormatting
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_FullFormatting", DisplayName = "Full Formatting" }; }
    }

    public static ITranslatable TSQLFormatter_Minify
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_Minify", DisplayName = "Minify" }; }
    }

    public static ITranslatable TSQLFormatter_ColorizeOnly
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_ColorizeOnly", DisplayName = "Colorize Only" }; }
    }

    public static ITranslatable TSQLFormatter_IndentOptions
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_IndentOptions", DisplayName = "Indent Settings" }; }
    }

    public static ITranslatable TSQLFormatter_SpacesPerTab
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_SpacesPerTab", DisplayName = "Spaces per Tab" }; }
    }

    public static ITranslatable TSQLFormatter_MaxWidth
    {
        // The unit "(chars)" is part of the display text itself. Changing or translating it means
        // editing this string, not a separate unit entry.
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_MaxWidth", DisplayName = "Max Width (chars)" }; }
    }

    public static ITranslatable TSQLFormatter_LinesBetweenQueries
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_LinesBetweenQueries", DisplayName = "Lines Between Queries" }; }
    }

    public static ITranslatable TSQLFormatter_StatementBreaks
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_StatementBreaks", DisplayName = "Statement Breaks" }; }
    }

    public static ITranslatable TSQLFormatter_ClauseBreaks
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_ClauseBreaks", DisplayName = "Clause Breaks" }; }
    }

    public static ITranslatable TSQLFormatter_ExpansionOptions
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_ExpansionOptions", DisplayName = "Expansion Options" }; }
    }

    /// <summary>
    /// The comma options that follow, ExpandCommaLists, TrailingCommas and SpaceAfterComma, are
    /// independent labels. Any dependency between the options they describe is not expressed here.
    /// </summary>
    public static ITranslatable TSQLFormatter_ExpandCommaLists
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_ExpandCommaLists", DisplayName = "Expand Comma Lists" }; }
    }

    public static ITranslatable TSQLFormatter_TrailingCommas
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_TrailingCommas", DisplayName = "Trailing Commas" }; }
    }

    public static ITranslatable TSQLFormatter_SpaceAfterComma
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_SpaceAfterComma", DisplayName = "Space After Comma" }; }
    }

    public static ITranslatable TSQLFormatter_ExpandBooleanExpr
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_ExpandBooleanExpr", DisplayName = "Expand Boolean Expressions" }; }
    }

    public static ITranslatable TSQLFormatter_ExpandCaseExpr
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_ExpandCaseExpr", DisplayName = "Expand CASE Expressions" }; }
    }

    public static ITranslatable TSQLFormatter_ExpandBetween
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_ExpandBetween", DisplayName = "Expand BETWEEN Conditions" }; }
    }

    public static ITranslatable TSQLFormatter_ExpandInLists
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_ExpandInLists", DisplayName = "Expand IN Lists" }; }
    }

    public static ITranslatable TSQLFormatter_BreakJoinOn
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_BreakJoinOn", DisplayName = "Break Join ON Sections" }; }
    }

    public static ITranslatable TSQLFormatter_FormattingOptions
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_FormattingOptions", DisplayName = "Formatting Options" }; }
    }

    public static ITranslatable TSQLFormatter_UppercaseKeywords
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_UppercaseKeywords", DisplayName = "Uppercase Keywords" }; }
    }

    /// <summary>
    /// This label is separate from the ColorizeOnly mode name above, and from RandomizeColors
    /// below, even though all three concern coloring.
    /// </summary>
    public static ITranslatable TSQLFormatter_EnableColoring
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_EnableColoring", DisplayName = "Enable Coloring" }; }
    }

    public static ITranslatable TSQLFormatter_KeywordStandardization
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_KeywordStandardization", DisplayName = "Enable Keyword Standardization" }; }
    }

    public static ITranslatable TSQLFormatter_ObfuscationOptions
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_ObfuscationOptions", DisplayName = "Obfuscate / Minify" }; }
    }

    /// <summary>
    /// Same text as the entry just above, under a different Key. This class imposes no uniqueness
    /// on DisplayName, only distinct property names, and those are copied into Key.
    /// </summary>
    public static ITranslatable TSQLFormatter_Obfuscate
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_Obfuscate", DisplayName = "Obfuscate / Minify" }; }
    }

    public static ITranslatable TSQLFormatter_RandomizeColors
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_RandomizeColors", DisplayName = "Randomize Colors" }; }
    }

    /// <summary>
    /// The Randomize entries for colors, line lengths and keyword case are captions only. Whatever
    /// randomness the options bring is not part of this class.
    /// </summary>
    public static ITranslatable TSQLFormatter_RandomizeLineLength
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_RandomizeLineLength", DisplayName = "Randomize Line Lengths" }; }
    }

    public static ITranslatable TSQLFormatter_RandomizeKeywordCase
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_RandomizeKeywordCase", DisplayName = "Randomize Keyword Case" }; }
    }

    public static ITranslatable TSQLFormatter_PreserveComments
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_PreserveComments", DisplayName = "Preserve Comments" }; }
    }

    public static ITranslatable TSQLFormatter_KeywordSubstitution
    {
        get { return new SetttingsGroup.Translatable() { Key = "TSQLFormatter_KeywordSubstitution", DisplayName = "Keyword Substitution" }; }
    }

    #endregion TSQLFormatter Localization

    #region AITinyBanana Localization

    /// <summary>
    /// Like AITextTranslatorAppName, this Key has no underscore after the prefix. The entries that
    /// follow do use one, so a lookup by string must use each spelling exactly as written.
    /// </summary>
    public static ITranslatable AITinyBananaAppName
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBananaAppName", DisplayName = "AI Tiny Banana" }; }
    }

    public static ITranslatable AITinyBanana_PromptPlaceholder
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_PromptPlaceholder", DisplayName = "Describe the image you want to generate..." }; }
    }

    /// <summary>
    /// This is the text for the empty result area before anything has been generated, while
    /// AITinyBanana_EmptyPrompt is the request to type a prompt. They are distinct entries with
    /// different wording.
    /// </summary>
    public static ITranslatable AITinyBanana_WaitingForPrompt
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_WaitingForPrompt", DisplayName = "Your generated image will appear here" }; }
    }

    public static ITranslatable AITinyBanana_EmptyPrompt
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_EmptyPrompt", DisplayName = "Please enter a prompt to generate an image" }; }
    }

    public static ITranslatable AITinyBanana_Ready
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_Ready", DisplayName = "Ready" }; }
    }

    public static ITranslatable AITinyBanana_Generating
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_Generating", DisplayName = "Generating image..." }; }
    }

    public static ITranslatable AITinyBanana_CompletedSuccessfully
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_CompletedSuccessfully", DisplayName = "Image generated successfully" }; }
    }

    /// <summary>
    /// The Cancelled status and the StopResponding button are separate entries. StopResponding's
    /// Key differs from its text "Cancel", so the entry cannot be found by searching the Key for
    /// that word.
    /// </summary>
    public static ITranslatable AITinyBanana_Cancelled
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_Cancelled", DisplayName = "Generation cancelled" }; }
    }

    public static ITranslatable AITinyBanana_ImageSaved
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_ImageSaved", DisplayName = "Image saved successfully" }; }
    }

    public static ITranslatable AITinyBanana_StopResponding
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_StopResponding", DisplayName = "Cancel" }; }
    }

    public static ITranslatable AITinyBanana_Save
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_Save", DisplayName = "Save" }; }
    }

    /// <summary>
    /// "Copy" appears as the text of three entries, under the AITextTranslator, TSQLFormatter and
    /// AITinyBanana prefixes. Each Key is distinct, so every tool's label can change on its own;
    /// AITinyBanana_Copied is the matching status text.
    /// </summary>
    public static ITranslatable AITinyBanana_Copy
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_Copy", DisplayName = "Copy" }; }
    }

    public static ITranslatable AITinyBanana_Reset
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_Reset", DisplayName = "Reset" }; }
    }

    public static ITranslatable AITinyBanana_ReportAIContent
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_ReportAIContent", DisplayName = "Report AI Content" }; }
    }

    /// <summary>
    /// "Error" is a title only, with no {0} slot. Any detail text has to be supplied alongside it
    /// by the caller.
    /// </summary>
    public static ITranslatable AITinyBanana_ErrorTitle
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_ErrorTitle", DisplayName = "Error" }; }
    }

    public static ITranslatable AITinyBanana_Copied
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_Copied", DisplayName = "Copied" }; }
    }

    public static ITranslatable AITinyBanana_TaskCompleted
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_TaskCompleted", DisplayName = "Task Completed" }; }
    }

    public static ITranslatable AITinyBanana_Browse
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_Browse", DisplayName = "Browse" }; }
    }

    public static ITranslatable AITinyBanana_BrowseInputImage
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_BrowseInputImage", DisplayName = "Browse for input image" }; }
    }

    public static ITranslatable AITinyBanana_ClearInputImage
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_ClearInputImage", DisplayName = "Clear input image" }; }
    }

    /// <summary>
    /// The "(optional)" in the text is part of the English wording. If the input image ever became
    /// required, this string would have to be edited by hand.
    /// </summary>
    public static ITranslatable AITinyBanana_NoInputImage
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_NoInputImage", DisplayName = "No input image (optional)" }; }
    }

    /// <summary>
    /// As with every entry in this class, this getter returns a new Translatable per read. Pairing
    /// it with AITinyBanana_ClearInputImage leaves the image state to the caller.
    /// </summary>
    public static ITranslatable AITinyBanana_InputImageLoaded
    {
        get { return new SetttingsGroup.Translatable() { Key = "AITinyBanana_InputImageLoaded", DisplayName = "Input image loaded" }; }
    }

    #endregion AITinyBanana Localization
}
