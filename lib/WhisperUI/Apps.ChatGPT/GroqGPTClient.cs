/*
 * Sends one system-and-user exchange to an OpenAI-style chat completions endpoint and returns the
 * text of the first choice. The key, host and model are read from feature flags on every access,
 * and an app-specific flag wins over the general one when it is non-empty. InferStaticAsync makes
 * up to three attempts, logging each exception, and sends one summary event with the model, the
 * prompt and, on success, the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using WhisperUI;

namespace Apps.ChatGPT.Services;

/// <summary>
/// One-shot chat completions on the Groq (OpenAI compatible) API, with the same keys, host and model as
/// <see cref="OpenAIGPTClient"/>: used to rewrite or enhance a text without a chat session.
/// </summary>
public static class GroqGPTClient
{
    /// <summary>
    /// The value may hold several comma-separated keys, and each attempt picks one of them.
    /// </summary>
    static string GROQAPIKEY => extensionfeatureflag.GetFeatureFlag("GROQAPIKEY_" + AppInfo.PackageFamilyName) is { } grokApiApp && grokApiApp.IsNotEmptyItems() ? grokApiApp : extensionfeatureflag.GetFeatureFlag("GROQAPIKEY");

    static string GROQAPIHOST => "http://localhost:5300";

    static string GROQModelName => SystemExtension.IfEmptyUse(
        extensionfeatureflag.GetFeatureFlag("GROQAPIMODEL_" + AppInfo.PackageFamilyName) is { } grokApiModelApp && grokApiModelApp.IsNotEmptyItems() ? grokApiModelApp : extensionfeatureflag.GetFeatureFlag("GROQAPIMODEL"),
        "llama3-70b-8192");

    /// <summary>
    /// The answer of the model to <paramref name="input"/> under <paramref name="system"/>; null when no answer came
    /// (three tries with the configured keys).
    /// </summary>
    public static async Task<string> InferStaticAsync(string system, string input, ICustomEvent customEvent)
    {
        var dict = new Dictionary<string, string> { ["ModelName"] = GROQModelName, ["PromptText"] = input };
        using var op = customEvent?.StartOp("GroqGPTClient_InferStaticAsync");
        try
        {
            // An attempt that throws waits one second before the next one, while an empty answer
            // retries at once. After three attempts without text the result is null.
            for (var counter = 0; counter < 3; counter++)
            {
                try
                {
                    var apikeys = SystemExtension.IfEmptyUse(GROQAPIKEY, "YOUR_GROQ_API_KEY").Split(',');
                    // Random.Shared.Next(n) gives 0..n-1, so with "k1,k2" each attempt uses k1 or
                    // k2 with equal chance; the pieces are used as they are, without trimming.
                    var apikey = apikeys[Random.Shared.Next(apikeys.Length)];
                    var client = new GroqApiLibrary.GroqApiClient(apikey, SystemExtension.IfEmptyUse(GROQAPIHOST, "https://llm.example"));

                    var messages = new JsonArray();
                    // The system message is only sent when it is non-empty, so the request may
                    // carry the user message alone.
                    if (system.IsNotEmptyItems())
                    {
                        messages.Add(new JsonObject { ["role"] = "system", ["content"] = system });
                    }
                    messages.Add(new JsonObject { ["role"] = "user", ["content"] = input });
                    var data = new JsonObject
                    {
                        ["model"] = GROQModelName,
                        ["messages"] = messages
                    };

                    var result = await client.CreateChatCompletionAsync(data);
                    // A null anywhere along this chain (no result, no parsed object, no choices,
                    // no message) leaves response null, which counts as no answer.
                    var response = result?.ToString().TryFromJSONObject<GroqRootobject>()?.choices?.FirstOrDefault()?.message?.content;
                    if (response.IsNotEmptyItems())
                    {
                        dict["ResponseText"] = response;
                        return response;
                    }
                }
                catch (Exception e)
                {
                    customEvent?.TrackError(e);
                    await Task.Delay(1000);
                }
            }
            return null;
        }
        finally
        {
            // This runs on both success and failure, so each call sends exactly one event;
            // ResponseText is present only when an answer arrived.
            customEvent?.TrackEvent("InferStaticAsync", dict);
        }
    }
}
