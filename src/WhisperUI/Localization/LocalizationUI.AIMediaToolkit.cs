/*
 * Supplies the user-facing default English texts for an image generator, a cocktail browser, an
 * SSH command assistant, an FFmpeg command builder and a media toolkit, as static properties on
 * the shared partial LocalizationUI class. Each property builds a fresh
 * SetttingsGroup.Translatable that pairs a Key string, spelled the same as the property name, with
 * a DisplayName text. The properties keep no state and none reads another, so they can be read in
 * any order and from any point. A few texts are composite-format templates whose numbered
 * placeholders have to be filled by whoever formats them.
 */
using dalnefen.Toolkit14;
namespace WhisperUI
{
    public static partial class LocalizationUI
    {
        /// <summary>
        /// Each read of this expression-bodied property runs new and returns a separate
        /// Translatable object. Two reads therefore never give the same instance, and changing Key
        /// or DisplayName on a returned object leaves later reads at the values written here.
        /// </summary>
        public static ITranslatable AIPhotoGenerator_PromptEnhanced => new SetttingsGroup.Translatable() { Key = "AIPhotoGenerator_PromptEnhanced", DisplayName = "Prompt enhanced" };
        public static ITranslatable AIPhotoGenerator_HistoryItemLoaded => new SetttingsGroup.Translatable() { Key = "AIPhotoGenerator_HistoryItemLoaded", DisplayName = "History item loaded" };
        /// <summary>
        /// Key is a string literal written apart from the property name. Renaming the property
        /// leaves the key untouched, and editing the literal changes the Key callers receive even
        /// though the property name still matches the old spelling.
        /// </summary>
        public static ITranslatable AIPhotoGenerator_UnsupportedFormat => new SetttingsGroup.Translatable() { Key = "AIPhotoGenerator_UnsupportedFormat", DisplayName = "Unsupported file format" };
        public static ITranslatable AIPhotoGenerator_DropToAdd => new SetttingsGroup.Translatable() { Key = "AIPhotoGenerator_DropToAdd", DisplayName = "Drop to add" };
        /// <summary>
        /// The default text "Error" also appears under AISSH_Error. The keys differ, so each can be
        /// given its own wording without affecting the other.
        /// </summary>
        public static ITranslatable AIPhotoGenerator_ErrorTitle => new SetttingsGroup.Translatable() { Key = "AIPhotoGenerator_ErrorTitle", DisplayName = "Error" };
        /// <summary>
        /// A full sentence with no placeholders, so it can be shown as is without formatting
        /// arguments.
        /// </summary>
        public static ITranslatable AIPhotoGenerator_EmptyPrompt => new SetttingsGroup.Translatable() { Key = "AIPhotoGenerator_EmptyPrompt", DisplayName = "Please enter a prompt to generate an image" };
        public static ITranslatable AIPhotoGenerator_TaskCompleted => new SetttingsGroup.Translatable() { Key = "AIPhotoGenerator_TaskCompleted", DisplayName = "Task Completed" };
        /// <summary>
        /// The "(optional)" wording is only part of the default text. Nothing in this property
        /// marks any input as optional.
        /// </summary>
        public static ITranslatable AIPhotoGenerator_NoInputImage => new SetttingsGroup.Translatable() { Key = "AIPhotoGenerator_NoInputImage", DisplayName = "No input image (optional)" };
        public static ITranslatable AIPhotoGenerator_Browse => new SetttingsGroup.Translatable() { Key = "AIPhotoGenerator_Browse", DisplayName = "Browse" };
        public static ITranslatable AIPhotoGenerator_BrowseInputImage => new SetttingsGroup.Translatable() { Key = "AIPhotoGenerator_BrowseInputImage", DisplayName = "Browse for input image" };
        /// <summary>
        /// The key says StopResponding while the default text is only "Stop". Key and text are
        /// independent strings, so a shorter or longer caption needs no key change.
        /// </summary>
        public static ITranslatable AIPhotoGenerator_StopResponding => new SetttingsGroup.Translatable() { Key = "AIPhotoGenerator_StopResponding", DisplayName = "Stop" };
        public static ITranslatable AIPhotoGenerator_GeneratingTip => new SetttingsGroup.Translatable() { Key = "AIPhotoGenerator_GeneratingTip", DisplayName = "This may take a moment. Higher quality images take longer." };
        /// <summary>
        /// The trailing "..." is a literal part of the text, not a placeholder.
        /// </summary>
        public static ITranslatable AIPhotoGenerator_EnhancingPrompt => new SetttingsGroup.Translatable() { Key = "AIPhotoGenerator_EnhancingPrompt", DisplayName = "Enhancing prompt with AI..." };

        // AI Cocktails Localization
        public static ITranslatable AICocktails_SearchPlaceholder => new SetttingsGroup.Translatable() { Key = "AICocktails_SearchPlaceholder", DisplayName = "Search cocktails..." };
        /// <summary>
        /// Previous and Next are separate keys, so each direction can be translated on its own.
        /// </summary>
        public static ITranslatable AICocktails_Previous => new SetttingsGroup.Translatable() { Key = "AICocktails_Previous", DisplayName = "Previous" };
        public static ITranslatable AICocktails_Next => new SetttingsGroup.Translatable() { Key = "AICocktails_Next", DisplayName = "Next" };
        public static ITranslatable AICocktails_TapToFlip => new SetttingsGroup.Translatable() { Key = "AICocktails_TapToFlip", DisplayName = "Tap to flip" };
        /// <summary>
        /// The capital letters in INGREDIENTS come straight from the literal, and nothing here
        /// changes case. A translation has to supply its own casing, and the same holds for EXPLORE
        /// below.
        /// </summary>
        public static ITranslatable AICocktails_Ingredients => new SetttingsGroup.Translatable() { Key = "AICocktails_Ingredients", DisplayName = "INGREDIENTS" };
        public static ITranslatable AICocktails_History => new SetttingsGroup.Translatable() { Key = "AICocktails_History", DisplayName = "History" };
        public static ITranslatable AICocktails_HowToMake => new SetttingsGroup.Translatable() { Key = "AICocktails_HowToMake", DisplayName = "How to Make" };
        public static ITranslatable AICocktails_Explore => new SetttingsGroup.Translatable() { Key = "AICocktails_Explore", DisplayName = "EXPLORE" };
        public static ITranslatable AICocktails_AIBartender => new SetttingsGroup.Translatable() { Key = "AICocktails_AIBartender", DisplayName = "AI Bartender" };
        /// <summary>
        /// Ends in "..." as literal text. There are no braces, so no argument is expected.
        /// </summary>
        public static ITranslatable AICocktails_AskQuestion => new SetttingsGroup.Translatable() { Key = "AICocktails_AskQuestion", DisplayName = "Ask about this cocktail..." };

        // AI SSH Localization
        public static ITranslatable AISSH_Host => new SetttingsGroup.Translatable() { Key = "AISSH_Host", DisplayName = "Host" };
        /// <summary>
        /// The AISSH_ prefix keeps these keys apart from identically worded entries in other
        /// groups, such as AISSH_Copy versus AIMediaToolkit_Copy.
        /// </summary>
        public static ITranslatable AISSH_Port => new SetttingsGroup.Translatable() { Key = "AISSH_Port", DisplayName = "Port" };
        public static ITranslatable AISSH_Username => new SetttingsGroup.Translatable() { Key = "AISSH_Username", DisplayName = "Username" };
        public static ITranslatable AISSH_Password => new SetttingsGroup.Translatable() { Key = "AISSH_Password", DisplayName = "Password" };
        /// <summary>
        /// This is a separate key from AISSH_Password, so the label and the hint inside the field
        /// are translated independently.
        /// </summary>
        public static ITranslatable AISSH_PasswordPlaceholder => new SetttingsGroup.Translatable() { Key = "AISSH_PasswordPlaceholder", DisplayName = "Enter password" };
        public static ITranslatable AISSH_ClearHistory => new SetttingsGroup.Translatable() { Key = "AISSH_ClearHistory", DisplayName = "Clear History" };
        public static ITranslatable AISSH_CopyTooltip => new SetttingsGroup.Translatable() { Key = "AISSH_CopyTooltip", DisplayName = "Copy to clipboard" };
        public static ITranslatable AISSH_GeneratedCommand => new SetttingsGroup.Translatable() { Key = "AISSH_GeneratedCommand", DisplayName = "Generated Command" };
        public static ITranslatable AISSH_Execute => new SetttingsGroup.Translatable() { Key = "AISSH_Execute", DisplayName = "Execute" };
        public static ITranslatable AISSH_Copy => new SetttingsGroup.Translatable() { Key = "AISSH_Copy", DisplayName = "Copy" };
        public static ITranslatable AISSH_Cancel => new SetttingsGroup.Translatable() { Key = "AISSH_Cancel", DisplayName = "Cancel" };
        public static ITranslatable AISSH_InputPlaceholder => new SetttingsGroup.Translatable() { Key = "AISSH_InputPlaceholder", DisplayName = "Describe what you want to do..." };
        public static ITranslatable AISSH_Generate => new SetttingsGroup.Translatable() { Key = "AISSH_Generate", DisplayName = "Generate" };
        public static ITranslatable AISSH_You => new SetttingsGroup.Translatable() { Key = "AISSH_You", DisplayName = "You" };
        public static ITranslatable AISSH_Error => new SetttingsGroup.Translatable() { Key = "AISSH_Error", DisplayName = "Error" };
        public static ITranslatable AISSH_Output => new SetttingsGroup.Translatable() { Key = "AISSH_Output", DisplayName = "Output" };
        public static ITranslatable AISSH_Executing => new SetttingsGroup.Translatable() { Key = "AISSH_Executing", DisplayName = "Executing" };
        public static ITranslatable AISSH_ExecutionError => new SetttingsGroup.Translatable() { Key = "AISSH_ExecutionError", DisplayName = "Execution Error" };
        public static ITranslatable AISSH_Info => new SetttingsGroup.Translatable() { Key = "AISSH_Info", DisplayName = "Info" };
        /// <summary>
        /// Disconnected, Connecting, Connected and ConnectionFailed are plain status words with no
        /// placeholders.
        /// </summary>
        public static ITranslatable AISSH_Disconnected => new SetttingsGroup.Translatable() { Key = "AISSH_Disconnected", DisplayName = "Disconnected" };
        public static ITranslatable AISSH_Connecting => new SetttingsGroup.Translatable() { Key = "AISSH_Connecting", DisplayName = "Connecting" };
        public static ITranslatable AISSH_Connected => new SetttingsGroup.Translatable() { Key = "AISSH_Connected", DisplayName = "Connected" };
        public static ITranslatable AISSH_ConnectionFailed => new SetttingsGroup.Translatable() { Key = "AISSH_ConnectionFailed", DisplayName = "Connection Failed" };
        /// <summary>
        /// {0} is a composite-format placeholder, so the text expects one argument. With "timeout"
        /// it reads "Failed to generate command: timeout". A translation that drops {0} loses the
        /// argument without an error, while literal braces in a translation must be doubled as {{
        /// and }} or formatting throws.
        /// </summary>
        public static ITranslatable AISSH_FailedToGenerateCommand => new SetttingsGroup.Translatable() { Key = "AISSH_FailedToGenerateCommand", DisplayName = "Failed to generate command: {0}" };
        public static ITranslatable AISSH_PleaseConnectFirst => new SetttingsGroup.Translatable() { Key = "AISSH_PleaseConnectFirst", DisplayName = "Please connect to SSH server first" };
        /// <summary>
        /// Has no placeholder, unlike the failure texts on either side of it.
        /// </summary>
        public static ITranslatable AISSH_NoOutput => new SetttingsGroup.Translatable() { Key = "AISSH_NoOutput", DisplayName = "Command executed with no output" };
        /// <summary>
        /// Has the same one-argument shape as AISSH_FailedToGenerateCommand. Any {1} added to a
        /// translation would need a second argument, or formatting raises FormatException.
        /// </summary>
        public static ITranslatable AISSH_FailedToExecuteCommand => new SetttingsGroup.Translatable() { Key = "AISSH_FailedToExecuteCommand", DisplayName = "Failed to execute command: {0}" };
        public static ITranslatable AISSH_CommandCopied => new SetttingsGroup.Translatable() { Key = "AISSH_CommandCopied", DisplayName = "Command copied to clipboard" };
        public static ITranslatable AISSH_SessionEnded => new SetttingsGroup.Translatable() { Key = "AISSH_SessionEnded", DisplayName = "SSH session ended" };
        /// <summary>
        /// Plain sentence with no arguments. The three fields it names match the three separate
        /// labels AISSH_Host, AISSH_Username and AISSH_Password, but the text does not mention
        /// AISSH_Port.
        /// </summary>
        public static ITranslatable AISSH_PleaseEnterCredentials => new SetttingsGroup.Translatable() { Key = "AISSH_PleaseEnterCredentials", DisplayName = "Please enter host, username, and password" };
        /// <summary>
        /// Uses three placeholders. Filled with root, host1 and 22 in that order, it reads
        /// "Connecting to root@host1:22...". A translation may move the numbered placeholders
        /// around, but any index of 3 or more without a matching argument raises FormatException.
        /// </summary>
        public static ITranslatable AISSH_ConnectingTo => new SetttingsGroup.Translatable() { Key = "AISSH_ConnectingTo", DisplayName = "Connecting to {0}@{1}:{2}..." };
        /// <summary>
        /// Uses the same {0}@{1}:{2} order as AISSH_ConnectingTo, so both need the same arguments
        /// in the same order to print the same target.
        /// </summary>
        public static ITranslatable AISSH_SuccessfullyConnected => new SetttingsGroup.Translatable() { Key = "AISSH_SuccessfullyConnected", DisplayName = "Successfully connected to {0}@{1}:{2}" };
        /// <summary>
        /// One argument, the same shape as the other "Failed to ..." texts in this group.
        /// </summary>
        public static ITranslatable AISSH_FailedToConnect => new SetttingsGroup.Translatable() { Key = "AISSH_FailedToConnect", DisplayName = "Failed to connect: {0}" };
        /// <summary>
        /// Connect and Disconnect are action captions, kept under different keys from the status
        /// words Connected and Disconnected above.
        /// </summary>
        public static ITranslatable AISSH_Connect => new SetttingsGroup.Translatable() { Key = "AISSH_Connect", DisplayName = "Connect" };
        public static ITranslatable AISSH_Disconnect => new SetttingsGroup.Translatable() { Key = "AISSH_Disconnect", DisplayName = "Disconnect" };

        // AI FFmpeg Localization
        public static ITranslatable AIFFmpeg_SelectMediaFile => new SetttingsGroup.Translatable() { Key = "AIFFmpeg_SelectMediaFile", DisplayName = "Select a media file..." };
        public static ITranslatable AIFFmpeg_Browse => new SetttingsGroup.Translatable() { Key = "AIFFmpeg_Browse", DisplayName = "Browse" };
        public static ITranslatable AIFFmpeg_WhatToDo => new SetttingsGroup.Translatable() { Key = "AIFFmpeg_WhatToDo", DisplayName = "What would you like to do with this file?" };
        /// <summary>
        /// Single quotes inside the double-quoted C# literal need no escaping. The quoted examples
        /// are plain text and contain no braces, so the whole string formats safely even if it is
        /// passed through composite formatting.
        /// </summary>
        public static ITranslatable AIFFmpeg_PromptPlaceholder => new SetttingsGroup.Translatable() { Key = "AIFFmpeg_PromptPlaceholder", DisplayName = "Examples: 'Convert to MP3', 'Extract audio only', 'Resize to 720p', 'Add subtitles'" };
        public static ITranslatable AIFFmpeg_OrChooseOperation => new SetttingsGroup.Translatable() { Key = "AIFFmpeg_OrChooseOperation", DisplayName = "Or choose a common operation:" };
        public static ITranslatable AIFFmpeg_ExtractAudio => new SetttingsGroup.Translatable() { Key = "AIFFmpeg_ExtractAudio", DisplayName = "Extract Audio" };
        /// <summary>
        /// The text reads "Convert to MP4", while AIMediaToolkit_ConvertMP4 reads "Convert MP4".
        /// Changing one does not change the other.
        /// </summary>
        public static ITranslatable AIFFmpeg_ConvertToMP4 => new SetttingsGroup.Translatable() { Key = "AIFFmpeg_ConvertToMP4", DisplayName = "Convert to MP4" };
        public static ITranslatable AIFFmpeg_Resize720p => new SetttingsGroup.Translatable() { Key = "AIFFmpeg_Resize720p", DisplayName = "Resize 720p" };
        public static ITranslatable AIFFmpeg_Compress => new SetttingsGroup.Translatable() { Key = "AIFFmpeg_Compress", DisplayName = "Compress" };
        public static ITranslatable AIFFmpeg_GenerateCommand => new SetttingsGroup.Translatable() { Key = "AIFFmpeg_GenerateCommand", DisplayName = "Generate FFmpeg Command" };
        /// <summary>
        /// The trailing colon is part of this text. AISSH_GeneratedCommand has the same words
        /// without it.
        /// </summary>
        public static ITranslatable AIFFmpeg_GeneratedCommand => new SetttingsGroup.Translatable() { Key = "AIFFmpeg_GeneratedCommand", DisplayName = "Generated Command:" };
        public static ITranslatable AIFFmpeg_ExecuteConversion => new SetttingsGroup.Translatable() { Key = "AIFFmpeg_ExecuteConversion", DisplayName = "Execute Conversion" };
        public static ITranslatable AIFFmpeg_SaveCommand => new SetttingsGroup.Translatable() { Key = "AIFFmpeg_SaveCommand", DisplayName = "Save Command" };
        /// <summary>
        /// One of the three action captions that follow the generated command, each under its own
        /// key.
        /// </summary>
        public static ITranslatable AIFFmpeg_ShowMediaDetails => new SetttingsGroup.Translatable() { Key = "AIFFmpeg_ShowMediaDetails", DisplayName = "Show Media Details" };

        // AI Media Toolkit Localization
        public static ITranslatable AIMediaToolkit_MediaInput => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_MediaInput", DisplayName = "Media Input" };
        /// <summary>
        /// DropMediaFile and OrClickToBrowse are two separate keys. Each is translated alone, so
        /// neither text can depend on the word order of the other.
        /// </summary>
        public static ITranslatable AIMediaToolkit_DropMediaFile => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_DropMediaFile", DisplayName = "Drop media file here" };
        public static ITranslatable AIMediaToolkit_OrClickToBrowse => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_OrClickToBrowse", DisplayName = "or click to browse" };
        public static ITranslatable AIMediaToolkit_ChangeFileTooltip => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_ChangeFileTooltip", DisplayName = "Change file" };
        public static ITranslatable AIMediaToolkit_ClearFileTooltip => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_ClearFileTooltip", DisplayName = "Clear file" };
        /// <summary>
        /// VIDEO, AUDIO and IMAGE are uppercase in the literal itself. Their title-case
        /// counterparts VideoInfo, AudioInfo and ImageInfo are separate keys.
        /// </summary>
        public static ITranslatable AIMediaToolkit_Video => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Video", DisplayName = "VIDEO" };
        public static ITranslatable AIMediaToolkit_Audio => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Audio", DisplayName = "AUDIO" };
        public static ITranslatable AIMediaToolkit_Image => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Image", DisplayName = "IMAGE" };
        public static ITranslatable AIMediaToolkit_VideoInfo => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_VideoInfo", DisplayName = "Video Info" };
        public static ITranslatable AIMediaToolkit_AudioInfo => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_AudioInfo", DisplayName = "Audio Info" };
        public static ITranslatable AIMediaToolkit_ImageInfo => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_ImageInfo", DisplayName = "Image Info" };
        /// <summary>
        /// These field labels carry no units or placeholders. Any value shown beside them is not
        /// part of these texts.
        /// </summary>
        public static ITranslatable AIMediaToolkit_FileSize => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_FileSize", DisplayName = "File Size" };
        public static ITranslatable AIMediaToolkit_Resolution => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Resolution", DisplayName = "Resolution" };
        public static ITranslatable AIMediaToolkit_Duration => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Duration", DisplayName = "Duration" };
        public static ITranslatable AIMediaToolkit_Codec => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Codec", DisplayName = "Codec" };
        public static ITranslatable AIMediaToolkit_Framerate => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Framerate", DisplayName = "Framerate" };
        public static ITranslatable AIMediaToolkit_Bitrate => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Bitrate", DisplayName = "Bitrate" };
        public static ITranslatable AIMediaToolkit_Format => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Format", DisplayName = "Format" };
        /// <summary>
        /// Sample Rate and Channels are short labels with no placeholders, like the other field
        /// labels in this block.
        /// </summary>
        public static ITranslatable AIMediaToolkit_SampleRate => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_SampleRate", DisplayName = "Sample Rate" };
        public static ITranslatable AIMediaToolkit_Channels => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Channels", DisplayName = "Channels" };
        public static ITranslatable AIMediaToolkit_Dimensions => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Dimensions", DisplayName = "Dimensions" };
        public static ITranslatable AIMediaToolkit_ColorDepth => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_ColorDepth", DisplayName = "Color Depth" };
        /// <summary>
        /// Starts the action captions that follow. Several of them repeat texts from the AIFFmpeg_
        /// group but under their own keys.
        /// </summary>
        public static ITranslatable AIMediaToolkit_QuickActions => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_QuickActions", DisplayName = "Quick Actions" };
        public static ITranslatable AIMediaToolkit_ConvertMP4 => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_ConvertMP4", DisplayName = "Convert MP4" };
        /// <summary>
        /// The text is the same as AIFFmpeg_Resize720p, but the key differs, so the two can be
        /// translated differently.
        /// </summary>
        public static ITranslatable AIMediaToolkit_Resize720p => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Resize720p", DisplayName = "Resize 720p" };
        public static ITranslatable AIMediaToolkit_ExtractAudio => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_ExtractAudio", DisplayName = "Extract Audio" };
        public static ITranslatable AIMediaToolkit_Compress => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Compress", DisplayName = "Compress" };
        public static ITranslatable AIMediaToolkit_TrimVideo => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_TrimVideo", DisplayName = "Trim Video" };
        /// <summary>
        /// The "2x" is literal text. No number is formatted into it.
        /// </summary>
        public static ITranslatable AIMediaToolkit_Speed2x => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Speed2x", DisplayName = "Speed 2x" };
        public static ITranslatable AIMediaToolkit_ConvertMP3 => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_ConvertMP3", DisplayName = "Convert MP3" };
        /// <summary>
        /// Single-word caption. Like Compress, it shares its wording with no other key in this
        /// file.
        /// </summary>
        public static ITranslatable AIMediaToolkit_Normalize => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Normalize", DisplayName = "Normalize" };
        public static ITranslatable AIMediaToolkit_TrimAudio => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_TrimAudio", DisplayName = "Trim Audio" };
        public static ITranslatable AIMediaToolkit_BoostVolume => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_BoostVolume", DisplayName = "Boost Volume" };
        public static ITranslatable AIMediaToolkit_ConvertWAV => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_ConvertWAV", DisplayName = "Convert WAV" };
        public static ITranslatable AIMediaToolkit_ConvertJPG => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_ConvertJPG", DisplayName = "Convert JPG" };
        /// <summary>
        /// The "%" is a literal character. Unlike braces, it has no special meaning in composite
        /// formatting, so "Resize 50%" needs no escaping.
        /// </summary>
        public static ITranslatable AIMediaToolkit_Resize50 => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Resize50", DisplayName = "Resize 50%" };
        public static ITranslatable AIMediaToolkit_CreateVideo => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_CreateVideo", DisplayName = "Create Video" };
        /// <summary>
        /// The degree sign is a non-ASCII character in the literal. The source file's encoding must
        /// keep it for the default text to display as written.
        /// </summary>
        public static ITranslatable AIMediaToolkit_Rotate90 => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Rotate90", DisplayName = "Rotate 90°" };
        public static ITranslatable AIMediaToolkit_Crop => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Crop", DisplayName = "Crop" };
        public static ITranslatable AIMediaToolkit_AIAssistant => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_AIAssistant", DisplayName = "AI Media Assistant" };
        /// <summary>
        /// Full sentence with no placeholders. It is shown as one text, not built from the Convert
        /// and Extract captions that follow.
        /// </summary>
        public static ITranslatable AIMediaToolkit_SelectMediaHint => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_SelectMediaHint", DisplayName = "Select a media file and describe what you want to do" };
        public static ITranslatable AIMediaToolkit_Convert => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Convert", DisplayName = "Convert" };
        public static ITranslatable AIMediaToolkit_Extract => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Extract", DisplayName = "Extract" };
        public static ITranslatable AIMediaToolkit_Execute => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Execute", DisplayName = "Execute" };
        /// <summary>
        /// New entries here need a property name unique across every part of the partial class,
        /// which the compiler checks. They also need a Key literal, and a duplicate Key string is
        /// not caught by the compiler.
        /// </summary>
        public static ITranslatable AIMediaToolkit_Copy => new SetttingsGroup.Translatable() { Key = "AIMediaToolkit_Copy", DisplayName = "Copy" };
    }


}
