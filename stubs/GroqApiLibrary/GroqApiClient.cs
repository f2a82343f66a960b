// Stand-in for the GroqApiLibrary package (not served by NuGet here): GroqApiClient, only the members the
// project calls. Requests go over HTTP with HttpClient to the OpenAI-compatible chat-completions endpoint
// of the given host (Groq layout: {host}/openai/v1/chat/completions; a host that already ends in /v1 gets
// /chat/completions), with the API key as a Bearer token; streaming reads the server-sent events.
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;

namespace GroqApiLibrary
{
    public sealed class GroqApiClient : IDisposable
    {
        public const string DefaultHost = "https://api.groq.com";

        private readonly HttpClient httpClient;
        private readonly Uri completionsUri;

        public GroqApiClient(string apiKey, string? host = null)
            : this(apiKey, host, new HttpClient())
        {
        }

        public GroqApiClient(string apiKey, string? host, HttpClient httpClient)
        {
            CurrentAPIKey = apiKey;
            this.httpClient = httpClient;
            this.httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
            completionsUri = BuildCompletionsUri(string.IsNullOrWhiteSpace(host) ? DefaultHost : host);
        }

        /// <summary>The API key this client sends.</summary>
        public string CurrentAPIKey { get; }

        internal static Uri BuildCompletionsUri(string host)
        {
            var trimmed = host.TrimEnd('/');
            if (trimmed.EndsWith("/chat/completions", StringComparison.OrdinalIgnoreCase))
                return new Uri(trimmed);
            if (trimmed.EndsWith("/v1", StringComparison.OrdinalIgnoreCase))
                return new Uri(trimmed + "/chat/completions");
            return new Uri(trimmed + "/openai/v1/chat/completions");
        }

        /// <summary>Sends a chat-completions request and returns the response object.</summary>
        public async Task<JsonObject?> CreateChatCompletionAsync(JsonObject request, CancellationToken cancellationToken = default)
        {
            var body = (JsonObject)request.DeepClone();
            body.Remove("stream");
            using var content = new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json");
            using var response = await httpClient.PostAsync(completionsUri, content, cancellationToken).ConfigureAwait(false);
            var text = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException($"Chat completion failed ({(int)response.StatusCode}): {text}", null, response.StatusCode);
            }
            return JsonNode.Parse(text)?.AsObject();
        }

        /// <summary>Sends a streaming chat-completions request and yields each chunk object.</summary>
        public async IAsyncEnumerable<JsonObject?> CreateChatCompletionStreamAsync(JsonObject request, [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            var body = (JsonObject)request.DeepClone();
            body["stream"] = true;
            using var message = new HttpRequestMessage(HttpMethod.Post, completionsUri)
            {
                Content = new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json"),
            };
            message.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/event-stream"));
            using var response = await httpClient.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                var error = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                throw new HttpRequestException($"Chat completion failed ({(int)response.StatusCode}): {error}", null, response.StatusCode);
            }

            using var stream = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
            using var reader = new StreamReader(stream, Encoding.UTF8);
            while (await reader.ReadLineAsync(cancellationToken).ConfigureAwait(false) is { } line)
            {
                if (!line.StartsWith("data:", StringComparison.Ordinal)) continue;
                var data = line.Substring(5).Trim();
                if (data.Length == 0) continue;
                if (data == "[DONE]") yield break;
                yield return JsonNode.Parse(data)?.AsObject();
            }
        }

        public void Dispose() => httpClient.Dispose();
    }
}
