/*
 * Supplies the English default texts for the Base64 tool and for the AI PDF question-and-answer,
 * PDF generator, DOCX generator and XLSX generator screens, as one part of the static partial
 * class LocalizationUI. Each member is a read-only static property whose getter builds a new
 * Translatable on every read. Its Key is set by nameof to the property's own name, and its
 * DisplayName holds the English text. No getter reads anything but its own literals, so the
 * members share no state and can be read in any order. Some texts carry a {0} slot in .NET
 * composite-format style, which needs one argument to be filled.
 */
using dalnefen.Toolkit14;
using static dalnefen.Toolkit14.SetttingsGroup;

namespace WhisperUI;

public static partial class LocalizationUI
{
    // -------------------------
    // Base64
    // -------------------------
    public static ITranslatable Base64_StatusEncoded
        => new Translatable { Key = nameof(Base64_StatusEncoded), DisplayName = "Encoded to Base64" };

    /// <summary>
    /// The getter runs on each read, so two reads return two separate Translatable objects that
    /// hold equal Key and DisplayName values. Code that compares two reads should compare Key, not
    /// object references.
    /// </summary>
    public static ITranslatable Base64_StatusDecoded
        => new Translatable { Key = nameof(Base64_StatusDecoded), DisplayName = "Decoded from Base64" };

    /// <summary>
    /// Because nameof yields the bare member name, the key here is the string
    /// "Base64_StatusCopied". Renaming the property renames the key, so a translation filed under
    /// the old key string would no longer share its key.
    /// </summary>
    public static ITranslatable Base64_StatusCopied
        => new Translatable { Key = nameof(Base64_StatusCopied), DisplayName = "Copied to clipboard" };

    /// <summary>
    /// A plain status text with no slot, so it needs no argument before it is shown.
    /// </summary>
    public static ITranslatable Base64_StatusSwapped
        => new Translatable { Key = nameof(Base64_StatusSwapped), DisplayName = "Input and output swapped" };

    public static ITranslatable Base64_StatusCleared
        => new Translatable { Key = nameof(Base64_StatusCleared), DisplayName = "Cleared" };

    /// <summary>
    /// Like the other Base64 status texts, this one names no file, since the text has no {0} slot
    /// to carry one.
    /// </summary>
    public static ITranslatable Base64_StatusFileLoaded
        => new Translatable { Key = nameof(Base64_StatusFileLoaded), DisplayName = "File loaded" };

    public static ITranslatable Base64_StatusDownloaded
        => new Translatable { Key = nameof(Base64_StatusDownloaded), DisplayName = "File downloaded" };

    /// <summary>
    /// The "Error:" prefix is part of DisplayName itself, so a translation replaces the prefix
    /// together with the rest of the sentence.
    /// </summary>
    public static ITranslatable Base64_ErrorInvalidBase64
        => new Translatable { Key = nameof(Base64_ErrorInvalidBase64), DisplayName = "Error: Invalid Base64 string" };

    /// <summary>
    /// One string covers both directions through the "encode/decode" wording, so there is no
    /// separate key for each direction.
    /// </summary>
    public static ITranslatable Base64_ErrorEmptyInput
        => new Translatable { Key = nameof(Base64_ErrorEmptyInput), DisplayName = "Error: Please enter text to encode/decode" };

    public static ITranslatable Base64_ErrorEmptyOutput
        => new Translatable { Key = nameof(Base64_ErrorEmptyOutput), DisplayName = "Error: No output to copy" };

    /// <summary>
    /// Unlike the DOCX generator errors further down, this text has no {0} slot, so it cannot carry
    /// the cause of the failure.
    /// </summary>
    public static ITranslatable Base64_ErrorLoadFile
        => new Translatable { Key = nameof(Base64_ErrorLoadFile), DisplayName = "Error loading file" };

    public static ITranslatable Base64_ErrorDownload
        => new Translatable { Key = nameof(Base64_ErrorDownload), DisplayName = "Error downloading file" };

    // -------------------------
    // AI PDF QnA
    // -------------------------

    public static ITranslatable AIPDFQnA_PDFFiles
        => new Translatable { Key = nameof(AIPDFQnA_PDFFiles), DisplayName = "PDF Files" };

    /// <summary>
    /// Its English text "Add PDF Files" is quoted word for word inside AIPDFQnA_NoPDFs and
    /// AIPDFQnA_NoPDFsLoaded. Changing this label means changing those two texts as well, or they
    /// point at a button name that no longer appears.
    /// </summary>
    public static ITranslatable AIPDFQnA_AddPDF
        => new Translatable { Key = nameof(AIPDFQnA_AddPDF), DisplayName = "Add PDF Files" };

    /// <summary>
    /// Each label and its tooltip sit under separate keys, so each can be translated to its own
    /// length.
    /// </summary>
    public static ITranslatable AIPDFQnA_AddPDFTooltip
        => new Translatable { Key = nameof(AIPDFQnA_AddPDFTooltip), DisplayName = "Add PDF files to the collection" };

    /// <summary>
    /// The text matches AIPDFGenerator_ClearAll, AIDOCXGenerator_ClearAll and
    /// AIXLSXGenerator_ClearAll, but the screen prefix in the property name keeps all four keys
    /// distinct.
    /// </summary>
    public static ITranslatable AIPDFQnA_ClearAll
        => new Translatable { Key = nameof(AIPDFQnA_ClearAll), DisplayName = "Clear All" };

    public static ITranslatable AIPDFQnA_ClearAllTooltip
        => new Translatable { Key = nameof(AIPDFQnA_ClearAllTooltip), DisplayName = "Clear all PDF files" };

    /// <summary>
    /// This text is identical to AIPDFQnA_NoPDFsLoaded, yet the keys differ, so a translation given
    /// to one leaves the other unchanged.
    /// </summary>
    public static ITranslatable AIPDFQnA_NoPDFs
        => new Translatable { Key = nameof(AIPDFQnA_NoPDFs), DisplayName = "No PDF files loaded. Click 'Add PDF Files' to begin." };

    public static ITranslatable AIPDFQnA_RemovePDF
        => new Translatable { Key = nameof(AIPDFQnA_RemovePDF), DisplayName = "Remove PDF file" };

    /// <summary>
    /// The trailing "..." belongs to the text and is kept in the key's DisplayName as written.
    /// </summary>
    public static ITranslatable AIPDFQnA_SelectPDF
        => new Translatable { Key = nameof(AIPDFQnA_SelectPDF), DisplayName = "Select a PDF file..." };

    public static ITranslatable AIPDFQnA_Browse
        => new Translatable { Key = nameof(AIPDFQnA_Browse), DisplayName = "Browse" };

    public static ITranslatable AIPDFQnA_BrowseTooltip
        => new Translatable { Key = nameof(AIPDFQnA_BrowseTooltip), DisplayName = "Browse for a PDF document" };

    public static ITranslatable AIPDFQnA_Close
        => new Translatable { Key = nameof(AIPDFQnA_Close), DisplayName = "Close" };

    /// <summary>
    /// The label reads "Close", but its tooltip describes clearing the selected file. The two keys
    /// are separate, so each wording can be changed on its own.
    /// </summary>
    public static ITranslatable AIPDFQnA_CloseTooltip
        => new Translatable { Key = nameof(AIPDFQnA_CloseTooltip), DisplayName = "Clear selected file" };

    public static ITranslatable AIPDFQnA_DocumentInfo
        => new Translatable { Key = nameof(AIPDFQnA_DocumentInfo), DisplayName = "Document information" };

    /// <summary>
    /// The trailing colon is part of the text, so whatever value is placed after it is not part of
    /// this string.
    /// </summary>
    public static ITranslatable AIPDFQnA_Size
        => new Translatable { Key = nameof(AIPDFQnA_Size), DisplayName = "Size:" };

    /// <summary>
    /// Like AIPDFQnA_Size, this is a caption ending in a colon, with no slot for the page count.
    /// </summary>
    public static ITranslatable AIPDFQnA_Pages
        => new Translatable { Key = nameof(AIPDFQnA_Pages), DisplayName = "Pages:" };

    public static ITranslatable AIPDFQnA_Upload
        => new Translatable { Key = nameof(AIPDFQnA_Upload), DisplayName = "Upload to Cloud" };

    /// <summary>
    /// Tooltip for AIPDFQnA_Upload, worded as the purpose of the upload rather than the action.
    /// </summary>
    public static ITranslatable AIPDFQnA_UploadTooltip
        => new Translatable { Key = nameof(AIPDFQnA_UploadTooltip), DisplayName = "Upload PDF to cloud for AI analysis" };

    public static ITranslatable AIPDFQnA_EmptyState
        => new Translatable { Key = nameof(AIPDFQnA_EmptyState), DisplayName = "Chat is empty" };

    /// <summary>
    /// Nearly the same as AIPDFQnA_AskQuestion, which ends "your PDF..." instead of "your PDF
    /// document...". The two are separate keys and can drift apart.
    /// </summary>
    public static ITranslatable AIPDFQnA_AskQuestionPrompt
        => new Translatable { Key = nameof(AIPDFQnA_AskQuestionPrompt), DisplayName = "Ask a question about your PDF document..." };

    /// <summary>
    /// Together with AIPDFQnA_EmptyState, this gives a short and a longer text for an empty
    /// conversation.
    /// </summary>
    public static ITranslatable AIPDFQnA_ConversationHint
        => new Translatable { Key = nameof(AIPDFQnA_ConversationHint), DisplayName = "Your conversation will appear here" };

    public static ITranslatable AIPDFQnA_ChatHistory
        => new Translatable { Key = nameof(AIPDFQnA_ChatHistory), DisplayName = "Chat history" };

    /// <summary>
    /// A descriptive name for a user's chat entry, kept apart from AIPDFQnA_You, which is the short
    /// visible sender name.
    /// </summary>
    public static ITranslatable AIPDFQnA_UserMessage
        => new Translatable { Key = nameof(AIPDFQnA_UserMessage), DisplayName = "User message" };

    public static ITranslatable AIPDFQnA_You
        => new Translatable { Key = nameof(AIPDFQnA_You), DisplayName = "You" };

    /// <summary>
    /// The descriptive counterpart of AIPDFQnA_AIAssistant, kept as a separate key in the same way
    /// as the user pair above.
    /// </summary>
    public static ITranslatable AIPDFQnA_AIMessage
        => new Translatable { Key = nameof(AIPDFQnA_AIMessage), DisplayName = "AI Assistant message" };

    public static ITranslatable AIPDFQnA_AIAssistant
        => new Translatable { Key = nameof(AIPDFQnA_AIAssistant), DisplayName = "AI Assistant" };

    public static ITranslatable AIPDFQnA_AskQuestion
        => new Translatable { Key = nameof(AIPDFQnA_AskQuestion), DisplayName = "Ask a question about your PDF..." };

    /// <summary>
    /// The help text names the Enter key and the "Ask" button. It should stay in step with
    /// AIPDFQnA_Ask and the "(Enter)" hint in AIPDFQnA_AskTooltip.
    /// </summary>
    public static ITranslatable AIPDFQnA_AskQuestionHelp
        => new Translatable { Key = nameof(AIPDFQnA_AskQuestionHelp), DisplayName = "Type your question and press Enter or click Ask button" };

    public static ITranslatable AIPDFQnA_Ask
        => new Translatable { Key = nameof(AIPDFQnA_Ask), DisplayName = "Ask" };

    public static ITranslatable AIPDFQnA_AskTooltip
        => new Translatable { Key = nameof(AIPDFQnA_AskTooltip), DisplayName = "Ask question (Enter)" };

    /// <summary>
    /// Clears chat messages, as distinct from AIPDFQnA_ClearAll, whose tooltip speaks of clearing
    /// PDF files.
    /// </summary>
    public static ITranslatable AIPDFQnA_ClearChat
        => new Translatable { Key = nameof(AIPDFQnA_ClearChat), DisplayName = "Clear Chat" };

    public static ITranslatable AIPDFQnA_ClearChatTooltip
        => new Translatable { Key = nameof(AIPDFQnA_ClearChatTooltip), DisplayName = "Clear all chat messages" };

    public static ITranslatable AIPDFQnA_ExportChat
        => new Translatable { Key = nameof(AIPDFQnA_ExportChat), DisplayName = "Export Chat" };

    public static ITranslatable AIPDFQnA_ExportChatTooltip
        => new Translatable { Key = nameof(AIPDFQnA_ExportChatTooltip), DisplayName = "Export conversation to file" };

    /// <summary>
    /// The tooltip below says the deletion is from the cloud, which sets it apart from
    /// AIPDFQnA_RemovePDF.
    /// </summary>
    public static ITranslatable AIPDFQnA_DeleteDocument
        => new Translatable { Key = nameof(AIPDFQnA_DeleteDocument), DisplayName = "Delete Document" };

    public static ITranslatable AIPDFQnA_DeleteDocTooltip
        => new Translatable { Key = nameof(AIPDFQnA_DeleteDocTooltip), DisplayName = "Delete document from cloud" };

    /// <summary>
    /// A one-word text, unlike AIPDFGenerator_Loading and AIDOCXGenerator_Loading, which name what
    /// is being generated.
    /// </summary>
    public static ITranslatable AIPDFQnA_Loading
        => new Translatable { Key = nameof(AIPDFQnA_Loading), DisplayName = "Loading" };

    public static ITranslatable AIPDFQnA_ProcessingQuestion
        => new Translatable { Key = nameof(AIPDFQnA_ProcessingQuestion), DisplayName = "Processing your question..." };

    public static ITranslatable AIPDFQnA_Thinking
        => new Translatable { Key = nameof(AIPDFQnA_Thinking), DisplayName = "Thinking..." };

    /// <summary>
    /// The only text in this group that ends with "!".
    /// </summary>
    public static ITranslatable AIPDFQnA_ResponseReceived
        => new Translatable { Key = nameof(AIPDFQnA_ResponseReceived), DisplayName = "Response received!" };

    /// <summary>
    /// Needs one argument. Formatted with "timeout", it reads "Error: timeout".
    /// </summary>
    public static ITranslatable AIPDFQnA_Error
        => new Translatable { Key = nameof(AIPDFQnA_Error), DisplayName = "Error: {0}" };

    /// <summary>
    /// Part of a count-based trio. The zero case has no slot, the one case writes the count into
    /// the text, and the many case leaves the count to {0}.
    /// </summary>
    public static ITranslatable AIPDFQnA_NoPDFsLoaded
        => new Translatable { Key = nameof(AIPDFQnA_NoPDFsLoaded), DisplayName = "No PDF files loaded. Click 'Add PDF Files' to begin." };

    /// <summary>
    /// The "1" is fixed in the text, so {0} carries whatever follows the colon and not the count.
    /// </summary>
    public static ITranslatable AIPDFQnA_OnePDFLoaded
        => new Translatable { Key = nameof(AIPDFQnA_OnePDFLoaded), DisplayName = "1 PDF file loaded: {0}" };

    /// <summary>
    /// Here {0} is the count. Formatted with 3, it reads "3 PDF files loaded, ready to answer
    /// questions".
    /// </summary>
    public static ITranslatable AIPDFQnA_MultiplePDFsLoaded
        => new Translatable { Key = nameof(AIPDFQnA_MultiplePDFsLoaded), DisplayName = "{0} PDF files loaded, ready to answer questions" };

    // -------------------------
    // AI PDF Generator
    // -------------------------

    public static ITranslatable AIPDFGenerator_InputFiles
        => new Translatable { Key = nameof(AIPDFGenerator_InputFiles), DisplayName = "Input Files" };

    public static ITranslatable AIPDFGenerator_AddFiles
        => new Translatable { Key = nameof(AIPDFGenerator_AddFiles), DisplayName = "Add Files" };

    /// <summary>
    /// Says the inputs are combined into a PDF. The DOCX and XLSX tooltips use the same sentence
    /// with their own format name.
    /// </summary>
    public static ITranslatable AIPDFGenerator_AddFilesTooltip
        => new Translatable { Key = nameof(AIPDFGenerator_AddFilesTooltip), DisplayName = "Add files to combine into PDF" };

    public static ITranslatable AIPDFGenerator_ClearAll
        => new Translatable { Key = nameof(AIPDFGenerator_ClearAll), DisplayName = "Clear All" };

    public static ITranslatable AIPDFGenerator_ClearAllTooltip
        => new Translatable { Key = nameof(AIPDFGenerator_ClearAllTooltip), DisplayName = "Clear all input files" };

    /// <summary>
    /// The quoted 'Add Files' matches the English text of AIPDFGenerator_AddFiles and must follow
    /// it if that label changes.
    /// </summary>
    public static ITranslatable AIPDFGenerator_NoFiles
        => new Translatable { Key = nameof(AIPDFGenerator_NoFiles), DisplayName = "No files added. Drag & drop files here or click 'Add Files'" };

    /// <summary>
    /// This is display text only, and nothing in this getter restricts which files are accepted. It
    /// lists the same six formats as AIDOCXGenerator_SupportedFormats.
    /// </summary>
    public static ITranslatable AIPDFGenerator_SupportedFormats
        => new Translatable { Key = nameof(AIPDFGenerator_SupportedFormats), DisplayName = "Supported: PDF, DOCX, DOC, TXT, RTF, MD" };

    public static ITranslatable AIPDFGenerator_RemoveFile
        => new Translatable { Key = nameof(AIPDFGenerator_RemoveFile), DisplayName = "Remove file" };

    public static ITranslatable AIPDFGenerator_OutputFileName
        => new Translatable { Key = nameof(AIPDFGenerator_OutputFileName), DisplayName = "Output File Name" };

    /// <summary>
    /// The default file name, extension included, is itself a translatable string.
    /// </summary>
    public static ITranslatable AIPDFGenerator_OutputFileNamePlaceholder
        => new Translatable { Key = nameof(AIPDFGenerator_OutputFileNamePlaceholder), DisplayName = "output.pdf" };

    public static ITranslatable AIPDFGenerator_Instructions
        => new Translatable { Key = nameof(AIPDFGenerator_Instructions), DisplayName = "Generation Instructions" };

    /// <summary>
    /// Placeholder text for the instructions field, and a separate key from the field's title.
    /// </summary>
    public static ITranslatable AIPDFGenerator_InstructionsPlaceholder
        => new Translatable { Key = nameof(AIPDFGenerator_InstructionsPlaceholder), DisplayName = "Enter instructions for how to format and organize the PDF..." };

    public static ITranslatable AIPDFGenerator_Generate
        => new Translatable { Key = nameof(AIPDFGenerator_Generate), DisplayName = "Generate PDF" };

    /// <summary>
    /// Tooltip for AIPDFGenerator_Generate, adding where the PDF comes from.
    /// </summary>
    public static ITranslatable AIPDFGenerator_GenerateTooltip
        => new Translatable { Key = nameof(AIPDFGenerator_GenerateTooltip), DisplayName = "Generate PDF from input files" };

    public static ITranslatable AIPDFGenerator_SaveAs
        => new Translatable { Key = nameof(AIPDFGenerator_SaveAs), DisplayName = "Save As..." };

    /// <summary>
    /// The label keeps "..." while its tooltip does not.
    /// </summary>
    public static ITranslatable AIPDFGenerator_SaveAsTooltip
        => new Translatable { Key = nameof(AIPDFGenerator_SaveAsTooltip), DisplayName = "Save the generated PDF file" };

    /// <summary>
    /// A loading text that names the format, unlike the bare AIPDFQnA_Loading.
    /// </summary>
    public static ITranslatable AIPDFGenerator_Loading
        => new Translatable { Key = nameof(AIPDFGenerator_Loading), DisplayName = "Generating PDF..." };

    // -------------------------
    // AI DOCX Generator
    // -------------------------

    public static ITranslatable AIDOCXGenerator_InputFiles
        => new Translatable { Key = nameof(AIDOCXGenerator_InputFiles), DisplayName = "Input Files" };

    public static ITranslatable AIDOCXGenerator_AddFiles
        => new Translatable { Key = nameof(AIDOCXGenerator_AddFiles), DisplayName = "Add Files" };

    /// <summary>
    /// Mirrors AIPDFGenerator_AddFilesTooltip with DOCX in place of PDF.
    /// </summary>
    public static ITranslatable AIDOCXGenerator_AddFilesTooltip
        => new Translatable { Key = nameof(AIDOCXGenerator_AddFilesTooltip), DisplayName = "Add files to combine into DOCX" };

    public static ITranslatable AIDOCXGenerator_ClearAll
        => new Translatable { Key = nameof(AIDOCXGenerator_ClearAll), DisplayName = "Clear All" };

    public static ITranslatable AIDOCXGenerator_ClearAllTooltip
        => new Translatable { Key = nameof(AIDOCXGenerator_ClearAllTooltip), DisplayName = "Clear all input files" };

    /// <summary>
    /// The quoted 'Add Files' matches AIDOCXGenerator_AddFiles.
    /// </summary>
    public static ITranslatable AIDOCXGenerator_NoFiles
        => new Translatable { Key = nameof(AIDOCXGenerator_NoFiles), DisplayName = "No files added. Drag & drop files here or click 'Add Files'" };

    public static ITranslatable AIDOCXGenerator_SupportedFormats
        => new Translatable { Key = nameof(AIDOCXGenerator_SupportedFormats), DisplayName = "Supported: PDF, DOCX, DOC, TXT, RTF, MD" };

    public static ITranslatable AIDOCXGenerator_RemoveFile
        => new Translatable { Key = nameof(AIDOCXGenerator_RemoveFile), DisplayName = "Remove file" };

    public static ITranslatable AIDOCXGenerator_OutputFileName
        => new Translatable { Key = nameof(AIDOCXGenerator_OutputFileName), DisplayName = "Output File Name" };

    /// <summary>
    /// The default name carries the .docx extension, in the same way the PDF generator's carries
    /// .pdf.
    /// </summary>
    public static ITranslatable AIDOCXGenerator_OutputFileNamePlaceholder
        => new Translatable { Key = nameof(AIDOCXGenerator_OutputFileNamePlaceholder), DisplayName = "output.docx" };

    public static ITranslatable AIDOCXGenerator_Instructions
        => new Translatable { Key = nameof(AIDOCXGenerator_Instructions), DisplayName = "Generation Instructions" };

    public static ITranslatable AIDOCXGenerator_InstructionsPlaceholder
        => new Translatable { Key = nameof(AIDOCXGenerator_InstructionsPlaceholder), DisplayName = "Enter instructions for how to format and organize the DOCX document..." };

    /// <summary>
    /// The button label that the generation flow of this screen belongs to.
    /// </summary>
    public static ITranslatable AIDOCXGenerator_Generate
        => new Translatable { Key = nameof(AIDOCXGenerator_Generate), DisplayName = "Generate DOCX" };

    public static ITranslatable AIDOCXGenerator_GenerateTooltip
        => new Translatable { Key = nameof(AIDOCXGenerator_GenerateTooltip), DisplayName = "Generate DOCX from input files" };

    public static ITranslatable AIDOCXGenerator_SaveAs
        => new Translatable { Key = nameof(AIDOCXGenerator_SaveAs), DisplayName = "Save As..." };

    public static ITranslatable AIDOCXGenerator_SaveAsTooltip
        => new Translatable { Key = nameof(AIDOCXGenerator_SaveAsTooltip), DisplayName = "Save the generated DOCX file" };

    /// <summary>
    /// Distinct from AIDOCXGenerator_Generating below, which has its own key and wording.
    /// </summary>
    public static ITranslatable AIDOCXGenerator_Loading
        => new Translatable { Key = nameof(AIDOCXGenerator_Loading), DisplayName = "Generating DOCX..." };

    /// <summary>
    /// There is no underscore after the prefix, so the key is exactly "AIDOCXGeneratorAppName". Any
    /// lookup must spell it that way.
    /// </summary>
    public static ITranslatable AIDOCXGeneratorAppName
        => new Translatable { Key = nameof(AIDOCXGeneratorAppName), DisplayName = "AI DOCX Generator" };

    // Error messages with placeholders
    public static ITranslatable AIDOCXGenerator_ErrorPickingFiles
        => new Translatable { Key = nameof(AIDOCXGenerator_ErrorPickingFiles), DisplayName = "Error picking files: {0}" };

    /// <summary>
    /// Needs one argument. Formatted with "notes.xyz", it reads "Skipped unsupported file:
    /// notes.xyz".
    /// </summary>
    public static ITranslatable AIDOCXGenerator_SkippedUnsupportedFile
        => new Translatable { Key = nameof(AIDOCXGenerator_SkippedUnsupportedFile), DisplayName = "Skipped unsupported file: {0}" };

    /// <summary>
    /// "file(s)" lets one string serve any count. Formatted with 4, it reads "4 file(s) ready for
    /// DOCX generation". This differs from the PDF QnA trio, which splits by count.
    /// </summary>
    public static ITranslatable AIDOCXGenerator_FilesReady
        => new Translatable { Key = nameof(AIDOCXGenerator_FilesReady), DisplayName = "{0} file(s) ready for DOCX generation" };

    /// <summary>
    /// Carries one argument after the colon, in the same shape as
    /// AIDOCXGenerator_ErrorPickingFiles.
    /// </summary>
    public static ITranslatable AIDOCXGenerator_ErrorAddingFiles
        => new Translatable { Key = nameof(AIDOCXGenerator_ErrorAddingFiles), DisplayName = "Error adding files: {0}" };

    /// <summary>
    /// Ends with a period and has no slot, unlike AIDOCXGenerator_FileRemoved, which names the
    /// file.
    /// </summary>
    public static ITranslatable AIDOCXGenerator_FilesCleared
        => new Translatable { Key = nameof(AIDOCXGenerator_FilesCleared), DisplayName = "Files cleared." };

    /// <summary>
    /// Formatted with "a.txt", it reads "Removed: a.txt".
    /// </summary>
    public static ITranslatable AIDOCXGenerator_FileRemoved
        => new Translatable { Key = nameof(AIDOCXGenerator_FileRemoved), DisplayName = "Removed: {0}" };

    public static ITranslatable AIDOCXGenerator_Preparing
        => new Translatable { Key = nameof(AIDOCXGenerator_Preparing), DisplayName = "Preparing files for DOCX generation..." };

    /// <summary>
    /// Each progress text here is its own key, so the steps can be worded separately.
    /// </summary>
    public static ITranslatable AIDOCXGenerator_Generating
        => new Translatable { Key = nameof(AIDOCXGenerator_Generating), DisplayName = "Generating DOCX document..." };

    /// <summary>
    /// The quoted 'Save As' omits the "..." that AIDOCXGenerator_SaveAs carries, so the two texts
    /// are not identical.
    /// </summary>
    public static ITranslatable AIDOCXGenerator_GenerateSuccess
        => new Translatable { Key = nameof(AIDOCXGenerator_GenerateSuccess), DisplayName = "DOCX generated successfully! Click 'Save As' to save the file." };

    /// <summary>
    /// Formatted with "disk full", it reads "Error generating DOCX: disk full".
    /// </summary>
    public static ITranslatable AIDOCXGenerator_ErrorGenerating
        => new Translatable { Key = nameof(AIDOCXGenerator_ErrorGenerating), DisplayName = "Error generating DOCX: {0}" };

    /// <summary>
    /// Needs one argument after the colon.
    /// </summary>
    public static ITranslatable AIDOCXGenerator_FileSaved
        => new Translatable { Key = nameof(AIDOCXGenerator_FileSaved), DisplayName = "File saved: {0}" };

    /// <summary>
    /// Needs one argument after the colon, like AIDOCXGenerator_FileSaved.
    /// </summary>
    public static ITranslatable AIDOCXGenerator_ErrorSaving
        => new Translatable { Key = nameof(AIDOCXGenerator_ErrorSaving), DisplayName = "Error saving file: {0}" };

    /// <summary>
    /// Tells the user to add files first, and has no slot.
    /// </summary>
    public static ITranslatable AIDOCXGenerator_Ready
        => new Translatable { Key = nameof(AIDOCXGenerator_Ready), DisplayName = "Ready to generate DOCX documents. Add files to begin." };

    // -------------------------
    // AI XLSX Generator
    // -------------------------

    public static ITranslatable AIXLSXGenerator_InputFiles
        => new Translatable { Key = nameof(AIXLSXGenerator_InputFiles), DisplayName = "Input Files" };

    public static ITranslatable AIXLSXGenerator_AddFiles
        => new Translatable { Key = nameof(AIXLSXGenerator_AddFiles), DisplayName = "Add Files" };

    /// <summary>
    /// Mirrors the PDF and DOCX tooltips, with XLSX as the target.
    /// </summary>
    public static ITranslatable AIXLSXGenerator_AddFilesTooltip
        => new Translatable { Key = nameof(AIXLSXGenerator_AddFilesTooltip), DisplayName = "Add files to combine into XLSX" };

    public static ITranslatable AIXLSXGenerator_ClearAll
        => new Translatable { Key = nameof(AIXLSXGenerator_ClearAll), DisplayName = "Clear All" };

    public static ITranslatable AIXLSXGenerator_ClearAllTooltip
        => new Translatable { Key = nameof(AIXLSXGenerator_ClearAllTooltip), DisplayName = "Clear all input files" };

    /// <summary>
    /// The quoted 'Add Files' matches AIXLSXGenerator_AddFiles.
    /// </summary>
    public static ITranslatable AIXLSXGenerator_NoFiles
        => new Translatable { Key = nameof(AIXLSXGenerator_NoFiles), DisplayName = "No files added. Drag & drop files here or click 'Add Files'" };

    /// <summary>
    /// This list differs from the PDF and DOCX generators: it names XLSX, XLS and CSV where those
    /// name DOC, RTF and MD.
    /// </summary>
    public static ITranslatable AIXLSXGenerator_SupportedFormats
        => new Translatable { Key = nameof(AIXLSXGenerator_SupportedFormats), DisplayName = "Supported: PDF, DOCX, TXT, XLSX, XLS, CSV" };

}
