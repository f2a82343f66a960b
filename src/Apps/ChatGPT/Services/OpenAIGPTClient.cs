/*
 * Talks to a chat completion service through GroqApiLibrary and keeps a conversation history for
 * streaming chat. CreateNewSession makes a new session ID and clears the history. It then seeds
 * the history with system and example turns and calls TestAsync, which stores a working client in
 * _client only after a probe request gets a non-empty reply. Both InferAsync overloads use that
 * stored client, so a session must be created first. The array overload builds each request from
 * the messages passed in, while the streaming overload adds turns to the shared _messages list
 * from a background task. Both overloads log timing, prompts and replies through customEvent.
 */
using System.Diagnostics;
using System.Text;
using System.Text.Json.Nodes;
using dalnefen.Toolkit14;
using PDFAnalyzer.VectorDB;
using WhisperUI;

namespace Apps.ChatGPT.Services
{
    public class OpenAIGPTClient : IGPTClient
    {
        /// <summary>
        /// One turn of the kept conversation, holding a role name and its text.
        /// </summary>
        class GroqMessage
        {
            public string Role { get; set; }
            public string Message { get; set; }
        }
        private readonly ICustomEvent customEvent;
        /// <summary>
        /// History sent by the streaming InferAsync. It is cleared by CreateNewSession and replaced
        /// by a filtered copy when retrieval results arrive.
        /// </summary>
        List<GroqMessage> _messages = new();
        /// <summary>
        /// Set only by a successful TestAsync probe and read by every request afterwards.
        /// </summary>
        private GroqApiLibrary.GroqApiClient? _client;
        public OpenAIGPTClient(ICustomEvent customEvent)
        {
            this.customEvent = customEvent;
        }
        /// <summary>
        /// Uses the configured model name, or a built-in default when that name is empty.
        /// </summary>
        public string ModelName => SystemExtension.IfEmptyUse(GROQModelName, "llama3-70b-8192");
        public IRAGService RAGService { get; set; }
        /// <summary>
        /// Also called with null from the retry path of the array InferAsync, which resets the
        /// history before each new attempt.
        /// </summary>
        public async Task<bool> CreateNewSession(string systemMessage)
        {
            SessionID = Guid.NewGuid().ToString();
            _messages.Clear();
            SetupSystemMessage(systemMessage);
            return await TestAsync();
        }
        private void SetupSystemMessage(string systemMessage)
        {
            // Translator-style apps get a few-shot prompt. Each user example is the
            // source-language text in double quotes, and each assistant example is the
            // target-language text wrapped as a one-item JSON array. For example, text X becomes
            // "X" and the answer Y becomes ["Y"], so the model learns to reply in that array form.
            if (AppGlobalSettings.IsTranslatorGPTApp || AppGlobalSettings.IsSubtitleTranslatorApp || AppGlobalSettings.IsWhisperUIApp)
            {
                // Loads the localized string tables from runtime config. The same tables supply
                // the target language name and both example pairs.
                var langs = RuntimeService.RuntimeConfigs.TryGetValue("stringsgpt.json").FromJSONObject<Dictionary<string, Dictionary<string, string>>>();
                var lang = dalnefen.ScorpioPlayer.Core.Localization.Tool.Get(AppGlobalSettings.TranslatorTargetLanguage, "SupportedLangs", langs!);
                if (systemMessage.IsNotEmptyItems())
                {
                    // The ###LANG### placeholder is replaced by the override language when that is
                    // non-empty, and otherwise by the looked-up target language name.
                    _messages.Add(new() { Role = "system", Message = systemMessage.Replace("###LANG###", SystemExtension.IfEmptyUse(AppGlobalSettings.TranslatorTargetLanguageOverride, lang)) });
                }
                _messages.Add(new() { Role = "user", Message = "\"" + dalnefen.ScorpioPlayer.Core.Localization.Tool.Get(AppGlobalSettings.TranslatorSourceLanguage,"TranslateExample1", langs!) + "\"" });
                _messages.Add(new() { Role = "assistant", Message = "[\"" + dalnefen.ScorpioPlayer.Core.Localization.Tool.Get(AppGlobalSettings.TranslatorTargetLanguage, "TranslateExample1", langs!) + "\"]" });
                _messages.Add(new() { Role = "user", Message = "\"" + dalnefen.ScorpioPlayer.Core.Localization.Tool.Get(AppGlobalSettings.TranslatorSourceLanguage, "TranslateExample2", langs!) + "\"" });
                _messages.Add(new() { Role = "assistant", Message = "[\"" + dalnefen.ScorpioPlayer.Core.Localization.Tool.Get(AppGlobalSettings.TranslatorTargetLanguage, "TranslateExample2", langs!) + "\"]" });
            }
            else if (systemMessage.IsNotEmptyItems())
            {
                _messages.Add(new() { Role = "system", Message = systemMessage });
            }
        }
        /// <summary>
        /// A flag keyed by this app's package family name wins when it is non-empty, and otherwise
        /// the shared GROQAPIKEY flag is used. The value may hold several comma-separated keys.
        /// </summary>
        string GROQAPIKEY => extensionfeatureflag.GetFeatureFlag("GROQAPIKEY_" + AppInfo.PackageFamilyName) is { } grokApiApp && grokApiApp.IsNotEmptyItems() ? grokApiApp : extensionfeatureflag.GetFeatureFlag("GROQAPIKEY");
        string GROQAPIHOST => AppGlobalSettings.GroqApiHost;
        /// <summary>
        /// Checked in order: the per-app model flag, then the per-app-type flags with their literal
        /// fallbacks, then the shared model flag. An empty result is handled by ModelName.
        /// </summary>
        string GROQModelName =>
            extensionfeatureflag.GetFeatureFlag("GROQAPIMODEL_" + AppInfo.PackageFamilyName) is { } grokApiModelApp && grokApiModelApp.IsNotEmptyItems() ? grokApiModelApp :
            AppGlobalSettings.IsGemma7BChatApp ? SystemExtension.IfEmptyUse(extensionfeatureflag.GetFeatureFlag("GROQAPIMODELMistral"), "gemma-7b-it") :
            AppGlobalSettings.IsMistral7BApp ? SystemExtension.IfEmptyUse(extensionfeatureflag.GetFeatureFlag("GROQAPIMODELMistral"), "mixtral-8x7b-32768") :
            extensionfeatureflag.GetFeatureFlag("GROQAPIMODEL");
        /// <summary>
        /// Makes up to three attempts. Each one picks a random key from the list, sends a
        /// one-message "hello" chat, and succeeds on the first non-empty reply. An exception waits
        /// one second before the next attempt. An empty reply goes straight on to the next attempt
        /// with no delay.
        /// </summary>
        private async Task<bool> TestAsync()
        {
            var counter = 0;
            while (counter < 3)
            {
                try
                {
                    var apikeys = SystemExtension.IfEmptyUse(GROQAPIKEY, "YOUR_GROQ_API_KEY").Split(',');
                    // Shuffling before taking the first entry spreads sessions across the
                    // configured keys.
                    apikeys.Shuffle();
                    var host = SystemExtension.IfEmptyUse(GROQAPIHOST, "https://llm.example");
                    var client = new GroqApiLibrary.GroqApiClient(apikeys.FirstOrDefault()!, host);
                    // The API key is logged only as a stable hash, never as raw text.
                    var dict = new Dictionary<string, string> { ["SessionID"] = SessionID, ["ModelName"] = ModelName, ["APIKey"] = client.CurrentAPIKey?.GetStringStableHashCode().ToString(), ["Host"] = host, ["TestCount"] = counter.ToString() };
                    // The GroqTest event is sent when this scope ends. On success that happens
                    // after the reply text has been added to dict.
                    using var sw = new SafeDisposableAction(() => customEvent.TrackEvent("GroqTest", dict));
                    var data = new JsonObject()
                    {
                        ["model"] = ModelName,
                        ["messages"] = new JsonArray
                        {
                            new JsonObject()
                            {
                                ["role"] = "user",
                                ["content"] = "hello",
                            }
                        }
                    };
                    var result = await client.CreateChatCompletionAsync(data);
                    var groqRootobject = result.ToString().TryFromJSONObject<GroqRootobject>();
                    var res = groqRootobject?.choices?.FirstOrDefault()?.message?.content;
                    if (res.IsNotEmptyItems())
                    {
                        dict["response"] = res;
                        // The client is stored only after a usable reply, so a failed probe leaves
                        // any earlier client in place.
                        _client = client;
                        return true;
                    }
                }
                catch (Exception e)
                {
                    customEvent.TrackError(e);
                    await Task.Delay(1000);
                }
                counter++;
            }
            return false;
        }

        public string SessionID { get; private set; }
        /// <summary>
        /// The last message is the prompt and the earlier ones are history. The method retries on
        /// exceptions: counter starts at 1, so the sixth consecutive failure is rethrown. Each
        /// earlier failure waits three seconds and recreates the session before trying again. An
        /// empty reply is not retried and returns (null, null).
        /// </summary>
        public async Task<(string response, List<TextChunk> chunks)> InferAsync(ChatbotMessageItem[] messages,
            CancellationToken cancellationToken)
        {
            var counter = 0;
            while (true)
            {
                counter++;
                try
                {
                    var lastMessage = messages.LastOrDefault();
                    var prompt = lastMessage.Message;
                    var mergedMessages = messages.ToList();
                    // The prompt is taken out here and appended again later, so any retrieval
                    // context lands just before it.
                    mergedMessages.Remove(lastMessage);
                    var dict = new Dictionary<string, string> { ["PromptText"] = prompt, ["ModelName"] = ModelName, ["SessionID"] = SessionID, ["APIKey"] = _client?.CurrentAPIKey?.GetStringStableHashCode().ToString() };
                    using var op = customEvent.StartOp("IGPTClient_InferAsync");
                    var sw = Stopwatch.StartNew();
                    // Logs the attempt number and elapsed time when this attempt's scope ends,
                    // whether it returns or throws.
                    using var running = new SafeDisposableAction(() =>
                    {
                        dict["IGPTClient"] = GetType().Name;
                        dict["counter"] = counter.ToString();
                        dict["takeseconds"] = sw.Elapsed.TotalSeconds.ToString();
                        dict["takemseconds"] = sw.Elapsed.Milliseconds.ToString();
                        customEvent.TrackEvent("InferAsync", dict);
                    });
                    var chunks = new List<TextChunk>();
                    try
                    {
                        var ragStart = sw.Elapsed;
                        // Asks for up to 20 retrieved segments for the prompt. Any failure in
                        // retrieval is only logged, so inference still goes ahead without context.
                        var segments = await RagHelper.GetSearchSegmentsAsync(RAGService, prompt, 20, cancellationToken);
                        if (segments.IsNotEmptyItems())
                        {
                            chunks.AddRange(segments);
                            dict["ragtakemseconds"] = (sw.Elapsed - ragStart).TotalSeconds.ToString();
                        }
                        if (chunks.IsNotEmptyItems())
                        {
                            // Segments with identical text are merged before they are turned into
                            // a single assistant context message.
                            var distinctChunks = dalnefen.Toolkit.Extension.DistinctByEX(chunks, c => c.Text).ToList();
                            mergedMessages.Add(new ChatbotMessageItem() { Message = RagHelper.GetAssistantPrompt(distinctChunks), Role = "assistant" });
                        }
                    }
                    catch (Exception e)
                    {
                        customEvent.TrackError(e);
                    }
                    mergedMessages.Add(lastMessage);
                    // A rough token estimate of total characters divided by four; for example,
                    // 2,000 characters gives 500.
                    dict["tokensCount"] = (mergedMessages.Sum(c => c.Message.Length) / 4d).ToString();
                    var response = await GetCompleteMessageAsync(mergedMessages);
                    if (response.IsNotEmptyItems())
                    {
                        dict["ResponseText"] = response;
                        return (response, chunks);
                    }
                    return (null, null);
                }
                catch (Exception e)
                {
                    customEvent.TrackError(e);
                    if (counter > 5)
                    {
                        throw;
                    }
                    await Task.Delay(3000);
                    await CreateNewSession(null);
                }
            }
        }
        /// <summary>
        /// Sends one non-streaming request. A message with an empty role is sent as "user". Returns
        /// the first choice's content, or null when the reply cannot be parsed into that shape.
        /// </summary>
        async Task<string> GetCompleteMessageAsync(List<ChatbotMessageItem> mergedMessages)
        {
            var data = new JsonObject()
            {
                ["model"] = ModelName,
                ["messages"] = new JsonArray(mergedMessages.Select(c => new JsonObject()
                {
                    ["role"] = SystemExtension.IfEmptyUse(c.Role, "user"),
                    ["content"] = c.Message,
                }).ToArray())
            };
            var result = await this._client.CreateChatCompletionAsync(data);
            var groqRootobject = result.ToString().TryFromJSONObject<GroqRootobject>();
            return groqRootobject?.choices?.FirstOrDefault()?.message?.content;
        }
        /// <summary>
        /// Returns the enumerable at once and fills it from a background task started with
        /// cancellationToken. Received text is pushed into the enumerator, which has a 300-second
        /// stop time. Completion is reported through the session's FinishedCallback.
        /// </summary>
        public IAsyncEnumerable<string> InferAsync(string prompt, string[] files,
            CancellationToken cancellationToken)
        {
            var dict = new Dictionary<string, string> { ["PromptText"] = prompt, ["ModelName"] = ModelName, ["SessionID"] = SessionID, ["APIKey"] = _client?.CurrentAPIKey?.GetStringStableHashCode().ToString() };
            using var op = customEvent.StartOp("IGPTClient_InferAsync");
            var content = new WordsIAsyncEnumerable.WordsIAsyncEnumerator();
            var session = new WordsIAsyncEnumerable(content);
            content.StopSeconds = 300;
            var sw = Stopwatch.StartNew();
            // Held by the background task and disposed at its end, so the InferAsync event is
            // logged after the stream finishes.
            var running = new SafeDisposableAction(() =>
            {
                dict["IGPTClient"] = GetType().Name;
                customEvent.TrackEvent("InferAsync", dict);
            });
            var sb = new StringBuilder();
            Task.Run(async () =>
            {
                // Runs when the background task ends. A non-empty reply is recorded with its
                // timing and added to history as an assistant turn, except in the translator app.
                // The callback is then run on the UI thread even when the reply is empty.
                using var finished = new SafeDisposableAction(() =>
                {
                    var result = sb.ToString();
                    if (result.IsNotEmptyItems())
                    {
                        dict["ResponseText"] = result;
                        dict["takeseconds"] = sw.Elapsed.TotalSeconds.ToString();
                        dict["takemseconds"] = sw.Elapsed.Milliseconds.ToString();
                        if (!AppGlobalSettings.IsTranslatorGPTApp)
                        {
                            _messages.Add(new() { Role = "assistant", Message = result });
                        }
                    }
                    IOC.RunAtUI(() => session.FinishedCallback?.Invoke(result));
                    running?.Dispose();
                });
                try
                {
                    var ragStart = sw.Elapsed;
                    // Asks for up to 5 segments, fewer than the array overload. When any are
                    // found, every existing system turn, including the seeded one, is replaced by
                    // one system prompt built from them. That prompt stays in the history for
                    // later turns.
                    var segments = await RagHelper.GetSearchSegmentsAsync(RAGService, prompt, 5, cancellationToken);
                    if (segments.IsNotEmptyItems())
                    {
                        session.References = segments;
                        _messages = _messages.Where(c => c.Role != "system").ToList();
                        _messages.Add(new() { Message = RagHelper.GetSystemPrompt(segments), Role = "system" });
                        dict["ragtakemseconds"] = (sw.Elapsed - ragStart).TotalSeconds.ToString();
                    }
                }
                catch (Exception e)
                {
                    customEvent.TrackError(e);
                }
                var message = prompt;
                if (AppGlobalSettings.IsTranslatorGPTApp || AppGlobalSettings.IsSubtitleTranslatorApp || AppGlobalSettings.IsWhisperUIApp)
                {
                    // Translator-style apps send the prompt as a JSON string literal, matching the
                    // quoted form of the seeded examples.
                    message = prompt.ToJSONString();
                }
                _messages.Add(new() { Role = "user", Message = message });
                // The request is copied from the history here, so removing the user turn below
                // does not change what is sent.
                var requestMessages = _messages.Select(c => new JsonObject()
                {
                    ["role"] = c.Role,
                    ["content"] = c.Message,
                }).ToArray();
                // In the translator app the user turn is removed and no reply is stored. The
                // history therefore stays at its seeded turns, and each request is translated on
                // its own.
                if (AppGlobalSettings.IsTranslatorGPTApp)
                {
                    var last = _messages.LastOrDefault();
                    if (last != null)
                    {
                        _messages.Remove(last);
                    }
                }
                var data = new JsonObject()
                {
                    ["model"] = ModelName,
                    ["messages"] = new JsonArray(requestMessages)
                };
                var reseted = false;
                while (true)
                {
                    try
                    {
                        // Each streamed chunk adds its first choice's delta text to both the
                        // full-reply buffer and the enumerator. A chunk with no content adds an
                        // empty string.
                        await foreach (var item in _client.CreateChatCompletionStreamAsync(data))
                        {
                            var text = item?.ToString()?.TryFromJSONObject<GroqStreamResponse>()?.choices?.FirstOrDefault()?.delta?.content ?? string.Empty;
                            sb.Append(text);
                            content.AddItem(text);
                        }
                    }
                    catch (Exception e)
                    {
                        customEvent.TrackError(e);
                        // A failure before any text arrives gets one retry, run after TestAsync
                        // has made a new client. A later failure, or a failed re-probe, pushes an
                        // apology message to the enumerator instead. That message is not added to
                        // the reply buffer.
                        if (!reseted && sb.Length == 0)
                        {
                            reseted = true;
                            dict["reseted"] = reseted.ToString();
                            dict["error"] = e.Message;
                            if (await TestAsync())
                            {
                                dict["resetedpassed"] = reseted.ToString();
                                continue;
                            }
                        }
                        content.AddItem("Sorry, I am having trouble connecting to the server. Please try again later.");
                    }
                    break;
                }
            }, cancellationToken);
            return session;
        }
        public void Dispose()
        {
        }
        /// <summary>
        /// Models only the fields read from a stream chunk: choices, delta and content.
        /// </summary>
        private class GroqStreamResponse
        {
            public Choice[] choices { get; set; }
            public class Choice
            {
                public Delta delta { get; set; }
            }
            public class Delta
            {
                public string content { get; set; }
            }
        }
    }
}
