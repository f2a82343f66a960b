namespace WhisperUI;

/// <summary>Hosts of the chat apps' cloud services (ChatPage, the voice assistant's speech).</summary>
public static partial class AppGlobalSettings
{
    /// <summary>The chat service that ChatPage posts the conversation to (/api/chatgpt/asks).</summary>
    public static string ChatServiceHost { get => Get("https://ai.chatservice.example"); set => Set(value); }

    /// <summary>The speech API (whisper.cpp server and Piper TTS) of RemoteWhisperListenClient and RemotePiperSpeechService.</summary>
    public static string SpeechApiHost { get => Get("https://speech-api.example"); set => Set(value); }

    /// <summary>The OpenAI-style (Groq) chat API of OpenAIGPTClient, the Mistral and Gemma chats' model.</summary>
    public static string GroqApiHost { get => Get("http://localhost:5300"); set => Set(value); }
}
