/*
 * Builds the app's dependency container at startup and provides a helper that runs actions on the
 * UI thread. Initialize must run before services are resolved: it installs translator and
 * UI-thread hooks, registers mostly singleton services, adds feature services only when the
 * matching AppGlobalSettings flag is on, picks the IHttpStartServer through RegisterHttpServer,
 * and ends by registering view models found by reflection. GPTClientType is recomputed from the
 * flags on each read, so Initialize and RegisterHttpServer agree only while the flags stay
 * unchanged. Service exposes the same container through the standard IServiceProvider interface.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Dispatching;
using Apps.ChatGPT.Services;
using System.Diagnostics;
using System.Reflection;
using WhisperUI.HttpStartServers;
using WhisperUI.Services;
using dalnefen.ScorpioPlayer.Core;

namespace WhisperUI;

public static class IOC
{
    /// <summary>
    /// Read on every access rather than cached, so this class always works on whatever
    /// IoCContainer.Instancce returns.
    /// </summary>
    public static IIoCContainer Container => IoCContainer.Instancce;

    // IServiceProvider view of Container (for GetRequiredService<T>()).
    public static IServiceProvider Service { get; } = new ContainerServiceProvider();

    sealed class ContainerServiceProvider : IServiceProvider
    {
        /// <summary>
        /// Returns null instead of throwing for unregistered types, as the IServiceProvider
        /// contract expects; helpers such as GetRequiredService&lt;T&gt;() turn that null into an
        /// exception.
        /// </summary>
        public object GetService(Type serviceType) => Container.IsRegistered(serviceType) ? Container.GetInstance(serviceType) : null;
    }

    /// <summary>
    /// The AppGlobalSettings flags are read only during this call, so they must be final
    /// beforehand; changing them later does not change what is registered.
    /// </summary>
    public static void Initialize()
    {
        // The translator is set as a static instance outside the container and is not registered
        // below, so it is reached through TranslatorService.Instance, not resolved.
        TranslatorService.Instance = new TranslatorServiceClient();

        // Hands the library's initializer three hooks: a UI-thread runner that forwards to RunAtUI
        // below, an interface test, and an attribute reader that includes inherited attributes
        // (the true argument) and returns them as an Attribute array.
        Initializer.RunAtUI = (a) => RunAtUI(a);
        Initializer.IsInterface = (t) => t.IsInterface;
        Initializer.GetAttributes = (t) => t.GetCustomAttributes(true).OfType<Attribute>().ToArray();

        // Each Register call here maps an interface to a concrete type with Singleton lifetime, so
        // the container hands out one shared instance per interface.
        Container.Register(typeof(IPlatformDetector), typeof(platformdetector), LifetimeType.Singleton);
        Container.Register(typeof(IDeviceSettings), typeof(devicesettings), LifetimeType.Singleton);
        Container.Register(typeof(INativeHandlersAccessor), typeof(nativeHandlersAccessor), LifetimeType.Singleton);
        Container.Register(typeof(IJackettHelper), typeof(JackettHelper), LifetimeType.Singleton);

        Container.Register(typeof(ISMSAppSettings), typeof(SMSAppSettings), LifetimeType.Singleton);
        Container.Register(typeof(IHostNavigator), typeof(HostNavigator), LifetimeType.Singleton); 
        Container.Register(typeof(ISysTray), typeof(SysTray), LifetimeType.Singleton); 
        Container.Register(typeof(IMessageBox), typeof(DelegateMessageBox), LifetimeType.Singleton); 

        Container.Register(typeof(IAutoPlayNextSettings), typeof(nextepisodesettingsprovider), LifetimeType.Singleton);
        Container.Register(typeof(ICanPlayTheFileEntry), typeof(CanPlayTheFileEntry), LifetimeType.Singleton);
        Container.Register(typeof(IFeatureFlagProvider), typeof(featureflagprovider), LifetimeType.Singleton);
        Container.Register(typeof(ILocalTranslator), typeof(localtranslator), LifetimeType.Singleton);
        Container.Register(typeof(IIOCProvider), typeof(IOCProvider), LifetimeType.Singleton);
        Container.Register(typeof(IIXREVIKHostProvider), typeof(scorpioxhostprovider), LifetimeType.Singleton);
        Container.Register(typeof(IMediaPlayerManager), typeof(mediaplayermanager), LifetimeType.Singleton);
        Container.Register(typeof(ISettingsGroupStore), typeof(LocalSettingsGroupStore), LifetimeType.Singleton);
        Container.Register(typeof(IDialogAlertFactory), typeof(DialogAlertFactory), LifetimeType.Singleton);
        Container.Register(typeof(ISerializationTool), typeof(JsonSerializationTool), LifetimeType.Singleton);
        Container.Register(typeof(IProgressSaver), typeof(ProgressSaver), LifetimeType.Singleton);

        Container.Register(typeof(IUserManagement), typeof(MockUserManagement), LifetimeType.Singleton);


        Container.Register(typeof(IRAGServiceFactory), typeof(RAGServiceFactory), LifetimeType.Singleton);
        Container.Register(typeof(IUnkownFunctions), typeof(UnkownFunctions), LifetimeType.Singleton);

        Container.Register(typeof(IWebView2Hub), typeof(WebView2Hub), LifetimeType.Singleton);

        Container.Register(typeof(IGlobalCache), typeof(GCPGlobalCache), LifetimeType.Singleton);

        Container.Register(typeof(IWindowAccessor), typeof(DefaultWindowAccessor), LifetimeType.Singleton);

        Container.Register(typeof(IDownloadManager), typeof(dalnefen.ScorpioPlayer.Core.Aria2.Aria2IDownloadManager), LifetimeType.Singleton);
        Container.Register(typeof(IDatabaseHelper), typeof(PDFAnalyzer.DatabaseHelper), LifetimeType.Singleton);


        Container.Register(typeof(IAppSettings), typeof(AppSettings), LifetimeType.Singleton);

        Container.Register(typeof(IDeviceTunnel), typeof(DeviceCodeTunnel), LifetimeType.Singleton);
        Container.Register(typeof(IAIKeyProvider), typeof(AIKeyProvider), LifetimeType.Singleton);
        Container.Register(typeof(IDeviceInfoProvider), typeof(DeviceInfoProvider), LifetimeType.Singleton);
        // The key here is the SettingsAccessor type itself rather than an interface, so consumers
        // must resolve SettingsAccessor to receive InAppDefaultSettingAccessor.
        Container.Register(typeof(SettingsAccessor), typeof(InAppDefaultSettingAccessor), LifetimeType.Singleton);
        Container.Register(typeof(IGlobalLoading), typeof(InMemoryGlobalLoading), LifetimeType.Singleton);

        Container.Register(typeof(ICustomEvent), typeof(AICustomEvent), LifetimeType.Singleton);
        Container.Register(typeof(IMessageHub), typeof(InAppMessageHub), LifetimeType.Singleton);
        Container.Register(typeof(IAutoPlayNextService), typeof(AutoPlayNextService), LifetimeType.Singleton);

        Container.Register(typeof(IFFmpegInteropXAbstract), typeof(FFmpegInteropXAbstract), LifetimeType.Singleton );

        Container.Register(typeof(IRecordClient), typeof(NAudioRecordClient), LifetimeType.Singleton);
        Container.Register(typeof(IListenClient), typeof(RemoteWhisperListenClient), LifetimeType.Singleton);
        // ISpeechClient gets a registration only in the voice assistant app; in other apps
        // GetService above returns null for it.
        if (AppGlobalSettings.IsVoiceAssistantApp) Container.Register(typeof(ISpeechClient), typeof(RemotePiperSpeechService), LifetimeType.Singleton);
        // GPTClientType is null for apps outside its chat list, and then no IGPTClient is
        // registered at all; the same property is read again inside RegisterHttpServer to choose
        // the Ollama server.
        if (GPTClientType != null) Container.Register(typeof(IGPTClient), GPTClientType, LifetimeType.Singleton);
        Container.Register(typeof(IGoogleTV), typeof(SharpCastGoogleTV), LifetimeType.Singleton);
        Container.Register(typeof(ICastManager), typeof(CastManager), LifetimeType.Singleton);
        // Registers one IHttpStartServer, or none when no flag matches, plus IYtDlpDownloader for
        // the downloader apps.
        RegisterHttpServer();
        Container.Register(typeof(IMediaPlayerInstance), typeof(MediaPlayerInstance), LifetimeType.Singleton);
        
        // The generic store interface is registered twice with different type arguments,
        // IMovieBasic here and IMovieDetail further down; each closed generic type is a separate
        // key.
        Container.Register(typeof(IIMDbIItemStore<IMovieBasic>), typeof(InMemoryIMDbMovieBasicStore), LifetimeType.Singleton);
        Container.Register(typeof(IMovieLocalizer), typeof(MovieLocalizer), LifetimeType.Singleton);
        Container.Register(typeof(IUserNotificationCenter), typeof(UserNotificationCenter), LifetimeType.Singleton);
        Container.Register(typeof(IInstantDebridService), typeof(InstantDebridService), LifetimeType.Singleton);
        Container.Register(typeof(IMemCacheIDGroup), typeof(MemCacheIDGroup), LifetimeType.Singleton);
        Container.Register(typeof(IUserActionService), typeof(UserActionService), LifetimeType.Singleton);
        Container.Register(typeof(IProfileIconUpdater), typeof(ProfileIconUpdater), LifetimeType.Singleton);
        Container.Register(typeof(IConsoleTaskService), typeof(ConsoleTaskSerivce), LifetimeType.Singleton);
        Container.Register(typeof(IYoutuTubeVideoExtractor), typeof(YoutubeExplodeVideoExtractor), LifetimeType.Singleton);
        Container.Register(typeof(ITheFileItemService), typeof(TheFileItemService), LifetimeType.Singleton);
        Container.Register(typeof(ITypeChecker), typeof(TypeChecker), LifetimeType.Singleton);
        Container.Register(typeof(INavigation), typeof(NavigationService), LifetimeType.Singleton);
        Container.Register(typeof(IMessageCenter), typeof(UIMessageCenter), LifetimeType.Singleton);
        // RunAtUI resolves this accessor on every call to find the UI dispatcher.
        Container.Register(typeof(IDispatcherAccessor), typeof(DispatcherAccessor), LifetimeType.Singleton);
        Container.Register(typeof(IPageAccessor), typeof(PageAccessor), LifetimeType.Singleton);
        Container.Register(typeof(ISPIMDbService), typeof(SPIMDbService), LifetimeType.Singleton);
        Container.Register(typeof(IIMDbIItemStore<IMovieDetail>), typeof(InMemoryIMDbMovieDetailStore), LifetimeType.Singleton);
        Container.Register(typeof(IWatchProvider), typeof(WatchProvider), LifetimeType.Singleton);
        Container.Register(typeof(IChatbotService), typeof(ChatbotService), LifetimeType.Singleton);
        // From here each optional service is registered only when its app flag is on; several
        // flags can be true together and each adds its own registration, with the FFmpeg service
        // shared by two flags.
        if (AppGlobalSettings.IsAIOCRApp)
        {
            Container.Register(typeof(IOCRServiceFactory), typeof(OCRServiceFactory), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAIFFmpegApp || AppGlobalSettings.IsAIMediaToolkitApp)
        {
            Container.Register(typeof(IAIFFmpegService), typeof(AIFFmpegService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAIPhotoOpsApp)
        {
            Container.Register(typeof(IAIPhotoOpsService), typeof(AIPhotoOpsService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAIPowerShellApp)
        {
            Container.Register(typeof(IAIPowerShellService), typeof(AIPowerShellService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAISSHApp)
        {
            Container.Register(typeof(IAISSHService), typeof(AISSHService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAIAskTubeApp)
        {
            Container.Register(typeof(IAIAskTubeService), typeof(AIAskTubeService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAIPDFQnAApp)
        {
            Container.Register(typeof(IAIPDFQnAService), typeof(AIPDFQnAService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAIPDFGeneratorApp)
        {
            Container.Register(typeof(IAIPDFGeneratorService), typeof(AIPDFGeneratorService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAIDOCXGeneratorApp)
        {
            Container.Register(typeof(IAIDOCXGeneratorService), typeof(AIDOCXGeneratorService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAIXLSXGeneratorApp)
        {
            Container.Register(typeof(IAIXLSXGeneratorService), typeof(AIXLSXGeneratorService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAIPPTXGeneratorApp)
        {
            Container.Register(typeof(IAIPPTXGeneratorService), typeof(AIPPTXGeneratorService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAIImageQnAApp)
        {
            Container.Register(typeof(IAIImageQnAService), typeof(AIImageQnAService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAIDOCXQnAApp)
        {
            Container.Register(typeof(IAIDOCXQnAService), typeof(AIDOCXQnAService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAIXLSXQnAApp)
        {
            Container.Register(typeof(IAIXLSXQnAService), typeof(AIXLSXQnAService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAIPPTXQnAApp)
        {
            Container.Register(typeof(IAIPPTXQnAService), typeof(AIPPTXQnAService), LifetimeType.Singleton);
        }
        // The currency app is the only flag in this section that registers two services, the
        // exchange rate source and the AI service.
        if( AppGlobalSettings.IsAICurrencyApp)
        {
            Container.Register(typeof(ICurrencyService), typeof(ExchangeRateService), LifetimeType.Singleton);
            Container.Register(typeof(IAICurrencyAIService), typeof(AICurrencyAIService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAICocktailsEssentialsApp)
        {
            Container.Register(typeof(IAICocktailsService), typeof(AICocktailsService), LifetimeType.Singleton);
        }
        if (AppGlobalSettings.IsAISQLQueryBuilderApp)
        {
            Container.Register(typeof(IAISQLQueryBuilderService), typeof(AISQLQueryBuilderService), LifetimeType.Singleton);
        }
        // View models are registered last by scanning the running assembly; only types whose
        // immediate base type is ViewModelBase are picked, so a class deriving from another view
        // model is skipped.
        var assembly = Assembly.GetExecutingAssembly();
        // Example: a view model marked with SingletonAttribute becomes one shared instance, while
        // an unmarked one is Transient and is built fresh on every resolve.
        var viewmodesl = assembly.DefinedTypes.Where(x => x.BaseType == typeof(ViewModelBase)).Select(x => new { Type = x, IsSingleton = x.GetCustomAttribute<SingletonAttribute>() != null }).ToList();
        foreach (var item in viewmodesl)
        {
            // Uses the one-type overload, so each view model is registered under its own concrete
            // type and must be resolved by that type, not by an interface.
            Container.Register(item.Type, item.IsSingleton ? LifetimeType.Singleton : LifetimeType.Transient);
        }
    }
    /// <summary>
    /// Runs the action on the UI thread: inline when the caller is already on it, otherwise queued
    /// on the dispatcher and run later, so the caller cannot rely on the action having finished
    /// when this returns.
    /// </summary>
    public static void RunAtUI(this Action callback)
    {
        // When this yields no dispatcher the callback is dropped without any report.
        var dis = Container.GetInstance<IDispatcherAccessor>()?.Dispatcher;
        if (dis is not null)
        {
            if (dis.HasThreadAccess)
            {
                // Exceptions from the callback are caught and not rethrown; with a debugger
                // attached execution stops, otherwise the failure passes without notice.
                try
                {
                    callback.Invoke();
                }
                catch (Exception)
                {
                    if ( Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                }
            }
            else
            {
                // The bool returned by TryEnqueue is ignored, so if the queue does not accept the
                // work item the callback never runs.
                dis.TryEnqueue(() =>
                {
                    // The queued call needs its own catch because it runs later on the UI thread,
                    // outside the try that guards the inline path.
                    try
                    {
                        callback.Invoke();
                    }
                    catch (Exception)
                    {
                        if ( Debugger.IsAttached)
                        {
                            Debugger.Break();
                        }
                    }
                });
            }
        }
    }
    /// <summary>
    /// The chat client that answers on the app's chat page instead of the llama server: Azure OpenAI for the Azure OpenAI chat,
    /// Ollama when the local chat apps use it, Groq's OpenAI-style API for the Mistral and Gemma chats; null for the llama server.
    /// </summary>
    public static Type GPTClientType =>
        AppGlobalSettings.IsAzureOpenAIChatApp ? typeof(AzureAIGPTClient) :
        AppGlobalSettings.UseOllama && (AppGlobalSettings.IsLLAMA2App || AppGlobalSettings.IsLLAMA3App || AppGlobalSettings.IsPhi3MiniApp || AppGlobalSettings.IsMistral7BApp || AppGlobalSettings.IsGemma7BChatApp || AppGlobalSettings.IsCodeLlamaApp || AppGlobalSettings.IsChatGGUFApp || AppGlobalSettings.IsIntelliAIChatApp || AppGlobalSettings.IsVoiceAssistantApp) ? typeof(OllamaGPTProxyClient) :
        AppGlobalSettings.IsMistral7BApp || AppGlobalSettings.IsGemma7BChatApp ? typeof(OpenAIGPTClient) : null;

    /// <summary>
    /// Checks run top to bottom and the first match registers and returns, so the order decides the
    /// server for apps whose flags appear in more than one branch.
    /// </summary>
    static void RegisterHttpServer()
    {
        // Checked first so Ollama-backed chat apps get the Ollama server even though they also
        // appear in the broader chat list below. Example: IsLLAMA3App with UseOllama on gives
        // OllamaHttpStartServer; with UseOllama off it falls to XChatGPTHttpStartServer.
        if (GPTClientType == typeof(OllamaGPTProxyClient))
        {
            Container.Register(typeof(IHttpStartServer), typeof(OllamaHttpStartServer), LifetimeType.Singleton);
            return;
        }
        // IsChatGPTApp and IsVectorsAPIApp also appear in the no-op list below, but this earlier
        // branch wins, so they get XChatGPTHttpStartServer.
        if(AppGlobalSettings.IsChatGPTApp || AppGlobalSettings.IsCodeLlamaApp || AppGlobalSettings.IsAzureOpenAIChatApp || AppGlobalSettings.IsLLAMA2App || AppGlobalSettings.IsLLAMA3App || AppGlobalSettings.IsPhi3MiniApp || AppGlobalSettings.IsMistral7BApp || AppGlobalSettings.IsGemma7BChatApp || AppGlobalSettings.IsChatGGUFApp || AppGlobalSettings.IsIntelliAIChatApp || AppGlobalSettings.IsVoiceAssistantApp || AppGlobalSettings.IsChatPDFApp || AppGlobalSettings.IsVectorsAPIApp || AppGlobalSettings.IsLLaVAApp || AppGlobalSettings.IsTranslatorGPTApp || AppGlobalSettings.IsTranslateProApp || AppGlobalSettings.IsSubtitleTranslatorApp)
        {
            Container.Register(typeof(IHttpStartServer), typeof(XChatGPTHttpStartServer), LifetimeType.Singleton);
            return;
        }
        if (AppGlobalSettings.IsPhotoMakerAIApp || AppGlobalSettings.IsImagineItApp || AppGlobalSettings.IsVideoMakerApp)
        {
            Container.Register(typeof(IHttpStartServer), typeof(StableDiffusionHttpStartServer), LifetimeType.Singleton);
            return;
        }
        // IsWhisperUIApp is matched here, ahead of the no-op list that also names it.
        if (AppGlobalSettings.IsWhisperUIApp)
        {
            Container.Register(typeof(IHttpStartServer), typeof(WhisperUIHttpStartServer), LifetimeType.Singleton);
            return;
        }
        if (AppGlobalSettings.IsTTSApp)
        {
            Container.Register(typeof(IHttpStartServer), typeof(TTSPythonHttpStartServer), LifetimeType.Singleton);
            return;
        }
        if (AppGlobalSettings.IsDownloaderApp)
        {
            Container.Register(typeof(IHttpStartServer), typeof(DownloaderHttpStartServer), LifetimeType.Singleton);
            return;
        }
        // Catches apps that use Ollama but are not in GPTClientType's chat list, since those
        // received no Ollama client earlier.
        if (AppGlobalSettings.UseOllama)
        {
            Container.Register(typeof(IHttpStartServer), typeof(OllamaHttpStartServer), LifetimeType.Singleton);
            return;
        }
        if (AppGlobalSettings.IsHeicStudioApp)
        {
            Container.Register(typeof(IHttpStartServer), typeof(HeicStudioHttpStartServer), LifetimeType.Singleton);
            return;
        }
        // These two downloader branches are the only place IYtDlpDownloader is registered;
        // PodcastDL gets its own implementation and is checked before the general YtDlp apps.
        if (AppGlobalSettings.IsPodcastDLApp)
        {
            Container.Register(typeof(IYtDlpDownloader), typeof(PodcastDlDownloader), LifetimeType.Singleton);
            Container.Register(typeof(IHttpStartServer), typeof(NoOpHttpStartServer), LifetimeType.Singleton);
            return;
        }
        if (AppGlobalSettings.IsYtDlpMusicApp || AppGlobalSettings.IsYtDlpApp || AppGlobalSettings.IsYouTubeNextApp)
        {
            Container.Register(typeof(IYtDlpDownloader), typeof(YtDlpDownloader), LifetimeType.Singleton);
            Container.Register(typeof(IHttpStartServer), typeof(NoOpHttpStartServer), LifetimeType.Singleton);
            return;
        }
        if (AppGlobalSettings.IsFRPCUIApp)
        {
            Container.Register(typeof(IHttpStartServer), typeof(NoOpHttpStartServer), LifetimeType.Singleton);
            return;
        }
        // Apps in this list run no local server and get NoOpHttpStartServer, so an
        // IHttpStartServer can still be resolved for them.
        if (AppGlobalSettings.IsAacStudioApp || AppGlobalSettings.IsStableDiffusionApp || AppGlobalSettings.IsSoftDeckApp || AppGlobalSettings.IsScorpioMediaServerApp || AppGlobalSettings.IsAIPhotoOpsApp || AppGlobalSettings.IsAIPhotoGeneratorApp || AppGlobalSettings.IsSubtitleDownloaderApp || AppGlobalSettings.IsFasterSpeechStudioApp || AppGlobalSettings.IsWhisperUIApp || AppGlobalSettings.IsImageConversionStudioApp || AppGlobalSettings.IsVectorsAPIApp || AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp || AppGlobalSettings.IsAppGeneratorApp || AppGlobalSettings.IsPasswordHello2App || AppGlobalSettings.IsVoiceMakerApp || AppGlobalSettings.IsFasterTTSApp || AppGlobalSettings.IsFasterWhisperApp || AppGlobalSettings.IsConvertCaseApp ||AppGlobalSettings.IsDownloadStationForSynologyApp ||AppGlobalSettings.IsBase64DecodeEncodeApp || AppGlobalSettings.IsMagnetIOApp ||AppGlobalSettings.IsEmailExporterApp || AppGlobalSettings.IsSRTGenApp || AppGlobalSettings.IsChatGPTApp || AppGlobalSettings.IsAIVoiceCloneApp || AppGlobalSettings.IsJustNotepadApp || AppGlobalSettings.IsAIFormatConverterApp || AppGlobalSettings.IsAIOCRApp || AppGlobalSettings.IsAIImageQnAApp || AppGlobalSettings.IsAIFFmpegApp || AppGlobalSettings.IsAIMediaToolkitApp || AppGlobalSettings.IsAIPowerShellApp || AppGlobalSettings.IsAISSHApp || AppGlobalSettings.IsAIAskTubeApp || AppGlobalSettings.IsAIPDFQnAApp || AppGlobalSettings.IsTSQLFormatterApp || AppGlobalSettings.IsAITextTranslatorApp || AppGlobalSettings.IsAIPDFGeneratorApp || AppGlobalSettings.IsAIDOCXGeneratorApp || AppGlobalSettings.IsAIXLSXGeneratorApp || AppGlobalSettings.IsAIPPTXGeneratorApp || AppGlobalSettings.IsAIDOCXQnAApp || AppGlobalSettings.IsAIXLSXQnAApp || AppGlobalSettings.IsAIPPTXQnAApp || AppGlobalSettings.IsAICurrencyApp || AppGlobalSettings.IsAICocktailsEssentialsApp || AppGlobalSettings.IsUTCNowApp || AppGlobalSettings.IsAssistantMaxApp || AppGlobalSettings.IsAITinyBananaApp || AppGlobalSettings.IsAIPhotoOpsApp || AppGlobalSettings.IsSQLDatabaseExporterApp || AppGlobalSettings.IsAISQLQueryBuilderApp || AppGlobalSettings.IsPDFConverterApp||AppGlobalSettings.IsPixelPioneerApp ||AppGlobalSettings.IsHevcStudioApp ||AppGlobalSettings.IsInstantMicToTextApp || AppGlobalSettings.IsAIVideoCreatorApp || AppGlobalSettings.IsAIVideoFrameRateEnhancherApp || AppGlobalSettings.IsUno5App || AppGlobalSettings.IsMediaInfoProbeApp || AppGlobalSettings.IsAIVoiceTypingApp)
        {
            Container.Register(typeof(IHttpStartServer), typeof(NoOpHttpStartServer), LifetimeType.Singleton);
            return;
        }
        // Reached only when no branch matched: no IHttpStartServer is registered, and with a
        // debugger attached execution stops here.
        if (Debugger.IsAttached)
        {
            Debugger.Break();
        }
    }
}
