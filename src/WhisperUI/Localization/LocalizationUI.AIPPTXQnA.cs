/*
 * Supplies the English default text and lookup keys for the spreadsheet, presentation and Word
 * document question-and-answer screens, as static members of the partial LocalizationUI class.
 * Each member is an expression-bodied property that builds a new Translatable whose Key repeats
 * the property's own name and whose DisplayName holds the default wording. The three regions
 * follow one pattern, so each document type reads its labels, tooltips, status lines and chat
 * captions from its own key prefix. Texts containing {0} are composite-format strings and need one
 * argument when formatted.
 */
using dalnefen.Toolkit14;
using Translatable = dalnefen.Toolkit14.SetttingsGroup.Translatable;

namespace WhisperUI;

public static partial class LocalizationUI
{

    #region AI XLSX Document Q&A

    /// <summary>
    /// The property body runs again on every read, so two reads return two different objects.
    /// Comparing them by reference gives false, and setting a property on a returned object changes
    /// only that object, not what later reads return.
    /// </summary>
    public static ITranslatable AIXLSXQnA_AskQuestion => new Translatable
    {
        Key = "AIXLSXQnA_AskQuestion",
        DisplayName = "Ask a question about your spreadsheet..."
    };

    /// <summary>
    /// Key is a plain string literal rather than nameof, so renaming the property leaves the key
    /// unchanged. Every member here keeps the two identical, and a new member should do the same.
    /// </summary>
    public static ITranslatable AIXLSXQnA_AskQuestionHelp => new Translatable
    {
        Key = "AIXLSXQnA_AskQuestionHelp",
        DisplayName = "Type your question and press Enter or click Ask button"
    };

    /// <summary>
    /// The same word appears under the AIPPTXQnA_ and AIDOCXQnA_ prefixes with separate keys, so
    /// each screen's button can get its own translation even though the English matches.
    /// </summary>
    public static ITranslatable AIXLSXQnA_Ask => new Translatable
    {
        Key = "AIXLSXQnA_Ask",
        DisplayName = "Ask"
    };

    /// <summary>
    /// The Enter key is named only in this text. If the shortcut is changed elsewhere, this wording
    /// and its counterparts in the other regions need changing too.
    /// </summary>
    public static ITranslatable AIXLSXQnA_AskTooltip => new Translatable
    {
        Key = "AIXLSXQnA_AskTooltip",
        DisplayName = "Ask question (Enter)"
    };

    /// <summary>
    /// Captions and tooltips come in pairs, with the tooltip key formed from the caption key plus a
    /// Tooltip suffix. ExportChat and DeleteDocument follow the same pairing, although the delete
    /// tooltip key shortens Document to Doc.
    /// </summary>
    public static ITranslatable AIXLSXQnA_ClearChat => new Translatable
    {
        Key = "AIXLSXQnA_ClearChat",
        DisplayName = "Clear Chat"
    };

    public static ITranslatable AIXLSXQnA_ClearChatTooltip => new Translatable
    {
        Key = "AIXLSXQnA_ClearChatTooltip",
        DisplayName = "Clear all chat messages"
    };

    public static ITranslatable AIXLSXQnA_ExportChat => new Translatable
    {
        Key = "AIXLSXQnA_ExportChat",
        DisplayName = "Export Chat"
    };

    public static ITranslatable AIXLSXQnA_ExportChatTooltip => new Translatable
    {
        Key = "AIXLSXQnA_ExportChatTooltip",
        DisplayName = "Export conversation to file"
    };

    /// <summary>
    /// Among the three regions, DeleteDocument members share the same key suffix and differ only in
    /// DisplayName: Spreadsheet here, Presentation and Document further down.
    /// </summary>
    public static ITranslatable AIXLSXQnA_DeleteDocument => new Translatable
    {
        Key = "AIXLSXQnA_DeleteDocument",
        DisplayName = "Delete Spreadsheet"
    };

    public static ITranslatable AIXLSXQnA_DeleteDocTooltip => new Translatable
    {
        Key = "AIXLSXQnA_DeleteDocTooltip",
        DisplayName = "Delete spreadsheet from cloud"
    };

    /// <summary>
    /// Unlike ProcessingQuestion and Thinking, this text has no trailing ellipsis. Each DisplayName
    /// is used exactly as written.
    /// </summary>
    public static ITranslatable AIXLSXQnA_Loading => new Translatable
    {
        Key = "AIXLSXQnA_Loading",
        DisplayName = "Loading"
    };

    public static ITranslatable AIXLSXQnA_ProcessingQuestion => new Translatable
    {
        Key = "AIXLSXQnA_ProcessingQuestion",
        DisplayName = "Processing your question..."
    };

    public static ITranslatable AIXLSXQnA_Thinking => new Translatable
    {
        Key = "AIXLSXQnA_Thinking",
        DisplayName = "Thinking..."
    };

    /// <summary>
    /// The exclamation mark is stored as part of the text, so a translation supplies its own
    /// punctuation.
    /// </summary>
    public static ITranslatable AIXLSXQnA_ResponseReceived => new Translatable
    {
        Key = "AIXLSXQnA_ResponseReceived",
        DisplayName = "Response received!"
    };

    /// <summary>
    /// {0} is a composite-format item. Formatting with string.Format and the message "timeout"
    /// gives "Error: timeout". Calling string.Format with no argument throws FormatException, and
    /// showing the text unformatted displays the braces literally.
    /// </summary>
    public static ITranslatable AIXLSXQnA_Error => new Translatable
    {
        Key = "AIXLSXQnA_Error",
        DisplayName = "Error: {0}"
    };

    /// <summary>
    /// NoXLSXFilesLoaded and NoXLSXsLoaded hold identical English under different keys. Lookups go
    /// by Key, so a translation entered for one does not fill the other, and editing one
    /// DisplayName leaves the other unchanged. The One and Multiple pairs below share this
    /// behaviour.
    /// </summary>
    public static ITranslatable AIXLSXQnA_NoXLSXFilesLoaded => new Translatable
    {
        Key = "AIXLSXQnA_NoXLSXFilesLoaded",
        DisplayName = "No Excel files loaded. Click 'Add Excel Files' to begin."
    };

    /// <summary>
    /// {0} takes a single value. For example, formatting with "Budget.xlsx" gives "1 Excel file
    /// loaded: Budget.xlsx". The count 1 is literal text, so this wording is right only when
    /// exactly one file is loaded.
    /// </summary>
    public static ITranslatable AIXLSXQnA_OneXLSXFileLoaded => new Translatable
    {
        Key = "AIXLSXQnA_OneXLSXFileLoaded",
        DisplayName = "1 Excel file loaded: {0}"
    };

    /// <summary>
    /// Here {0} is the count: formatting with 3 gives "3 Excel files loaded, ready to answer
    /// questions". With 1 it would read "1 Excel files", and with 0 "0 Excel files". The separate
    /// no-file and one-file texts give correct wording for those counts.
    /// </summary>
    public static ITranslatable AIXLSXQnA_MultipleXLSXFilesLoaded => new Translatable
    {
        Key = "AIXLSXQnA_MultipleXLSXFilesLoaded",
        DisplayName = "{0} Excel files loaded, ready to answer questions"
    };

    public static ITranslatable AIXLSXQnA_NoXLSXsLoaded => new Translatable
    {
        Key = "AIXLSXQnA_NoXLSXsLoaded",
        DisplayName = "No Excel files loaded. Click 'Add Excel Files' to begin."
    };

    public static ITranslatable AIXLSXQnA_OneXLSXLoaded => new Translatable
    {
        Key = "AIXLSXQnA_OneXLSXLoaded",
        DisplayName = "1 Excel file loaded: {0}"
    };

    /// <summary>
    /// This has the same text as MultipleXLSXFilesLoaded under its own key. Both expect the count
    /// as format argument zero.
    /// </summary>
    public static ITranslatable AIXLSXQnA_MultipleXLSXsLoaded => new Translatable
    {
        Key = "AIXLSXQnA_MultipleXLSXsLoaded",
        DisplayName = "{0} Excel files loaded, ready to answer questions"
    };

    #endregion

    #region AI PPTX Document Q&A

    /// <summary>
    /// This region repeats the spreadsheet members and adds file-list, browse, upload and
    /// chat-caption entries. Every key carries the AIPPTXQnA_ prefix, so its translations stay
    /// separate from the other document types.
    /// </summary>
    public static ITranslatable AIPPTXQnA_PPTXFiles => new Translatable
    {
        Key = "AIPPTXQnA_PPTXFiles",
        DisplayName = "PowerPoint Files"
    };

    public static ITranslatable AIPPTXQnA_AddPPTX => new Translatable
    {
        Key = "AIPPTXQnA_AddPPTX",
        DisplayName = "Add PowerPoint Files"
    };

    public static ITranslatable AIPPTXQnA_AddPPTXTooltip => new Translatable
    {
        Key = "AIPPTXQnA_AddPPTXTooltip",
        DisplayName = "Add PowerPoint presentations to the collection"
    };

    public static ITranslatable AIPPTXQnA_ClearAll => new Translatable
    {
        Key = "AIPPTXQnA_ClearAll",
        DisplayName = "Clear All"
    };

    public static ITranslatable AIPPTXQnA_ClearAllTooltip => new Translatable
    {
        Key = "AIPPTXQnA_ClearAllTooltip",
        DisplayName = "Clear all PowerPoint presentations"
    };

    /// <summary>
    /// The quoted 'Add PowerPoint Files' repeats the DisplayName of AddPPTX. If either is reworded,
    /// the other should change with it so the hint still names a real button.
    /// </summary>
    public static ITranslatable AIPPTXQnA_NoPPTXFiles => new Translatable
    {
        Key = "AIPPTXQnA_NoPPTXFiles",
        DisplayName = "No PowerPoint presentations loaded. Click 'Add PowerPoint Files' to begin."
    };

    /// <summary>
    /// This text is about removing one presentation, while ClearAll refers to every presentation.
    /// They are separate entries with separate translations.
    /// </summary>
    public static ITranslatable AIPPTXQnA_RemovePPTX => new Translatable
    {
        Key = "AIPPTXQnA_RemovePPTX",
        DisplayName = "Remove PowerPoint presentation"
    };

    /// <summary>
    /// Ends in an ellipsis like the ask prompts. Like every DisplayName here, it is the
    /// untranslated default.
    /// </summary>
    public static ITranslatable AIPPTXQnA_SelectPPTX => new Translatable
    {
        Key = "AIPPTXQnA_SelectPPTX",
        DisplayName = "Select a PowerPoint presentation..."
    };

    public static ITranslatable AIPPTXQnA_Browse => new Translatable
    {
        Key = "AIPPTXQnA_Browse",
        DisplayName = "Browse"
    };

    public static ITranslatable AIPPTXQnA_BrowseTooltip => new Translatable
    {
        Key = "AIPPTXQnA_BrowseTooltip",
        DisplayName = "Browse for a PowerPoint presentation"
    };

    public static ITranslatable AIPPTXQnA_Close => new Translatable
    {
        Key = "AIPPTXQnA_Close",
        DisplayName = "Close"
    };

    /// <summary>
    /// The caption says Close while its tooltip speaks of clearing the selected file. Because these
    /// are separate keys, translators may word them differently.
    /// </summary>
    public static ITranslatable AIPPTXQnA_CloseTooltip => new Translatable
    {
        Key = "AIPPTXQnA_CloseTooltip",
        DisplayName = "Clear selected file"
    };

    /// <summary>
    /// This region says Presentation where the Word region says Document, under the same
    /// DocumentInfo key suffix.
    /// </summary>
    public static ITranslatable AIPPTXQnA_DocumentInfo => new Translatable
    {
        Key = "AIPPTXQnA_DocumentInfo",
        DisplayName = "Presentation information"
    };

    /// <summary>
    /// The colon is part of the stored text, so anything placed after it only needs to supply the
    /// value and spacing.
    /// </summary>
    public static ITranslatable AIPPTXQnA_Size => new Translatable
    {
        Key = "AIPPTXQnA_Size",
        DisplayName = "Size:"
    };

    public static ITranslatable AIPPTXQnA_Upload => new Translatable
    {
        Key = "AIPPTXQnA_Upload",
        DisplayName = "Upload to Cloud"
    };

    /// <summary>
    /// The short caption is the same in the presentation and Word regions. Only the tooltip names
    /// the file type and states the AI analysis purpose.
    /// </summary>
    public static ITranslatable AIPPTXQnA_UploadTooltip => new Translatable
    {
        Key = "AIPPTXQnA_UploadTooltip",
        DisplayName = "Upload PowerPoint presentation to cloud for AI analysis"
    };

    /// <summary>
    /// EmptyState and ConversationHint are two separate texts for an empty chat: a short title and
    /// a longer hint.
    /// </summary>
    public static ITranslatable AIPPTXQnA_EmptyState => new Translatable
    {
        Key = "AIPPTXQnA_EmptyState",
        DisplayName = "Chat is empty"
    };

    /// <summary>
    /// AskQuestionPrompt and AskQuestion further down share this English text under two keys. A
    /// translation added for one does not appear for the other.
    /// </summary>
    public static ITranslatable AIPPTXQnA_AskQuestionPrompt => new Translatable
    {
        Key = "AIPPTXQnA_AskQuestionPrompt",
        DisplayName = "Ask a question about your presentation..."
    };

    public static ITranslatable AIPPTXQnA_ConversationHint => new Translatable
    {
        Key = "AIPPTXQnA_ConversationHint",
        DisplayName = "Your conversation will appear here"
    };

    public static ITranslatable AIPPTXQnA_ChatHistory => new Translatable
    {
        Key = "AIPPTXQnA_ChatHistory",
        DisplayName = "Chat history"
    };

    /// <summary>
    /// UserMessage and AIMessage name the kind of message, while You and AIAssistant are shorter
    /// speaker captions. Each of the four has its own key.
    /// </summary>
    public static ITranslatable AIPPTXQnA_UserMessage => new Translatable
    {
        Key = "AIPPTXQnA_UserMessage",
        DisplayName = "User message"
    };

    public static ITranslatable AIPPTXQnA_You => new Translatable
    {
        Key = "AIPPTXQnA_You",
        DisplayName = "You"
    };

    public static ITranslatable AIPPTXQnA_AIMessage => new Translatable
    {
        Key = "AIPPTXQnA_AIMessage",
        DisplayName = "AI Assistant message"
    };

    public static ITranslatable AIPPTXQnA_AIAssistant => new Translatable
    {
        Key = "AIPPTXQnA_AIAssistant",
        DisplayName = "AI Assistant"
    };

    public static ITranslatable AIPPTXQnA_AskQuestion => new Translatable
    {
        Key = "AIPPTXQnA_AskQuestion",
        DisplayName = "Ask a question about your presentation..."
    };

    /// <summary>
    /// This text mentions both Enter and the Ask button, matching AskTooltip and Ask in this
    /// region. Keep the three consistent if any one is reworded.
    /// </summary>
    public static ITranslatable AIPPTXQnA_AskQuestionHelp => new Translatable
    {
        Key = "AIPPTXQnA_AskQuestionHelp",
        DisplayName = "Type your question and press Enter or click Ask button"
    };

    public static ITranslatable AIPPTXQnA_Ask => new Translatable
    {
        Key = "AIPPTXQnA_Ask",
        DisplayName = "Ask"
    };

    public static ITranslatable AIPPTXQnA_AskTooltip => new Translatable
    {
        Key = "AIPPTXQnA_AskTooltip",
        DisplayName = "Ask question (Enter)"
    };

    public static ITranslatable AIPPTXQnA_ClearChat => new Translatable
    {
        Key = "AIPPTXQnA_ClearChat",
        DisplayName = "Clear Chat"
    };

    public static ITranslatable AIPPTXQnA_ClearChatTooltip => new Translatable
    {
        Key = "AIPPTXQnA_ClearChatTooltip",
        DisplayName = "Clear all chat messages"
    };

    public static ITranslatable AIPPTXQnA_ExportChat => new Translatable
    {
        Key = "AIPPTXQnA_ExportChat",
        DisplayName = "Export Chat"
    };

    public static ITranslatable AIPPTXQnA_ExportChatTooltip => new Translatable
    {
        Key = "AIPPTXQnA_ExportChatTooltip",
        DisplayName = "Export conversation to file"
    };

    public static ITranslatable AIPPTXQnA_DeleteDocument => new Translatable
    {
        Key = "AIPPTXQnA_DeleteDocument",
        DisplayName = "Delete Presentation"
    };

    /// <summary>
    /// The tooltip refers to the cloud copy, which matches the upload texts above.
    /// </summary>
    public static ITranslatable AIPPTXQnA_DeleteDocTooltip => new Translatable
    {
        Key = "AIPPTXQnA_DeleteDocTooltip",
        DisplayName = "Delete presentation from cloud"
    };

    public static ITranslatable AIPPTXQnA_Loading => new Translatable
    {
        Key = "AIPPTXQnA_Loading",
        DisplayName = "Loading"
    };

    public static ITranslatable AIPPTXQnA_ProcessingQuestion => new Translatable
    {
        Key = "AIPPTXQnA_ProcessingQuestion",
        DisplayName = "Processing your question..."
    };

    public static ITranslatable AIPPTXQnA_Thinking => new Translatable
    {
        Key = "AIPPTXQnA_Thinking",
        DisplayName = "Thinking..."
    };

    public static ITranslatable AIPPTXQnA_ResponseReceived => new Translatable
    {
        Key = "AIPPTXQnA_ResponseReceived",
        DisplayName = "Response received!"
    };

    /// <summary>
    /// As in the spreadsheet region, the text has one format item, which must be supplied when it
    /// is formatted.
    /// </summary>
    public static ITranslatable AIPPTXQnA_Error => new Translatable
    {
        Key = "AIPPTXQnA_Error",
        DisplayName = "Error: {0}"
    };

    /// <summary>
    /// This shares its English text with NoPPTXFiles and NoPPTXsLoaded, but each has its own key
    /// and translation.
    /// </summary>
    public static ITranslatable AIPPTXQnA_NoPPTXFilesLoaded => new Translatable
    {
        Key = "AIPPTXQnA_NoPPTXFilesLoaded",
        DisplayName = "No PowerPoint presentations loaded. Click 'Add PowerPoint Files' to begin."
    };

    /// <summary>
    /// For example, formatting with "Deck.pptx" gives "1 PowerPoint presentation loaded:
    /// Deck.pptx".
    /// </summary>
    public static ITranslatable AIPPTXQnA_OnePPTXFileLoaded => new Translatable
    {
        Key = "AIPPTXQnA_OnePPTXFileLoaded",
        DisplayName = "1 PowerPoint presentation loaded: {0}"
    };

    /// <summary>
    /// For example, formatting with 2 gives "2 PowerPoint presentations loaded, ready to answer
    /// questions". Counts of 0 and 1 have their own texts above.
    /// </summary>
    public static ITranslatable AIPPTXQnA_MultiplePPTXFilesLoaded => new Translatable
    {
        Key = "AIPPTXQnA_MultiplePPTXFilesLoaded",
        DisplayName = "{0} PowerPoint presentations loaded, ready to answer questions"
    };

    public static ITranslatable AIPPTXQnA_NoPPTXsLoaded => new Translatable
    {
        Key = "AIPPTXQnA_NoPPTXsLoaded",
        DisplayName = "No PowerPoint presentations loaded. Click 'Add PowerPoint Files' to begin."
    };

    public static ITranslatable AIPPTXQnA_OnePPTXLoaded => new Translatable
    {
        Key = "AIPPTXQnA_OnePPTXLoaded",
        DisplayName = "1 PowerPoint presentation loaded: {0}"
    };

    /// <summary>
    /// This has the same text and argument as MultiplePPTXFilesLoaded, stored under a separate key.
    /// </summary>
    public static ITranslatable AIPPTXQnA_MultiplePPTXsLoaded => new Translatable
    {
        Key = "AIPPTXQnA_MultiplePPTXsLoaded",
        DisplayName = "{0} PowerPoint presentations loaded, ready to answer questions"
    };

    #endregion

    #region AI DOCX Document Q&A

    /// <summary>
    /// The Word region follows the presentation layout under the AIDOCXQnA_ prefix and uses "Word
    /// documents" or "document" in its wording.
    /// </summary>
    public static ITranslatable AIDOCXQnA_DOCXFiles => new Translatable
    {
        Key = "AIDOCXQnA_DOCXFiles",
        DisplayName = "Word Documents"
    };

    public static ITranslatable AIDOCXQnA_AddDOCX => new Translatable
    {
        Key = "AIDOCXQnA_AddDOCX",
        DisplayName = "Add Word Documents"
    };

    public static ITranslatable AIDOCXQnA_AddDOCXTooltip => new Translatable
    {
        Key = "AIDOCXQnA_AddDOCXTooltip",
        DisplayName = "Add Word documents to the collection"
    };

    public static ITranslatable AIDOCXQnA_ClearAll => new Translatable
    {
        Key = "AIDOCXQnA_ClearAll",
        DisplayName = "Clear All"
    };

    public static ITranslatable AIDOCXQnA_ClearAllTooltip => new Translatable
    {
        Key = "AIDOCXQnA_ClearAllTooltip",
        DisplayName = "Clear all Word documents"
    };

    /// <summary>
    /// The quoted 'Add Word Documents' matches the DisplayName of AddDOCX, and the same sentence
    /// appears again in NoDOCXFilesLoaded under its own key.
    /// </summary>
    public static ITranslatable AIDOCXQnA_NoDOCXFiles => new Translatable
    {
        Key = "AIDOCXQnA_NoDOCXFiles",
        DisplayName = "No Word documents loaded. Click 'Add Word Documents' to begin."
    };

    public static ITranslatable AIDOCXQnA_RemoveDOCX => new Translatable
    {
        Key = "AIDOCXQnA_RemoveDOCX",
        DisplayName = "Remove Word document"
    };

    public static ITranslatable AIDOCXQnA_SelectDOCX => new Translatable
    {
        Key = "AIDOCXQnA_SelectDOCX",
        DisplayName = "Select a Word document..."
    };

    public static ITranslatable AIDOCXQnA_Browse => new Translatable
    {
        Key = "AIDOCXQnA_Browse",
        DisplayName = "Browse"
    };

    public static ITranslatable AIDOCXQnA_BrowseTooltip => new Translatable
    {
        Key = "AIDOCXQnA_BrowseTooltip",
        DisplayName = "Browse for a Word document"
    };

    public static ITranslatable AIDOCXQnA_Close => new Translatable
    {
        Key = "AIDOCXQnA_Close",
        DisplayName = "Close"
    };

    public static ITranslatable AIDOCXQnA_CloseTooltip => new Translatable
    {
        Key = "AIDOCXQnA_CloseTooltip",
        DisplayName = "Clear selected file"
    };

    /// <summary>
    /// The key suffix is DocumentInfo in all regions, but only here does the English say Document.
    /// </summary>
    public static ITranslatable AIDOCXQnA_DocumentInfo => new Translatable
    {
        Key = "AIDOCXQnA_DocumentInfo",
        DisplayName = "Document information"
    };

    public static ITranslatable AIDOCXQnA_Size => new Translatable
    {
        Key = "AIDOCXQnA_Size",
        DisplayName = "Size:"
    };

    public static ITranslatable AIDOCXQnA_Upload => new Translatable
    {
        Key = "AIDOCXQnA_Upload",
        DisplayName = "Upload to Cloud"
    };

    public static ITranslatable AIDOCXQnA_UploadTooltip => new Translatable
    {
        Key = "AIDOCXQnA_UploadTooltip",
        DisplayName = "Upload Word document to cloud for AI analysis"
    };

    public static ITranslatable AIDOCXQnA_EmptyState => new Translatable
    {
        Key = "AIDOCXQnA_EmptyState",
        DisplayName = "Chat is empty"
    };

    /// <summary>
    /// This text is identical to AskQuestion below, and each has its own key.
    /// </summary>
    public static ITranslatable AIDOCXQnA_AskQuestionPrompt => new Translatable
    {
        Key = "AIDOCXQnA_AskQuestionPrompt",
        DisplayName = "Ask a question about your document..."
    };

    public static ITranslatable AIDOCXQnA_ConversationHint => new Translatable
    {
        Key = "AIDOCXQnA_ConversationHint",
        DisplayName = "Your conversation will appear here"
    };

    public static ITranslatable AIDOCXQnA_ChatHistory => new Translatable
    {
        Key = "AIDOCXQnA_ChatHistory",
        DisplayName = "Chat history"
    };

    public static ITranslatable AIDOCXQnA_UserMessage => new Translatable
    {
        Key = "AIDOCXQnA_UserMessage",
        DisplayName = "User message"
    };

    public static ITranslatable AIDOCXQnA_You => new Translatable
    {
        Key = "AIDOCXQnA_You",
        DisplayName = "You"
    };

    public static ITranslatable AIDOCXQnA_AIMessage => new Translatable
    {
        Key = "AIDOCXQnA_AIMessage",
        DisplayName = "AI Assistant message"
    };

    public static ITranslatable AIDOCXQnA_AIAssistant => new Translatable
    {
        Key = "AIDOCXQnA_AIAssistant",
        DisplayName = "AI Assistant"
    };

    public static ITranslatable AIDOCXQnA_AskQuestion => new Translatable
    {
        Key = "AIDOCXQnA_AskQuestion",
        DisplayName = "Ask a question about your document..."
    };

    public static ITranslatable AIDOCXQnA_AskQuestionHelp => new Translatable
    {
        Key = "AIDOCXQnA_AskQuestionHelp",
        DisplayName = "Type your question and press Enter or click Ask button"
    };

    public static ITranslatable AIDOCXQnA_Ask => new Translatable
    {
        Key = "AIDOCXQnA_Ask",
        DisplayName = "Ask"
    };

    public static ITranslatable AIDOCXQnA_AskTooltip => new Translatable
    {
        Key = "AIDOCXQnA_AskTooltip",
        DisplayName = "Ask question (Enter)"
    };

    public static ITranslatable AIDOCXQnA_ClearChat => new Translatable
    {
        Key = "AIDOCXQnA_ClearChat",
        DisplayName = "Clear Chat"
    };

    public static ITranslatable AIDOCXQnA_ClearChatTooltip => new Translatable
    {
        Key = "AIDOCXQnA_ClearChatTooltip",
        DisplayName = "Clear all chat messages"
    };

    public static ITranslatable AIDOCXQnA_ExportChat => new Translatable
    {
        Key = "AIDOCXQnA_ExportChat",
        DisplayName = "Export Chat"
    };

    public static ITranslatable AIDOCXQnA_ExportChatTooltip => new Translatable
    {
        Key = "AIDOCXQnA_ExportChatTooltip",
        DisplayName = "Export conversation to file"
    };

    /// <summary>
    /// The caption names the file type, while the tooltip adds that deletion refers to the cloud
    /// copy.
    /// </summary>
    public static ITranslatable AIDOCXQnA_DeleteDocument => new Translatable
    {
        Key = "AIDOCXQnA_DeleteDocument",
        DisplayName = "Delete Document"
    };

    public static ITranslatable AIDOCXQnA_DeleteDocTooltip => new Translatable
    {
        Key = "AIDOCXQnA_DeleteDocTooltip",
        DisplayName = "Delete document from cloud"
    };

    /// <summary>
    /// Loading, ProcessingQuestion, Thinking and ResponseReceived repeat the wording of the other
    /// regions but keep separate keys.
    /// </summary>
    public static ITranslatable AIDOCXQnA_Loading => new Translatable
    {
        Key = "AIDOCXQnA_Loading",
        DisplayName = "Loading"
    };

    public static ITranslatable AIDOCXQnA_ProcessingQuestion => new Translatable
    {
        Key = "AIDOCXQnA_ProcessingQuestion",
        DisplayName = "Processing your question..."
    };

    public static ITranslatable AIDOCXQnA_Thinking => new Translatable
    {
        Key = "AIDOCXQnA_Thinking",
        DisplayName = "Thinking..."
    };

    public static ITranslatable AIDOCXQnA_ResponseReceived => new Translatable
    {
        Key = "AIDOCXQnA_ResponseReceived",
        DisplayName = "Response received!"
    };

    /// <summary>
    /// Format with the message as argument zero. Leaving it unformatted shows "{0}" literally.
    /// </summary>
    public static ITranslatable AIDOCXQnA_Error => new Translatable
    {
        Key = "AIDOCXQnA_Error",
        DisplayName = "Error: {0}"
    };

    public static ITranslatable AIDOCXQnA_NoDOCXFilesLoaded => new Translatable
    {
        Key = "AIDOCXQnA_NoDOCXFilesLoaded",
        DisplayName = "No Word documents loaded. Click 'Add Word Documents' to begin."
    };

    /// <summary>
    /// For example, formatting with "Report.docx" gives "1 Word document loaded: Report.docx".
    /// Since the 1 is literal, this text fits only a single loaded document.
    /// </summary>
    public static ITranslatable AIDOCXQnA_OneDOCXFileLoaded => new Translatable
    {
        Key = "AIDOCXQnA_OneDOCXFileLoaded",
        DisplayName = "1 Word document loaded: {0}"
    };

    #endregion

}
