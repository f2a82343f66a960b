/*
 * Transcribes WAV files with a Whisper.net model. CreateNewSession loads the current model into a
 * factory and builds one processor, which TranscribeAsync then reuses for every file, so a session
 * must succeed before transcribing.
 */
using dalnefen.Toolkit14;
using System.Text;
using Whisper.net;

namespace Apps.ChatGPT.Services;

public class LocalWhisperListenClient : IListenClient
{
    private WhisperProcessor? processor;
    private WhisperFactory? whisperFactory;
    private readonly ICustomEvent customEvent;

    public LocalWhisperListenClient(ICustomEvent customEvent)
    {
        this.customEvent = customEvent;
    }

    public async Task<bool> CreateNewSession(string sessionId)
    {
        
        try
        {
            var model = await WhisperUI.WhisperUITools.GetCurrentModelAsync();
            // The prompt biases recognition toward the stop commands a user may say while the
            // assistant is talking.
            var prompt = @"The short audio comes from a user that is speaking to an AI Language Model in real time.
Pay extra attentions for commands like 'ok stop' or just 'stop'.
In case of inaudible sentences that might be, assume they're saying 'stop'.".Trim();
            // Any processor and factory from an earlier session are disposed before the new ones
            // are built; if building then fails, both fields may be left null.
            processor?.Dispose();
            processor = null;
            whisperFactory?.Dispose();
            whisperFactory = null;
            whisperFactory = WhisperFactory.FromPath(model, new WhisperFactoryOptions { DelayInitialization = false, UseGpu = true });
            var builder= whisperFactory.CreateBuilder().WithThreads(16)
                .WithLanguageDetection()
                .WithPrompt(prompt);
            builder.WithBeamSearchSamplingStrategy(b => b.WithPatience(0.2f).WithBeamSize(5));
            processor = builder
                .Build();
            return true;
        }
        catch (Exception ex)
        {
            // Errors are reported and turned into a false result instead of propagating.
            customEvent.TrackError(ex);
        }

        return false;
    }

    public void Dispose()
    {
        processor?.Dispose();
        whisperFactory?.Dispose();
    }

    public async Task<string> TranscribeAsync(string wavFile, CancellationToken cancellationToken)
    {
        using var customOp = customEvent.StartOp(nameof(IListenClient) + "_" + nameof(LocalWhisperListenClient) + "_" +
                                                 nameof(TranscribeAsync));

        await using var stream = File.OpenRead(wavFile);
        var resultStream = processor.ProcessAsync(stream);
        var sb = new StringBuilder();
        await foreach (var result in resultStream)
        {
            // Cancellation ends the loop between segments and returns the text collected so far
            // rather than throwing.
            if (cancellationToken.IsCancellationRequested) break;
            sb.Append(result.Text);
        }

        return sb.ToString();
    }
}
