/*
 * Streams chat answers from an Azure OpenAI deployment and keeps the whole conversation in one
 * shared options object. CreateNewSession must run first: it builds the client from global
 * settings and starts a new message list, optionally seeded with a system message. Each prompt
 * call returns an enumerable at once and fills it from a background task. That task adds any
 * retrieved reference passages as a system message, then the user prompt, and streams reply tokens
 * into both the enumerable and a buffer. At the end the buffered reply joins the history, the
 * finished callback runs on the UI thread, and a telemetry event is sent.
 */
using Azure;
using Azure.AI.OpenAI;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using HeyRed.Mime;
using Newtonsoft.Json;
using PDFAnalyzer.VectorDB;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using WhisperUI;

namespace Apps.ChatGPT.Services;

public class AzureAIGPTClient(ICustomEvent customEvent) : IGPTClient
{
    readonly ICustomEvent customEvent = customEvent;

    public string ModelName { get; set; } = "gpt4o";
     
    /// <summary>
    /// Sets the deployment name that is later passed as the model argument, and replaces the
    /// client. It runs on every new session, so changed settings take effect only then.
    /// </summary>
    private void Init(string modelName, string url,string apiKey)
    {
        this.ModelName = modelName;
        _client = new OpenAIClient(new Uri(url), new AzureKeyCredential(apiKey));
    }
    public IRAGService RAGService { get; set; }
    public async Task<bool> CreateNewSession(string systemMessage)
    {
        Init(AppGlobalSettings.AzureOpenAIDeploymentName,AppGlobalSettings.AzureOpenAIEndpoint,AppGlobalSettings.AzureOpenAIKey);
        // Replacing the options object drops every earlier message, so each session starts with an
        // empty history.
        _ChatCompletionsOptions = new ChatCompletionsOptions
        {
            Temperature = (float)AppGlobalSettings.XChatGPTChatLLMInferenceParamsTemperature, // Higher for creativity
            MaxTokens = AppGlobalSettings.XChatGPTChatLLMInferenceParamsMaxTokens, // Reasonable length
            NucleusSamplingFactor = 0.95f,
            FrequencyPenalty = 0,
            PresencePenalty = 0,
        };
        // The system message is added only when the text passes the non-empty check; otherwise the
        // history starts with whatever the first prompt call adds.
        if (systemMessage.IsNotEmptyItems())
        {
            _ChatCompletionsOptions.Messages.Add(new ChatMessage(ChatRole.System, systemMessage));
        }
        return true;
    }
    private ChatCompletionsOptions _ChatCompletionsOptions { get; set; }
    private OpenAIClient _client { get; set; }
    public void Dispose()
    {

    }

    public string SessionID { get; private set; }
    /// <summary>
    /// Returns before any network work is done, and the caller reads words as the background task
    /// adds them. It depends on CreateNewSession having set the shared options and client.
    /// </summary>
    public IAsyncEnumerable<string> InferAsync(string prompt, string[] files, CancellationToken cancellationToken)
    {
        var dict = new Dictionary<string, string>
        {
            ["PromptText"] = prompt,
            ["ModelName"] = ModelName,
            ["SessionID"] = SessionID,
            ["SessionID"] = SessionID
        };
        // This scope is disposed when the method returns, which is before the background task
        // finishes, so it covers only the setup.
        using var __ = this.customEvent.StartOp(nameof(IGPTClient) + "_" + nameof(this.InferAsync));
        var content = new WordsIAsyncEnumerable.WordsIAsyncEnumerator
        {
            StopSeconds = 300
        };
        WordsIAsyncEnumerable session = new WordsIAsyncEnumerable(content);
        var sw = Stopwatch.StartNew();
        // The telemetry event is deferred until running2 disposes this object at the end of the
        // background task. By then dict holds the response text, the timings and the retrieval
        // time.
        var running = new SafeDisposableAction(() =>
        {
            dict["IGPTClient"] = this.GetType().Name;
            this.customEvent.TrackEvent(nameof(this.InferAsync), dict);
        });
        var sb = new StringBuilder();
        // If the token is already cancelled when Task.Run is called, this delegate never starts,
        // so neither the finished callback nor the telemetry event happens.
        _ = Task.Run(async () =>
        {
            // Runs when the task body ends, whether streaming succeeded or went through the error
            // path.
            using var running2 = new SafeDisposableAction(() =>
            {
                var result = sb.ToString();
                if (result.IsNotEmptyItems())
                {
                    dict["ResponseText"] = result;
                    dict["takeseconds"] = sw.Elapsed.TotalSeconds.ToString();
                    dict["takemseconds"] = sw.Elapsed.Milliseconds.ToString();
                    // Adding the reply keeps the history complete, so the next prompt is sent with
                    // this answer as context. An empty result is not added.
                    _ChatCompletionsOptions.Messages.Add(new ChatMessage(ChatRole.Assistant, result));
                    IOC.RunAtUI(() => session.FinishedCallback?.Invoke(result));
                }
                else
                {
                    IOC.RunAtUI(() => session.FinishedCallback?.Invoke(result));
                }
                running?.Dispose();
            });
            try
            {
                //RAG
                var tStart = sw.Elapsed;
                // Passes 5 as the segment argument. Any failure here is logged and the request
                // goes on without references.
                var segments = await RagHelper.GetSearchSegmentsAsync(this.RAGService, prompt, 5, cancellationToken);
                if (segments is { Count: > 0 })
                {
                    session.References = segments;
                    var systemPrompt = RagHelper.GetSystemPrompt(segments);
                    // References go in as an extra system message ahead of the user prompt and
                    // stay in the history for later turns as well.
                    _ChatCompletionsOptions.Messages.Add(new ChatMessage(ChatRole.System, systemPrompt));
                    var tMiddle = sw.Elapsed;
                    dict["ragtakemseconds"] = (tMiddle - tStart).TotalSeconds.ToString();
                }
            }
            catch (Exception ex)
            {
                this.customEvent.TrackError(ex);
                //挂也要挂得优雅。
            }
            // Azure.AI.OpenAI 1.0.0-beta.6 (the served version) has text-only chat messages: attached pictures are not sent.
            var requestMessage = new ChatMessage(ChatRole.User, prompt);

            _ChatCompletionsOptions.Messages.Add(requestMessage);
            try
            {
                // ModelName holds the deployment name and is passed as the model. Chunks with null
                // content are forwarded as empty strings.
                var completion = (await this._client.GetChatCompletionsStreamingAsync(ModelName, _ChatCompletionsOptions, cancellationToken)).Value;
                await foreach (var choice in completion.GetChoicesStreaming(cancellationToken))
                await foreach (var word in choice.GetMessageStreaming(cancellationToken))
                {
                    string item = (word.Content ?? string.Empty);
                    sb.Append(item);
                    content.AddItem(item);
                }
            }
            catch(Exception ex)
            {
                this.customEvent.TrackError(ex);
                // The apology is both buffered and streamed, so it is also saved in the history as
                // the assistant's reply.
                string errorD = "Sorry, I am having trouble connecting to the server. Please try again later.";
                sb.Append(errorD);
                content.AddItem(errorD);
            }
        }, cancellationToken);
        return session;
    }

    public Task<(string text, List<TextChunk> refs)> InferAsync(ChatbotMessageItem[] prompt, CancellationToken cancellationToken)
    {
        // Only the streaming overload works; this overload always throws.
        throw new NotSupportedException();
    }
}
