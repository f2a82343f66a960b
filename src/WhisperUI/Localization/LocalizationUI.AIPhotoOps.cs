/*
 * Supplies the English display text for the screens of four tools: an AI image-editing screen, a
 * download-station client, an SQL data exporter and a magnet-link tool. Each entry is a static,
 * read-only, expression-bodied property on the partial LocalizationUI class. Each property returns
 * a new SetttingsGroup.Translatable whose Key is the property's own name and whose DisplayName is
 * the English text. The entries share no state, and no call order is needed: any entry can be read
 * at any time, on its own. Entries are grouped by name prefix, with the SQL exporter also using a
 * set of unprefixed names.
 */
using dalnefen.Toolkit14;

namespace WhisperUI;

public static partial class LocalizationUI
{
    /// <summary>
    /// Key comes from nameof, so it always equals the property name, and renaming the property
    /// silently changes the key string too. The body follows =&gt;, not a stored field, so every
    /// read builds a new Translatable object and nothing is cached between reads.
    /// </summary>
    public static ITranslatable AITinyBanana_InputImageCleared => new SetttingsGroup.Translatable
    {
        Key = nameof(AITinyBanana_InputImageCleared),
        DisplayName = "Input image cleared"
    };

    /// <summary>
    /// This entry and the one above use the AITinyBanana_ prefix while their neighbours use
    /// AIPhotoOps_. The prefix is only part of the key name; both sets live in the same class and
    /// are read the same way. The trailing "..." is part of the text itself.
    /// </summary>
    public static ITranslatable AITinyBanana_UploadingInputImage => new SetttingsGroup.Translatable
    {
        Key = nameof(AITinyBanana_UploadingInputImage),
        DisplayName = "Uploading input image..."
    };

    /// <summary>
    /// This key has no underscore, unlike the rest of the AIPhotoOps group. The same words "AI
    /// PhotoOps" are typed again inside AIPhotoOps_Ready, so editing this text does not change that
    /// entry.
    /// </summary>
    public static ITranslatable AIPhotoOpsAppName => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOpsAppName),
        DisplayName = "AI PhotoOps"
    };

    /// <summary>
    /// SelectOperation and Operation are two separate keys with related wording: a longer heading
    /// and a short label. Changing one leaves the other as it is.
    /// </summary>
    public static ITranslatable AIPhotoOps_SelectOperation => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_SelectOperation),
        DisplayName = "Select Operation"
    };

    public static ITranslatable AIPhotoOps_Operation => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_Operation),
        DisplayName = "Operation"
    };

    /// <summary>
    /// This is the singular wording. A separate plural entry, AIPhotoOps_DropImagesHere, appears
    /// further down, so a change to this sentence must be made in both places by hand.
    /// </summary>
    public static ITranslatable AIPhotoOps_DropImageHere => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_DropImageHere),
        DisplayName = "Drop image here or click to load"
    };

    public static ITranslatable AIPhotoOps_LoadImage => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_LoadImage),
        DisplayName = "Load Image"
    };

    /// <summary>
    /// Intensity and Quality hold only label text. Neither entry carries a range, a step or a
    /// default value for the control it names.
    /// </summary>
    public static ITranslatable AIPhotoOps_Intensity => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_Intensity),
        DisplayName = "Intensity"
    };

    public static ITranslatable AIPhotoOps_Quality => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_Quality),
        DisplayName = "Quality"
    };

    /// <summary>
    /// Process is the action label. The status texts shown while work runs and after it ends are
    /// the separate Processing, ProcessingComplete and Cancelled entries below.
    /// </summary>
    public static ITranslatable AIPhotoOps_Process => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_Process),
        DisplayName = "Process"
    };

    public static ITranslatable AIPhotoOps_Result => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_Result),
        DisplayName = "Result"
    };

    /// <summary>
    /// This is the singular form of the empty-result hint. AIPhotoOps_LoadImagesToStart holds the
    /// plural form under its own key.
    /// </summary>
    public static ITranslatable AIPhotoOps_LoadImageToStart => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_LoadImageToStart),
        DisplayName = "Load an image to start processing"
    };

    public static ITranslatable AIPhotoOps_Save => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_Save),
        DisplayName = "Save"
    };

    public static ITranslatable AIPhotoOps_Copy => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_Copy),
        DisplayName = "Copy"
    };

    public static ITranslatable AIPhotoOps_Reset => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_Reset),
        DisplayName = "Reset"
    };

    /// <summary>
    /// Cancel is the button text. AIPhotoOps_Cancelled is the separate past-tense status message,
    /// so renaming one does not rename the other.
    /// </summary>
    public static ITranslatable AIPhotoOps_Cancel => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_Cancel),
        DisplayName = "Cancel"
    };

    /// <summary>
    /// This text repeats the app name as literal characters instead of drawing on
    /// AIPhotoOpsAppName. A new app name has to be typed here as well as in that entry.
    /// </summary>
    public static ITranslatable AIPhotoOps_Ready => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_Ready),
        DisplayName = "AI PhotoOps - Load an image to begin"
    };

    /// <summary>
    /// This is the single-image confirmation. AIPhotoOps_AllImagesSaved and AIPhotoOps_FilesSaved
    /// cover the multi-image case under different keys.
    /// </summary>
    public static ITranslatable AIPhotoOps_ImageSaved => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_ImageSaved),
        DisplayName = "Image saved successfully"
    };

    public static ITranslatable AIPhotoOps_TaskCompleted => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_TaskCompleted),
        DisplayName = "Completed"
    };

    /// <summary>
    /// This holds only a title word. No error detail is stored in this file, so any message shown
    /// under this title has to come from elsewhere.
    /// </summary>
    public static ITranslatable AIPhotoOps_ErrorTitle => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_ErrorTitle),
        DisplayName = "Error"
    };

    /// <summary>
    /// The confirmation names the clipboard, while the button text itself is just "Copy" in
    /// AIPhotoOps_Copy.
    /// </summary>
    public static ITranslatable AIPhotoOps_Copied => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_Copied),
        DisplayName = "Image copied to clipboard"
    };

    public static ITranslatable AIPhotoOps_ImageLoaded => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_ImageLoaded),
        DisplayName = "Image loaded"
    };

    /// <summary>
    /// The in-progress text ends in "..." and the completion text ends in "!". Both marks are part
    /// of the strings, so a translation should carry equivalent punctuation.
    /// </summary>
    public static ITranslatable AIPhotoOps_Processing => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_Processing),
        DisplayName = "Processing image..."
    };

    public static ITranslatable AIPhotoOps_ProcessingComplete => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_ProcessingComplete),
        DisplayName = "Processing complete!"
    };

    public static ITranslatable AIPhotoOps_Cancelled => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_Cancelled),
        DisplayName = "Processing cancelled"
    };

    /// <summary>
    /// This prompt refers to images in the plural, unlike the single-image entries earlier in the
    /// group.
    /// </summary>
    public static ITranslatable AIPhotoOps_DescribeOperation => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_DescribeOperation),
        DisplayName = "Describe what you want to do with your images"
    };

    /// <summary>
    /// The placeholder text begins with "e.g.," and ends with "...". It lists sample requests only
    /// and defines no accepted command set.
    /// </summary>
    public static ITranslatable AIPhotoOps_PromptPlaceholder => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_PromptPlaceholder),
        DisplayName = "e.g., make this black and white, remove background, enhance quality..."
    };

    public static ITranslatable AIPhotoOps_InputImages => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_InputImages),
        DisplayName = "Input Images"
    };

    /// <summary>
    /// RemoveSelected and ClearAll are two separate list actions. Their texts differ, so one can be
    /// changed without the other.
    /// </summary>
    public static ITranslatable AIPhotoOps_RemoveSelected => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_RemoveSelected),
        DisplayName = "Remove Selected"
    };

    /// <summary>
    /// "Clear All" also appears as MagnetIO_ClearButton. The keys differ, so the two can be
    /// translated or changed apart even though the English matches today.
    /// </summary>
    public static ITranslatable AIPhotoOps_ClearAll => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_ClearAll),
        DisplayName = "Clear All"
    };

    public static ITranslatable AIPhotoOps_DropImagesHere => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_DropImagesHere),
        DisplayName = "Drop images here or click to load"
    };

    public static ITranslatable AIPhotoOps_LoadImages => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_LoadImages),
        DisplayName = "Load Images"
    };

    public static ITranslatable AIPhotoOps_LoadImagesToStart => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_LoadImagesToStart),
        DisplayName = "Load images to start processing"
    };

    /// <summary>
    /// SaveAll is the plural counterpart of AIPhotoOps_Save. They are separate keys with no shared
    /// text.
    /// </summary>
    public static ITranslatable AIPhotoOps_SaveAll => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_SaveAll),
        DisplayName = "Save All"
    };

    public static ITranslatable AIPhotoOps_ImagesLoaded => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_ImagesLoaded),
        DisplayName = "Images loaded"
    };

    public static ITranslatable AIPhotoOps_AllImagesSaved => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_AllImagesSaved),
        DisplayName = "All images saved"
    };

    /// <summary>
    /// This text is lowercase and contains no number, so it reads as a fragment. Any count shown
    /// beside it is not part of this entry.
    /// </summary>
    public static ITranslatable AIPhotoOps_FilesSaved => new SetttingsGroup.Translatable
    {
        Key = nameof(AIPhotoOps_FilesSaved),
        DisplayName = "files saved"
    };

    /// <summary>
    /// The DownloadStationForSynology_ group starts here. Every key in it carries that full prefix,
    /// so none of them can collide with the unprefixed SQL exporter keys later in the class.
    /// </summary>
    public static ITranslatable DownloadStationForSynologyAppName => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynologyAppName),
        DisplayName = "Download Station for Synology"
    };

    public static ITranslatable DownloadStationForSynology_NASAddress => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_NASAddress),
        DisplayName = "NAS Address"
    };

    public static ITranslatable DownloadStationForSynology_Username => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_Username),
        DisplayName = "Username"
    };

    /// <summary>
    /// "admin" is placeholder hint text held as a DisplayName. This entry stores text only and sets
    /// no value in any field.
    /// </summary>
    public static ITranslatable DownloadStationForSynology_UsernamePlaceholder => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_UsernamePlaceholder),
        DisplayName = "admin"
    };

    public static ITranslatable DownloadStationForSynology_Password => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_Password),
        DisplayName = "Password"
    };

    /// <summary>
    /// The password placeholder is an instruction sentence, unlike the sample value used for the
    /// username placeholder above.
    /// </summary>
    public static ITranslatable DownloadStationForSynology_PasswordPlaceholder => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_PasswordPlaceholder),
        DisplayName = "Enter your password"
    };

    public static ITranslatable DownloadStationForSynology_Connect => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_Connect),
        DisplayName = "Connect"
    };

    public static ITranslatable DownloadStationForSynology_Disconnect => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_Disconnect),
        DisplayName = "Disconnect"
    };

    /// <summary>
    /// The "(one per line)" note is only display text. Nothing in this entry splits or checks the
    /// input.
    /// </summary>
    public static ITranslatable DownloadStationForSynology_URLPlaceholder => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_URLPlaceholder),
        DisplayName = "Enter URL or magnet link (one per line)..."
    };

    public static ITranslatable DownloadStationForSynology_AddDownload => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_AddDownload),
        DisplayName = "Add Download"
    };

    public static ITranslatable DownloadStationForSynology_Downloads => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_Downloads),
        DisplayName = "Downloads"
    };

    public static ITranslatable DownloadStationForSynology_Refresh => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_Refresh),
        DisplayName = "Refresh"
    };

    public static ITranslatable DownloadStationForSynology_Delete => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_Delete),
        DisplayName = "Delete"
    };

    /// <summary>
    /// NoDownloads and NoDownloadsHint form a heading and hint pair for the empty list.
    /// NotConnected and NotConnectedHint below form the same kind of pair for the disconnected
    /// state.
    /// </summary>
    public static ITranslatable DownloadStationForSynology_NoDownloads => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_NoDownloads),
        DisplayName = "No downloads"
    };

    public static ITranslatable DownloadStationForSynology_NoDownloadsHint => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_NoDownloadsHint),
        DisplayName = "Add a URL or magnet link above to start downloading"
    };

    public static ITranslatable DownloadStationForSynology_NotConnected => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_NotConnected),
        DisplayName = "Not connected"
    };

    public static ITranslatable DownloadStationForSynology_NotConnectedHint => new SetttingsGroup.Translatable
    {
        Key = nameof(DownloadStationForSynology_NotConnectedHint),
        DisplayName = "Please connect to your Synology NAS to manage downloads"
    };

    /// <summary>
    /// The SQL exporter entries from here on mostly have no group prefix. Their keys are bare words
    /// such as ServerAddress and Password.
    /// </summary>
    public static ITranslatable SQLDatabaseExporterTitle => new SetttingsGroup.Translatable
    {
        Key = nameof(SQLDatabaseExporterTitle),
        DisplayName = "SQL Database Exporter"
    };

    public static ITranslatable ConnectionSettings => new SetttingsGroup.Translatable
    {
        Key = nameof(ConnectionSettings),
        DisplayName = "Connection Settings"
    };

    /// <summary>
    /// All parts of a partial class share one member scope. Another LocalizationUI file that
    /// declares a property with any of these unprefixed names, such as Username or Delimiter, would
    /// therefore fail to compile.
    /// </summary>
    public static ITranslatable ServerAddress => new SetttingsGroup.Translatable
    {
        Key = nameof(ServerAddress),
        DisplayName = "Server Address"
    };

    /// <summary>
    /// "(optional)" is part of the label text. The entry itself sets no port value or default.
    /// </summary>
    public static ITranslatable ServerPort => new SetttingsGroup.Translatable
    {
        Key = nameof(ServerPort),
        DisplayName = "Server Port (optional)"
    };

    public static ITranslatable DatabaseName => new SetttingsGroup.Translatable
    {
        Key = nameof(DatabaseName),
        DisplayName = "Database Name"
    };

    public static ITranslatable AuthenticationType => new SetttingsGroup.Translatable
    {
        Key = nameof(AuthenticationType),
        DisplayName = "Authentication Type"
    };

    /// <summary>
    /// WindowsAuth and SQLServerAuth are the two option texts under the AuthenticationType label.
    /// They are separate keys with no link between them in this file.
    /// </summary>
    public static ITranslatable WindowsAuth => new SetttingsGroup.Translatable
    {
        Key = nameof(WindowsAuth),
        DisplayName = "Windows Authentication"
    };

    public static ITranslatable SQLServerAuth => new SetttingsGroup.Translatable
    {
        Key = nameof(SQLServerAuth),
        DisplayName = "SQL Server Authentication"
    };

    /// <summary>
    /// The same English words are also held by DownloadStationForSynology_Username and
    /// DownloadStationForSynology_Password. Each key stands alone, so editing this text does not
    /// touch those.
    /// </summary>
    public static ITranslatable Username => new SetttingsGroup.Translatable
    {
        Key = nameof(Username),
        DisplayName = "Username"
    };

    public static ITranslatable Password => new SetttingsGroup.Translatable
    {
        Key = nameof(Password),
        DisplayName = "Password"
    };

    public static ITranslatable TestConnection => new SetttingsGroup.Translatable
    {
        Key = nameof(TestConnection),
        DisplayName = "Test Connection"
    };

    public static ITranslatable QuerySection => new SetttingsGroup.Translatable
    {
        Key = nameof(QuerySection),
        DisplayName = "Query"
    };

    public static ITranslatable TableName => new SetttingsGroup.Translatable
    {
        Key = nameof(TableName),
        DisplayName = "Table Name"
    };

    public static ITranslatable LoadTables => new SetttingsGroup.Translatable
    {
        Key = nameof(LoadTables),
        DisplayName = "Load Tables"
    };

    /// <summary>
    /// UseCustomQuery is the switch label and CustomSQLQuery is the label for the query text. They
    /// sit next to TableName and LoadTables, which cover the non-custom path.
    /// </summary>
    public static ITranslatable UseCustomQuery => new SetttingsGroup.Translatable
    {
        Key = nameof(UseCustomQuery),
        DisplayName = "Use Custom Query"
    };

    public static ITranslatable CustomSQLQuery => new SetttingsGroup.Translatable
    {
        Key = nameof(CustomSQLQuery),
        DisplayName = "Custom SQL Query"
    };

    public static ITranslatable ExportOptions => new SetttingsGroup.Translatable
    {
        Key = nameof(ExportOptions),
        DisplayName = "Export Options"
    };

    public static ITranslatable ExportFormat => new SetttingsGroup.Translatable
    {
        Key = nameof(ExportFormat),
        DisplayName = "Export Format"
    };

    public static ITranslatable IncludeHeaders => new SetttingsGroup.Translatable
    {
        Key = nameof(IncludeHeaders),
        DisplayName = "Include Headers"
    };

    /// <summary>
    /// The label names the delimiter setting but holds no delimiter character of its own.
    /// </summary>
    public static ITranslatable Delimiter => new SetttingsGroup.Translatable
    {
        Key = nameof(Delimiter),
        DisplayName = "Delimiter"
    };

    /// <summary>
    /// The words in parentheses are part of the string, so the whole text "Pretty Print
    /// (Formatted)" is what gets displayed.
    /// </summary>
    public static ITranslatable PrettyPrint => new SetttingsGroup.Translatable
    {
        Key = nameof(PrettyPrint),
        DisplayName = "Pretty Print (Formatted)"
    };

    public static ITranslatable PreviewData => new SetttingsGroup.Translatable
    {
        Key = nameof(PreviewData),
        DisplayName = "Preview Data"
    };

    public static ITranslatable ExportData => new SetttingsGroup.Translatable
    {
        Key = nameof(ExportData),
        DisplayName = "Export Data"
    };

    public static ITranslatable CopyToClipboard => new SetttingsGroup.Translatable
    {
        Key = nameof(CopyToClipboard),
        DisplayName = "Copy to Clipboard"
    };

    public static ITranslatable DataPreview => new SetttingsGroup.Translatable
    {
        Key = nameof(DataPreview),
        DisplayName = "Data Preview"
    };

    /// <summary>
    /// The MagnetIO_ group starts here. Its title is the tool name written as a single word.
    /// </summary>
    public static ITranslatable MagnetIO_Title => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_Title),
        DisplayName = "MagnetIO"
    };

    public static ITranslatable MagnetIO_InputLabel => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_InputLabel),
        DisplayName = "Magnet Link or Info Hash"
    };

    public static ITranslatable MagnetIO_PasteFromClipboard => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_PasteFromClipboard),
        DisplayName = "Paste from Clipboard"
    };

    public static ITranslatable MagnetIO_LoadTorrent => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_LoadTorrent),
        DisplayName = "Load Torrent File"
    };

    /// <summary>
    /// The placeholder names three kinds of input in one sentence: a magnet link, an info hash and
    /// a .torrent file. The separate labels MagnetIO_InputLabel and MagnetIO_LoadTorrent name the
    /// same inputs.
    /// </summary>
    public static ITranslatable MagnetIO_InputPlaceholder => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_InputPlaceholder),
        DisplayName = "Paste magnet link, info hash, or drag & drop .torrent file here..."
    };

    public static ITranslatable MagnetIO_ParseButton => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_ParseButton),
        DisplayName = "Parse"
    };

    public static ITranslatable MagnetIO_ClearButton => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_ClearButton),
        DisplayName = "Clear All"
    };

    public static ITranslatable MagnetIO_ParsedInfo => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_ParsedInfo),
        DisplayName = "Parsed Information"
    };

    public static ITranslatable MagnetIO_InfoHash => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_InfoHash),
        DisplayName = "Info Hash"
    };

    /// <summary>
    /// This entry has the same English text as AIPhotoOps_Copy under a different key.
    /// MagnetIO_CopyMagnetLink below is a longer, separate copy label.
    /// </summary>
    public static ITranslatable MagnetIO_CopyButton => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_CopyButton),
        DisplayName = "Copy"
    };

    public static ITranslatable MagnetIO_DisplayName => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_DisplayName),
        DisplayName = "Display Name"
    };

    public static ITranslatable MagnetIO_DisplayNamePlaceholder => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_DisplayNamePlaceholder),
        DisplayName = "Enter display name..."
    };

    public static ITranslatable MagnetIO_FileSize => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_FileSize),
        DisplayName = "File Size"
    };

    /// <summary>
    /// The two examples describe the same size: 1.5 GB taken as 1.5 × 1024 × 1024 × 1024 bytes
    /// gives 1,073,741,824 × 1.5 = 1,610,612,736 bytes.
    /// </summary>
    public static ITranslatable MagnetIO_FileSizePlaceholder => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_FileSizePlaceholder),
        DisplayName = "e.g., 1.5 GB or 1610612736"
    };

    public static ITranslatable MagnetIO_Trackers => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_Trackers),
        DisplayName = "Trackers"
    };

    public static ITranslatable MagnetIO_TrackersPlaceholder => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_TrackersPlaceholder),
        DisplayName = "One tracker URL per line..."
    };

    public static ITranslatable MagnetIO_GenerateSection => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_GenerateSection),
        DisplayName = "Generate Magnet Link"
    };

    public static ITranslatable MagnetIO_EnterHash => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_EnterHash),
        DisplayName = "Enter Hash"
    };

    /// <summary>
    /// The lengths match the hex encoding of a digest. A 20-byte SHA-1 digest takes 40 hex
    /// characters, and a 32-byte SHA-256 digest takes 64.
    /// </summary>
    public static ITranslatable MagnetIO_HashPlaceholder => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_HashPlaceholder),
        DisplayName = "40-character SHA-1 or 64-character SHA-256 hash"
    };

    /// <summary>
    /// IncludeName, IncludeTrackers and IncludeSize are three option labels with parallel wording.
    /// A wording change to one should be made to all three.
    /// </summary>
    public static ITranslatable MagnetIO_IncludeName => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_IncludeName),
        DisplayName = "Include Name"
    };

    public static ITranslatable MagnetIO_IncludeTrackers => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_IncludeTrackers),
        DisplayName = "Include Trackers"
    };

    public static ITranslatable MagnetIO_IncludeSize => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_IncludeSize),
        DisplayName = "Include Size"
    };

    /// <summary>
    /// This entry has the same text as MagnetIO_GenerateSection, one used as a section heading and
    /// one as a button. The keys differ, so each can be reworded alone.
    /// </summary>
    public static ITranslatable MagnetIO_GenerateButton => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_GenerateButton),
        DisplayName = "Generate Magnet Link"
    };

    public static ITranslatable MagnetIO_GeneratedLink => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_GeneratedLink),
        DisplayName = "Generated Magnet Link"
    };

    public static ITranslatable MagnetIO_CopyMagnetLink => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_CopyMagnetLink),
        DisplayName = "Copy Magnet Link"
    };

    public static ITranslatable MagnetIO_DownloadButton => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_DownloadButton),
        DisplayName = "Download as File"
    };

    /// <summary>
    /// DownloadButton and OpenInClient are two separate action labels for the generated link.
    /// </summary>
    public static ITranslatable MagnetIO_OpenInClient => new SetttingsGroup.Translatable
    {
        Key = nameof(MagnetIO_OpenInClient),
        DisplayName = "Open in Torrent Client"
    };

    /// <summary>
    /// A second set of SQL exporter entries starts here and uses the SQLDatabaseExporter_ prefix,
    /// unlike the unprefixed entries above.
    /// </summary>
    public static ITranslatable SQLDatabaseExporter_ConnectionProfiles => new SetttingsGroup.Translatable
    {
        Key = nameof(SQLDatabaseExporter_ConnectionProfiles),
        DisplayName = "Connection Profiles"
    };

    public static ITranslatable SQLDatabaseExporter_SavedProfiles => new SetttingsGroup.Translatable
    {
        Key = nameof(SQLDatabaseExporter_SavedProfiles),
        DisplayName = "Saved Profiles"
    };

    public static ITranslatable SQLDatabaseExporter_ProfileName => new SetttingsGroup.Translatable
    {
        Key = nameof(SQLDatabaseExporter_ProfileName),
        DisplayName = "Profile Name"
    };

    public static ITranslatable SQLDatabaseExporter_SaveProfile => new SetttingsGroup.Translatable
    {
        Key = nameof(SQLDatabaseExporter_SaveProfile),
        DisplayName = "Save Profile"
    };

    public static ITranslatable SQLDatabaseExporter_DeleteProfile => new SetttingsGroup.Translatable
    {
        Key = nameof(SQLDatabaseExporter_DeleteProfile),
        DisplayName = "Delete Profile"
    };

    /// <summary>
    /// This entry has the same English text as the unprefixed ConnectionSettings key. Both exist at
    /// once, so changing the wording means editing both entries.
    /// </summary>
    public static ITranslatable SQLDatabaseExporter_ConnectionSettings => new SetttingsGroup.Translatable
    {
        Key = nameof(SQLDatabaseExporter_ConnectionSettings),
        DisplayName = "Connection Settings"
    };

    /// <summary>
    /// This entry matches SQLDatabaseExporterTitle word for word but is a separate literal under
    /// its own key.
    /// </summary>
    public static ITranslatable SQLDatabaseExporter_WelcomeTitle => new SetttingsGroup.Translatable
    {
        Key = nameof(SQLDatabaseExporter_WelcomeTitle),
        DisplayName = "SQL Database Exporter"
    };

    /// <summary>
    /// This description names five formats, while WelcomeFeature1 below names eight. Both are
    /// independent literals, so any format change has to be made in each by hand.
    /// </summary>
    public static ITranslatable SQLDatabaseExporter_WelcomeDescription => new SetttingsGroup.Translatable
    {
        Key = nameof(SQLDatabaseExporter_WelcomeDescription),
        DisplayName = "Export your SQL Server data to multiple formats including CSV, JSON, Excel, XML, and SQL INSERT statements."
    };

    public static ITranslatable SQLDatabaseExporter_WelcomeFeature1 => new SetttingsGroup.Translatable
    {
        Key = nameof(SQLDatabaseExporter_WelcomeFeature1),
        DisplayName = "Export to CSV, JSON, Excel, XML, SQL, BACPAC, DACPAC, and BAK formats"
    };

    /// <summary>
    /// Each welcome feature has its own numbered key. A new feature line needs a new property, and
    /// its key will be whatever name that property is given.
    /// </summary>
    public static ITranslatable SQLDatabaseExporter_WelcomeFeature2 => new SetttingsGroup.Translatable
    {
        Key = nameof(SQLDatabaseExporter_WelcomeFeature2),
        DisplayName = "Save and manage multiple connection profiles"
    };
}
