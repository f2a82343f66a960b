/*
 * Supplies the default English UI strings for several tool screens as static read-only properties
 * of the shared LocalizationUI partial class: a SQL database exporter, an email exporter, an AI
 * SQL query builder, the Whisper transcription views and an AI video creator. Each property is
 * expression-bodied, so every read builds a new Translatable whose Key is the property's own
 * identifier, taken through nameof, and whose DisplayName is the English text. No state is shared,
 * nothing is cached and no call order is needed; two reads of one property give two separate
 * objects. Name prefixes group the entries by screen, and a few entries carry no prefix.
 */
using dalnefen.Toolkit14;
using static dalnefen.Toolkit14.SetttingsGroup;

namespace WhisperUI;
public static partial class LocalizationUI
{
    // SQL Database Exporter UI Strings
    public static ITranslatable SQLDatabaseExporter_WelcomeFeature3 => new Translatable() { Key = nameof(SQLDatabaseExporter_WelcomeFeature3), DisplayName = "Full database backup support with BACPAC, DACPAC, and native BAK formats" };
    /// <summary>
    /// The "3" in this text matches the three step entries that follow; adding or removing a step
    /// leaves this count stale unless the text is edited too. The same text appears under the email
    /// exporter and AI query builder keys, but each property has its own key, so each screen's
    /// wording can be translated separately.
    /// </summary>
    public static ITranslatable SQLDatabaseExporter_WelcomeStepsTitle => new Translatable() { Key = nameof(SQLDatabaseExporter_WelcomeStepsTitle), DisplayName = "Get started in 3 easy steps" };
    /// <summary>
    /// The step labels are single words. The same words reappear for the email exporter, and the
    /// distinct keys let them differ per screen.
    /// </summary>
    public static ITranslatable SQLDatabaseExporter_WelcomeStep1 => new Translatable() { Key = nameof(SQLDatabaseExporter_WelcomeStep1), DisplayName = "Connect" };
    public static ITranslatable SQLDatabaseExporter_WelcomeStep2 => new Translatable() { Key = nameof(SQLDatabaseExporter_WelcomeStep2), DisplayName = "Select" };
    public static ITranslatable SQLDatabaseExporter_WelcomeStep3 => new Translatable() { Key = nameof(SQLDatabaseExporter_WelcomeStep3), DisplayName = "Export" };
    /// <summary>
    /// As with every entry here, nameof yields only the simple identifier, so this Key is exactly
    /// "SQLDatabaseExporter_GetStarted", with no class or namespace prefix.
    /// </summary>
    public static ITranslatable SQLDatabaseExporter_GetStarted => new Translatable() { Key = nameof(SQLDatabaseExporter_GetStarted), DisplayName = "Get Started" };
    
    // Email Exporter - Connection Settings
    public static ITranslatable EmailExporter_EmailConnectionSettings => new Translatable() { Key = nameof(EmailExporter_EmailConnectionSettings), DisplayName = "Email Connection Settings" };
    /// <summary>
    /// The compiler keeps property names unique across all parts of this partial class, so every
    /// key built with nameof is unique as well. Renaming a property changes its key string, and
    /// anything that stores or matches that string no longer finds it.
    /// </summary>
    public static ITranslatable EmailExporter_EmailProvider => new Translatable() { Key = nameof(EmailExporter_EmailProvider), DisplayName = "Email Provider" };
    /// <summary>
    /// Provider names are kept as translatable entries like any other label, so each still gets its
    /// own key and can be overridden per language.
    /// </summary>
    public static ITranslatable EmailExporter_Gmail => new Translatable() { Key = nameof(EmailExporter_Gmail), DisplayName = "Gmail" };
    public static ITranslatable EmailExporter_Outlook => new Translatable() { Key = nameof(EmailExporter_Outlook), DisplayName = "Outlook" };
    public static ITranslatable EmailExporter_Yahoo => new Translatable() { Key = nameof(EmailExporter_Yahoo), DisplayName = "Yahoo" };
    public static ITranslatable EmailExporter_CustomIMAP => new Translatable() { Key = nameof(EmailExporter_CustomIMAP), DisplayName = "Custom IMAP" };
    /// <summary>
    /// The server and port labels are worded for IMAP, matching the custom IMAP choice above.
    /// </summary>
    public static ITranslatable EmailExporter_IMAPServer => new Translatable() { Key = nameof(EmailExporter_IMAPServer), DisplayName = "IMAP Server" };
    /// <summary>
    /// Key and text need not match. This Key is "EmailExporter_ServerPort", while the display text
    /// is just "Port".
    /// </summary>
    public static ITranslatable EmailExporter_ServerPort => new Translatable() { Key = nameof(EmailExporter_ServerPort), DisplayName = "Port" };
    public static ITranslatable EmailExporter_EmailUsername => new Translatable() { Key = nameof(EmailExporter_EmailUsername), DisplayName = "Email / Username" };
    /// <summary>
    /// Only the field label is held here; no credential value appears in this class.
    /// </summary>
    public static ITranslatable EmailExporter_Password => new Translatable() { Key = nameof(EmailExporter_Password), DisplayName = "Password" };
    /// <summary>
    /// A plain label. Like every entry, it returns a fresh object on each read, so setting values
    /// on one returned instance does not affect later reads.
    /// </summary>
    public static ITranslatable EmailExporter_UseSSL => new Translatable() { Key = nameof(EmailExporter_UseSSL), DisplayName = "Use SSL" };
    public static ITranslatable EmailExporter_TestConnection => new Translatable() { Key = nameof(EmailExporter_TestConnection), DisplayName = "Test Connection" };
    
    // Email Exporter - Export Settings
    public static ITranslatable EmailExporter_ExportSettings => new Translatable() { Key = nameof(EmailExporter_ExportSettings), DisplayName = "Export Settings" };
    /// <summary>
    /// Four format options follow this label. The last one's Key is "EmailExporter_TXT", while its
    /// display text is "Plain Text".
    /// </summary>
    public static ITranslatable EmailExporter_ExportFormat => new Translatable() { Key = nameof(EmailExporter_ExportFormat), DisplayName = "Export Format" };
    public static ITranslatable EmailExporter_PDF => new Translatable() { Key = nameof(EmailExporter_PDF), DisplayName = "PDF" };
    public static ITranslatable EmailExporter_HTML => new Translatable() { Key = nameof(EmailExporter_HTML), DisplayName = "HTML" };
    public static ITranslatable EmailExporter_EML => new Translatable() { Key = nameof(EmailExporter_EML), DisplayName = "EML" };
    public static ITranslatable EmailExporter_TXT => new Translatable() { Key = nameof(EmailExporter_TXT), DisplayName = "Plain Text" };
    
    // Email Exporter - Date Range
    public static ITranslatable EmailExporter_DateRange => new Translatable() { Key = nameof(EmailExporter_DateRange), DisplayName = "Date Range" };
    /// <summary>
    /// The label for the option to filter by date, with start and end labels following.
    /// </summary>
    public static ITranslatable EmailExporter_UseDateRange => new Translatable() { Key = nameof(EmailExporter_UseDateRange), DisplayName = "Filter by Date Range" };
    public static ITranslatable EmailExporter_StartDate => new Translatable() { Key = nameof(EmailExporter_StartDate), DisplayName = "Start Date" };
    public static ITranslatable EmailExporter_EndDate => new Translatable() { Key = nameof(EmailExporter_EndDate), DisplayName = "End Date" };
    
    // Email Exporter - Others
    public static ITranslatable EmailExporter_IncludeAttachments => new Translatable() { Key = nameof(EmailExporter_IncludeAttachments), DisplayName = "Include Attachments" };
    public static ITranslatable EmailExporter_OutputFolder => new Translatable() { Key = nameof(EmailExporter_OutputFolder), DisplayName = "Output Folder" };
    public static ITranslatable EmailExporter_FolderSelection => new Translatable() { Key = nameof(EmailExporter_FolderSelection), DisplayName = "Folder Selection" };
    public static ITranslatable EmailExporter_RefreshFolders => new Translatable() { Key = nameof(EmailExporter_RefreshFolders), DisplayName = "Refresh Folders" };
    public static ITranslatable EmailExporter_EmailList => new Translatable() { Key = nameof(EmailExporter_EmailList), DisplayName = "Email List" };
    /// <summary>
    /// Placeholder-style text with a trailing ellipsis. The short "Search" entry below is a
    /// separate key with its own text.
    /// </summary>
    public static ITranslatable EmailExporter_SearchEmails => new Translatable() { Key = nameof(EmailExporter_SearchEmails), DisplayName = "Search emails..." };
    public static ITranslatable EmailExporter_Search => new Translatable() { Key = nameof(EmailExporter_Search), DisplayName = "Search" };
    /// <summary>
    /// Select All and Select None are paired selection labels with distinct keys.
    /// </summary>
    public static ITranslatable EmailExporter_SelectAll => new Translatable() { Key = nameof(EmailExporter_SelectAll), DisplayName = "Select All" };
    public static ITranslatable EmailExporter_SelectNone => new Translatable() { Key = nameof(EmailExporter_SelectNone), DisplayName = "Select None" };
    public static ITranslatable EmailExporter_EmailPreview => new Translatable() { Key = nameof(EmailExporter_EmailPreview), DisplayName = "Email Preview" };
    public static ITranslatable EmailExporter_ExportSelected => new Translatable() { Key = nameof(EmailExporter_ExportSelected), DisplayName = "Export Selected" };
    public static ITranslatable EmailExporter_ExportAll => new Translatable() { Key = nameof(EmailExporter_ExportAll), DisplayName = "Export All" };
    /// <summary>
    /// Status text, kept as its own entry so it can be translated like the labels.
    /// </summary>
    public static ITranslatable EmailExporter_NotConfigured => new Translatable() { Key = nameof(EmailExporter_NotConfigured), DisplayName = "Not configured" };
    public static ITranslatable EmailExporter_WelcomeTitle => new Translatable() { Key = nameof(EmailExporter_WelcomeTitle), DisplayName = "Welcome to Email Exporter" };
    /// <summary>
    /// The description names the same four formats as the export format entries above. Adding or
    /// removing a format leaves this text and the first feature text out of step unless both are
    /// edited.
    /// </summary>
    public static ITranslatable EmailExporter_WelcomeDescription => new Translatable() { Key = nameof(EmailExporter_WelcomeDescription), DisplayName = "Export your emails to PDF, HTML, EML, or plain text with just a few clicks." };
    public static ITranslatable EmailExporter_WelcomeFeature1 => new Translatable() { Key = nameof(EmailExporter_WelcomeFeature1), DisplayName = "Export to multiple formats including PDF, HTML, EML, and TXT" };
    public static ITranslatable EmailExporter_WelcomeFeature2 => new Translatable() { Key = nameof(EmailExporter_WelcomeFeature2), DisplayName = "Search and filter emails by date, subject, or sender" };
    public static ITranslatable EmailExporter_WelcomeFeature3 => new Translatable() { Key = nameof(EmailExporter_WelcomeFeature3), DisplayName = "Connect to any email provider via IMAP" };
    /// <summary>
    /// Same wording and the same hard-coded "3" as the SQL exporter's steps title, again matching
    /// exactly three step entries below.
    /// </summary>
    public static ITranslatable EmailExporter_WelcomeStepsTitle => new Translatable() { Key = nameof(EmailExporter_WelcomeStepsTitle), DisplayName = "Get started in 3 easy steps" };
    public static ITranslatable EmailExporter_WelcomeStep1 => new Translatable() { Key = nameof(EmailExporter_WelcomeStep1), DisplayName = "Connect" };
    public static ITranslatable EmailExporter_WelcomeStep2 => new Translatable() { Key = nameof(EmailExporter_WelcomeStep2), DisplayName = "Select" };
    public static ITranslatable EmailExporter_WelcomeStep3 => new Translatable() { Key = nameof(EmailExporter_WelcomeStep3), DisplayName = "Export" };
    /// <summary>
    /// Closes the email exporter group; the AI SQL query builder entries begin after it.
    /// </summary>
    public static ITranslatable EmailExporter_GetStarted => new Translatable() { Key = nameof(EmailExporter_GetStarted), DisplayName = "Get Started" };
    
    // AI SQL Query Builder UI Strings
    public static ITranslatable AISQLQueryBuilder_ConnectionProfiles => new Translatable() { Key = nameof(AISQLQueryBuilder_ConnectionProfiles), DisplayName = "Connection Profiles" };
    public static ITranslatable AISQLQueryBuilder_SavedProfiles => new Translatable() { Key = nameof(AISQLQueryBuilder_SavedProfiles), DisplayName = "Saved Profiles" };
    public static ITranslatable AISQLQueryBuilder_ProfileName => new Translatable() { Key = nameof(AISQLQueryBuilder_ProfileName), DisplayName = "Profile Name" };
    public static ITranslatable AISQLQueryBuilder_SaveProfile => new Translatable() { Key = nameof(AISQLQueryBuilder_SaveProfile), DisplayName = "Save Profile" };
    public static ITranslatable AISQLQueryBuilder_DeleteProfile => new Translatable() { Key = nameof(AISQLQueryBuilder_DeleteProfile), DisplayName = "Delete Profile" };
    
    public static ITranslatable AISQLQueryBuilder_NaturalLanguageQuery => new Translatable() { Key = nameof(AISQLQueryBuilder_NaturalLanguageQuery), DisplayName = "Natural Language Query" };
    public static ITranslatable AISQLQueryBuilder_DescribeYourQuery => new Translatable() { Key = nameof(AISQLQueryBuilder_DescribeYourQuery), DisplayName = "Describe what you want to query in plain English" };
    /// <summary>
    /// The "e.g." and the sample request are part of the display text itself, so a translation
    /// replaces the whole example sentence.
    /// </summary>
    public static ITranslatable AISQLQueryBuilder_QueryPlaceholder => new Translatable() { Key = nameof(AISQLQueryBuilder_QueryPlaceholder), DisplayName = "e.g., Show all customers who made purchases last month" };
    
    /// <summary>
    /// Six query type options follow. The SQL keywords are written in upper case inside the display
    /// text.
    /// </summary>
    public static ITranslatable AISQLQueryBuilder_QueryType => new Translatable() { Key = nameof(AISQLQueryBuilder_QueryType), DisplayName = "Query Type" };
    public static ITranslatable AISQLQueryBuilder_SelectQuery => new Translatable() { Key = nameof(AISQLQueryBuilder_SelectQuery), DisplayName = "SELECT Query" };
    public static ITranslatable AISQLQueryBuilder_InsertQuery => new Translatable() { Key = nameof(AISQLQueryBuilder_InsertQuery), DisplayName = "INSERT Query" };
    public static ITranslatable AISQLQueryBuilder_UpdateQuery => new Translatable() { Key = nameof(AISQLQueryBuilder_UpdateQuery), DisplayName = "UPDATE Query" };
    public static ITranslatable AISQLQueryBuilder_DeleteQuery => new Translatable() { Key = nameof(AISQLQueryBuilder_DeleteQuery), DisplayName = "DELETE Query" };
    public static ITranslatable AISQLQueryBuilder_CreateTable => new Translatable() { Key = nameof(AISQLQueryBuilder_CreateTable), DisplayName = "CREATE TABLE" };
    public static ITranslatable AISQLQueryBuilder_AlterTable => new Translatable() { Key = nameof(AISQLQueryBuilder_AlterTable), DisplayName = "ALTER TABLE" };
    
    /// <summary>
    /// The keys "AISQLQueryBuilder_GenerateSQL" and "AISQLQueryBuilder_GeneratedSQL" differ by one
    /// letter. The first is the action label, the second the heading for the result, so they are
    /// easy to swap by mistake.
    /// </summary>
    public static ITranslatable AISQLQueryBuilder_GenerateSQL => new Translatable() { Key = nameof(AISQLQueryBuilder_GenerateSQL), DisplayName = "Generate SQL" };
    public static ITranslatable AISQLQueryBuilder_GeneratedSQL => new Translatable() { Key = nameof(AISQLQueryBuilder_GeneratedSQL), DisplayName = "Generated SQL" };
    public static ITranslatable AISQLQueryBuilder_CopySQL => new Translatable() { Key = nameof(AISQLQueryBuilder_CopySQL), DisplayName = "Copy SQL" };
    public static ITranslatable AISQLQueryBuilder_ExecuteSQL => new Translatable() { Key = nameof(AISQLQueryBuilder_ExecuteSQL), DisplayName = "Execute SQL" };
    public static ITranslatable AISQLQueryBuilder_ExplainSQL => new Translatable() { Key = nameof(AISQLQueryBuilder_ExplainSQL), DisplayName = "Explain SQL" };
    
    public static ITranslatable AISQLQueryBuilder_QueryResults => new Translatable() { Key = nameof(AISQLQueryBuilder_QueryResults), DisplayName = "Query Results" };
    /// <summary>
    /// The three export targets here are the same ones named in the third welcome feature text
    /// below; changing one without the other makes them disagree.
    /// </summary>
    public static ITranslatable AISQLQueryBuilder_ExportCSV => new Translatable() { Key = nameof(AISQLQueryBuilder_ExportCSV), DisplayName = "Export CSV" };
    public static ITranslatable AISQLQueryBuilder_ExportJSON => new Translatable() { Key = nameof(AISQLQueryBuilder_ExportJSON), DisplayName = "Export JSON" };
    public static ITranslatable AISQLQueryBuilder_ExportExcel => new Translatable() { Key = nameof(AISQLQueryBuilder_ExportExcel), DisplayName = "Export Excel" };
    
    /// <summary>
    /// Clear, save and load labels with distinct keys under the same prefix.
    /// </summary>
    public static ITranslatable AISQLQueryBuilder_ClearAll => new Translatable() { Key = nameof(AISQLQueryBuilder_ClearAll), DisplayName = "Clear All" };
    public static ITranslatable AISQLQueryBuilder_SaveQuery => new Translatable() { Key = nameof(AISQLQueryBuilder_SaveQuery), DisplayName = "Save Query" };
    public static ITranslatable AISQLQueryBuilder_LoadQuery => new Translatable() { Key = nameof(AISQLQueryBuilder_LoadQuery), DisplayName = "Load Query" };
    
    public static ITranslatable AISQLQueryBuilder_WelcomeTitle => new Translatable() { Key = nameof(AISQLQueryBuilder_WelcomeTitle), DisplayName = "Welcome to AI SQL Query Builder" };
    /// <summary>
    /// The description is two sentences in a single entry, so the whole string is translated
    /// together.
    /// </summary>
    public static ITranslatable AISQLQueryBuilder_WelcomeDescription => new Translatable() { Key = nameof(AISQLQueryBuilder_WelcomeDescription), DisplayName = "Transform natural language into powerful SQL queries using AI. Connect to your database to get started." };
    public static ITranslatable AISQLQueryBuilder_WelcomeFeature1 => new Translatable() { Key = nameof(AISQLQueryBuilder_WelcomeFeature1), DisplayName = "Natural language to SQL conversion" };
    public static ITranslatable AISQLQueryBuilder_WelcomeFeature2 => new Translatable() { Key = nameof(AISQLQueryBuilder_WelcomeFeature2), DisplayName = "Smart schema understanding" };
    public static ITranslatable AISQLQueryBuilder_WelcomeFeature3 => new Translatable() { Key = nameof(AISQLQueryBuilder_WelcomeFeature3), DisplayName = "Export results to CSV, JSON, Excel" };
    /// <summary>
    /// Unlike the two exporter screens, this steps title carries no count, so adding a step needs
    /// no text change here.
    /// </summary>
    public static ITranslatable AISQLQueryBuilder_WelcomeStepsTitle => new Translatable() { Key = nameof(AISQLQueryBuilder_WelcomeStepsTitle), DisplayName = "Getting Started" };
    public static ITranslatable AISQLQueryBuilder_WelcomeStep1 => new Translatable() { Key = nameof(AISQLQueryBuilder_WelcomeStep1), DisplayName = "Connect" };
    /// <summary>
    /// The step words differ from the exporters' steps after the first, which is why each screen
    /// keeps its own step keys even where the text matches.
    /// </summary>
    public static ITranslatable AISQLQueryBuilder_WelcomeStep2 => new Translatable() { Key = nameof(AISQLQueryBuilder_WelcomeStep2), DisplayName = "Describe" };
    public static ITranslatable AISQLQueryBuilder_WelcomeStep3 => new Translatable() { Key = nameof(AISQLQueryBuilder_WelcomeStep3), DisplayName = "Generate" };
    public static ITranslatable AISQLQueryBuilder_GetStarted => new Translatable() { Key = nameof(AISQLQueryBuilder_GetStarted), DisplayName = "Get Started" };
    
    /// <summary>
    /// The button label and its tooltip text are separate keys, so each can be translated on its
    /// own.
    /// </summary>
    public static ITranslatable AISQLQueryBuilder_ClearChatHistory => new Translatable() { Key = nameof(AISQLQueryBuilder_ClearChatHistory), DisplayName = "Clear Chat History" };
    public static ITranslatable AISQLQueryBuilder_ClearChatHistoryTooltip => new Translatable() { Key = nameof(AISQLQueryBuilder_ClearChatHistoryTooltip), DisplayName = "Clear AI conversation context" };
    /// <summary>
    /// The text starts in lower case and holds no placeholder for a number, so any count shown with
    /// it has to be supplied outside this entry.
    /// </summary>
    public static ITranslatable AISQLQueryBuilder_MessagesInContext => new Translatable() { Key = nameof(AISQLQueryBuilder_MessagesInContext), DisplayName = "messages in AI context" };
    /// <summary>
    /// Connection Settings is the last entry with the AISQLQueryBuilder prefix; the next entries
    /// have other names.
    /// </summary>
    public static ITranslatable AISQLQueryBuilder_ConnectionSettings => new Translatable() { Key = nameof(AISQLQueryBuilder_ConnectionSettings), DisplayName = "Connection Settings" };
    /// <summary>
    /// This entry has no screen prefix, so its Key is just "OpenAI".
    /// </summary>
    public static ITranslatable OpenAI => new Translatable() { Key = nameof(OpenAI), DisplayName = "OpenAI" };
    /// <summary>
    /// The property shares its name with the enclosing namespace. nameof returns the simple name
    /// "WhisperUI" either way, so the key is unaffected.
    /// </summary>
    public static ITranslatable WhisperUI => new Translatable() { Key = nameof(WhisperUI), DisplayName = "Whisper UI" };
    /// <summary>
    /// Each Whisper view has a name entry and a matching Description entry, pairing a short label
    /// with a one-line explanation.
    /// </summary>
    public static ITranslatable WhisperUI_PickFile => new Translatable() { Key = nameof(WhisperUI_PickFile), DisplayName = "Pick File" };
    public static ITranslatable WhisperUI_PickFileDescription => new Translatable() { Key = nameof(WhisperUI_PickFileDescription), DisplayName = "Select audio or video files to transcribe" };
    public static ITranslatable WhisperUI_Dictation => new Translatable() { Key = nameof(WhisperUI_Dictation), DisplayName = "Dictation" };
    public static ITranslatable WhisperUI_DictationDescription => new Translatable() { Key = nameof(WhisperUI_DictationDescription), DisplayName = "Record audio and transcribe in real-time" };
    public static ITranslatable WhisperUI_Editor => new Translatable() { Key = nameof(WhisperUI_Editor), DisplayName = "Editor" };
    public static ITranslatable WhisperUI_EditorDescription => new Translatable() { Key = nameof(WhisperUI_EditorDescription), DisplayName = "Edit and refine transcriptions" };
    /// <summary>
    /// The last pair, for the models view, follows the same name and Description pattern as the
    /// three pairs above it.
    /// </summary>
    public static ITranslatable WhisperUI_Models => new Translatable() { Key = nameof(WhisperUI_Models), DisplayName = "Models" };
    public static ITranslatable WhisperUI_ModelsDescription => new Translatable() { Key = nameof(WhisperUI_ModelsDescription), DisplayName = "Manage AI transcription models" };
    
    // AI Video Creator UI Strings
    public static ITranslatable AIVideoCreator_PromptPlaceholder => new Translatable() { Key = nameof(AIVideoCreator_PromptPlaceholder), DisplayName = "Describe the video you want to create..." };
    public static ITranslatable AIVideoCreator_VideoDuration => new Translatable() { Key = nameof(AIVideoCreator_VideoDuration), DisplayName = "Video Duration" };
    public static ITranslatable AIVideoCreator_VideoQuality => new Translatable() { Key = nameof(AIVideoCreator_VideoQuality), DisplayName = "Video Quality" };
    /// <summary>
    /// Generate and Cancel are separate keys, even though other screens have labels with similar
    /// wording.
    /// </summary>
    public static ITranslatable AIVideoCreator_Generate => new Translatable() { Key = nameof(AIVideoCreator_Generate), DisplayName = "Generate" };
    public static ITranslatable AIVideoCreator_Cancel => new Translatable() { Key = nameof(AIVideoCreator_Cancel), DisplayName = "Cancel" };
    /// <summary>
    /// Save and copy labels for the finished video each have their own key.
    /// </summary>
    public static ITranslatable AIVideoCreator_SaveVideo => new Translatable() { Key = nameof(AIVideoCreator_SaveVideo), DisplayName = "Save Video" };
    public static ITranslatable AIVideoCreator_CopyVideo => new Translatable() { Key = nameof(AIVideoCreator_CopyVideo), DisplayName = "Copy Video" };
    public static ITranslatable AIVideoCreator_Reset => new Translatable() { Key = nameof(AIVideoCreator_Reset), DisplayName = "Reset" };
    /// <summary>
    /// Short status text, kept as its own key.
    /// </summary>
    public static ITranslatable AIVideoCreator_Ready => new Translatable() { Key = nameof(AIVideoCreator_Ready), DisplayName = "Ready" };
    /// <summary>
    /// The key ends in ErrorTitle, while the display text is the single word "Error".
    /// </summary>
    public static ITranslatable AIVideoCreator_ErrorTitle => new Translatable() { Key = nameof(AIVideoCreator_ErrorTitle), DisplayName = "Error" };
}
