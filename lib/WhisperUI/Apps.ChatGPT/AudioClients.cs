using System;
using System.Threading;
using System.Threading.Tasks;

namespace Apps.ChatGPT.Services;

/// <summary>
/// Records the microphone to a wav file (implemented by <see cref="NAudioRecordClient"/>).
/// </summary>
public interface IRecordClient
{
    bool IsRecording { get; }

    /// <summary>
    /// Starts recording; <paramref name="wavFile"/> receives the path of the finished wav file once recording stops.
    /// </summary>
    Task StartRecordingAsync(Action<string> wavFile, CancellationToken cancellationToken);

    Task StopRecordingAsync();
}

/// <summary>
/// Speech to text (remote/local whisper, WinRT speech recognition).
/// </summary>
public interface IListenClient : IDisposable
{
    Task<bool> CreateNewSession(string sessionId);

    /// <summary>
    /// Returns the text spoken in <paramref name="wavFile"/>.
    /// </summary>
    Task<string> TranscribeAsync(string wavFile, CancellationToken cancellationToken);
}

/// <summary>
/// Text to speech (piper, Azure, WinRT).
/// </summary>
public interface ISpeechClient : IDisposable
{
    Task<bool> CreateNewSession(string sessionId);

    /// <summary>
    /// Speaks <paramref name="prompt"/>; returns the path of the audio file made, or null.
    /// </summary>
    Task<string> SpeekAsync(string prompt, CancellationToken cancellationToken);
}
