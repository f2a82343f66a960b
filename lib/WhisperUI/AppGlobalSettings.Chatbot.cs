namespace WhisperUI;

public static partial class AppGlobalSettings
{
    /// <summary>Host of the cloud chatbot service (ChatbotService posts to {host}/api/Chatbot/CompletionWithFiles).</summary>
    public static string ChatbotHost { get => Get("https://api.chatbot.example"); set => Set(value); }

    /// <summary>Host whose /api/cache/{key} GCPGlobalCache reads a payload from when the key is not held locally.</summary>
    public static string GlobalCacheHost { get => Get(ChatbotHost); set => Set(value); }

    /// <summary>Host of the translator API whose /api/Translator/GetLanguageNames lists the AI OCR app's languages.</summary>
    public static string TranslatorApiHost { get => Get("https://api.translator.example"); set => Set(value); }

    /// <summary>Host of the languages API whose /api/Translator/GetLanguageNames lists the AI text translator's languages.</summary>
    public static string LanguagesApiHost { get => Get("https://gcp.languages.example"); set => Set(value); }
}
