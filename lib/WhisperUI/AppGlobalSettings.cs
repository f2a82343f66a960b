/*
 * Exposes the app's settings as static properties, each reading and writing one string in
 * SettingService under the property's own name. Get converts the stored text back into the
 * property's type with the invariant culture, and falls back to the given default when nothing is
 * stored or the text doesn't convert. Set stores invariant text and raises the static
 * PropertyChanged with the same name. A second group of flags tells which app of the code base is
 * running by matching the app-name part of the package family name; two of these flags take
 * nullable runtime overrides. Helpers choose the UI culture and the folder for produced files, and
 * AppPackageFiles opens files from the install folder.
 */
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using dalnefen.Toolkit14;

namespace WhisperUI;

/// <summary>
/// The app's settings (persisted as invariant strings through SettingService, the same store the
/// SettingsAccessor of the settings pages writes) and which of the apps built from this code base runs.
/// </summary>
public static partial class AppGlobalSettings
{
    /// <summary>
    /// The event is static, so the sender is always null. Listeners tell settings apart only by the
    /// property name in the event arguments.
    /// </summary>
    public static event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Public so that code can announce a change to a value that no Set call covers.
    /// </summary>
    public static void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));

    /// <summary>
    /// The key is the name of the calling property, so renaming a property starts it again from its
    /// default and leaves the old stored text behind. For example, "1.5" read for a double returns
    /// 1.5. Reading "abc" for an int throws inside ChangeType and returns the default.
    /// </summary>
    static T Get<T>(T defaultValue, [CallerMemberName] string key = null)
    {
        var text = SettingService.Get<string>(key, null);
        // Defaults apply only to missing text. A stored "0" is still returned as 0, even where the
        // default is 4.
        if (text == null) return defaultValue;
        try
        {
            // For a nullable T the conversion targets the underlying type, so a bool? reads "True"
            // as true. The invariant culture makes "0.5" parse the same way in every UI language.
            return (T)Convert.ChangeType(text, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    static void Set<T>(T value, [CallerMemberName] string key = null)
    {
        // Values are written as invariant text (true becomes "True", 0.5 becomes "0.5"), which is
        // the form Get reads back.
        SettingService.Set(key, value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture));
        // Raised after the store call and named by the property key, even when the new value
        // equals the old one.
        RaisePropertyChanged(key);
    }

    /// <summary>Overrides the package identity (AppInfo.PackageFamilyName) so a run or a test picks the app.</summary>
    public static string AppDebuggingIdentity { get => Get(string.Empty); set => Set(value); }

    /// <summary>True when the app-name part of the package family name ("Publisher.AppName_hash" or "AppName") is <paramref name="appName"/>.</summary>
    public static bool IsApp(string appName)
    {
        string family;
        try
        {
            // Reading the package identity can throw; any exception means "not this app".
            family = AppInfo.PackageFamilyName;
        }
        catch (Exception)
        {
            return false;
        }
        // An empty family name, like a failed read, makes every package-based flag false.
        if (string.IsNullOrEmpty(family)) return false;
        // Example: "Publisher.AppName_hash" splits to "Publisher.AppName", and taking the text
        // after the last dot leaves "AppName". With no dot, LastIndexOf returns -1, the start
        // index becomes 0 and the whole part is kept.
        var name = family.Split('_')[0];
        name = name.Substring(name.LastIndexOf('.') + 1);
        // The comparison is case-insensitive but exact, so "appname" matches "AppName" and a
        // longer name that merely begins with it does not.
        return string.Equals(name, appName, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// When set, these override the package check for their app; null falls back to the check.
    /// </summary>
    public static bool? RuntimeIsMegaZoomApp { get; set; }
    public static bool? RuntimeIsAIPhotoVideoUpscalerApp { get; set; }
    /// <summary>
    /// Each flag calls IsApp again on every read, and none of them is cached. Here a non-null
    /// runtime override wins, and otherwise the package name decides.
    /// </summary>
    public static bool IsMegaZoomApp => RuntimeIsMegaZoomApp ?? IsApp("MegaZoom");
    /// <summary>
    /// The order is the runtime override, then the stored IsAIPhotoVideoUpscalerAppForced setting,
    /// then the package name.
    /// </summary>
    public static bool IsAIPhotoVideoUpscalerApp => RuntimeIsAIPhotoVideoUpscalerApp ?? (IsAIPhotoVideoUpscalerAppForced || IsApp("AIPhotoVideoUpscaler"));
    public static bool IsAIAskTubeApp => IsApp("AIAskTube");
    public static bool IsAICocktailsEssentialsApp => IsApp("AICocktailsEssentials");
    public static bool IsAICurrencyApp => IsApp("AICurrency");
    public static bool IsAIDOCXGeneratorApp => IsApp("AIDOCXGenerator");
    public static bool IsAIDOCXQnAApp => IsApp("AIDOCXQnA");
    public static bool IsAIFFmpegApp => IsApp("AIFFmpeg");
    public static bool IsAIFaceCloneApp => IsApp("AIFaceClone");
    public static bool IsAIFormatConverterApp => IsApp("AIFormatConverter");
    public static bool IsAIImageQnAApp => IsApp("AIImageQnA");
    public static bool IsAIMediaToolkitApp => IsApp("AIMediaToolkit");
    public static bool IsAIOCRApp => IsApp("AIOCR");
    public static bool IsAIPDFGeneratorApp => IsApp("AIPDFGenerator");
    public static bool IsAIPDFQnAApp => IsApp("AIPDFQnA");
    public static bool IsAIPPTXGeneratorApp => IsApp("AIPPTXGenerator");
    public static bool IsAIPPTXQnAApp => IsApp("AIPPTXQnA");
    public static bool IsAIPhotoGeneratorApp => IsApp("AIPhotoGenerator");
    public static bool IsAIPhotoOpsApp => IsApp("AIPhotoOps");
    public static bool IsAIPhotoVideoEnhancerApp => IsApp("AIPhotoVideoEnhancer");
    public static bool IsAIPhotoVideoFaceChangerApp => IsApp("AIPhotoVideoFaceChanger");
    public static bool IsAIPowerShellApp => IsApp("AIPowerShell");
    public static bool IsAISQLQueryBuilderApp => IsApp("AISQLQueryBuilder");
    public static bool IsAISSHApp => IsApp("AISSH");
    public static bool IsAITextTranslatorApp => IsApp("AITextTranslator");
    public static bool IsAITinyBananaApp => IsApp("AITinyBanana");
    public static bool IsAIVideoCreatorApp => IsApp("AIVideoCreator");
    public static bool IsAIVideoFrameRateEnhancherApp => IsApp("AIVideoFrameRateEnhancher");
    /// <summary>
    /// True for either of two app names. It calls IsApp directly, so neither
    /// RuntimeIsAIPhotoVideoUpscalerApp nor the forced setting changes it.
    /// </summary>
    public static bool IsAIVideoUpscalerApp => IsApp("AIVideoUpscaler") || IsApp("AIPhotoVideoUpscaler");
    public static bool IsAIVoiceCloneApp => IsApp("AIVoiceClone");
    public static bool IsAIVoiceTypingApp => IsApp("AIVoiceTyping");
    public static bool IsAIXLSXGeneratorApp => IsApp("AIXLSXGenerator");
    public static bool IsAIXLSXQnAApp => IsApp("AIXLSXQnA");
    public static bool IsAacStudioApp => IsApp("AacStudio");
    public static bool IsAppGeneratorApp => IsApp("AppGenerator");
    public static bool IsAssistantMaxApp => IsApp("AssistantMax");
    public static bool IsAzureOpenAIChatApp => IsApp("AzureOpenAIChat");
    public static bool IsBase64DecodeEncodeApp => IsApp("Base64DecodeEncode");
    public static bool IsBatchPhotoColorizerApp => IsApp("BatchPhotoColorizer");
    public static bool IsBatchPhotoFaceChangerApp => IsApp("BatchPhotoFaceChanger");
    public static bool IsChatGGUFApp => IsApp("ChatGGUF");
    public static bool IsChatGPTApp => IsApp("ChatGPT");
    public static bool IsChatPDFApp => IsApp("ChatPDF");
    public static bool IsChatVideoApp => IsApp("ChatVideo");
    public static bool IsCodeLlamaApp => IsApp("CodeLlama");
    public static bool IsConvertCaseApp => IsApp("ConvertCase");
    public static bool IsDownloadStationForSynologyApp => IsApp("DownloadStationForSynology");
    /// <summary>
    /// Because the match is exact, a package whose app name only starts with this text, such as the
    /// download-station name below, does not count as this app.
    /// </summary>
    public static bool IsDownloaderApp => IsApp("Downloader");
    public static bool IsDroidApp => IsApp("Droid");
    public static bool IsEmailExporterApp => IsApp("EmailExporter");
    public static bool IsFRPCUIApp => IsApp("FRPCUI");
    /// <summary>FaceFusion and its siblings (face swap studio, face clone, batch colorizer/face changer) all run facefusion.</summary>
    public static bool IsFaceFusionApp => IsApp("FaceFusion") || IsFaceSwapStudioApp || IsAIFaceCloneApp || IsBatchPhotoColorizerApp || IsBatchPhotoFaceChangerApp;
    /// <summary>
    /// This flag is also folded into IsFaceFusionApp above, which groups this app with the face
    /// clone and the two batch photo apps.
    /// </summary>
    public static bool IsFaceSwapStudioApp => IsApp("FaceSwapStudio");
    public static bool IsFastTranscribeApp => IsApp("FastTranscribe");
    public static bool IsFasterSpeechStudioApp => IsApp("FasterSpeechStudio");
    public static bool IsFasterTTSApp => IsApp("FasterTTS");
    public static bool IsFasterWhisperApp => IsApp("FasterWhisper");
    public static bool IsGemma7BChatApp => IsApp("Gemma7BChat");
    public static bool IsHeicStudioApp => IsApp("HeicStudio");
    public static bool IsHevcStudioApp => IsApp("HevcStudio");
    public static bool IsIELTSWordApp => IsApp("IELTSWord");
    public static bool IsIOSApp => IsApp("IOS");
    public static bool IsImageConversionStudioApp => IsApp("ImageConversionStudio");
    public static bool IsImagineItApp => IsApp("ImagineIt");
    public static bool IsInstantMicToTextApp => IsApp("InstantMicToText");
    public static bool IsIntelliAIChatApp => IsApp("IntelliAIChat");
    public static bool IsJustNotepadApp => IsApp("JustNotepad");
    public static bool IsLLAMA2App => IsApp("LLAMA2");
    /// <summary>
    /// The trailing digit is part of the compared name, so this flag and the one above it never
    /// hold at the same time.
    /// </summary>
    public static bool IsLLAMA3App => IsApp("LLAMA3");
    public static bool IsLLaVAApp => IsApp("LLaVA");
    public static bool IsMACCATALYSTApp => IsApp("MACCATALYST");
    public static bool IsMagnetIOApp => IsApp("MagnetIO");
    public static bool IsMediaInfoProbeApp => IsApp("MediaInfoProbe");
    public static bool IsMistral7BApp => IsApp("Mistral7B");
    public static bool IsPDFConverterApp => IsApp("PDFConverter");
    public static bool IsPasswordHello2App => IsApp("PasswordHello2");
    public static bool IsPhi3MiniApp => IsApp("Phi3Mini");
    public static bool IsPhotoMakerAIApp => IsApp("PhotoMakerAI");
    public static bool IsPhotoVideoColorizerApp => IsApp("PhotoVideoColorizer");
    public static bool IsPixelPioneerApp => IsApp("PixelPioneer");
    public static bool IsPodcastDLApp => IsApp("PodcastDL");
    public static bool IsSD3ModelApp => IsApp("SD3Model");
    public static bool IsSQLDatabaseExporterApp => IsApp("SQLDatabaseExporter");
    public static bool IsSRTGenApp => IsApp("SRTGen");
    public static bool IsScorpioMediaServerApp => IsApp("ScorpioMediaServer");
    public static bool IsScorpioPlayerApp => IsApp("ScorpioPlayer");
    public static bool IsSkiaMacOSApp => IsApp("SkiaMacOS");
    public static bool IsSoftDeckApp => IsApp("SoftDeck");
    public static bool IsStableDiffusionApp => IsApp("StableDiffusion");
    public static bool IsSubtitleDownloaderApp => IsApp("SubtitleDownloader");
    public static bool IsSubtitleTranslatorApp => IsApp("SubtitleTranslator");
    public static bool IsTSQLFormatterApp => IsApp("TSQLFormatter");
    public static bool IsTTSApp => IsApp("TTS");
    public static bool IsTranscribeProApp => IsApp("TranscribePro");
    public static bool IsTranslateProApp => IsApp("TranslatePro");
    public static bool IsTranslatorGPTApp => IsApp("TranslatorGPT");
    public static bool IsUTCNowApp => IsApp("UTCNow");
    public static bool IsUWPApp => IsApp("UWP");
    public static bool IsUno5App => IsApp("Uno5");
    public static bool IsVectorsAPIApp => IsApp("VectorsAPI");
    public static bool IsVideoMakerApp => IsApp("VideoMaker");
    public static bool IsVoiceAssistantApp => IsApp("VoiceAssistant");
    public static bool IsVoiceMakerApp => IsApp("VoiceMaker");
    public static bool IsWhisperUIApp => IsApp("WhisperUI");
    public static bool IsYouTubeNextApp => IsApp("YouTubeNext");
    public static bool IsYtDlpApp => IsApp("YtDlp");
    /// <summary>
    /// Distinct from IsYtDlpApp because the match is exact; a package with this app name leaves
    /// IsYtDlpApp false.
    /// </summary>
    public static bool IsYtDlpMusicApp => IsApp("YtDlpMusic");

    /// <summary>This code base is the WinUI 3 build.</summary>
    public static bool IsWINUI3 => true;

    /// <summary>The files installed with the app.</summary>
    public static AppPackageFiles AppPackage { get; } = new();

    /// <summary>
    /// Resolved from the container on every read; the property holds no instance of its own.
    /// </summary>
    public static SettingsAccessor CurrentSettingsAccessor => IoCContainer.Instancce.GetInstance<SettingsAccessor>();

    /// <summary>
    /// An alias that reads the ModelFilePathForLLM setting on each access.
    /// </summary>
    public static string GetLlamaModelPath => ModelFilePathForLLM;

    /// <summary>Applies the "Language" setting (a culture name; empty = system language) to the UI culture.</summary>
    public static void SetUserLanguage()
    {
        // Read straight from the store under the fixed key "Language" rather than through Get, so
        // no conversion or default applies.
        var language = SettingService.Get<string>("Language", null);
        // An unknown culture name throws CultureNotFoundException, which is swallowed, so the UI
        // culture stays as it was.
        try
        {
            // A missing or empty value selects the installed system UI culture, and a name such as
            // "fr-FR" selects that culture.
            var culture = string.IsNullOrEmpty(language) ? CultureInfo.InstalledUICulture : CultureInfo.GetCultureInfo(language);
            // Sets the default for threads created later as well as the culture of the calling
            // thread.
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentUICulture = culture;
        }
        catch (CultureNotFoundException)
        {
        }
    }

    /// <summary>
    /// Integer ids stored as text; they read as 0 until something is stored.
    /// </summary>
    public static int FasterWhisperProfileID { get => Get(0); set => Set(value); }
    public static int ConversationStyleProfileID { get => Get(0); set => Set(value); }

    /// <summary>Currency codes shown by the currency app (stored comma-separated).</summary>
    public static List<string> AICurrencyDisplayedCodes { get => GetList(); set => SetList(value); }
    /// <summary>
    /// Stored in the same comma-separated form as AICurrencyDisplayedCodes.
    /// </summary>
    public static List<string> AICurrencyFrequentlyUsed { get => GetList(); set => SetList(value); }

    /// <summary>
    /// The key is passed on explicitly because otherwise Get's own caller-name parameter would
    /// receive "GetList". Example: "USD,,EUR" reads as USD and EUR, and nothing stored reads as an
    /// empty list. Each read builds a new list, so adding to it stores nothing until the property
    /// is assigned.
    /// </summary>
    static List<string> GetList([CallerMemberName] string key = null) => Get(string.Empty, key).Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();

    /// <summary>
    /// Items are joined with commas, so an item that contains a comma reads back as two items. A
    /// null list is passed to Set as null.
    /// </summary>
    static void SetList(List<string> value, [CallerMemberName] string key = null) => Set(value == null ? null : string.Join(",", value), key);

    /// <summary>The preferred window size: the saved WindowWidth/WindowHeight, else 1280 x 800.</summary>
    public static global::Windows.Foundation.Size PreferWindowSize => WindowWidth > 0 && WindowHeight > 0
        ? new global::Windows.Foundation.Size(WindowWidth, WindowHeight)
        : new global::Windows.Foundation.Size(1280, 800);

    /// <summary>A short vibration where the device supports it (desktop: none).</summary>
    public static void TryVibration()
    {
    }

    /// <summary>The user's Downloads folder, when it exists.</summary>
    public static bool TryGetDownloadsFolder(out string folder)
    {
        // An empty profile path leaves folder null and returns false.
        var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        folder = string.IsNullOrEmpty(home) ? null : Path.Combine(home, "Downloads");
        // The path is set whenever a profile folder is known, even when the method returns false
        // because that folder doesn't exist.
        return folder != null && Directory.Exists(folder);
    }

    /// <summary>Where produced files are saved: the chosen save location, else Downloads, else the app's save folder.</summary>
    public static Task<string> GetDownloadLocationAsync()
    {
        // The stored path is used only when all three checks hold: the option is on, a path is
        // stored, and that directory exists at this moment.
        if (UseSaveLocation && SaveLocationPath.IsNotEmptyItems() && Directory.Exists(SaveLocationPath))
        {
            // Completes synchronously; the Task form only suits callers that await.
            return Task.FromResult(SaveLocationPath);
        }
        // Otherwise falls back to the user's Downloads folder, and failing that to the save folder
        // from XamarinExtension.
        return Task.FromResult(TryGetDownloadsFolder(out var downloads) ? downloads : XamarinExtension.GetSaveFolder("Downloads"));
    }

    /// <summary>
    /// These booleans default to false unless another default is given. Stored "True" or "False"
    /// converts through bool parsing, and any other text falls back to the default.
    /// </summary>
    public static bool AIVoiceTypingAutoTypeEnabled { get => Get(false); set => Set(value); }
    public static bool AIVoiceTypingHotkeyAlt { get => Get(false); set => Set(value); }
    public static bool AIVoiceTypingHotkeyCtrl { get => Get(false); set => Set(value); }
    public static bool AIVoiceTypingHotkeyEnabled { get => Get(false); set => Set(value); }
    public static bool AIVoiceTypingHotkeyShift { get => Get(false); set => Set(value); }
    public static bool AdaptiveTheme { get => Get(false); set => Set(value); }
    public static bool AllowRemoteControl { get => Get(false); set => Set(value); }
    public static bool AutheticationEnabled { get => Get(false); set => Set(value); }
    public static bool AutomaticPlayNext { get => Get(false); set => Set(value); }
    public static bool CastToDevice { get => Get(false); set => Set(value); }
    public static bool ContinuePlaybackEnable { get => Get(false); set => Set(value); }
    /// <summary>
    /// These three flags are separate keys, and nothing here keeps only one of them true.
    /// </summary>
    public static bool ContinuePlaybackPresentTypeAutomatic { get => Get(false); set => Set(value); }
    public static bool ContinuePlaybackPresentTypeFixed { get => Get(false); set => Set(value); }
    public static bool ContinuePlaybackPresentTypePercentage { get => Get(false); set => Set(value); }
    public static bool ConvertToMono { get => Get(false); set => Set(value); }
    public static bool EnableCountingDown { get => Get(false); set => Set(value); }
    public static bool EnableTTAMode { get => Get(false); set => Set(value); }
    public static bool ExcludeOnedrive { get => Get(false); set => Set(value); }
    public static bool FaceFusionKeepTemp { get => Get(false); set => Set(value); }
    public static bool FaceFusionSkipAudio { get => Get(false); set => Set(value); }
    public static bool FloatWindowAlwaysOnTop { get => Get(false); set => Set(value); }
    public static bool FloatWindowIsResize { get => Get(false); set => Set(value); }
    public static bool FloatWindowIsTransparent { get => Get(false); set => Set(value); }
    /// <summary>
    /// One of the few booleans that default to true, along with IsFirstTime,
    /// TSQLFormatter_UppercaseKeywords and UTCNowIs24HourFormat.
    /// </summary>
    public static bool HasAspNetCore { get => Get(true); set => Set(value); }
    public static bool HttpStartServer { get => Get(false); set => Set(value); }
    public static bool HttpStartServerAnyIP { get => Get(false); set => Set(value); }
    public static bool IXREVIKDisplayFileName { get => Get(false); set => Set(value); }
    public static bool IgnoreCache { get => Get(false); set => Set(value); }
    public static bool IgnoreTrimCacheCache { get => Get(false); set => Set(value); }
    public static bool ImageUpscaleDouble { get => Get(false); set => Set(value); }
    /// <summary>
    /// Stored through ImagineItImageGenerationMode: true writes "Cloud" and false writes "Local".
    /// Any other text, including the empty default, reads as false because the comparison is exact
    /// and case-sensitive. The change event then names ImagineItImageGenerationMode, not this
    /// property.
    /// </summary>
    public static bool ImagineItUseCloudGeneration { get => ImagineItImageGenerationMode == "Cloud"; set => ImagineItImageGenerationMode = value ? "Cloud" : "Local"; }
    /// <summary>
    /// Read by IsAIPhotoVideoUpscalerApp when no runtime override is set.
    /// </summary>
    public static bool IsAIPhotoVideoUpscalerAppForced { get => Get(false); set => Set(value); }
    public static bool IsAITerminal { get => Get(false); set => Set(value); }
    /// <summary>
    /// Reads true until something stores false.
    /// </summary>
    public static bool IsFirstTime { get => Get(true); set => Set(value); }
    public static bool IsLicenseActive { get => Get(false); set => Set(value); }
    public static bool NotepadAutoLanguage { get => Get(false); set => Set(value); }
    public static bool NotepadWordWrap { get => Get(false); set => Set(value); }
    public static bool OfficialPlayer { get => Get(false); set => Set(value); }
    public static bool PROBABILITYLIMITEnabled { get => Get(false); set => Set(value); }
    public static bool PhotoMakerIsAsian { get => Get(false); set => Set(value); }
    public static bool PodcastDlOverride { get => Get(false); set => Set(value); }
    public static bool PodcastDlReverse { get => Get(false); set => Set(value); }
    public static bool PreferLevel30Playback { get => Get(false); set => Set(value); }
    public static bool RenderAsMarkdown { get => Get(false); set => Set(value); }
    public static bool ShareAnalytics { get => Get(false); set => Set(value); }
    public static bool ShowDeviceCode { get => Get(false); set => Set(value); }
    public static bool ShowOneExamples { get => Get(false); set => Set(value); }
    public static bool StableDiffusionEnableLora { get => Get(false); set => Set(value); }
    public static bool StableDiffusionUpscale2 { get => Get(false); set => Set(value); }
    public static bool StableDiffusionUseGPU { get => Get(false); set => Set(value); }
    public static bool StableDiffusionVaeOnCPU { get => Get(false); set => Set(value); }
    public static bool TSQLFormatter_UppercaseKeywords { get => Get(true); set => Set(value); }
    public static bool TTSAskedChangedFolder { get => Get(false); set => Set(value); }
    public static bool TTSForceCPU { get => Get(false); set => Set(value); }
    public static bool TranslatorKeepOriginalText { get => Get(false); set => Set(value); }
    public static bool TranslatorTranslateTextAtFirstLine { get => Get(false); set => Set(value); }
    public static bool UTCNowIs24HourFormat { get => Get(true); set => Set(value); }
    public static bool UTCNowIsPinnedToTop { get => Get(false); set => Set(value); }
    public static bool UseBackgroundImage { get => Get(false); set => Set(value); }
    public static bool UseChatGPT { get => Get(false); set => Set(value); }
    public static bool UseCustomFontColor { get => Get(false); set => Set(value); }
    /// <summary>
    /// Independent of UseLightTheme below; nothing here stops both from being true.
    /// </summary>
    public static bool UseDarkTheme { get => Get(false); set => Set(value); }
    public static bool UseDetectDeviceLost { get => Get(false); set => Set(value); }
    public static bool UseFFmpegListDevices { get => Get(false); set => Set(value); }
    public static bool UseFloatWindow { get => Get(false); set => Set(value); }
    public static bool UseLightTheme { get => Get(false); set => Set(value); }
    public static bool UseNotHomePageCache { get => Get(false); set => Set(value); }
    public static bool UseOllama { get => Get(false); set => Set(value); }
    public static bool UseProxy { get => Get(false); set => Set(value); }
    /// <summary>
    /// Gates SaveLocationPath inside GetDownloadLocationAsync.
    /// </summary>
    public static bool UseSaveLocation { get => Get(false); set => Set(value); }
    public static bool UseStatelessExecutor { get => Get(false); set => Set(value); }
    public static bool UseSystemDecoder { get => Get(false); set => Set(value); }
    public static bool UseSystemDecoderForTrailer { get => Get(false); set => Set(value); }
    public static bool UseWebBrowserPlayer { get => Get(false); set => Set(value); }
    public static bool VideoMakerForceImages { get => Get(false); set => Set(value); }
    public static bool VideoMakerRandomizeSeed { get => Get(false); set => Set(value); }
    public static bool WhisperDebug { get => Get(false); set => Set(value); }
    public static bool WhisperDisplayCLI { get => Get(false); set => Set(value); }
    public static bool WhisperTaskTranslate { get => Get(false); set => Set(value); }
    public static bool WindowAlwaysOnTop { get => Get(false); set => Set(value); }
    public static bool XChatGPTChatLLMModelParamsEmbeddingMode { get => Get(false); set => Set(value); }
    public static bool XChatGPTChatLLMModelParamsEnabled { get => Get(false); set => Set(value); }
    public static bool XChatGPTChatLLMModelParamsMulMatQ { get => Get(false); set => Set(value); }
    public static bool XChatGPTChatLLMModelParamsPerplexity { get => Get(false); set => Set(value); }
    public static bool XChatGPTChatLLMModelParamsUseFp16Memory { get => Get(false); set => Set(value); }
    public static bool XChatGPTChatLLMModelParamsUseMemoryLock { get => Get(false); set => Set(value); }
    public static bool XChatGPTChatLLMModelParamsUseMemorymap { get => Get(false); set => Set(value); }
    public static bool XChatGPTChatLLMModelParamsVocabOnly { get => Get(false); set => Set(value); }
    public static bool XChatGPTChatLLMShowConversationStyleControl { get => Get(false); set => Set(value); }
    public static bool XChatGPTChatLLMShowLogoControl { get => Get(false); set => Set(value); }
    public static bool XChatGPTChatLLMShowPreviewLabelControl { get => Get(false); set => Set(value); }
    public static bool XChatGPTChatLLMShowPromptCards { get => Get(false); set => Set(value); }
    public static bool XChatGPTHotkeyEnabled { get => Get(false); set => Set(value); }
    public static bool XChatGPTSpeechEnabled { get => Get(false); set => Set(value); }
    public static bool XChatGPTUseGPU { get => Get(false); set => Set(value); }
    public static bool XChatGPTUserSpeechEndBeepEnabled { get => Get(false); set => Set(value); }
    public static bool XChatGPTUserSpeechStartBeepEnabled { get => Get(false); set => Set(value); }
    public static bool YtDlpWriteAutoSubs { get => Get(false); set => Set(value); }
    public static bool YtDlpWriteSubs { get => Get(false); set => Set(value); }
    /// <summary>
    /// Doubles default to 0, except TTSVoiceSpeed, which defaults to 1. Invariant text such as
    /// "7.5" reads back as 7.5.
    /// </summary>
    public static double PhotoMakerStyleRatio { get => Get(0d); set => Set(value); }
    public static double StableDiffusionCFGScale { get => Get(0d); set => Set(value); }
    public static double StableDiffusionHeight { get => Get(0d); set => Set(value); }
    public static double StableDiffusionSteps { get => Get(0d); set => Set(value); }
    public static double StableDiffusionWidth { get => Get(0d); set => Set(value); }
    public static double TTSVoiceSpeed { get => Get(1d); set => Set(value); }
    public static double VideoMakerGuidanceScale { get => Get(0d); set => Set(value); }
    /// <summary>
    /// Floats convert the same way through Single; text that doesn't parse gives 0.
    /// </summary>
    public static float XChatGPTChatLLMInferenceParamsRepeatPenalty { get => Get(0f); set => Set(value); }
    public static float XChatGPTChatLLMInferenceParamsTemperature { get => Get(0f); set => Set(value); }
    public static float XChatGPTChatLLMInferenceParamsTopP { get => Get(0f); set => Set(value); }
    /// <summary>
    /// Integers default to 0 unless another default is given. Text too large for an int throws
    /// inside ChangeType and reads as the default. No range is enforced here.
    /// </summary>
    public static int AISSSHPort { get => Get(0); set => Set(value); }
    public static int AIVoiceTypingHotkeyKey { get => Get(0); set => Set(value); }
    public static int ButtonSize { get => Get(0); set => Set(value); }
    public static int ColumnsCount { get => Get(0); set => Set(value); }
    public static int ContinuePlaybackFixedMinutes { get => Get(0); set => Set(value); }
    /// <summary>
    /// Any stored int is returned as it is; no check limits it to 0 to 100.
    /// </summary>
    public static int ContinuePlaybackPercentage { get => Get(0); set => Set(value); }
    public static int DSFSPort { get => Get(0); set => Set(value); }
    /// <summary>
    /// The default of 4 applies only while nothing is stored.
    /// </summary>
    public static int ParallelThreadCount { get => Get(4); set => Set(value); }
    public static int PodcastDlAttempts { get => Get(0); set => Set(value); }
    public static int PodcastDlLimit { get => Get(0); set => Set(value); }
    public static int PodcastDlOffset { get => Get(0); set => Set(value); }
    public static int PodcastDlThreads { get => Get(0); set => Set(value); }
    public static int PrimarySubtitleFontSize { get => Get(0); set => Set(value); }
    public static int ProfileID { get => Get(0); set => Set(value); }
    public static int RowsCount { get => Get(0); set => Set(value); }
    /// <summary>
    /// Defaults to 3600 seconds, which is one hour.
    /// </summary>
    public static int StableDiffusionTimeoutSeconds { get => Get(3600); set => Set(value); }
    public static int SubtitleStyleIndex { get => Get(0); set => Set(value); }
    public static int SutitleOpacity { get => Get(0); set => Set(value); }
    /// <summary>
    /// This and the next two settings default to 2, 120 and 4.
    /// </summary>
    public static int TSQLFormatter_LinesBetweenQueries { get => Get(2); set => Set(value); }
    public static int TSQLFormatter_MaxLineWidth { get => Get(120); set => Set(value); }
    public static int TSQLFormatter_SpacesPerTab { get => Get(4); set => Set(value); }
    public static int TTSCumulativeDelay { get => Get(0); set => Set(value); }
    /// <summary>
    /// Defaults to 100.
    /// </summary>
    public static int TTSVolume { get => Get(100); set => Set(value); }
    public static int XChatGPTChatLLMInferenceParamsMaxTokens { get => Get(0); set => Set(value); }
    public static int XChatGPTChatLLMInferenceParamsRepeatLastTokensCount { get => Get(0); set => Set(value); }
    public static int XChatGPTChatLLMInferenceParamsTopK { get => Get(0); set => Set(value); }
    public static int XChatGPTChatLLMModelParamsBatchSize { get => Get(0); set => Set(value); }
    public static int XChatGPTChatLLMModelParamsBatchThreads { get => Get(0); set => Set(value); }
    public static int XChatGPTChatLLMModelParamsContextSize { get => Get(0); set => Set(value); }
    public static int XChatGPTChatLLMModelParamsGpuLayerCount { get => Get(0); set => Set(value); }
    public static int XChatGPTChatLLMModelParamsMainGpu { get => Get(0); set => Set(value); }
    public static int XChatGPTChatLLMModelParamsSeed { get => Get(0); set => Set(value); }
    public static int XChatGPTChatLLMModelParamsThreads { get => Get(0); set => Set(value); }
    /// <summary>
    /// This and the next two settings default to 60, 300 and 600 seconds.
    /// </summary>
    public static int XChatGPTChatLLMStopSeconds { get => Get(60); set => Set(value); }
    public static int XChatGPTChatLLMStopSecondsLong { get => Get(300); set => Set(value); }
    public static int XChatGPTChatLLMTimeoutSeconds { get => Get(600); set => Set(value); }
    /// <summary>
    /// Strings come back exactly as stored, because ChangeType from string to string does no
    /// parsing; only a missing entry yields the default.
    /// </summary>
    public static string AICurrencyLastSelected { get => Get(string.Empty); set => Set(value); }
    public static string AISSSHHost { get => Get(string.Empty); set => Set(value); }
    public static string AISSSHPassword { get => Get(string.Empty); set => Set(value); }
    public static string AISSSHUsername { get => Get(string.Empty); set => Set(value); }
    public static string AppDebuggingVersionNumber { get => Get(string.Empty); set => Set(value); }
    public static string AssistantVoiceGender { get => Get(string.Empty); set => Set(value); }
    public static string AudioBitRate { get => Get(string.Empty); set => Set(value); }
    public static string AudioSamplingRate { get => Get(string.Empty); set => Set(value); }
    public static string AutheticationPassword { get => Get(string.Empty); set => Set(value); }
    public static string AutheticationUserName { get => Get(string.Empty); set => Set(value); }
    public static string AzureOpenAIDeploymentName { get => Get(string.Empty); set => Set(value); }
    public static string AzureOpenAIEndpoint { get => Get(string.Empty); set => Set(value); }
    public static string AzureOpenAIKey { get => Get(string.Empty); set => Set(value); }
    public static string CurrentDevice { get => Get(string.Empty); set => Set(value); }
    public static string DSFSNasAddress { get => Get(string.Empty); set => Set(value); }
    public static string DSFSPassword { get => Get(string.Empty); set => Set(value); }
    /// <summary>
    /// Defaults to "http" while unset.
    /// </summary>
    public static string DSFSProtocol { get => Get("http"); set => Set(value); }
    public static string DSFSUsername { get => Get(string.Empty); set => Set(value); }
    public static string DeviceCode { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionExecutionProviders { get => Get(string.Empty); set => Set(value); }
    /// <summary>
    /// Numeric-looking settings in this group are kept as strings, so no parsing or range check
    /// happens here.
    /// </summary>
    public static string FaceFusionExecutionQueueCount { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionExecutionThreadCount { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceAnalyserAge { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceAnalyserGender { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceAnalyserOrder { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceDebuggerItems { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceDetectorModel { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceDetectorScore { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceDetectorSize { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceEnhancerBlend { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceEnhancerModel { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceMaskBlur { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceMaskPadding { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceMaskRegions { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceMaskTypes { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceSelectorMode { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFaceSwapperModel { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFrameColorizerBlend { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFrameColorizerModel { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFrameEnhancerBlend { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFrameEnhancerModel { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionFrameProcessors { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionLipSyncerModel { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionOutputImageQuality { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionOutputImageResolution { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionOutputVideoEncoder { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionOutputVideoFps { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionOutputVideoPreset { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionOutputVideoQuality { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionOutputVideoResolution { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionReferenceFaceDistance { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionReferenceFacePosition { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionReferenceFrameNumber { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionSystemMemoryLimit { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionTempFrameFormat { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionTrimFrameEnd { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionTrimFrameStart { get => Get(string.Empty); set => Set(value); }
    public static string FaceFusionVideoMemoryStrategy { get => Get(string.Empty); set => Set(value); }
    public static string FasterWhisperModelName { get => Get(string.Empty); set => Set(value); }
    /// <summary>
    /// Defaults to "jpg", while ImageConversionStudioPreferFormat below defaults to "png".
    /// </summary>
    public static string HeicStudioPreferFormat { get => Get("jpg"); set => Set(value); }
    public static string HttpStartServerCustomPort { get => Get(string.Empty); set => Set(value); }
    public static string HttpStartServerServiceName { get => Get(string.Empty); set => Set(value); }
    public static string ID { get => Get(string.Empty); set => Set(value); }
    public static string ImageConversionStudioPreferFormat { get => Get("png"); set => Set(value); }
    public static string ImageUpScaleModel { get => Get(string.Empty); set => Set(value); }
    public static string ImageUpscleFactor { get => Get(string.Empty); set => Set(value); }
    /// <summary>
    /// Backs ImagineItUseCloudGeneration; only the exact text "Cloud" counts as cloud.
    /// </summary>
    public static string ImagineItImageGenerationMode { get => Get(string.Empty); set => Set(value); }
    public static string InstalledID { get => Get(string.Empty); set => Set(value); }
    public static string LanguageIso6392 { get => Get(string.Empty); set => Set(value); }
    public static string LastUseTTSPythonPort { get => Get(string.Empty); set => Set(value); }
    public static string LicenseExpirationDate { get => Get(string.Empty); set => Set(value); }
    public static string LlamaModelsFolder { get => Get(string.Empty); set => Set(value); }
    /// <summary>
    /// Also read through GetLlamaModelPath.
    /// </summary>
    public static string ModelFilePathForLLM { get => Get(string.Empty); set => Set(value); }
    public static string NativeLibrary { get => Get(string.Empty); set => Set(value); }
    public static string OllamaModelName { get => Get(string.Empty); set => Set(value); }
    public static string OllamaServerAPI { get => Get(string.Empty); set => Set(value); }
    public static string PHPURL { get => Get(string.Empty); set => Set(value); }
    public static string PhotoMakerGenderSelection { get => Get(string.Empty); set => Set(value); }
    public static string PhotoMakerSamplingMethod { get => Get(string.Empty); set => Set(value); }
    public static string PodcastDlAfter { get => Get(string.Empty); set => Set(value); }
    public static string PodcastDlArchive { get => Get(string.Empty); set => Set(value); }
    public static string PodcastDlBefore { get => Get(string.Empty); set => Set(value); }
    public static string PodcastDlEpisodeRegex { get => Get(string.Empty); set => Set(value); }
    public static string PodcastDlEpisodeSourceOrder { get => Get(string.Empty); set => Set(value); }
    public static string PodcastDlEpisodeTemplate { get => Get(string.Empty); set => Set(value); }
    public static string ProfileIcon { get => Get(string.Empty); set => Set(value); }
    public static string SMF_MovieDetailPage_FrameBlur { get => Get(string.Empty); set => Set(value); }
    /// <summary>
    /// Used by GetDownloadLocationAsync only when UseSaveLocation is on and the folder exists.
    /// </summary>
    public static string SaveLocationPath { get => Get(string.Empty); set => Set(value); }
    public static string StableDiffusionCppMainFolder { get => Get(string.Empty); set => Set(value); }
    public static string StableDiffusionLoRADir { get => Get(string.Empty); set => Set(value); }
    public static string StableDiffusionOverrideModelPath { get => Get(string.Empty); set => Set(value); }
    public static string SubtitleCustomFontColorForFFMPEG { get => Get(string.Empty); set => Set(value); }
    public static string SystemBackdrops { get => Get(string.Empty); set => Set(value); }
    public static string TTSAccessToken { get => Get(string.Empty); set => Set(value); }
    public static string TTSFastTTSItem { get => Get(string.Empty); set => Set(value); }
    public static string TTSFastTTSItemSpeakerFilePath { get => Get(string.Empty); set => Set(value); }
    public static string TTSVoiceCloningFilePath { get => Get(string.Empty); set => Set(value); }
    public static string TTSVoiceEmotion { get => Get(string.Empty); set => Set(value); }
    public static string TTSVoiceModelName { get => Get(string.Empty); set => Set(value); }
    public static string TTSVoiceSpokenLanguage { get => Get(string.Empty); set => Set(value); }
    public static string TempPathOverride { get => Get(string.Empty); set => Set(value); }
    /// <summary>
    /// Defaults to "Auto".
    /// </summary>
    public static string TextBreakdownMethod { get => Get("Auto"); set => Set(value); }
    public static string TextBreakdownString { get => Get(string.Empty); set => Set(value); }
    public static string TranscodeAudioEncoder { get => Get(string.Empty); set => Set(value); }
    public static string TranscodeExtra { get => Get(string.Empty); set => Set(value); }
    public static string TranscodeExtraSplitter { get => Get(string.Empty); set => Set(value); }
    public static string TranscodePreset { get => Get(string.Empty); set => Set(value); }
    public static string TranscodeVideoEncoder { get => Get(string.Empty); set => Set(value); }
    /// <summary>
    /// Defaults to "mp4".
    /// </summary>
    public static string TranscodeVideoFormat { get => Get("mp4"); set => Set(value); }
    public static string TranscodeVideoFrameRate { get => Get(string.Empty); set => Set(value); }
    public static string TranslatorSourceLanguage { get => Get(string.Empty); set => Set(value); }
    public static string TranslatorTargetLanguage { get => Get(string.Empty); set => Set(value); }
    public static string TranslatorTargetLanguageOverride { get => Get(string.Empty); set => Set(value); }
    public static string TranslatorTranslateEndTime { get => Get(string.Empty); set => Set(value); }
    public static string TranslatorTranslateStartTime { get => Get(string.Empty); set => Set(value); }
    public static string UserID { get => Get(string.Empty); set => Set(value); }
    public static string VideoMakerDevice { get => Get(string.Empty); set => Set(value); }
    /// <summary>
    /// Kept as text like the seed below, so a non-numeric value is stored and returned unchanged.
    /// </summary>
    public static string VideoMakerSampleSteps { get => Get(string.Empty); set => Set(value); }
    public static string VideoMakerSeed { get => Get(string.Empty); set => Set(value); }
    public static string VideoResolution { get => Get(string.Empty); set => Set(value); }
    public static string VideoUpScaleTo { get => Get(string.Empty); set => Set(value); }
    public static string VideoUpScaleToMode { get => Get(string.Empty); set => Set(value); }
    public static string WhisperCppMainFolder { get => Get(string.Empty); set => Set(value); }
    public static string WhisperModelName { get => Get(string.Empty); set => Set(value); }
    /// <summary>
    /// This and the next three settings default to "Auto", none, "srt" and "translate".
    /// </summary>
    public static string WhisperSourceLanguage { get => Get("Auto"); set => Set(value); }
    public static string WhisperSourceMaxLen { get => Get(string.Empty); set => Set(value); }
    public static string WhisperSubtitleFormat { get => Get("srt"); set => Set(value); }
    public static string WhisperTask { get => Get("translate"); set => Set(value); }
    public static string XChatGPTChatLLMInferenceParams { get => Get(string.Empty); set => Set(value); }
    public static string XChatGPTChatLLMInferenceParamsAntiPrompts2 { get => Get(string.Empty); set => Set(value); }
    public static string XChatGPTChatLLMInferenceParamsAntiPromptsTrim2 { get => Get(string.Empty); set => Set(value); }
    public static string XChatGPTChatLLMInferenceParamsPromptTemplate2 { get => Get(string.Empty); set => Set(value); }
    public static string YtDlpConvertSubs { get => Get(string.Empty); set => Set(value); }
    public static string YtDlpPostProcessingAudioFormat { get => Get(string.Empty); set => Set(value); }
    public static string YtDlpPostProcessingAudioTrack { get => Get(string.Empty); set => Set(value); }
    public static string YtDlpPreferCodec { get => Get(string.Empty); set => Set(value); }
    public static string YtDlpPreferFormat { get => Get(string.Empty); set => Set(value); }
    public static string YtDlpPreferHeight { get => Get(string.Empty); set => Set(value); }
    public static string YtDlpPreferResolution { get => Get(string.Empty); set => Set(value); }
    public static string YtDlpSubFormat { get => Get(string.Empty); set => Set(value); }
    public static string YtDlpSubLangs { get => Get(string.Empty); set => Set(value); }
    public static string ffmpeg_segment_time { get => Get(string.Empty); set => Set(value); }
    /// <summary>
    /// Defaults to "00:10:00", while ffmpeg_segment_time above has no default.
    /// </summary>
    public static string ffmpeg_segment_time_file { get => Get("00:10:00"); set => Set(value); }
    /// <summary>
    /// Unsigned: stored negative text fails conversion and reads as 0. A 0 in either size makes
    /// PreferWindowSize fall back to 1280 x 800.
    /// </summary>
    public static uint WindowHeight { get => Get(0u); set => Set(value); }
    public static uint WindowWidth { get => Get(0u); set => Set(value); }
}

/// <summary>Files installed with the app (under its install folder).</summary>
public class AppPackageFiles
{
    /// <summary>Opens a file of the install folder for reading ("Assets/..." relative path).</summary>
    public Task<Stream> GetInstallInnerFileAsync(string relativePath)
    {
        // Backslashes become forward slashes and leading slashes are trimmed, because Path.Combine
        // would otherwise treat a rooted argument as the whole path and drop the base folder.
        // Example: "\\Assets\\a.png" becomes "Assets/a.png" under AppContext.BaseDirectory.
        var path = Path.Combine(AppContext.BaseDirectory, relativePath.Replace('\\', '/').TrimStart('/'));
        // The method isn't async, so a missing file throws from File.OpenRead at the call itself
        // rather than through the Task. The caller owns the returned stream and disposes it.
        return Task.FromResult<Stream>(File.OpenRead(path));
    }
}
