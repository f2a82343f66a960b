/*
 * Supplies the English default texts for four feature groups (an XLSX generator, a PPTX generator,
 * a YouTube video chat and an Excel Q&A chat) as static ITranslatable properties on the partial
 * LocalizationUI class. Each property builds a new Translatable on every read, with a Key that
 * repeats the property name and a DisplayName holding the English text. Nothing is shared between
 * entries, so they can be read in any order and from anywhere. Entries containing {0} are
 * templates that need one value put in; the rest are complete strings. Several texts quote another
 * entry's label by hand, so those pairs must be reworded together.
 */
using dalnefen.Toolkit14;
using static dalnefen.Toolkit14.SetttingsGroup;

namespace WhisperUI;

public static partial class LocalizationUI
{
    // AI XLSX Generator Localization Keys
    public static ITranslatable AIXLSXGenerator_RemoveFile => new Translatable
    {
        Key = "AIXLSXGenerator_RemoveFile",
        DisplayName = "Remove file"
    };

    /// <summary>
    /// Because the getter uses =&gt; with new, two reads of any property here return two distinct
    /// objects, so code needing a stable identity should compare Key rather than references. Key is
    /// the lookup identity and DisplayName the English wording, so rewording DisplayName alone is a
    /// text-only change while editing Key changes what every lookup sees.
    /// </summary>
    public static ITranslatable AIXLSXGenerator_OutputFileName => new Translatable
    {
        Key = "AIXLSXGenerator_OutputFileName",
        DisplayName = "Output File Name"
    };

    /// <summary>
    /// This is a sample file name shown as a hint, not a template: it has no {0} slot and is
    /// displayed as written.
    /// </summary>
    public static ITranslatable AIXLSXGenerator_OutputFileNamePlaceholder => new Translatable
    {
        Key = "AIXLSXGenerator_OutputFileNamePlaceholder",
        DisplayName = "output.xlsx"
    };

    public static ITranslatable AIXLSXGenerator_Instructions => new Translatable
    {
        Key = "AIXLSXGenerator_Instructions",
        DisplayName = "Generation Instructions"
    };

    /// <summary>
    /// A free-text hint whose closing ellipsis marks it as a prompt rather than a value; nothing is
    /// formatted into it.
    /// </summary>
    public static ITranslatable AIXLSXGenerator_InstructionsPlaceholder => new Translatable
    {
        Key = "AIXLSXGenerator_InstructionsPlaceholder",
        DisplayName = "Enter instructions for how to format and organize the XLSX spreadsheet..."
    };

    /// <summary>
    /// The button label and its tooltip use separate keys, so a translation can keep the label
    /// short while the tooltip stays descriptive.
    /// </summary>
    public static ITranslatable AIXLSXGenerator_Generate => new Translatable
    {
        Key = "AIXLSXGenerator_Generate",
        DisplayName = "Generate XLSX"
    };

    public static ITranslatable AIXLSXGenerator_GenerateTooltip => new Translatable
    {
        Key = "AIXLSXGenerator_GenerateTooltip",
        DisplayName = "Generate XLSX from input files"
    };

    /// <summary>
    /// The English text matches AIPPTXGenerator_SaveAs, but the key is distinct, so each screen is
    /// translated on its own; merging the two keys would make a change on one screen appear on
    /// both.
    /// </summary>
    public static ITranslatable AIXLSXGenerator_SaveAs => new Translatable
    {
        Key = "AIXLSXGenerator_SaveAs",
        DisplayName = "Save As..."
    };

    public static ITranslatable AIXLSXGenerator_SaveAsTooltip => new Translatable
    {
        Key = "AIXLSXGenerator_SaveAsTooltip",
        DisplayName = "Save the generated XLSX file"
    };

    /// <summary>
    /// The wording is close to AIXLSXGenerator_Generating below, but each key is looked up
    /// independently, so changing one leaves the other as it is.
    /// </summary>
    public static ITranslatable AIXLSXGenerator_Loading => new Translatable
    {
        Key = "AIXLSXGenerator_Loading",
        DisplayName = "Generating XLSX..."
    };

    /// <summary>
    /// {0} is a composite-format slot, and the text is complete only once exactly one value follows
    /// the colon. For example, "access denied" gives "Error picking files: access denied".
    /// </summary>
    public static ITranslatable AIXLSXGenerator_ErrorPickingFiles => new Translatable
    {
        Key = "AIXLSXGenerator_ErrorPickingFiles",
        DisplayName = "Error picking files: {0}"
    };

    public static ITranslatable AIXLSXGenerator_SkippedUnsupportedFile => new Translatable
    {
        Key = "AIXLSXGenerator_SkippedUnsupportedFile",
        DisplayName = "Skipped unsupported file: {0}"
    };

    /// <summary>
    /// Substituting 3 gives "3 file(s) ready for XLSX generation". The "(s)" wording lets this one
    /// template serve both a single file and many, so there is no separate singular key.
    /// </summary>
    public static ITranslatable AIXLSXGenerator_FilesReady => new Translatable
    {
        Key = "AIXLSXGenerator_FilesReady",
        DisplayName = "{0} file(s) ready for XLSX generation"
    };

    public static ITranslatable AIXLSXGenerator_ErrorAddingFiles => new Translatable
    {
        Key = "AIXLSXGenerator_ErrorAddingFiles",
        DisplayName = "Error adding files: {0}"
    };

    public static ITranslatable AIXLSXGenerator_FilesCleared => new Translatable
    {
        Key = "AIXLSXGenerator_FilesCleared",
        DisplayName = "Files cleared."
    };

    /// <summary>
    /// {0} takes the removed item's name. For example, "report.pdf" yields "Removed: report.pdf".
    /// </summary>
    public static ITranslatable AIXLSXGenerator_FileRemoved => new Translatable
    {
        Key = "AIXLSXGenerator_FileRemoved",
        DisplayName = "Removed: {0}"
    };

    public static ITranslatable AIXLSXGenerator_Preparing => new Translatable
    {
        Key = "AIXLSXGenerator_Preparing",
        DisplayName = "Preparing files for XLSX generation..."
    };

    public static ITranslatable AIXLSXGenerator_Generating => new Translatable
    {
        Key = "AIXLSXGenerator_Generating",
        DisplayName = "Generating XLSX spreadsheet..."
    };

    /// <summary>
    /// This text quotes the 'Save As' label by hand. Nothing links it to AIXLSXGenerator_SaveAs, so
    /// if that label is reworded this sentence must be reworded to match.
    /// </summary>
    public static ITranslatable AIXLSXGenerator_GenerateSuccess => new Translatable
    {
        Key = "AIXLSXGenerator_GenerateSuccess",
        DisplayName = "XLSX generated successfully! Click 'Save As' to save the file."
    };

    public static ITranslatable AIXLSXGenerator_ErrorGenerating => new Translatable
    {
        Key = "AIXLSXGenerator_ErrorGenerating",
        DisplayName = "Error generating XLSX: {0}"
    };

    /// <summary>
    /// This takes one value after the colon, while AIXLSXGenerator_ErrorSaving below has the same
    /// shape for the failing case; both need exactly one argument.
    /// </summary>
    public static ITranslatable AIXLSXGenerator_FileSaved => new Translatable
    {
        Key = "AIXLSXGenerator_FileSaved",
        DisplayName = "File saved: {0}"
    };

    public static ITranslatable AIXLSXGenerator_ErrorSaving => new Translatable
    {
        Key = "AIXLSXGenerator_ErrorSaving",
        DisplayName = "Error saving file: {0}"
    };

    /// <summary>
    /// This is a fixed sentence with no slot, so it is shown exactly as written.
    /// </summary>
    public static ITranslatable AIXLSXGenerator_Ready => new Translatable
    {
        Key = "AIXLSXGenerator_Ready",
        DisplayName = "Ready to generate XLSX spreadsheets. Add files to begin."
    };

    // AI PPTX Generator Localization Keys
    public static ITranslatable AIPPTXGenerator_InputFiles => new Translatable
    {
        Key = "AIPPTXGenerator_InputFiles",
        DisplayName = "Input Files"
    };

    public static ITranslatable AIPPTXGenerator_AddFiles => new Translatable
    {
        Key = "AIPPTXGenerator_AddFiles",
        DisplayName = "Add Files"
    };

    /// <summary>
    /// The tooltip is kept apart from the AIPPTXGenerator_AddFiles label so the two can differ in
    /// length per language.
    /// </summary>
    public static ITranslatable AIPPTXGenerator_AddFilesTooltip => new Translatable
    {
        Key = "AIPPTXGenerator_AddFilesTooltip",
        DisplayName = "Add files to combine into PPTX"
    };

    public static ITranslatable AIPPTXGenerator_ClearAll => new Translatable
    {
        Key = "AIPPTXGenerator_ClearAll",
        DisplayName = "Clear All"
    };

    public static ITranslatable AIPPTXGenerator_ClearAllTooltip => new Translatable
    {
        Key = "AIPPTXGenerator_ClearAllTooltip",
        DisplayName = "Clear all input files"
    };

    /// <summary>
    /// This quotes 'Add Files', the text of AIPPTXGenerator_AddFiles; when either string is
    /// reworded, the other has to follow by hand.
    /// </summary>
    public static ITranslatable AIPPTXGenerator_NoFiles => new Translatable
    {
        Key = "AIPPTXGenerator_NoFiles",
        DisplayName = "No files added. Drag & drop files here or click 'Add Files'"
    };

    /// <summary>
    /// The formats are listed as plain text only. Nothing in this class checks files against the
    /// list, so it changes only by editing this string.
    /// </summary>
    public static ITranslatable AIPPTXGenerator_SupportedFormats => new Translatable
    {
        Key = "AIPPTXGenerator_SupportedFormats",
        DisplayName = "Supported: PDF, DOCX, TXT, XLSX, PPTX, CSV"
    };

    public static ITranslatable AIPPTXGenerator_RemoveFile => new Translatable
    {
        Key = "AIPPTXGenerator_RemoveFile",
        DisplayName = "Remove file"
    };

    public static ITranslatable AIPPTXGenerator_OutputFileName => new Translatable
    {
        Key = "AIPPTXGenerator_OutputFileName",
        DisplayName = "Output File Name"
    };

    /// <summary>
    /// This is a sample name shown as is; unlike the {0} entries, no value is substituted into it.
    /// </summary>
    public static ITranslatable AIPPTXGenerator_OutputFileNamePlaceholder => new Translatable
    {
        Key = "AIPPTXGenerator_OutputFileNamePlaceholder",
        DisplayName = "output.pptx"
    };

    public static ITranslatable AIPPTXGenerator_Instructions => new Translatable
    {
        Key = "AIPPTXGenerator_Instructions",
        DisplayName = "Generation Instructions"
    };

    public static ITranslatable AIPPTXGenerator_InstructionsPlaceholder => new Translatable
    {
        Key = "AIPPTXGenerator_InstructionsPlaceholder",
        DisplayName = "Enter instructions for how to design and organize the PPTX presentation..."
    };

    public static ITranslatable AIPPTXGenerator_Generate => new Translatable
    {
        Key = "AIPPTXGenerator_Generate",
        DisplayName = "Generate PPTX"
    };

    public static ITranslatable AIPPTXGenerator_GenerateTooltip => new Translatable
    {
        Key = "AIPPTXGenerator_GenerateTooltip",
        DisplayName = "Generate PPTX from input files"
    };

    public static ITranslatable AIPPTXGenerator_SaveAs => new Translatable
    {
        Key = "AIPPTXGenerator_SaveAs",
        DisplayName = "Save As..."
    };

    public static ITranslatable AIPPTXGenerator_SaveAsTooltip => new Translatable
    {
        Key = "AIPPTXGenerator_SaveAsTooltip",
        DisplayName = "Save the generated PPTX file"
    };

    public static ITranslatable AIPPTXGenerator_Loading => new Translatable
    {
        Key = "AIPPTXGenerator_Loading",
        DisplayName = "Generating PPTX..."
    };

    public static ITranslatable AIPPTXGenerator_ErrorPickingFiles => new Translatable
    {
        Key = "AIPPTXGenerator_ErrorPickingFiles",
        DisplayName = "Error picking files: {0}"
    };

    public static ITranslatable AIPPTXGenerator_SkippedUnsupportedFile => new Translatable
    {
        Key = "AIPPTXGenerator_SkippedUnsupportedFile",
        DisplayName = "Skipped unsupported file: {0}"
    };

    /// <summary>
    /// With 1 substituted, this reads "1 file(s) ready for PPTX generation", the same template
    /// shape as the XLSX group under its own key.
    /// </summary>
    public static ITranslatable AIPPTXGenerator_FilesReady => new Translatable
    {
        Key = "AIPPTXGenerator_FilesReady",
        DisplayName = "{0} file(s) ready for PPTX generation"
    };

    public static ITranslatable AIPPTXGenerator_ErrorAddingFiles => new Translatable
    {
        Key = "AIPPTXGenerator_ErrorAddingFiles",
        DisplayName = "Error adding files: {0}"
    };

    public static ITranslatable AIPPTXGenerator_FilesCleared => new Translatable
    {
        Key = "AIPPTXGenerator_FilesCleared",
        DisplayName = "Files cleared."
    };

    /// <summary>
    /// {0} takes one name, so "slides.txt" gives "Removed: slides.txt".
    /// </summary>
    public static ITranslatable AIPPTXGenerator_FileRemoved => new Translatable
    {
        Key = "AIPPTXGenerator_FileRemoved",
        DisplayName = "Removed: {0}"
    };

    public static ITranslatable AIPPTXGenerator_Preparing => new Translatable
    {
        Key = "AIPPTXGenerator_Preparing",
        DisplayName = "Preparing files for PPTX generation..."
    };

    public static ITranslatable AIPPTXGenerator_Generating => new Translatable
    {
        Key = "AIPPTXGenerator_Generating",
        DisplayName = "Generating PPTX presentation..."
    };

    /// <summary>
    /// This quotes the 'Save As' wording of AIPPTXGenerator_SaveAs by hand, so the two must be kept
    /// in step when either changes.
    /// </summary>
    public static ITranslatable AIPPTXGenerator_GenerateSuccess => new Translatable
    {
        Key = "AIPPTXGenerator_GenerateSuccess",
        DisplayName = "PPTX generated successfully! Click 'Save As' to save the file."
    };

    /// <summary>
    /// The detail value goes after the colon: "out of memory" reads "Error generating PPTX: out of
    /// memory".
    /// </summary>
    public static ITranslatable AIPPTXGenerator_ErrorGenerating => new Translatable
    {
        Key = "AIPPTXGenerator_ErrorGenerating",
        DisplayName = "Error generating PPTX: {0}"
    };

    public static ITranslatable AIPPTXGenerator_FileSaved => new Translatable
    {
        Key = "AIPPTXGenerator_FileSaved",
        DisplayName = "File saved: {0}"
    };

    public static ITranslatable AIPPTXGenerator_ErrorSaving => new Translatable
    {
        Key = "AIPPTXGenerator_ErrorSaving",
        DisplayName = "Error saving file: {0}"
    };

    /// <summary>
    /// This is a complete sentence without a slot and is shown as written.
    /// </summary>
    public static ITranslatable AIPPTXGenerator_Ready => new Translatable
    {
        Key = "AIPPTXGenerator_Ready",
        DisplayName = "Ready to generate PPTX presentations. Add files to begin."
    };

    // AI Ask TUBE Localization Keys
    public static ITranslatable AIAskTube_YouTubeVideo => new Translatable
    {
        Key = "AIAskTube_YouTubeVideo",
        DisplayName = "YouTube Video"
    };

    public static ITranslatable AIAskTube_EnterYouTubeURL => new Translatable
    {
        Key = "AIAskTube_EnterYouTubeURL",
        DisplayName = "Enter YouTube video URL..."
    };

    public static ITranslatable AIAskTube_YouTubeURL => new Translatable
    {
        Key = "AIAskTube_YouTubeURL",
        DisplayName = "YouTube URL"
    };

    /// <summary>
    /// This quotes 'Load Video', the text of AIAskTube_LoadVideo, so rewording that label means
    /// rewording this help text too.
    /// </summary>
    public static ITranslatable AIAskTube_YouTubeURLHelp => new Translatable
    {
        Key = "AIAskTube_YouTubeURLHelp",
        DisplayName = "Paste a YouTube video URL and click Load Video"
    };

    public static ITranslatable AIAskTube_LoadVideo => new Translatable
    {
        Key = "AIAskTube_LoadVideo",
        DisplayName = "Load Video"
    };

    public static ITranslatable AIAskTube_LoadVideoTooltip => new Translatable
    {
        Key = "AIAskTube_LoadVideoTooltip",
        DisplayName = "Load video information from YouTube"
    };

    /// <summary>
    /// This is the only text for the clear action in this group; there is no separate short-label
    /// key, so the same words serve wherever it is used.
    /// </summary>
    public static ITranslatable AIAskTube_ClearVideo => new Translatable
    {
        Key = "AIAskTube_ClearVideo",
        DisplayName = "Clear video and start over"
    };

    public static ITranslatable AIAskTube_EmptyState => new Translatable
    {
        Key = "AIAskTube_EmptyState",
        DisplayName = "Chat is empty"
    };

    /// <summary>
    /// The English text is identical to AIAskTube_AskQuestion below, but the two keys are separate
    /// entries, so their translations can drift apart unless both are updated together.
    /// </summary>
    public static ITranslatable AIAskTube_AskQuestionPrompt => new Translatable
    {
        Key = "AIAskTube_AskQuestionPrompt",
        DisplayName = "Ask a question about the video..."
    };

    public static ITranslatable AIAskTube_ConversationHint => new Translatable
    {
        Key = "AIAskTube_ConversationHint",
        DisplayName = "Your conversation will appear here"
    };

    public static ITranslatable AIAskTube_ChatHistory => new Translatable
    {
        Key = "AIAskTube_ChatHistory",
        DisplayName = "Chat history"
    };

    /// <summary>
    /// The descriptive message text is kept separate from the short speaker name AIAskTube_You, so
    /// each can be translated to a different length.
    /// </summary>
    public static ITranslatable AIAskTube_UserMessage => new Translatable
    {
        Key = "AIAskTube_UserMessage",
        DisplayName = "User message"
    };

    public static ITranslatable AIAskTube_You => new Translatable
    {
        Key = "AIAskTube_You",
        DisplayName = "You"
    };

    public static ITranslatable AIAskTube_AIMessage => new Translatable
    {
        Key = "AIAskTube_AIMessage",
        DisplayName = "AI Assistant message"
    };

    /// <summary>
    /// This is the short speaker name paired with the longer AIAskTube_AIMessage description above;
    /// both sit under their own keys.
    /// </summary>
    public static ITranslatable AIAskTube_AIAssistant => new Translatable
    {
        Key = "AIAskTube_AIAssistant",
        DisplayName = "AI Assistant"
    };

    public static ITranslatable AIAskTube_AskQuestion => new Translatable
    {
        Key = "AIAskTube_AskQuestion",
        DisplayName = "Ask a question about the video..."
    };

    /// <summary>
    /// This names the 'Ask' button, whose text comes from AIAskTube_Ask, so the two strings must
    /// stay matched by hand.
    /// </summary>
    public static ITranslatable AIAskTube_AskQuestionHelp => new Translatable
    {
        Key = "AIAskTube_AskQuestionHelp",
        DisplayName = "Type your question and press Enter or click Ask button"
    };

    public static ITranslatable AIAskTube_Ask => new Translatable
    {
        Key = "AIAskTube_Ask",
        DisplayName = "Ask"
    };

    public static ITranslatable AIAskTube_AskTooltip => new Translatable
    {
        Key = "AIAskTube_AskTooltip",
        DisplayName = "Ask a question about the video"
    };

    public static ITranslatable AIAskTube_ClearChat => new Translatable
    {
        Key = "AIAskTube_ClearChat",
        DisplayName = "Clear Chat"
    };

    public static ITranslatable AIAskTube_ClearChatTooltip => new Translatable
    {
        Key = "AIAskTube_ClearChatTooltip",
        DisplayName = "Clear all chat messages"
    };

    public static ITranslatable AIAskTube_ExportChat => new Translatable
    {
        Key = "AIAskTube_ExportChat",
        DisplayName = "Export Chat"
    };

    public static ITranslatable AIAskTube_ExportChatTooltip => new Translatable
    {
        Key = "AIAskTube_ExportChatTooltip",
        DisplayName = "Export conversation to file"
    };

    public static ITranslatable AIAskTube_Loading => new Translatable
    {
        Key = "AIAskTube_Loading",
        DisplayName = "Loading"
    };

    /// <summary>
    /// This is a status text without a slot; the video title is not inserted here but into
    /// AIAskTube_VideoLoaded.
    /// </summary>
    public static ITranslatable AIAskTube_LoadingVideo => new Translatable
    {
        Key = "AIAskTube_LoadingVideo",
        DisplayName = "Loading video information..."
    };

    /// <summary>
    /// This is a complete sentence with no {0}, so no error detail can be placed in it;
    /// AIAskTube_Error is the entry that takes one.
    /// </summary>
    public static ITranslatable AIAskTube_LoadVideoFailed => new Translatable
    {
        Key = "AIAskTube_LoadVideoFailed",
        DisplayName = "Failed to load video. Please check the URL and try again."
    };

    public static ITranslatable AIAskTube_ProcessingQuestion => new Translatable
    {
        Key = "AIAskTube_ProcessingQuestion",
        DisplayName = "Processing your question..."
    };

    public static ITranslatable AIAskTube_Thinking => new Translatable
    {
        Key = "AIAskTube_Thinking",
        DisplayName = "Thinking..."
    };

    public static ITranslatable AIAskTube_ResponseReceived => new Translatable
    {
        Key = "AIAskTube_ResponseReceived",
        DisplayName = "Response received!"
    };

    /// <summary>
    /// This is the most general template in the group: "timeout" gives "Error: timeout". Exactly
    /// one value is expected.
    /// </summary>
    public static ITranslatable AIAskTube_Error => new Translatable
    {
        Key = "AIAskTube_Error",
        DisplayName = "Error: {0}"
    };

    public static ITranslatable AIAskTube_NoVideoLoaded => new Translatable
    {
        Key = "AIAskTube_NoVideoLoaded",
        DisplayName = "No video loaded. Enter a YouTube URL to begin."
    };

    /// <summary>
    /// {0} takes one value such as a title, so "Intro" gives "Video loaded: Intro".
    /// </summary>
    public static ITranslatable AIAskTube_VideoLoaded => new Translatable
    {
        Key = "AIAskTube_VideoLoaded",
        DisplayName = "Video loaded: {0}"
    };

    // AI XLSX Q&A Localization Keys
    public static ITranslatable AIXLSXQnA_XLSXFiles => new Translatable
    {
        Key = "AIXLSXQnA_XLSXFiles",
        DisplayName = "Excel Files"
    };

    /// <summary>
    /// This label is what AIXLSXQnA_NoXLSXFiles quotes as 'Add Excel Files'; reword both together.
    /// </summary>
    public static ITranslatable AIXLSXQnA_AddXLSX => new Translatable
    {
        Key = "AIXLSXQnA_AddXLSX",
        DisplayName = "Add Excel Files"
    };

    public static ITranslatable AIXLSXQnA_AddXLSXTooltip => new Translatable
    {
        Key = "AIXLSXQnA_AddXLSXTooltip",
        DisplayName = "Add Excel files to the collection"
    };

    public static ITranslatable AIXLSXQnA_ClearAll => new Translatable
    {
        Key = "AIXLSXQnA_ClearAll",
        DisplayName = "Clear All"
    };

    public static ITranslatable AIXLSXQnA_ClearAllTooltip => new Translatable
    {
        Key = "AIXLSXQnA_ClearAllTooltip",
        DisplayName = "Clear all Excel files"
    };

    /// <summary>
    /// This quotes the AIXLSXQnA_AddXLSX label by hand, so it has no link to that entry beyond
    /// matching text.
    /// </summary>
    public static ITranslatable AIXLSXQnA_NoXLSXFiles => new Translatable
    {
        Key = "AIXLSXQnA_NoXLSXFiles",
        DisplayName = "No Excel files loaded. Click 'Add Excel Files' to begin."
    };

    public static ITranslatable AIXLSXQnA_RemoveXLSX => new Translatable
    {
        Key = "AIXLSXQnA_RemoveXLSX",
        DisplayName = "Remove Excel file"
    };

    public static ITranslatable AIXLSXQnA_SelectXLSX => new Translatable
    {
        Key = "AIXLSXQnA_SelectXLSX",
        DisplayName = "Select an Excel file..."
    };

    public static ITranslatable AIXLSXQnA_Browse => new Translatable
    {
        Key = "AIXLSXQnA_Browse",
        DisplayName = "Browse"
    };

    public static ITranslatable AIXLSXQnA_BrowseTooltip => new Translatable
    {
        Key = "AIXLSXQnA_BrowseTooltip",
        DisplayName = "Browse for an Excel spreadsheet"
    };

    /// <summary>
    /// The label reads Close while its tooltip speaks of clearing the selected file. The keys are
    /// independent, so both should be reviewed together if the action's meaning changes.
    /// </summary>
    public static ITranslatable AIXLSXQnA_Close => new Translatable
    {
        Key = "AIXLSXQnA_Close",
        DisplayName = "Close"
    };

    public static ITranslatable AIXLSXQnA_CloseTooltip => new Translatable
    {
        Key = "AIXLSXQnA_CloseTooltip",
        DisplayName = "Clear selected file"
    };

    public static ITranslatable AIXLSXQnA_DocumentInfo => new Translatable
    {
        Key = "AIXLSXQnA_DocumentInfo",
        DisplayName = "Spreadsheet information"
    };

    /// <summary>
    /// The text ends with a colon and has no {0} slot, so the size value is not formatted into it
    /// and has to be shown next to it.
    /// </summary>
    public static ITranslatable AIXLSXQnA_Size => new Translatable
    {
        Key = "AIXLSXQnA_Size",
        DisplayName = "Size:"
    };

    public static ITranslatable AIXLSXQnA_Upload => new Translatable
    {
        Key = "AIXLSXQnA_Upload",
        DisplayName = "Upload to Cloud"
    };

    /// <summary>
    /// The tooltip is kept separate from the AIXLSXQnA_Upload label so the longer explanation can
    /// be translated without lengthening the button.
    /// </summary>
    public static ITranslatable AIXLSXQnA_UploadTooltip => new Translatable
    {
        Key = "AIXLSXQnA_UploadTooltip",
        DisplayName = "Upload Excel file to cloud for AI analysis"
    };

    /// <summary>
    /// The English text is the same as AIAskTube_EmptyState, but the key is its own, so the two
    /// chats can be translated separately.
    /// </summary>
    public static ITranslatable AIXLSXQnA_EmptyState => new Translatable
    {
        Key = "AIXLSXQnA_EmptyState",
        DisplayName = "Chat is empty"
    };

    public static ITranslatable AIXLSXQnA_AskQuestionPrompt => new Translatable
    {
        Key = "AIXLSXQnA_AskQuestionPrompt",
        DisplayName = "Ask a question about your spreadsheet..."
    };

    public static ITranslatable AIXLSXQnA_ConversationHint => new Translatable
    {
        Key = "AIXLSXQnA_ConversationHint",
        DisplayName = "Your conversation will appear here"
    };

    /// <summary>
    /// As in the video chat group, each label here has its own AIXLSXQnA_ key even where the
    /// wording repeats, so changes stay local to this screen.
    /// </summary>
    public static ITranslatable AIXLSXQnA_ChatHistory => new Translatable
    {
        Key = "AIXLSXQnA_ChatHistory",
        DisplayName = "Chat history"
    };

    public static ITranslatable AIXLSXQnA_UserMessage => new Translatable
    {
        Key = "AIXLSXQnA_UserMessage",
        DisplayName = "User message"
    };

    public static ITranslatable AIXLSXQnA_You => new Translatable
    {
        Key = "AIXLSXQnA_You",
        DisplayName = "You"
    };

    /// <summary>
    /// The longer message description and the short AIXLSXQnA_AIAssistant name below use separate
    /// keys, matching the You and UserMessage pair above.
    /// </summary>
    public static ITranslatable AIXLSXQnA_AIMessage => new Translatable
    {
        Key = "AIXLSXQnA_AIMessage",
        DisplayName = "AI Assistant message"
    };

    public static ITranslatable AIXLSXQnA_AIAssistant => new Translatable
    {
        Key = "AIXLSXQnA_AIAssistant",
        DisplayName = "AI Assistant"
    };
}
