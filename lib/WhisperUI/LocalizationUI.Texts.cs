/*
 * Supplies UI text as static read-only properties of the partial LocalizationUI class, each
 * pairing a lookup Key with a default English DisplayName. Every getter is expression-bodied and
 * builds a new Translatable on each read, so two reads never return the same object, and changes
 * made to a returned object are not kept. Entries are grouped under short headings, with the
 * unprefixed shared texts first and then the prefixed groups in ordinal order of prefix. Each Key
 * string equals its property name character for character, odd spellings and casing included.
 */
using dalnefen.Toolkit14;
using static dalnefen.Toolkit14.SetttingsGroup;

namespace WhisperUI;

public static partial class LocalizationUI
{
    // Shared texts without an app prefix (menus, dialogs and status messages used by several apps)
    public static ITranslatable AddedToAllDebrid => new Translatable() { Key = "AddedToAllDebrid", DisplayName = "Added to AllDebrid" };
    /// <summary>
    /// DisplayName starts in lower case, unlike most neighbours, and is shown exactly as written
    /// wherever it is placed.
    /// </summary>
    public static ITranslatable AddedToLibrary => new Translatable() { Key = "AddedToLibrary", DisplayName = "added to the library" };
    public static ITranslatable AddedToPremiumize => new Translatable() { Key = "AddedToPremiumize", DisplayName = "Added to Premiumize" };
    public static ITranslatable AddedToRealDebrid => new Translatable() { Key = "AddedToRealDebrid", DisplayName = "Added to Real-Debrid" };
    /// <summary>
    /// Key is a plain string copied from the property name, lower-case p included. Renaming the
    /// property does not change it, so both must be edited together to keep them equal.
    /// </summary>
    public static ITranslatable Addprofile => new Translatable() { Key = "Addprofile", DisplayName = "Add profile" };
    public static ITranslatable AlwaysOnTop => new Translatable() { Key = "AlwaysOnTop", DisplayName = "Always on top" };
    public static ITranslatable Appsettings => new Translatable() { Key = "Appsettings", DisplayName = "App settings" };
    /// <summary>
    /// The escaped quotes put literal double quote characters around the sample sentence inside
    /// DisplayName.
    /// </summary>
    public static ITranslatable DictationUIOptionsExampleText => new Translatable() { Key = "DictationUIOptionsExampleText", DisplayName = "For example: \"Meet me at the station at five.\"" };
    public static ITranslatable DownloadAdded => new Translatable() { Key = "DownloadAdded", DisplayName = "Download added" };
    /// <summary>
    /// Same DisplayName as WM_DownloadCompleted, but the keys differ, so each can be reworded here
    /// without touching the other.
    /// </summary>
    public static ITranslatable DownloadCompleted => new Translatable() { Key = "DownloadCompleted", DisplayName = "Download completed" };
    public static ITranslatable DownloadThisModel => new Translatable() { Key = "DownloadThisModel", DisplayName = "Download this model" };
    public static ITranslatable EditprofilesText => new Translatable() { Key = "EditprofilesText", DisplayName = "Edit profiles" };
    /// <summary>
    /// DisplayName is the single lower-case word class; nothing here adds capitals or punctuation.
    /// </summary>
    public static ITranslatable GGclass => new Translatable() { Key = "GGclass", DisplayName = "class" };
    public static ITranslatable InvalidDeviceCode => new Translatable() { Key = "InvalidDeviceCode", DisplayName = "Invalid device code" };
    /// <summary>
    /// The key is in capitals while DisplayName is in sentence case; nothing in this file derives
    /// one string from the other.
    /// </summary>
    public static ITranslatable LASTUPDATE => new Translatable() { Key = "LASTUPDATE", DisplayName = "Last update" };
    /// <summary>
    /// States the same condition that ProcessHttpStartServer.GetCreateNssm enforces: unless
    /// int.TryParse accepts HttpStartServerCustomPort, that method returns null and no nssm service
    /// wrapper exists.
    /// </summary>
    public static ITranslatable MustCustomListenPortDescription => new Translatable() { Key = "MustCustomListenPortDescription", DisplayName = "To run the server as a Windows service, set a custom listen port first." };
    /// <summary>
    /// Title half of the pair whose Description is on the line above; the keys of such pairs match
    /// up to the final Title or Description word.
    /// </summary>
    public static ITranslatable MustCustomListenPortTitle => new Translatable() { Key = "MustCustomListenPortTitle", DisplayName = "Custom listen port required" };
    /// <summary>
    /// Names three debrid services, the same three that the AddedTo entries at the top of this
    /// group name, in two sentences.
    /// </summary>
    public static ITranslatable NoDebridServiceAvailable => new Translatable() { Key = "NoDebridServiceAvailable", DisplayName = "No debrid service is set up. Add a Real-Debrid, AllDebrid or Premiumize account in Settings." };
    public static ITranslatable NoInstantURLAvailable => new Translatable() { Key = "NoInstantURLAvailable", DisplayName = "No instant link is available for this item." };
    public static ITranslatable NoModelLoadedDescription => new Translatable() { Key = "NoModelLoadedDescription", DisplayName = "Download or pick a model on the Models page to start chatting." };
    /// <summary>
    /// Paired with NoModelLoadedDescription above, whose longer text sends the user to the Models
    /// page, labelled by WhisperUI_Code_Models.
    /// </summary>
    public static ITranslatable NoModelLoadedTitle => new Translatable() { Key = "NoModelLoadedTitle", DisplayName = "No model loaded" };
    public static ITranslatable NotFound => new Translatable() { Key = "NotFound", DisplayName = "Not found" };
    /// <summary>
    /// The Key must be spelled exactly as written here, three p's included, because it is stored as
    /// a literal string; the Title entry below follows the same spelling.
    /// </summary>
    public static ITranslatable OnlySuppportGgufFileDesc => new Translatable() { Key = "OnlySuppportGgufFileDesc", DisplayName = "Only GGUF model files (.gguf) can be loaded. Pick a GGUF model on the Models page." };
    public static ITranslatable OnlySuppportGgufFileTitle => new Translatable() { Key = "OnlySuppportGgufFileTitle", DisplayName = "Only GGUF files are supported" };
    public static ITranslatable PlaybackClearPlaybackHistoryCompleted => new Translatable() { Key = "PlaybackClearPlaybackHistoryCompleted", DisplayName = "Playback history cleared" };
    /// <summary>
    /// Same text as PasswordHello_SAVESUCCESS and close to SCORPIOX_Code_SaveCompleted, which reads
    /// just Saved; each has its own Key.
    /// </summary>
    public static ITranslatable SAVESUCCESS => new Translatable() { Key = "SAVESUCCESS", DisplayName = "Saved successfully" };
    public static ITranslatable SYNCSUCCESS => new Translatable() { Key = "SYNCSUCCESS", DisplayName = "Synced successfully" };
    /// <summary>
    /// Comes after SYNCSUCCESS because entries follow ordinal Key order, where upper-case letters
    /// sort before lower-case ones (Y before e). A new entry keeps this order only if it is placed
    /// by the same rule.
    /// </summary>
    public static ITranslatable SelectMultiple => new Translatable() { Key = "SelectMultiple", DisplayName = "Select multiple" };
    public static ITranslatable UpgradeToProVersion => new Translatable() { Key = "UpgradeToProVersion", DisplayName = "Upgrade to the Pro version to use this model" };
    /// <summary>
    /// Its Key begins with the whole UpgradeToProVersion key yet is a separate entry, holding the
    /// short text Take me there rather than the longer message above.
    /// </summary>
    public static ITranslatable UpgradeToProVersionTakeMeThere => new Translatable() { Key = "UpgradeToProVersionTakeMeThere", DisplayName = "Take me there" };
    public static ITranslatable UseAsDownloadLocation => new Translatable() { Key = "UseAsDownloadLocation", DisplayName = "Use as download location" };
    /// <summary>
    /// Differs from UseAsDownloadLocation only in the word that names the folder's purpose.
    /// </summary>
    public static ITranslatable UseAsSharingLocation => new Translatable() { Key = "UseAsSharingLocation", DisplayName = "Use as sharing location" };
    /// <summary>
    /// Last of the unprefixed shared entries. The prefixed groups below start again from A, because
    /// this shared block is ordered on its own.
    /// </summary>
    public static ITranslatable WatchlistEmpty => new Translatable() { Key = "WatchlistEmpty", DisplayName = "Your watchlist is empty" };

    // AacStudio (photo conversion page)
    public static ITranslatable AacStudio_ClickDragDropPhotoFolderHereToOpen => new Translatable() { Key = "AacStudio_ClickDragDropPhotoFolderHereToOpen", DisplayName = "Click, or drag and drop photos or a folder here to open" };
    /// <summary>
    /// Same as the entry above without the leading Click, or; the HevcStudio group further down has
    /// a matching pair for videos.
    /// </summary>
    public static ITranslatable AacStudio_DragDropPhotoFolderHereToOpen => new Translatable() { Key = "AacStudio_DragDropPhotoFolderHereToOpen", DisplayName = "Drag and drop photos or a folder here to open" };

    // Assistant Max chat
    public static ITranslatable AssistantMax_Assistant => new Translatable() { Key = "AssistantMax_Assistant", DisplayName = "Assistant Max" };
    /// <summary>
    /// Every AssistantMax key carries the app prefix, even where the text is generic, such as Ready
    /// or Error.
    /// </summary>
    public static ITranslatable AssistantMax_Copied => new Translatable() { Key = "AssistantMax_Copied", DisplayName = "Copied to clipboard" };
    /// <summary>
    /// Same DisplayName as Error_Title; the separate keys keep the two independent.
    /// </summary>
    public static ITranslatable AssistantMax_Error => new Translatable() { Key = "AssistantMax_Error", DisplayName = "Error" };
    public static ITranslatable AssistantMax_Ready => new Translatable() { Key = "AssistantMax_Ready", DisplayName = "Ready" };
    /// <summary>
    /// The trailing dots are three ASCII full stops, not a single ellipsis character.
    /// </summary>
    public static ITranslatable AssistantMax_Thinking => new Translatable() { Key = "AssistantMax_Thinking", DisplayName = "Thinking..." };
    /// <summary>
    /// Together with AssistantMax_Assistant, one of the two short name texts in this group.
    /// </summary>
    public static ITranslatable AssistantMax_You => new Translatable() { Key = "AssistantMax_You", DisplayName = "You" };

    // Recording folder dialog
    public static ITranslatable CM_PickRecordingFolder => new Translatable() { Key = "CM_PickRecordingFolder", DisplayName = "Pick folder" };

    // Remove confirmation
    public static ITranslatable CONFIRM_REMOVE_Confirm => new Translatable() { Key = "CONFIRM_REMOVE_Confirm", DisplayName = "Remove" };

    // ChatPDF
    public static ITranslatable ChatPDF_NoDocumentLoadedTitle => new Translatable() { Key = "ChatPDF_NoDocumentLoadedTitle", DisplayName = "No document loaded. Add a PDF first." };
    /// <summary>
    /// Despite the Title suffix, DisplayName holds two sentences, as ChatPDF_NoDocumentLoadedTitle
    /// above does.
    /// </summary>
    public static ITranslatable ChatPDF_NoDocumentSelectedTitle => new Translatable() { Key = "ChatPDF_NoDocumentSelectedTitle", DisplayName = "No document selected. Select a document first." };

    // Shared dialogs, TCP/IP and HTTP server pages
    public static ITranslatable Code_ClearDescription => new Translatable() { Key = "Code_ClearDescription", DisplayName = "All saved settings will be removed. Do you want to continue?" };
    /// <summary>
    /// Title half of the Clear pair; its Description warns that all saved settings will be removed
    /// and asks whether to continue.
    /// </summary>
    public static ITranslatable Code_ClearTitle => new Translatable() { Key = "Code_ClearTitle", DisplayName = "Clear settings" };
    public static ITranslatable Code_CodeSignOutTitle => new Translatable() { Key = "Code_CodeSignOutTitle", DisplayName = "Sign out" };
    public static ITranslatable Code_DeleteProfileDescription => new Translatable() { Key = "Code_DeleteProfileDescription", DisplayName = "This profile will be deleted. Do you want to continue?" };
    /// <summary>
    /// Delete-profile pair; the description follows the same two-sentence pattern as
    /// Code_ClearDescription, ending in Do you want to continue?
    /// </summary>
    public static ITranslatable Code_DeleteProfileTitle => new Translatable() { Key = "Code_DeleteProfileTitle", DisplayName = "Delete profile" };
    public static ITranslatable Code_HomePage_Advance => new Translatable() { Key = "Code_HomePage_Advance", DisplayName = "Advanced" };
    /// <summary>
    /// The HomePage keys are in ordinal order: Advance, HTTPMode, ListenAt, Logs, Port, STOP,
    /// Share, Start, TCPIP. STOP comes before Share because upper-case T sorts before lower-case h.
    /// </summary>
    public static ITranslatable Code_HomePage_HTTPMode => new Translatable() { Key = "Code_HomePage_HTTPMode", DisplayName = "HTTP mode" };
    public static ITranslatable Code_HomePage_ListenAt => new Translatable() { Key = "Code_HomePage_ListenAt", DisplayName = "Listen at" };
    public static ITranslatable Code_HomePage_Logs => new Translatable() { Key = "Code_HomePage_Logs", DisplayName = "Logs" };
    public static ITranslatable Code_HomePage_Port => new Translatable() { Key = "Code_HomePage_Port", DisplayName = "Port" };
    /// <summary>
    /// The key is in capitals, but DisplayName is Stop in sentence case, matching Start two entries
    /// down.
    /// </summary>
    public static ITranslatable Code_HomePage_STOP => new Translatable() { Key = "Code_HomePage_STOP", DisplayName = "Stop" };
    public static ITranslatable Code_HomePage_Share => new Translatable() { Key = "Code_HomePage_Share", DisplayName = "Share" };
    public static ITranslatable Code_HomePage_Start => new Translatable() { Key = "Code_HomePage_Start", DisplayName = "Start" };
    public static ITranslatable Code_HomePage_TCPIP => new Translatable() { Key = "Code_HomePage_TCPIP", DisplayName = "TCP/IP" };
    /// <summary>
    /// One of four validation texts for the listen address: can't be empty and invalid format, each
    /// for both the IP and the port.
    /// </summary>
    public static ITranslatable Code_IP_Address_CannotBe_Null => new Translatable() { Key = "Code_IP_Address_CannotBe_Null", DisplayName = "The IP address can't be empty" };
    /// <summary>
    /// Input prompts for the IP and port fields; like the ListenAt label above, the keys say
    /// Listen.
    /// </summary>
    public static ITranslatable Code_Input_Listen_IP => new Translatable() { Key = "Code_Input_Listen_IP", DisplayName = "Enter the IP address to listen at" };
    public static ITranslatable Code_Input_Listen_Port => new Translatable() { Key = "Code_Input_Listen_Port", DisplayName = "Enter the port to listen at" };
    public static ITranslatable Code_Invalid_IP_Format => new Translatable() { Key = "Code_Invalid_IP_Format", DisplayName = "Invalid IP address format" };
    public static ITranslatable Code_Invalid_Port_Format => new Translatable() { Key = "Code_Invalid_Port_Format", DisplayName = "Invalid port format" };
    /// <summary>
    /// Same OK text as SCORPIOX_Code_ResendEmail_OK, kept under a separate key.
    /// </summary>
    public static ITranslatable Code_OK => new Translatable() { Key = "Code_OK", DisplayName = "OK" };
    /// <summary>
    /// Same Pick folder text as CM_PickRecordingFolder, kept under a separate key.
    /// </summary>
    public static ITranslatable Code_PathsControl_PickFolder => new Translatable() { Key = "Code_PathsControl_PickFolder", DisplayName = "Pick folder" };
    public static ITranslatable Code_Port_CannotBe_Null => new Translatable() { Key = "Code_Port_CannotBe_Null", DisplayName = "The port can't be empty" };
    /// <summary>
    /// Same Cancel text as DLUI_Cancel. Together the sign-out texts are Title, Description, Yes and
    /// Cancel.
    /// </summary>
    public static ITranslatable Code_SignOutCancel => new Translatable() { Key = "Code_SignOutCancel", DisplayName = "Cancel" };
    public static ITranslatable Code_SignOutDescription => new Translatable() { Key = "Code_SignOutDescription", DisplayName = "Do you want to sign out?" };
    public static ITranslatable Code_SignOutYes => new Translatable() { Key = "Code_SignOutYes", DisplayName = "Yes" };

    // Dialog buttons
    public static ITranslatable DLUI_Cancel => new Translatable() { Key = "DLUI_Cancel", DisplayName = "Cancel" };
    /// <summary>
    /// The key spells NotePad with a capital P while DisplayName says Notepad; only the Key string
    /// has to stay exact.
    /// </summary>
    public static ITranslatable DLUI_EditNotePad => new Translatable() { Key = "DLUI_EditNotePad", DisplayName = "Edit in Notepad" };
    public static ITranslatable DLUI_RevealExplorer => new Translatable() { Key = "DLUI_RevealExplorer", DisplayName = "Show in File Explorer" };

    // Download Station for Synology
    public static ITranslatable DownloadStationForSynology_DownloadAdded => new Translatable() { Key = "DownloadStationForSynology_DownloadAdded", DisplayName = "Download added" };
    /// <summary>
    /// As with DownloadStationForSynology_DownloadAdded above, which repeats the shared
    /// DownloadAdded text, this group keeps its own keys even where the wording is generic.
    /// </summary>
    public static ITranslatable DownloadStationForSynology_LoginFailed => new Translatable() { Key = "DownloadStationForSynology_LoginFailed", DisplayName = "Login failed" };

    // Error dialogs
    public static ITranslatable Error_Title => new Translatable() { Key = "Error_Title", DisplayName = "Error" };

    // Headed list control
    public static ITranslatable HeaderdHListControl_SeeAll => new Translatable() { Key = "HeaderdHListControl_SeeAll", DisplayName = "See all" };

    // HeicStudio
    public static ITranslatable HeicStudio_Code_Conversion => new Translatable() { Key = "HeicStudio_Code_Conversion", DisplayName = "Conversion" };
    public static ITranslatable HeicStudio_Code_Viewer => new Translatable() { Key = "HeicStudio_Code_Viewer", DisplayName = "Viewer" };
    /// <summary>
    /// Same question as WM_DoYouWantToSetupDownloadTargetFolder, but about the folder the converted
    /// files are saved to.
    /// </summary>
    public static ITranslatable HeicStudio_DoYouWantToSetupDownloadTargetFolder => new Translatable() { Key = "HeicStudio_DoYouWantToSetupDownloadTargetFolder", DisplayName = "Do you want to choose the folder the converted files are saved to?" };
    /// <summary>
    /// Follows the question above and mirrors WM_YouCanChangeDownloadTargetFolderAnytimeInSettings;
    /// this one says output folder where the WM text says download folder.
    /// </summary>
    public static ITranslatable HeicStudio_YouCanChangeDownloadTargetFolderAnytimeInSettings => new Translatable() { Key = "HeicStudio_YouCanChangeDownloadTargetFolderAnytimeInSettings", DisplayName = "You can change the output folder at any time in Settings" };

    // HevcStudio (video conversion page)
    public static ITranslatable HevcStudio_ClickDragDropVideosFolderHereToOpen => new Translatable() { Key = "HevcStudio_ClickDragDropVideosFolderHereToOpen", DisplayName = "Click, or drag and drop videos or a folder here to open" };
    /// <summary>
    /// Video counterpart of the AacStudio pair: first the click-or-drag text, then the
    /// drag-and-drop-only text.
    /// </summary>
    public static ITranslatable HevcStudio_DragDropVideosFolderHereToOpen => new Translatable() { Key = "HevcStudio_DragDropVideosFolderHereToOpen", DisplayName = "Drag and drop videos or a folder here to open" };

    // Menus, movie details and download lists
    public static ITranslatable IXREVIK_Code_About => new Translatable() { Key = "IXREVIK_Code_About", DisplayName = "About" };
    /// <summary>
    /// The IXREVIK group holds menu words, movie-detail labels and download states. Every key has
    /// the Code_ infix except the final UIElement entry.
    /// </summary>
    public static ITranslatable IXREVIK_Code_Add => new Translatable() { Key = "IXREVIK_Code_Add", DisplayName = "Add" };
    public static ITranslatable IXREVIK_Code_Directors => new Translatable() { Key = "IXREVIK_Code_Directors", DisplayName = "Directors" };
    public static ITranslatable IXREVIK_Code_DownloadNow => new Translatable() { Key = "IXREVIK_Code_DownloadNow", DisplayName = "Download now" };
    public static ITranslatable IXREVIK_Code_DownloadWithConsole => new Translatable() { Key = "IXREVIK_Code_DownloadWithConsole", DisplayName = "Download with console" };
    /// <summary>
    /// Sorts after DownloadNow and DownloadWithConsole because lower-case i comes after upper-case
    /// N and W in ordinal order.
    /// </summary>
    public static ITranslatable IXREVIK_Code_Downloading => new Translatable() { Key = "IXREVIK_Code_Downloading", DisplayName = "Downloading" };
    public static ITranslatable IXREVIK_Code_Explore => new Translatable() { Key = "IXREVIK_Code_Explore", DisplayName = "Explore" };
    public static ITranslatable IXREVIK_Code_Genres => new Translatable() { Key = "IXREVIK_Code_Genres", DisplayName = "Genres" };
    public static ITranslatable IXREVIK_Code_Login => new Translatable() { Key = "IXREVIK_Code_Login", DisplayName = "Log in" };
    /// <summary>
    /// Despite the state-like key, DisplayName is the action Mark as not watched, as with
    /// IXREVIK_Code_Watched below.
    /// </summary>
    public static ITranslatable IXREVIK_Code_NotWatched => new Translatable() { Key = "IXREVIK_Code_NotWatched", DisplayName = "Mark as not watched" };
    public static ITranslatable IXREVIK_Code_OpenFile => new Translatable() { Key = "IXREVIK_Code_OpenFile", DisplayName = "Open file" };
    public static ITranslatable IXREVIK_Code_OriginalTitle => new Translatable() { Key = "IXREVIK_Code_OriginalTitle", DisplayName = "Original title" };
    public static ITranslatable IXREVIK_Code_Rating => new Translatable() { Key = "IXREVIK_Code_Rating", DisplayName = "Rating" };
    public static ITranslatable IXREVIK_Code_Released => new Translatable() { Key = "IXREVIK_Code_Released", DisplayName = "Released" };
    public static ITranslatable IXREVIK_Code_Review => new Translatable() { Key = "IXREVIK_Code_Review", DisplayName = "Review" };
    public static ITranslatable IXREVIK_Code_Runtime => new Translatable() { Key = "IXREVIK_Code_Runtime", DisplayName = "Runtime" };
    public static ITranslatable IXREVIK_Code_Select => new Translatable() { Key = "IXREVIK_Code_Select", DisplayName = "Select" };
    public static ITranslatable IXREVIK_Code_Settings => new Translatable() { Key = "IXREVIK_Code_Settings", DisplayName = "Settings" };
    public static ITranslatable IXREVIK_Code_SimilarTo => new Translatable() { Key = "IXREVIK_Code_SimilarTo", DisplayName = "Similar to" };
    public static ITranslatable IXREVIK_Code_Size => new Translatable() { Key = "IXREVIK_Code_Size", DisplayName = "Size" };
    public static ITranslatable IXREVIK_Code_Sort => new Translatable() { Key = "IXREVIK_Code_Sort", DisplayName = "Sort" };
    public static ITranslatable IXREVIK_Code_Stopped => new Translatable() { Key = "IXREVIK_Code_Stopped", DisplayName = "Stopped" };
    /// <summary>
    /// The key is in capitals while the text is in sentence case, as with IXREVIK_Code_YEAR.
    /// </summary>
    public static ITranslatable IXREVIK_Code_TITLE => new Translatable() { Key = "IXREVIK_Code_TITLE", DisplayName = "Title" };
    public static ITranslatable IXREVIK_Code_Waiting => new Translatable() { Key = "IXREVIK_Code_Waiting", DisplayName = "Waiting" };
    public static ITranslatable IXREVIK_Code_Watched => new Translatable() { Key = "IXREVIK_Code_Watched", DisplayName = "Mark as watched" };
    public static ITranslatable IXREVIK_Code_Writers => new Translatable() { Key = "IXREVIK_Code_Writers", DisplayName = "Writers" };
    public static ITranslatable IXREVIK_Code_YEAR => new Translatable() { Key = "IXREVIK_Code_YEAR", DisplayName = "Year" };
    /// <summary>
    /// Same Settings text as IXREVIK_Code_Settings, SCORPIOX_Code_Settings and
    /// SCORPIOX_UIElement_Settings. It sorts after every Code_ key because U follows C.
    /// </summary>
    public static ITranslatable IXREVIK_UIElement_Settings => new Translatable() { Key = "IXREVIK_UIElement_Settings", DisplayName = "Settings" };

    // LocoTTS (voice cloning)
    public static ITranslatable LocoTTS_AudioSource => new Translatable() { Key = "LocoTTS_AudioSource", DisplayName = "Audio source" };
    /// <summary>
    /// Desc partner of LocoTTS_AudioSource, telling the user to pick an audio file of the voice
    /// first.
    /// </summary>
    public static ITranslatable LocoTTS_AudioSourceDesc => new Translatable() { Key = "LocoTTS_AudioSourceDesc", DisplayName = "Pick an audio file of the voice to clone first." };
    public static ITranslatable LocoTTS_Code_NewProject => new Translatable() { Key = "LocoTTS_Code_NewProject", DisplayName = "New project" };
    public static ITranslatable LocoTTS_Code_OpenProject => new Translatable() { Key = "LocoTTS_Code_OpenProject", DisplayName = "Open project" };
    public static ITranslatable LocoTTS_Code_Speakers => new Translatable() { Key = "LocoTTS_Code_Speakers", DisplayName = "Speakers" };
    public static ITranslatable LocoTTS_Code_VoiceCloning => new Translatable() { Key = "LocoTTS_Code_VoiceCloning", DisplayName = "Voice cloning" };
    public static ITranslatable LocoTTS_CreateClone => new Translatable() { Key = "LocoTTS_CreateClone", DisplayName = "Create clone" };
    public static ITranslatable LocoTTS_UploadAudioSample => new Translatable() { Key = "LocoTTS_UploadAudioSample", DisplayName = "Upload an audio sample" };

    // Text to speech merge
    public static ITranslatable LogoTTS_InCompltePrompt => new Translatable() { Key = "LogoTTS_InCompltePrompt", DisplayName = "These lines have no audio yet" };

    // Media info (ffprobe) sections
    public static ITranslatable MediaInfoProbe_AudioStream => new Translatable() { Key = "MediaInfoProbe_AudioStream", DisplayName = "Audio stream" };
    /// <summary>
    /// The three MediaInfoProbe keys name the stream kinds Audio, Subtitle and Video, in that
    /// ordinal order.
    /// </summary>
    public static ITranslatable MediaInfoProbe_SubtitleStream => new Translatable() { Key = "MediaInfoProbe_SubtitleStream", DisplayName = "Subtitle stream" };
    public static ITranslatable MediaInfoProbe_VideoStream => new Translatable() { Key = "MediaInfoProbe_VideoStream", DisplayName = "Video stream" };

    // MegaZoom
    public static ITranslatable MegaZoom_OutputFolderPath => new Translatable() { Key = "MegaZoom_OutputFolderPath", DisplayName = "Output folder" };
    /// <summary>
    /// The text states both the condition and the remedy in two sentences;
    /// MegaZoom_OutputFolderPath above is the field label.
    /// </summary>
    public static ITranslatable MegaZoom_OutputFolderPathNotSet => new Translatable() { Key = "MegaZoom_OutputFolderPathNotSet", DisplayName = "The output folder is not set. Choose an output folder first." };

    // PDF converters
    public static ITranslatable PDFConverters_Files => new Translatable() { Key = "PDFConverters_Files", DisplayName = "files" };

    // PasswordHello
    public static ITranslatable PasswordHello_CONFIRM_REMOVE => new Translatable() { Key = "PasswordHello_CONFIRM_REMOVE", DisplayName = "Remove this item?" };
    /// <summary>
    /// Same Remove text as CONFIRM_REMOVE_Confirm; PasswordHello_CONFIRM_REMOVE above holds the
    /// matching question text.
    /// </summary>
    public static ITranslatable PasswordHello_CONFIRM_REMOVE_Confirm => new Translatable() { Key = "PasswordHello_CONFIRM_REMOVE_Confirm", DisplayName = "Remove" };
    public static ITranslatable PasswordHello_EXPORT_SUCCESS => new Translatable() { Key = "PasswordHello_EXPORT_SUCCESS", DisplayName = "Exported successfully" };
    public static ITranslatable PasswordHello_InvalidCredentials => new Translatable() { Key = "PasswordHello_InvalidCredentials", DisplayName = "Invalid credentials" };
    public static ITranslatable PasswordHello_NEW_ITEM => new Translatable() { Key = "PasswordHello_NEW_ITEM", DisplayName = "New item" };
    /// <summary>
    /// Readiness texts for Windows Hello, IsReady and NotReady; the keys say Passport while the
    /// texts say Windows Hello.
    /// </summary>
    public static ITranslatable PasswordHello_PassportStatusText_IsReady => new Translatable() { Key = "PasswordHello_PassportStatusText_IsReady", DisplayName = "Windows Hello is ready" };
    public static ITranslatable PasswordHello_PassportStatusText_NotReady => new Translatable() { Key = "PasswordHello_PassportStatusText_NotReady", DisplayName = "Windows Hello is not set up on this device" };
    /// <summary>
    /// Same text as the shared SAVESUCCESS, under its own key.
    /// </summary>
    public static ITranslatable PasswordHello_SAVESUCCESS => new Translatable() { Key = "PasswordHello_SAVESUCCESS", DisplayName = "Saved successfully" };

    // Photo pages
    public static ITranslatable PhotoColorizer_DragDropPhotosHere => new Translatable() { Key = "PhotoColorizer_DragDropPhotosHere", DisplayName = "Drag and drop photos here" };

    // PhotoMaker (default prompts)
    public static ITranslatable PhotoMaker_NegativePromptPlaceholderText => new Translatable() { Key = "PhotoMaker_NegativePromptPlaceholderText", DisplayName = "(asymmetry, worst quality, low quality, illustration, 3d, 2d, painting, cartoons, sketch), open mouth" };
    /// <summary>
    /// Like the negative prompt above, this DisplayName is prompt text rather than interface
    /// wording, yet it is stored the same way, with a Key.
    /// </summary>
    public static ITranslatable PhotoMaker_PromptPlaceholderText => new Translatable() { Key = "PhotoMaker_PromptPlaceholderText", DisplayName = "a photo of a woman img, wearing a straw hat, smiling, best quality" };

    // Login, settings store and GPU permission
    public static ITranslatable SCORPIOX_Code_AllowOnce => new Translatable() { Key = "SCORPIOX_Code_AllowOnce", DisplayName = "Allow once" };
    public static ITranslatable SCORPIOX_Code_AlwaysAllow => new Translatable() { Key = "SCORPIOX_Code_AlwaysAllow", DisplayName = "Always allow" };
    public static ITranslatable SCORPIOX_Code_BackupCompleted => new Translatable() { Key = "SCORPIOX_Code_BackupCompleted", DisplayName = "Backup completed" };
    public static ITranslatable SCORPIOX_Code_CheckEmailBox => new Translatable() { Key = "SCORPIOX_Code_CheckEmailBox", DisplayName = "We've sent an email to XXX. Check your inbox." };
    public static ITranslatable SCORPIOX_Code_ClearCompleted => new Translatable() { Key = "SCORPIOX_Code_ClearCompleted", DisplayName = "Cleared" };
    public static ITranslatable SCORPIOX_Code_EmailInvalid => new Translatable() { Key = "SCORPIOX_Code_EmailInvalid", DisplayName = "Invalid email address" };
    /// <summary>
    /// NoAccountFound has Content and Title halves, as ResendEmail does below; this group says
    /// Content where other groups say Description.
    /// </summary>
    public static ITranslatable SCORPIOX_Code_NoAccountFound_Content => new Translatable() { Key = "SCORPIOX_Code_NoAccountFound_Content", DisplayName = "No account was found for this email address. Sign up, or try again." };
    public static ITranslatable SCORPIOX_Code_NoAccountFound_Title => new Translatable() { Key = "SCORPIOX_Code_NoAccountFound_Title", DisplayName = "No account found" };
    public static ITranslatable SCORPIOX_Code_OpenFolder => new Translatable() { Key = "SCORPIOX_Code_OpenFolder", DisplayName = "Open folder" };
    public static ITranslatable SCORPIOX_Code_PassCodeWrong => new Translatable() { Key = "SCORPIOX_Code_PassCodeWrong", DisplayName = "Wrong passcode" };
    public static ITranslatable SCORPIOX_Code_PasswordWrong => new Translatable() { Key = "SCORPIOX_Code_PasswordWrong", DisplayName = "Wrong password" };
    /// <summary>
    /// The wording matches the servers shown elsewhere: WhisperUIHttpStartServer,
    /// XChatGPTHttpStartServer and StableDiffusionHttpStartServer return UseGPU from
    /// RunAsAdministrator. ProcessHttpStartServer.StartServerAsync then starts the process with the
    /// runas verb and UseShellExecute.
    /// </summary>
    public static ITranslatable SCORPIOX_Code_RequiresAdminDesc => new Translatable() { Key = "SCORPIOX_Code_RequiresAdminDesc", DisplayName = "Using the GPU needs administrator permission. Allow it, or run on the CPU." };
    public static ITranslatable SCORPIOX_Code_RequiresAdminTitle => new Translatable() { Key = "SCORPIOX_Code_RequiresAdminTitle", DisplayName = "Administrator permission required" };
    public static ITranslatable SCORPIOX_Code_ResendEmail_Content => new Translatable() { Key = "SCORPIOX_Code_ResendEmail_Content", DisplayName = "We've sent the email again. Check your inbox." };
    /// <summary>
    /// The ResendEmail group has four parts in ordinal order: Content, HelpCentre, OK and Title.
    /// HelpCentre keeps that spelling in both key and text.
    /// </summary>
    public static ITranslatable SCORPIOX_Code_ResendEmail_HelpCentre => new Translatable() { Key = "SCORPIOX_Code_ResendEmail_HelpCentre", DisplayName = "Help centre" };
    public static ITranslatable SCORPIOX_Code_ResendEmail_OK => new Translatable() { Key = "SCORPIOX_Code_ResendEmail_OK", DisplayName = "OK" };
    public static ITranslatable SCORPIOX_Code_ResendEmail_Title => new Translatable() { Key = "SCORPIOX_Code_ResendEmail_Title", DisplayName = "Email sent" };
    public static ITranslatable SCORPIOX_Code_RestoreCompleted => new Translatable() { Key = "SCORPIOX_Code_RestoreCompleted", DisplayName = "Restore completed" };
    public static ITranslatable SCORPIOX_Code_SIGNUP => new Translatable() { Key = "SCORPIOX_Code_SIGNUP", DisplayName = "Sign up" };
    /// <summary>
    /// Saved is shorter than the shared SAVESUCCESS text Saved successfully; separate keys keep
    /// them apart.
    /// </summary>
    public static ITranslatable SCORPIOX_Code_SaveCompleted => new Translatable() { Key = "SCORPIOX_Code_SaveCompleted", DisplayName = "Saved" };
    public static ITranslatable SCORPIOX_Code_Settings => new Translatable() { Key = "SCORPIOX_Code_Settings", DisplayName = "Settings" };
    public static ITranslatable SCORPIOX_Code_TRYAGAIN => new Translatable() { Key = "SCORPIOX_Code_TRYAGAIN", DisplayName = "Try again" };
    public static ITranslatable SCORPIOX_Code_TestFailed => new Translatable() { Key = "SCORPIOX_Code_TestFailed", DisplayName = "Test failed" };
    /// <summary>
    /// The DisplayName ties saving to a prior connection test, while SCORPIOX_Code_TestFailed above
    /// reports the failing case.
    /// </summary>
    public static ITranslatable SCORPIOX_Code_UnableToSaveTest => new Translatable() { Key = "SCORPIOX_Code_UnableToSaveTest", DisplayName = "Unable to save: test the connection first" };
    /// <summary>
    /// Use CPU is the alternative that the RequiresAdminDesc text offers to running elevated.
    /// </summary>
    public static ITranslatable SCORPIOX_Code_UseCPU => new Translatable() { Key = "SCORPIOX_Code_UseCPU", DisplayName = "Use CPU" };
    public static ITranslatable SCORPIOX_UIElement_Settings => new Translatable() { Key = "SCORPIOX_UIElement_Settings", DisplayName = "Settings" };

    // Downloader
    public static ITranslatable SDownloader_SearchDownload => new Translatable() { Key = "SDownloader_SearchDownload", DisplayName = "Search and download" };

    // Subtitle generator
    public static ITranslatable SRTGen_EditFile => new Translatable() { Key = "SRTGen_EditFile", DisplayName = "Edit file" };
    public static ITranslatable SRTGen_SaveAs => new Translatable() { Key = "SRTGen_SaveAs", DisplayName = "Save as" };
    public static ITranslatable SRTGen_TaskCompleted => new Translatable() { Key = "SRTGen_TaskCompleted", DisplayName = "Task completed" };

    // Stable Diffusion (default prompt)
    public static ITranslatable StableDiffusion_PromptTest => new Translatable() { Key = "StableDiffusion_PromptTest", DisplayName = "a photo of an astronaut riding a horse on mars" };

    // Voice clone removal
    public static ITranslatable TTS_VoiceCloneDeleteDescription => new Translatable() { Key = "TTS_VoiceCloneDeleteDescription", DisplayName = "This cloned voice will be deleted. Do you want to continue?" };
    /// <summary>
    /// Title partner of TTS_VoiceCloneDeleteDescription, which uses the same Do you want to
    /// continue? pattern as Code_DeleteProfileDescription.
    /// </summary>
    public static ITranslatable TTS_VoiceCloneDeleteTitle => new Translatable() { Key = "TTS_VoiceCloneDeleteTitle", DisplayName = "Delete cloned voice" };

    // Playback and casting
    public static ITranslatable TT_Download => new Translatable() { Key = "TT_Download", DisplayName = "Download" };
    /// <summary>
    /// TT_PLAY and TT_RESUME have capitalised keys while Download, PairDevice, StopCasting and
    /// UnpairDevice do not; DisplayName is in sentence case throughout.
    /// </summary>
    public static ITranslatable TT_PLAY => new Translatable() { Key = "TT_PLAY", DisplayName = "Play" };
    public static ITranslatable TT_PairDevice => new Translatable() { Key = "TT_PairDevice", DisplayName = "Pair device" };
    public static ITranslatable TT_RESUME => new Translatable() { Key = "TT_RESUME", DisplayName = "Resume" };
    public static ITranslatable TT_StopCasting => new Translatable() { Key = "TT_StopCasting", DisplayName = "Stop casting" };
    public static ITranslatable TT_UnpairDevice => new Translatable() { Key = "TT_UnpairDevice", DisplayName = "Unpair device" };

    // VoiceMaker
    public static ITranslatable VoiceMaker_Description => new Translatable() { Key = "VoiceMaker_Description", DisplayName = "Description" };
    /// <summary>
    /// The escaped quotes put a sample voice description in literal double quotes; the e.g. is part
    /// of the shown text.
    /// </summary>
    public static ITranslatable VoiceMaker_DescriptionDesc => new Translatable() { Key = "VoiceMaker_DescriptionDesc", DisplayName = "Describe the voice: gender, age, tone, pace and accent, e.g. \"A calm middle-aged male voice with a British accent.\"" };
    public static ITranslatable VoiceMaker_Examples => new Translatable() { Key = "VoiceMaker_Examples", DisplayName = "Examples" };
    public static ITranslatable VoiceMaker_Prompt => new Translatable() { Key = "VoiceMaker_Prompt", DisplayName = "Prompt" };
    /// <summary>
    /// PromptDesc says the prompt is the text that will be spoken, while DescriptionDesc above
    /// describes the voice itself.
    /// </summary>
    public static ITranslatable VoiceMaker_PromptDesc => new Translatable() { Key = "VoiceMaker_PromptDesc", DisplayName = "The text the voice will speak." };

    // Downloads and subtitles
    public static ITranslatable WM_Canceled => new Translatable() { Key = "WM_Canceled", DisplayName = "Canceled" };
    /// <summary>
    /// Mirrors HeicStudio_DoYouWantToSetupDownloadTargetFolder, but about downloads rather than
    /// converted files.
    /// </summary>
    public static ITranslatable WM_DoYouWantToSetupDownloadTargetFolder => new Translatable() { Key = "WM_DoYouWantToSetupDownloadTargetFolder", DisplayName = "Do you want to choose the folder downloads are saved to?" };
    public static ITranslatable WM_DownloadCompleted => new Translatable() { Key = "WM_DownloadCompleted", DisplayName = "Download completed" };
    public static ITranslatable WM_DownloadSizeInvalid => new Translatable() { Key = "WM_DownloadSizeInvalid", DisplayName = "The download size is invalid" };
    /// <summary>
    /// Time left here versus Estimated time left for WhisperUI_Code_ExpectTimeArrival; separate
    /// keys, separate texts.
    /// </summary>
    public static ITranslatable WM_ExpectedCompletion => new Translatable() { Key = "WM_ExpectedCompletion", DisplayName = "Time left" };
    public static ITranslatable WM_Paused => new Translatable() { Key = "WM_Paused", DisplayName = "Paused" };
    /// <summary>
    /// The key spells Subtile as written, while WM_SubtitleFounded_Part1 below uses Subtitle, so
    /// the two keys do not share a stem.
    /// </summary>
    public static ITranslatable WM_SubtileNotFound => new Translatable() { Key = "WM_SubtileNotFound", DisplayName = "No subtitles found" };
    /// <summary>
    /// Despite the Part1 suffix, DisplayName is the complete phrase Subtitles found.
    /// </summary>
    public static ITranslatable WM_SubtitleFounded_Part1 => new Translatable() { Key = "WM_SubtitleFounded_Part1", DisplayName = "Subtitles found" };
    public static ITranslatable WM_YouCanChangeDownloadTargetFolderAnytimeInSettings => new Translatable() { Key = "WM_YouCanChangeDownloadTargetFolderAnytimeInSettings", DisplayName = "You can change the download folder at any time in Settings" };

    // Shell menus, dictation and editor dialogs
    public static ITranslatable WhisperUI_Code_Chat => new Translatable() { Key = "WhisperUI_Code_Chat", DisplayName = "Chat" };
    public static ITranslatable WhisperUI_Code_ChatPDF => new Translatable() { Key = "WhisperUI_Code_ChatPDF", DisplayName = "Chat PDF" };
    public static ITranslatable WhisperUI_Code_Convert => new Translatable() { Key = "WhisperUI_Code_Convert", DisplayName = "Convert" };
    public static ITranslatable WhisperUI_Code_Edit => new Translatable() { Key = "WhisperUI_Code_Edit", DisplayName = "Edit" };
    /// <summary>
    /// Close to WM_ExpectedCompletion in meaning, with the longer wording Estimated time left.
    /// </summary>
    public static ITranslatable WhisperUI_Code_ExpectTimeArrival => new Translatable() { Key = "WhisperUI_Code_ExpectTimeArrival", DisplayName = "Estimated time left" };
    public static ITranslatable WhisperUI_Code_Home => new Translatable() { Key = "WhisperUI_Code_Home", DisplayName = "Home" };
    public static ITranslatable WhisperUI_Code_Live => new Translatable() { Key = "WhisperUI_Code_Live", DisplayName = "Live" };
    public static ITranslatable WhisperUI_Code_LlamaChat => new Translatable() { Key = "WhisperUI_Code_LlamaChat", DisplayName = "Llama Chat" };
    public static ITranslatable WhisperUI_Code_Models => new Translatable() { Key = "WhisperUI_Code_Models", DisplayName = "Models" };
    public static ITranslatable WhisperUI_Code_Organize => new Translatable() { Key = "WhisperUI_Code_Organize", DisplayName = "Organize" };
    public static ITranslatable WhisperUI_Code_Security => new Translatable() { Key = "WhisperUI_Code_Security", DisplayName = "Security" };
    public static ITranslatable WhisperUI_Code_TTS => new Translatable() { Key = "WhisperUI_Code_TTS", DisplayName = "Text to Speech" };
    public static ITranslatable WhisperUI_Code_TotalTimeSpent => new Translatable() { Key = "WhisperUI_Code_TotalTimeSpent", DisplayName = "Total time spent" };
    public static ITranslatable WhisperUI_Code_Transcribe => new Translatable() { Key = "WhisperUI_Code_Transcribe", DisplayName = "Transcribe" };
    /// <summary>
    /// VectorsAPI and VidQA keep their short forms only in the key; their DisplayNames spell them
    /// out as Vectors API and Video Q&amp;A.
    /// </summary>
    public static ITranslatable WhisperUI_Code_VectorsAPI => new Translatable() { Key = "WhisperUI_Code_VectorsAPI", DisplayName = "Vectors API" };
    public static ITranslatable WhisperUI_Code_VidQA => new Translatable() { Key = "WhisperUI_Code_VidQA", DisplayName = "Video Q&A" };
    public static ITranslatable WhisperUI_GotoEditor => new Translatable() { Key = "WhisperUI_GotoEditor", DisplayName = "Go to editor" };
    /// <summary>
    /// A question, while WhisperUI_GotoEditor above holds the matching Go to editor text.
    /// </summary>
    public static ITranslatable WhisperUI_GotoEditorTitle => new Translatable() { Key = "WhisperUI_GotoEditorTitle", DisplayName = "Open the transcript in the editor?" };
    public static ITranslatable WhisperUI_Save => new Translatable() { Key = "WhisperUI_Save", DisplayName = "Save" };
    /// <summary>
    /// Like WhisperUI_GotoEditorTitle, a question ending in a question mark; WhisperUI_Save above
    /// holds the plain Save text.
    /// </summary>
    public static ITranslatable WhisperUI_SaveDictationRecordingTitle => new Translatable() { Key = "WhisperUI_SaveDictationRecordingTitle", DisplayName = "Save the dictation recording?" };

    // Whisper models
    public static ITranslatable Whisper_Code_PreferQuality => new Translatable() { Key = "Whisper_Code_PreferQuality", DisplayName = "Prefer quality" };
    /// <summary>
    /// The last group, because Whisper_ sorts after WhisperUI_: the underscore comes after
    /// upper-case U in ordinal order. PreferQuality and PreferSpeed are the two texts of the pair.
    /// </summary>
    public static ITranslatable Whisper_Code_PreferSpeed => new Translatable() { Key = "Whisper_Code_PreferSpeed", DisplayName = "Prefer speed" };
}
