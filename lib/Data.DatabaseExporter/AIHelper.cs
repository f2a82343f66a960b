/*
 * Sends a prompt to Ollama's /api/generate endpoint with streaming on and builds the answer from
 * the reply, which arrives as one JSON object per line. Each object's "response" text is appended
 * in arrival order. The model name comes from the app's global settings, with "llama3" used when
 * that is blank. An "error" property in any line ends the call with an exception, and a "done":
 * true line stops the reading.
 */
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace Data.DatabaseExporter;

/// <summary>Asks the local Ollama server (http://localhost:11434, model from the app settings) for a completion.</summary>
public static class AIHelper
{
    /// <summary>
    /// One client shared by every call, so connections are reused instead of being opened per
    /// request.
    /// </summary>
    private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };

    public static string OllamaUrl { get; set; } = "http://localhost:11434";

    /// <summary>
    /// The model's whole answer to <paramref name="prompt"/>, read from Ollama's streamed reply;
    /// unless <paramref name="silent"/>, the pieces are also written to the debug output as they come.
    /// </summary>
    public static async Task<string> GenerateTextStreamAsync(string prompt, double temperature = 0.2, int maxTokens = 1024, bool silent = false)
    {
        var model = WhisperUI.AppGlobalSettings.OllamaModelName;
        if (string.IsNullOrWhiteSpace(model)) model = "llama3";

        var request = new
        {
            model,
            prompt,
            stream = true,
            options = new { temperature, num_predict = maxTokens },
        };
        using var message = new HttpRequestMessage(HttpMethod.Post, OllamaUrl.TrimEnd('/') + "/api/generate")
        {
            Content = JsonContent.Create(request),
        };
        // ResponseHeadersRead returns once the headers arrive, so lines can be read while the
        // model is still generating.
        using var response = await Http.SendAsync(message, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();

        var answer = new StringBuilder();
        using var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        using var reader = new StreamReader(stream);
        string line;
        while ((line = await reader.ReadLineAsync().ConfigureAwait(false)) != null)
        {
            if (string.IsNullOrWhiteSpace(line)) continue;
            // Each non-blank line must be a complete JSON object on its own.
            using var doc = JsonDocument.Parse(line);
            if (doc.RootElement.TryGetProperty("error", out var error))
                throw new InvalidOperationException(error.GetString());
            if (doc.RootElement.TryGetProperty("response", out var piece))
            {
                var text = piece.GetString();
                answer.Append(text);
                if (!silent) System.Diagnostics.Debug.Write(text);
            }
            // Anything sent after the done line is ignored.
            if (doc.RootElement.TryGetProperty("done", out var done) && done.GetBoolean())
                break;
        }
        return answer.ToString();
    }
}
