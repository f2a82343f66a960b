/*
 * Connects the chat app to an Ollama server through OllamaSharp, adds retrieved document passages
 * to prompts and reports timing and text through custom events. CreateNewSession must run first:
 * it builds the API client and the Chat object that both InferAsync overloads use, and it resolves
 * ModelName. The array overload waits for the whole reply and returns it with the passages used.
 * The prompt/files overload returns a word stream straight away and fills it from a background
 * task through the shared _messageCallback.
 */
using System.Diagnostics;
using System.Linq;
using System.Text;
using dalnefen.Toolkit14;
using WhisperUI;
using dalnefen.ScorpioPlayer.Core;
using OllamaSharp.Models.Chat;
using OllamaSharp;

namespace Apps.ChatGPT.Services;

public class OllamaGPTProxyClient : IGPTClient
{
    public string ModelName { private set; get; }
    /// <summary>
    /// Set on each call of the streaming overload, so the most recent call's closure is the one the
    /// background task invokes.
    /// </summary>
    private Action<OllamaSharp.Models.Chat.ChatResponseStream> _messageCallback;

    private OllamaApiClient _ollama;
    private Chat _Chat;
    private readonly ICustomEvent customEvent;

    public OllamaGPTProxyClient(ICustomEvent customEvent) 
    {
        this.customEvent = customEvent;
    }
    public IRAGService RAGService { set; get; }

    public string SessionID { private set; get; }

    /// <summary>
    /// Read on every access, so a changed setting takes effect at the next CreateNewSession.
    /// </summary>
    private string ollamaHost => AppGlobalSettings.OllamaServerAPI;

    public async Task<bool> CreateNewSession(string systemMessage)
    {
        SessionID = Guid.NewGuid().ToString();

        var url = new Uri(ollamaHost);
        _ollama = new OllamaApiClient(url, "");

        // Local models are listed only to resolve the display name below, not to validate the
        // configured model.
        var localModels = await _ollama.ListLocalModelsAsync();

        var selectModel = AppGlobalSettings.OllamaModelName;
        _ollama.SelectedModel = selectModel;
        // A fresh Chat discards all prior history, and the optional system message becomes its
        // first entry.
        _Chat = new Chat(_ollama);
        if (!string.IsNullOrEmpty(systemMessage))
            _Chat.Messages.Add(new OllamaSharp.Models.Chat.Message(ChatRole.System, systemMessage));
        customEvent.TrackEvent("OllamaModelFile",new Dictionary<string, string> { 
            ["SpeechEnabled"] = AppGlobalSettings.XChatGPTSpeechEnabled.ToString(),
            ["HotkeyEnabled"] = AppGlobalSettings.XChatGPTHotkeyEnabled.ToString(),
        });

        // Case-insensitive substring match, so a configured "llama3" resolves to the first listed
        // name containing it, such as "llama3:latest"; with no match the configured text is kept.
        var found = localModels.Where(_ => _.Name.ToLower().Contains(selectModel.ToLower())).FirstOrDefault();
        this.ModelName = found?.Name ?? selectModel;

        return true;
    }

    public async Task<(string Message,List<PDFAnalyzer.VectorDB.TextChunk> TextChunks)> InferAsync(ChatbotMessageItem[] messages, CancellationToken cancellationToken)
    {
        // The last item is the prompt to send, and only the items before it become history.
        var lastMsg = messages.LastOrDefault();
        var prompt = lastMsg.Message;

        var chatHistories = messages.ToList();
        chatHistories.Remove(lastMsg);

        var dict = new Dictionary<string, string>
        {
            ["PromptText"]= prompt,
            ["ModelName"]= ModelName,
            ["SessionID"] = SessionID,
            ["Host"] = ollamaHost,
            ["SessionID"] = SessionID
        };

        using var op = customEvent.StartOp("IGPTClient_InferAsync");

        // The lambda is handed to a disposable in a using declaration, tying the telemetry to the
        // end of this method's scope. takemseconds is only the millisecond component, so 2.5 s
        // gives takeseconds "2.5" and takemseconds "500".
        var sw = Stopwatch.StartNew();
        using var running = new SafeDisposableAction(() =>
        {
            dict["IGPTClient"] = GetType().Name;
            dict["takeseconds"] = sw.Elapsed.TotalSeconds.ToString();
            dict["takemseconds"] = sw.Elapsed.Milliseconds.ToString();

            customEvent.TrackEvent("InferAsync", dict);
        });

        List<PDFAnalyzer.VectorDB.TextChunk>? searchSegments = null;
        try
        {
            var beginRag = sw.Elapsed;

            // Asks for up to 5 passages. A failure is logged and the answer proceeds without
            // references, leaving searchSegments null.
            searchSegments = await RagHelper.GetSearchSegmentsAsync(RAGService, prompt, 5, cancellationToken);

            if (searchSegments.IsNotEmptyItems())
            {
                // The retrieval prompt is appended after the history, so it sits immediately
                // before the user prompt that SendAsync adds.
                chatHistories.Add(new ChatbotMessageItem
                {
                    Message = RagHelper.GetSystemPrompt(searchSegments),
                    Role = "system"
                });
                var endRag = sw.Elapsed;
                dict["ragtakemseconds"] = (endRag - beginRag).TotalSeconds.ToString();
            }
        }
        catch (Exception e)
        { 
            customEvent.TrackError(e);
        }

        // History replaces the Chat's messages, and each role string is cast to ChatRole.
        _Chat.Messages = chatHistories.Select(_ => new OllamaSharp.Models.Chat.Message((ChatRole)_.Role, _.Message)).ToList();

        // The stream is drained without use, and the reply is then read from Chat.Messages,
        // relying on Chat appending the assistant message there.
        await foreach (var _ in _Chat.SendAsync(lastMsg.Message, cancellationToken)) { }
        var res = _Chat.Messages;

        var response = res?.LastOrDefault();
        var text = response?.Content;

        if (response?.Role== ChatRole.Assistant && text.IsNotEmptyItems())
        {
            dict["ResponseText"] = text;

            return (text, searchSegments);
        }

        // With no assistant text the tuple is (null, null).
        return default;
    }

    public IAsyncEnumerable<string> InferAsync(string prompt, string[] files, CancellationToken cancellationToken)
    {
        var dict = new Dictionary<string, string>
        {
            ["PromptText"] = prompt,
            ["SessionID"] = SessionID
        };
        // The operation scope closes once the enumerable is returned, not when streaming finishes.
        using (customEvent.StartOp("IGPTClient_InferAsync"))
        {
            var content = new WordsIAsyncEnumerable.WordsIAsyncEnumerator();
            var session = new WordsIAsyncEnumerable(content);
            content.StopSeconds = 300;

            var sw = Stopwatch.StartNew();
            IDisposable running = new SafeDisposableAction(() =>
            {
                IOC.RunAtUI(() =>
                {
                    if (AppGlobalSettings.ShareAnalytics)
                    {
                        dict["IGPTClient"] = GetType().Name;
                        customEvent.TrackEvent("InferAsync", dict);
                    }
                });
            });

            var sb = new StringBuilder();
            _messageCallback = stream =>
            {
                // On Done or cancellation the accumulated text is reported, the finish callback is
                // raised on the UI thread and the telemetry disposable runs. A cancelled but
                // not-done chunk still has its text appended below.
                if (stream.Done || cancellationToken.IsCancellationRequested)
                {
                    var result = sb.ToString();
                    if (result.IsNotEmptyItems())
                    {
                        dict["ResponseText"] = result;
                        dict["takeseconds"] = sw.Elapsed.TotalSeconds.ToString();
                    }
                    IOC.RunAtUI(() => session.FinishedCallback?.Invoke(result));
                    running?.Dispose();
                    if (stream.Done) return;
                }
                var text = stream.Message?.Content ?? "";
                sb.Append(text);
                content.AddItem(text);
            };

            // Without a prior CreateNewSession nothing is sent, and the returned session gets no
            // words.
            if (_Chat != null)
            {
                var images = files?.Where(_ => _.IsPictureType()).ToArray();
                if (images.IsNotEmptyItems())
                {
                    session.Images = images;
                }

                // Not awaited, so the caller consumes words as the callback adds them.
                Task.Run(async () =>
                {
                    var promptToSend = prompt;
                    if (AppGlobalSettings.IsTranslatorGPTApp || AppGlobalSettings.IsSubtitleTranslatorApp || AppGlobalSettings.IsWhisperUIApp)
                    {
                        // For the translator, subtitle and Whisper apps the prompt is sent as a
                        // JSON string literal, and retrieval also searches that form.
                        promptToSend = prompt.ToJSONString();
                    }

                    IEnumerable<string> imagesBase64;
                    try
                    {
                        var beginRag = sw.Elapsed;

                        var searchSegments = await RagHelper.GetSearchSegmentsAsync(RAGService, promptToSend, 5, cancellationToken);

                        if (searchSegments.IsNotEmptyItems())
                        {
                            session.References = searchSegments;
                            // Every existing system message, including the session's initial one,
                            // is replaced by the single retrieval prompt, which persists in the
                            // Chat for later calls.
                            _Chat.Messages = _Chat.Messages.Where(_ => _.Role != ChatRole.System).ToList();
                            _Chat.Messages.Add(new OllamaSharp.Models.Chat.Message(ChatRole.System, RagHelper.GetSystemPrompt(searchSegments)));
                            var endRag = sw.Elapsed;
                            dict["ragtakemseconds"] = (endRag - beginRag).TotalSeconds.ToString();
                        }
                    }
                    catch (Exception e)
                    {
                        customEvent.TrackError(e);
                    }

                    try
                    {
                        // Select is deferred, so files are read and base64-encoded only when
                        // SendAsync enumerates them, inside this try.
                        imagesBase64 = session.Images?.Select(_ => File.ReadAllBytes(_).ToBase64());
                        await foreach (var token in _Chat.SendAsync(promptToSend, imagesBase64, cancellationToken))
                            _messageCallback?.Invoke(new ChatResponseStream { Message = new OllamaSharp.Models.Chat.Message(ChatRole.Assistant, token) });
                    }
                    catch (Exception e)
                    {
                        customEvent.TrackError(e);
                    }
                    // Sent after the loop whether it ended normally, was cancelled or threw, so
                    // the finish path runs even on error.
                    _messageCallback?.Invoke(new ChatResponseStream { Done = true });
                });
            }

            return session;
        }
    }

    public void Dispose()
    {
    }
}
