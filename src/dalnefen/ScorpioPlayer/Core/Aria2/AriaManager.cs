/*
 * Wraps an aria2 JSON-RPC endpoint. Each method builds a positional parameter array and sends it,
 * with the RPC method name, to rpcUrl through AriaUtil.JsonRequestAsync. Results are returned as
 * raw JSON text or a JToken, or are deserialized with Newtonsoft.Json into status, option, version
 * or session types. Only the URL and token are kept; both are set once in the constructor and
 * reused by every call.
 */
using AriaNet.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WinAria.Util;

namespace dalnefen.ScorpioPlayer.Core.Aria2;

public class AriaManager
{

    /// <summary>
    /// Endpoint that every request is sent to.
    /// </summary>
    private readonly string rpcUrl;
    /// <summary>
    /// RPC secret, sent as "token:" plus its value. When it is null or empty, most methods leave it
    /// out. GetGlobalOptionAsync, GetGlobalStatusAsync, GetVersionAsync, GetSessionInfoAsync and
    /// ListMethodsAsync always send it, as a bare "token:" in that case.
    /// </summary>
    private readonly string token;

    public AriaManager(string rpcUrl, string token)
    {
        this.rpcUrl = rpcUrl;
        this.token = token;
    }

    /// <summary>
    /// aria2.addUri takes its URIs as a nested array, so the single uri is wrapped. With token "s",
    /// the params are ["token:s", [uri]]. The result is returned as JSON text.
    /// </summary>
    public async Task<string> AddUriAsync(string uri)
    {
        JArray jArray = new JArray();
        if (!string.IsNullOrEmpty(token))
        {
            jArray.Add(JToken.FromObject("token:" + token));
        }

        jArray.Add(JArray.FromObject(new string[1] { uri }));
        return (await AriaUtil.JsonRequestAsync("aria2.addUri", jArray, rpcUrl)).ToString();
    }

    /// <summary>
    /// The torrent file bytes go as the parameter after the token, encoded with the ToBase64
    /// extension.
    /// </summary>
    public async Task<string> AddTorrentAsync(byte[] uri)
    {
        JArray jArray = new JArray();
        if (!string.IsNullOrEmpty(token))
        {
            jArray.Add(JToken.FromObject("token:" + token));
        }

        byte[] array = uri;
        jArray.Add(array.ToBase64());
        return (await AriaUtil.JsonRequestAsync("aria2.addTorrent", jArray, rpcUrl)).ToString();
    }

    /// <summary>
    /// A null gid is sent as an empty string rather than JSON null. When a token is set, it must
    /// come before the gid in the array.
    /// </summary>
    public async Task<string> RemoveTaskAsync(string gid)
    {
        return !string.IsNullOrEmpty(token)
            ? (await AriaUtil.JsonRequestAsync(
                "aria2.remove",
                JToken.FromObject(new string[2] { "token:" + token, gid ?? "" }),
                rpcUrl)).ToString()
            : (await AriaUtil.JsonRequestAsync(
                "aria2.remove",
                JToken.FromObject(new string[1] { gid ?? "" }),
                rpcUrl)).ToString();
    }

    /// <summary>
    /// Uses the same token-then-gid layout as RemoveTaskAsync, calling aria2.removeDownloadResult
    /// to drop a stopped download's record.
    /// </summary>
    public async Task<string> RemoveDownloadResultTaskAsync(string gid)
    {
        return !string.IsNullOrEmpty(token)
            ? (await AriaUtil.JsonRequestAsync(
                "aria2.removeDownloadResult",
                JToken.FromObject(new string[2] { "token:" + token, gid ?? "" }),
                rpcUrl)).ToString()
            : (await AriaUtil.JsonRequestAsync(
                "aria2.removeDownloadResult",
                JToken.FromObject(new string[1] { gid ?? "" }),
                rpcUrl)).ToString();
    }

    public async Task<string> PauseTaskAsync(string gid)
    {
        return !string.IsNullOrEmpty(token)
            ? (await AriaUtil.JsonRequestAsync(
                "aria2.pause",
                JToken.FromObject(new string[2] { "token:" + token, gid ?? "" }),
                rpcUrl)).ToString()
            : (await AriaUtil.JsonRequestAsync(
                "aria2.pause",
                JToken.FromObject(new string[1] { gid ?? "" }),
                rpcUrl)).ToString();
    }

    /// <summary>
    /// Pause and unpause share RemoveTaskAsync's parameter layout and differ only in the RPC method
    /// name.
    /// </summary>
    public async Task<string> UnpauseTaskAsync(string gid)
    {
        return !string.IsNullOrEmpty(token)
            ? (await AriaUtil.JsonRequestAsync(
                "aria2.unpause",
                JToken.FromObject(new string[2] { "token:" + token, gid ?? "" }),
                rpcUrl)).ToString()
            : (await AriaUtil.JsonRequestAsync(
                "aria2.unpause",
                JToken.FromObject(new string[1] { gid ?? "" }),
                rpcUrl)).ToString();
    }

    /// <summary>
    /// Without a token, the params are an empty array. Each element of the reply is deserialized
    /// into an AriaStatus.
    /// </summary>
    public async Task<AriaStatus[]> TellActiveAsync()
    {
        return !string.IsNullOrEmpty(token)
            ? JsonConvert.DeserializeObject<AriaStatus[]>(
                (await AriaUtil.JsonRequestAsync(
                    "aria2.tellActive",
                    JToken.FromObject(new string[1] { "token:" + token }),
                    rpcUrl)).ToString())
            : JsonConvert.DeserializeObject<AriaStatus[]>(
                (await AriaUtil.JsonRequestAsync(
                    "aria2.tellActive",
                    JToken.FromObject(new string[0] { }),
                    rpcUrl)).ToString());
    }

    public async Task<AriaStatus[]> TellWaitingAsync()
    {
        JArray jArray = new JArray();
        if (!string.IsNullOrEmpty(token))
        {
            jArray.Add(JToken.FromObject("token:" + token));
        }

        // Offset 0 and count 1000 ask for at most the first 1000 waiting downloads, so any beyond
        // that are not returned.
        jArray.Add(JToken.FromObject(0));
        jArray.Add(JToken.FromObject(1000));
        return JsonConvert.DeserializeObject<AriaStatus[]>((await AriaUtil.JsonRequestAsync("aria2.tellWaiting", jArray, rpcUrl)).ToString());
    }

    public async Task<AriaStatus[]> TellStoppedAsync()
    {
        JArray jArray = new JArray();
        if (!string.IsNullOrEmpty(token))
        {
            jArray.Add(JToken.FromObject("token:" + token));
        }

        // Applies the same 0/1000 window as TellWaitingAsync to the stopped list.
        jArray.Add(JToken.FromObject(0));
        jArray.Add(JToken.FromObject(1000));
        return JsonConvert.DeserializeObject<AriaStatus[]>((await AriaUtil.JsonRequestAsync("aria2.tellStopped", jArray, rpcUrl)).ToString());
    }

    public async Task<string> ChangeOptionsAsync(string name, string value)
    {
        JArray jArray = new JArray();
        if (!string.IsNullOrEmpty(token))
        {
            jArray.Add(JToken.FromObject("token:" + token));
        }

        // aria2.changeGlobalOption expects an object mapping the option name to a string value.
        // For example, name "max-concurrent-downloads" with value "5" sends
        // {"max-concurrent-downloads":"5"}.
        JObject jObject = new JObject();
        jObject.Add(new JProperty(name, value));
        jArray.Add(jObject);
        return (await AriaUtil.JsonRequestAsync("aria2.changeGlobalOption", jArray, rpcUrl)).ToString();
    }

    /// <summary>
    /// Sends the token parameter even when it is empty, unlike GetGlobalOptionStringAsync, and maps
    /// the reply onto AriaOption.
    /// </summary>
    public async Task<AriaOption> GetGlobalOptionAsync()
    {
        return JsonConvert.DeserializeObject<AriaOption>(
            (await AriaUtil.JsonRequestAsync(
                "aria2.getGlobalOption",
                JToken.FromObject(new string[1] { "token:" + token }),
                rpcUrl)).ToString());
    }

    /// <summary>
    /// Returns the option object unparsed as a JToken, with the token parameter only when one is
    /// set.
    /// </summary>
    public async Task<JToken> GetGlobalOptionStringAsync()
    {
        return !string.IsNullOrEmpty(token)
            ? await AriaUtil.JsonRequestAsync(
                "aria2.getGlobalOption",
                JToken.FromObject(new string[1] { "token:" + token }),
                rpcUrl)
            : await AriaUtil.JsonRequestAsync(
                "aria2.getGlobalOption",
                JToken.FromObject(new string[0] { }),
                rpcUrl);
    }

    /// <summary>
    /// Deserializes the aria2.getGlobalStat reply into AriaGlobalStatus.
    /// </summary>
    public async Task<AriaGlobalStatus> GetGlobalStatusAsync()
    {
        return JsonConvert.DeserializeObject<AriaGlobalStatus>(
            (await AriaUtil.JsonRequestAsync(
                "aria2.getGlobalStat",
                JToken.FromObject(new string[1] { "token:" + token }),
                rpcUrl)).ToString());
    }

    public async Task<AriaVersionInfo> GetVersionAsync()
    {
        return JsonConvert.DeserializeObject<AriaVersionInfo>(
            (await AriaUtil.JsonRequestAsync(
                "aria2.getVersion",
                JToken.FromObject(new string[1] { "token:" + token }),
                rpcUrl)).ToString());
    }

    public async Task<AriaSession> GetSessionInfoAsync()
    {
        return JsonConvert.DeserializeObject<AriaSession>(
            (await AriaUtil.JsonRequestAsync(
                "aria2.getSessionInfo",
                JToken.FromObject(new string[1] { "token:" + token }),
                rpcUrl)).ToString());
    }

    /// <summary>
    /// system.listMethods replies with the supported RPC method names, which are read as a string
    /// array.
    /// </summary>
    public async Task<string[]> ListMethodsAsync()
    {
        return JsonConvert.DeserializeObject<string[]>(
            (await AriaUtil.JsonRequestAsync(
                "system.listMethods",
                JToken.FromObject(new string[1] { "token:" + token }),
                rpcUrl)).ToString());
    }
}
