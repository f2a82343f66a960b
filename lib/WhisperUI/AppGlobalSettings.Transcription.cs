namespace WhisperUI;

/// <summary>Hosts of the transcription apps: the speech server behind RemoteWhisperListenClient (whisper.cpp server
/// and the chrome wav converter) and the text service that AIVoiceTypingPageViewModel asks to correct the text.</summary>
public static partial class AppGlobalSettings
{
    public static string WhisperSpeechApiHost { get => Get("https://speech-api.example"); set => Set(value); }
    public static string VoiceTypingTextServiceHost { get => Get("https://textservice.example"); set => Set(value); }
}
