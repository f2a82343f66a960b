namespace WhisperUI;

/// <summary>Host of the text service that AIVoiceTypingPageViewModel asks to correct the text (the speech server
/// behind RemoteWhisperListenClient is SpeechApiHost).</summary>
public static partial class AppGlobalSettings
{
    public static string VoiceTypingTextServiceHost { get => Get("https://textservice.example"); set => Set(value); }
}
