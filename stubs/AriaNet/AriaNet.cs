// Stand-in for the AriaNet package (aria2 JSON-RPC client, not served by NuGet here): the data classes of
// AriaNet.Attributes that aria2's answers are read into, and WinAria.Util.AriaUtil.JsonRequestAsync, which
// the project's AriaManager calls. Requests are real JSON-RPC 2.0 calls over HTTP to aria2's --rpc endpoint.
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AriaNet.Attributes
{
    /// <summary>One file of a download (aria2.tellStatus "files").</summary>
    public class AriaFile
    {
        [JsonProperty("index")] public string Index { get; set; }
        [JsonProperty("path")] public string Path { get; set; }
        [JsonProperty("length")] public string Length { get; set; }
        [JsonProperty("completedLength")] public string CompletedLength { get; set; }
        [JsonProperty("selected")] public string Selected { get; set; }
        [JsonProperty("uris")] public List<AriaUri> Uris { get; set; }
    }

    public class AriaUri
    {
        [JsonProperty("uri")] public string Uri { get; set; }
        [JsonProperty("status")] public string Status { get; set; }
    }

    /// <summary>State of a download (aria2.tellActive/tellWaiting/tellStopped entries).</summary>
    public class AriaStatus
    {
        [JsonProperty("gid")] public string TaskId { get; set; }
        [JsonProperty("status")] public string Status { get; set; }
        [JsonProperty("totalLength")] public string TotalLength { get; set; }
        [JsonProperty("completedLength")] public string CompletedLength { get; set; }
        [JsonProperty("uploadLength")] public string UploadLength { get; set; }
        [JsonProperty("bitfield")] public string Bitfield { get; set; }
        [JsonProperty("downloadSpeed")] public string DownloadSpeed { get; set; }
        [JsonProperty("uploadSpeed")] public string UploadSpeed { get; set; }
        [JsonProperty("infoHash")] public string InfoHash { get; set; }
        [JsonProperty("numSeeders")] public string NumSeeders { get; set; }
        [JsonProperty("connections")] public string Connections { get; set; }
        [JsonProperty("errorCode")] public string ErrorCode { get; set; }
        [JsonProperty("errorMessage")] public string ErrorMessage { get; set; }
        [JsonProperty("dir")] public string Dir { get; set; }
        [JsonProperty("files")] public List<AriaFile> Files { get; set; }
    }

    /// <summary>Global transfer statistics (aria2.getGlobalStat).</summary>
    public class AriaGlobalStatus
    {
        [JsonProperty("downloadSpeed")] public long DownloadSpeed { get; set; }
        [JsonProperty("uploadSpeed")] public long UploadSpeed { get; set; }
        [JsonProperty("numActive")] public int NumActive { get; set; }
        [JsonProperty("numWaiting")] public int NumWaiting { get; set; }
        [JsonProperty("numStopped")] public int NumStopped { get; set; }
        [JsonProperty("numStoppedTotal")] public int NumStoppedTotal { get; set; }
    }

    /// <summary>Global options (aria2.getGlobalOption): option name to value.</summary>
    public class AriaOption
    {
        [JsonExtensionData] public IDictionary<string, JToken> Options { get; set; } = new Dictionary<string, JToken>();

        public string? this[string name] => Options.TryGetValue(name, out var v) ? v?.ToString() : null;
    }

    /// <summary>aria2.getVersion result.</summary>
    public class AriaVersionInfo
    {
        [JsonProperty("version")] public string Version { get; set; }
        [JsonProperty("enabledFeatures")] public List<string> EnabledFeatures { get; set; }
    }

    /// <summary>aria2.getSessionInfo result.</summary>
    public class AriaSession
    {
        [JsonProperty("sessionId")] public string SessionId { get; set; }
    }
}

namespace WinAria.Util
{
    public static class AriaUtil
    {
        private static readonly HttpClient httpClient = new() { Timeout = TimeSpan.FromSeconds(30) };
        private static long requestId;

        /// <summary>
        /// Calls <paramref name="method"/> with <paramref name="parameters"/> (a JSON array) on the aria2 RPC
        /// endpoint <paramref name="rpcUrl"/> and returns the "result" member; an RPC error throws.
        /// </summary>
        public static async Task<JToken> JsonRequestAsync(string method, JToken parameters, string rpcUrl)
        {
            var request = new JObject
            {
                ["jsonrpc"] = "2.0",
                ["id"] = Interlocked.Increment(ref requestId).ToString(),
                ["method"] = method,
                ["params"] = parameters ?? new JArray(),
            };
            using var content = new StringContent(request.ToString(Formatting.None), Encoding.UTF8);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            using var response = await httpClient.PostAsync(rpcUrl, content).ConfigureAwait(false);
            var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            var answer = JObject.Parse(text);
            if (answer["error"] is JObject error)
            {
                throw new InvalidOperationException($"aria2 {method} failed ({error["code"]}): {error["message"]}");
            }
            response.EnsureSuccessStatusCode();
            return answer["result"] ?? JValue.CreateNull();
        }
    }
}
