/*
 * Sends links to remote download services, lists remote catalogues, or only holds settings.
 * Download handlers return a direct link passed through InstantAnswer, a short translated status
 * text, or null when nothing applies. Under InstantOnly they either delete what they just queued
 * or queue nothing. The debrid handlers try to turn a link or a cached magnet into a direct link
 * first and queue it only otherwise. The IPTV, podcast and OneDrive handlers cache one loading
 * task per folder for both delegates, and the dynamic handler forwards calls to the handler named
 * in its settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Newtonsoft.Json.Linq;

namespace WhisperUI;

/// <summary>Real-Debrid (api.real-debrid.com, OAuth token from AppREALDEBRIDRuntimeConfigHandler): adds magnets / unrestricts links.</summary>
public class REALDEBRIDRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "REALDEBRID";

    const string Api = "https://api.real-debrid.com/rest/1.0";

    /// <summary>
    /// Sends one bearer-authorised request. An error status throws HttpRequestException carrying
    /// the JSON "error" field, or the reason phrase when that field is missing; an empty error body
    /// parses as "{}". A successful empty body, such as the answer to a delete, yields null.
    /// </summary>
    static async Task<JToken> CallAsync(string token, HttpMethod method, string path, Dictionary<string, string> form = null)
    {
        using var req = new HttpRequestMessage(method, Api + path);
        req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        if (form != null) req.Content = new FormUrlEncodedContent(form);
        using var resp = await Http.SendAsync(req).ConfigureAwait(false);
        var text = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
        if (!resp.IsSuccessStatusCode) throw new HttpRequestException(JObject.Parse(text.Length > 0 ? text : "{}")["error"]?.ToString() ?? resp.ReasonPhrase);
        return string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text);
    }

    /// <summary>
    /// Returns the "download" field of the answer, or null.
    /// </summary>
    static async Task<string> UnrestrictAsync(string token, string link)
        => (await CallAsync(token, HttpMethod.Post, "/unrestrict/link", new() { ["link"] = link }).ConfigureAwait(false))?["download"]?.ToString();

    /// <summary>
    /// Plain links are unrestricted directly. A magnet is added, all its files are selected and its
    /// info is read. Only a torrent whose status is "downloaded" and that has at least one link
    /// gets an instant answer, from its first link. Otherwise, under InstantOnly the torrent just
    /// added is deleted and null is returned, else the translated added text.
    /// </summary>
    public override async Task<string> DownloadAsync(DownloadRuntimeConfigHandlerContext context)
    {
        var token = Setting(context, "access_token");
        var link = DownloadLink(context);
        if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(link)) return null;
        if (!link.StartsWith("magnet:", StringComparison.OrdinalIgnoreCase))
            return InstantAnswer(await UnrestrictAsync(token, link).ConfigureAwait(false));

        var id = (await CallAsync(token, HttpMethod.Post, "/torrents/addMagnet", new() { ["magnet"] = link }).ConfigureAwait(false))?["id"]?.ToString();
        if (id == null) return null;
        // Selects every file of the torrent; the answer is not read.
        await CallAsync(token, HttpMethod.Post, "/torrents/selectFiles/" + id, new() { ["files"] = "all" }).ConfigureAwait(false);
        var info = await CallAsync(token, HttpMethod.Get, "/torrents/info/" + id).ConfigureAwait(false);
        var links = info?["links"]?.Select(l => l.ToString()).ToArray() ?? Array.Empty<string>();
        if (info?["status"]?.ToString() == "downloaded" && links.Length > 0)
            return InstantAnswer(await UnrestrictAsync(token, links[0]).ConfigureAwait(false));
        if (InstantOnly(context))
        {
            await CallAsync(token, HttpMethod.Delete, "/torrents/delete/" + id).ConfigureAwait(false);
            return null;
        }
        return "AddedToRealDebrid".Translate();
    }
}

/// <summary>AllDebrid (api.alldebrid.com v4, ApiKey): adds magnets / unlocks links.</summary>
public class ALLDEBRIDRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "ALLDEBRID";

    const string Api = "https://api.alldebrid.com/v4";

    /// <summary>
    /// Appends agent and the escaped key with "&amp;" when the path already has a query, else with
    /// "?". For example, "/magnet/status?id=7" becomes
    /// "/magnet/status?id=7&amp;agent=…&amp;apikey=…". Throws unless status is "success", and
    /// returns only "data".
    /// </summary>
    static async Task<JToken> GetAsync(string apiKey, string pathAndQuery)
    {
        var text = await Http.GetStringAsync($"{Api}{pathAndQuery}{(pathAndQuery.Contains('?') ? "&" : "?")}agent=ScorpioPlayer&apikey={Uri.EscapeDataString(apiKey)}").ConfigureAwait(false);
        var json = JObject.Parse(text);
        if (json["status"]?.ToString() != "success") throw new HttpRequestException(json["error"]?["message"]?.ToString() ?? "AllDebrid error");
        return json["data"];
    }

    /// <summary>
    /// Plain links are unlocked directly. A magnet is uploaded, and if it is ready, the first link
    /// of its status is unlocked and answered. When it is not ready or has no link, InstantOnly
    /// deletes the upload and returns null; otherwise the translated added text is returned.
    /// </summary>
    public override async Task<string> DownloadAsync(DownloadRuntimeConfigHandlerContext context)
    {
        var key = ApiKey(context);
        var link = DownloadLink(context);
        if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(link)) return null;
        if (!link.StartsWith("magnet:", StringComparison.OrdinalIgnoreCase))
            return InstantAnswer((await GetAsync(key, "/link/unlock?link=" + Uri.EscapeDataString(link)).ConfigureAwait(false))?["link"]?.ToString());

        // Only the first "magnets" entry is read, since a single magnet is sent.
        var magnet = (await GetAsync(key, "/magnet/upload?magnets[]=" + Uri.EscapeDataString(link)).ConfigureAwait(false))?["magnets"]?.FirstOrDefault();
        var id = magnet?["id"]?.ToString();
        if (id == null) return null;
        // A missing ready flag counts as not ready.
        if (magnet["ready"]?.Value<bool>() == true)
        {
            var status = await GetAsync(key, "/magnet/status?id=" + id).ConfigureAwait(false);
            var first = status?["magnets"]?["links"]?.FirstOrDefault()?["link"]?.ToString();
            if (first != null)
                return InstantAnswer((await GetAsync(key, "/link/unlock?link=" + Uri.EscapeDataString(first)).ConfigureAwait(false))?["link"]?.ToString());
        }
        if (InstantOnly(context))
        {
            await GetAsync(key, "/magnet/delete?id=" + id).ConfigureAwait(false);
            return null;
        }
        return "AddedToAllDebrid".Translate();
    }
}

/// <summary>Premiumize.me (ApiKey): direct links of cached items, else a new transfer.</summary>
public class PremiumizeRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "Premiumize";

    const string Api = "https://www.premiumize.me/api";

    /// <summary>
    /// The key goes in the query and the form in the body. Any status other than "success" throws
    /// with the service's message.
    /// </summary>
    static async Task<JObject> PostAsync(string apiKey, string path, Dictionary<string, string> form)
    {
        using var resp = await Http.PostAsync($"{Api}{path}?apikey={Uri.EscapeDataString(apiKey)}", new FormUrlEncodedContent(form)).ConfigureAwait(false);
        var json = JObject.Parse(await resp.Content.ReadAsStringAsync().ConfigureAwait(false));
        if (json["status"]?.ToString() != "success") throw new HttpRequestException(json["message"]?.ToString() ?? "Premiumize error");
        return json;
    }

    /// <summary>
    /// First asks for direct links. The largest returned item wins, with a missing size counting as
    /// 0. Its stream_link is preferred unless empty or the text "false"; otherwise its plain link
    /// is used.
    /// </summary>
    public override async Task<string> DownloadAsync(DownloadRuntimeConfigHandlerContext context)
    {
        var key = ApiKey(context);
        var link = DownloadLink(context);
        if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(link)) return null;
        try
        {
            var direct = await PostAsync(key, "/transfer/directdl", new() { ["src"] = link }).ConfigureAwait(false);
            var best = direct["content"]?.OrderByDescending(c => c["size"]?.Value<long>() ?? 0).FirstOrDefault();
            var url = best?["stream_link"]?.ToString() is { Length: > 0 } s && !s.Equals("false", StringComparison.OrdinalIgnoreCase) ? s : best?["link"]?.ToString();
            if (!string.IsNullOrEmpty(url)) return InstantAnswer(url);
        }
        catch (HttpRequestException) when (!InstantOnly(context))
        {
            // not cached: fall through to a transfer
        }
        // Under InstantOnly the catch filter does not apply, so a failed direct request
        // propagates. A successful one without a URL reaches here and returns null. Otherwise a
        // transfer is created and the translated added text is returned.
        if (InstantOnly(context)) return null;
        await PostAsync(key, "/transfer/create", new() { ["src"] = link }).ConfigureAwait(false);
        return "AddedToPremiumize".Translate();
    }
}

/// <summary>Holds the user's debrid preferences (which service, instant only ...); read by the other handlers' callers, nothing to serve.</summary>
public class DebridServiceSettingsRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    /// <summary>
    /// Only the runtime type is overridden.
    /// </summary>
    public override string RuntimeType => "DebridServiceSettings";
}

/// <summary>An aria2 daemon (JSON-RPC at URL, optional secret): adds downloads.</summary>
public class ARIA2RuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "ARIA2";

    /// <summary>
    /// Returns null without a URL or a link, or under InstantOnly, because only a queued job can
    /// result. "/jsonrpc" is appended unless the URL already contains it. The params are an
    /// optional "token:"-prefixed secret first, then an array holding the single link. Returns the
    /// answer's error message, or the translated text with the result.
    /// </summary>
    public override async Task<string> DownloadAsync(DownloadRuntimeConfigHandlerContext context)
    {
        var url = BaseUrl(context);
        var link = DownloadLink(context);
        if (url == null || string.IsNullOrEmpty(link) || InstantOnly(context)) return null;
        if (!url.Contains("/jsonrpc")) url += "/jsonrpc";
        var args = new JArray();
        if (Setting(context, "Secret", "Token", "rpc-secret") is { } secret) args.Add("token:" + secret);
        args.Add(new JArray(link));
        var body = new JObject { ["jsonrpc"] = "2.0", ["id"] = Guid.NewGuid().ToString("N"), ["method"] = "aria2.addUri", ["params"] = args };
        using var resp = await Http.PostAsync(url, new StringContent(body.ToString(), Encoding.UTF8, "application/json")).ConfigureAwait(false);
        var json = JObject.Parse(await resp.Content.ReadAsStringAsync().ConfigureAwait(false));
        return json["error"]?["message"]?.ToString() ?? $"{"DownloadAdded".Translate()} ({json["result"]})";
    }
}

/// <summary>Download Station of a Synology NAS (URL, Username, Password): adds download tasks.</summary>
public class SynologyRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "Synology";

    /// <summary>
    /// Logs in with the account and password in a form body to get a session id, creates the task
    /// with that id and the escaped link, and logs out in finally, so the session ends even when
    /// creation throws. A failed login returns the translated failure text without a logout; a
    /// failed creation returns the error code.
    /// </summary>
    public override async Task<string> DownloadAsync(DownloadRuntimeConfigHandlerContext context)
    {
        var baseUrl = BaseUrl(context);
        var link = DownloadLink(context);
        if (baseUrl == null || string.IsNullOrEmpty(link) || InstantOnly(context)) return null;
        using var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["account"] = User(context) ?? "", ["passwd"] = Password(context) ?? "" });
        using var loginResponse = await Http.PostAsync($"{baseUrl}/webapi/entry.cgi?api=SYNO.API.Auth&method=login&version=3&session=DownloadStation&format=sid", form).ConfigureAwait(false);
        var login = JObject.Parse(await loginResponse.Content.ReadAsStringAsync().ConfigureAwait(false));
        var sid = login["data"]?["sid"]?.ToString();
        if (login["success"]?.Value<bool>() != true || sid == null) return "DownloadStationForSynology_LoginFailed".Translate();
        try
        {
            var create = JObject.Parse(await Http.GetStringAsync($"{baseUrl}/webapi/entry.cgi?api=SYNO.DownloadStation.Task&method=create&version=1&_sid={sid}&uri={Uri.EscapeDataString(link)}").ConfigureAwait(false));
            return create["success"]?.Value<bool>() == true
                ? "DownloadStationForSynology_DownloadAdded".Translate()
                : $"Download Station error {create["error"]?["code"]}";
        }
        finally
        {
            await Http.GetStringAsync($"{baseUrl}/webapi/entry.cgi?api=SYNO.API.Auth&method=logout&version=1&session=DownloadStation&_sid={sid}").ConfigureAwait(false);
        }
    }
}

/// <summary>Common part of Radarr / Sonarr (URL, ApiKey): adds the title of a file by its IMDb id and lets the server search it.</summary>
public abstract class ArrRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    /// <summary>
    /// Relative API path that finds the title by IMDb id; the answer may be an array or a single
    /// object.
    /// </summary>
    protected abstract string LookupPath(string imdbId);
    /// <summary>
    /// Path the prepared item is posted back to.
    /// </summary>
    protected abstract string AddPath { get; }
    /// <summary>
    /// Sets, in place on the looked-up item, the fields the add request needs.
    /// </summary>
    protected abstract void Prepare(JObject item, string rootFolder, int qualityProfileId);

    /// <summary>
    /// Sends with the X-Api-Key header and an optional JSON body. A failure status throws with the
    /// numeric code followed by the body text; an empty body yields null.
    /// </summary>
    async Task<JToken> SendAsync(RuntimeConfigHandlerContext c, HttpMethod method, string path, JToken body = null)
    {
        using var req = new HttpRequestMessage(method, BaseUrl(c) + path);
        req.Headers.Add("X-Api-Key", ApiKey(c));
        if (body != null) req.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
        using var resp = await Http.SendAsync(req).ConfigureAwait(false);
        var text = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
        if (!resp.IsSuccessStatusCode) throw new HttpRequestException($"{(int)resp.StatusCode} {text}");
        return string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text);
    }

    /// <summary>
    /// Needs a base URL, an API key and the file's IMDb id, and returns null under InstantOnly. The
    /// first lookup match is used. The root folder comes from the RootFolderPath or RootFolder
    /// setting, or else from the first root folder the server lists. The quality profile defaults
    /// to 1 when unset or not a number. The whole item is posted back, and the answer names its
    /// title.
    /// </summary>
    public override async Task<string> DownloadAsync(DownloadRuntimeConfigHandlerContext context)
    {
        var imdbId = context.TheFile?.IMDbID;
        if (BaseUrl(context) == null || string.IsNullOrEmpty(ApiKey(context)) || string.IsNullOrEmpty(imdbId) || InstantOnly(context)) return null;
        var found = await SendAsync(context, HttpMethod.Get, LookupPath(imdbId)).ConfigureAwait(false);
        var item = (found as JArray)?.FirstOrDefault() as JObject ?? found as JObject;
        if (item == null) return "NotFound".Translate();
        var root = Setting(context, "RootFolderPath", "RootFolder")
                   ?? (await SendAsync(context, HttpMethod.Get, "/api/v3/rootfolder").ConfigureAwait(false))?.FirstOrDefault()?["path"]?.ToString();
        var profile = int.TryParse(Setting(context, "QualityProfileId"), out var q) ? q : 1;
        Prepare(item, root, profile);
        await SendAsync(context, HttpMethod.Post, AddPath, item).ConfigureAwait(false);
        return $"{item["title"]}: {"AddedToLibrary".Translate()}";
    }
}

/// <summary>
/// Movies: looked up by IMDb id and added monitored, with a search started straight away.
/// </summary>
public class RADARRRuntimeConfigHandler : ArrRuntimeConfigHandler
{
    public override string RuntimeType => "RADARR";
    protected override string LookupPath(string imdbId) => "/api/v3/movie/lookup/imdb?imdbId=" + Uri.EscapeDataString(imdbId);
    protected override string AddPath => "/api/v3/movie";

    protected override void Prepare(JObject item, string rootFolder, int qualityProfileId)
    {
        item["rootFolderPath"] = rootFolder;
        item["qualityProfileId"] = qualityProfileId;
        item["monitored"] = true;
        item["addOptions"] = new JObject { ["searchForMovie"] = true };
    }
}

/// <summary>
/// Series: looked up with an "imdb:" search term and added monitored with season folders, language
/// profile 1 and a search for missing episodes.
/// </summary>
public class SONARRRuntimeConfigHandler : ArrRuntimeConfigHandler
{
    public override string RuntimeType => "SONARR";
    protected override string LookupPath(string imdbId) => "/api/v3/series/lookup?term=imdb:" + Uri.EscapeDataString(imdbId);
    protected override string AddPath => "/api/v3/series";

    protected override void Prepare(JObject item, string rootFolder, int qualityProfileId)
    {
        item["rootFolderPath"] = rootFolder;
        item["qualityProfileId"] = qualityProfileId;
        item["languageProfileId"] = 1;
        item["monitored"] = true;
        item["seasonFolder"] = true;
        item["addOptions"] = new JObject { ["searchForMissingEpisodes"] = true };
    }
}

/// <summary>An IPTV playlist (M3U at URL): one file per channel, grouped by group-title.</summary>
public class IPTVRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "IPTV";

    /// <summary>
    /// The playlist URL comes from Host. One shared loading task feeds both delegates: channels
    /// with a group-title become one subfolder per group, each with files only, and the rest become
    /// root files. The playlist is downloaded once per root folder object.
    /// </summary>
    public override IPlayListFolder CreateRootFolder(PlayListFolderRuntimeConfigHandlerContext context)
    {
        var url = Host(context);
        if (string.IsNullOrEmpty(url)) return null;
        Task<List<(string Group, INamedRandomAccessStream Channel)>> channels = null;
        Task<List<(string Group, INamedRandomAccessStream Channel)>> Load() => channels ??= LoadAsync(url);
        return new PlayListFolder(Setting(context, "Name", "ProfileName") ?? "IPTV",
            async () => (await Load()).Where(c => c.Group != null).GroupBy(c => c.Group)
                .Select(g => (IPlayListFolder)new PlayListFolder(g.Key, null, () => Task.FromResult(g.Select(c => c.Channel).ToArray()))).ToArray(),
            async () => (await Load()).Where(c => c.Group == null).Select(c => c.Channel).ToArray());
    }

    static async Task<List<(string, INamedRandomAccessStream)>> LoadAsync(string url)
    {
        var text = await Http.GetStringAsync(url).ConfigureAwait(false);
        var result = new List<(string, INamedRandomAccessStream)>();
        string name = null, group = null;
        foreach (var raw in text.Split('\n'))
        {
            var line = raw.Trim();
            if (line.StartsWith("#EXTINF", StringComparison.OrdinalIgnoreCase))
            {
                var comma = line.LastIndexOf(',');
                // The name is the text after the last comma.
                name = comma >= 0 ? line[(comma + 1)..].Trim() : null;
                var g = line.IndexOf("group-title=\"", StringComparison.OrdinalIgnoreCase);
                // 13 is the length of group-title=", so the slice starts at the value and ends at
                // the next quote.
                group = g >= 0 ? line[(g + 13)..].Split('"')[0] : null;
                if (string.IsNullOrWhiteSpace(group)) group = null;
            }
            else if (line.Length > 0 && !line.StartsWith("#") && Uri.TryCreate(line, UriKind.Absolute, out var channel))
            {
                result.Add((group, new HttpNamedStream(name ?? channel.Segments.LastOrDefault(), channel)));
                name = group = null;
            }
        }
        return result;
    }
}

/// <summary>Podcasts (RSS feed URLs in URL, separated by new lines or ';'): one folder per feed, its episodes as files.</summary>
public class PODCASTSRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "PODCASTS";

    public override IPlayListFolder CreateRootFolder(PlayListFolderRuntimeConfigHandlerContext context)
    {
        // Feed URLs are split on newlines, carriage returns and ';', then trimmed. No feeds gives
        // no root folder.
        var feeds = (Setting(context, "URL", "Feeds", "Feed") ?? "").Split(new[] { '\n', '\r', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim()).ToArray();
        if (feeds.Length == 0) return null;
        // The root has subfolders only, one per feed, rebuilt on each await.
        return new PlayListFolder("Podcasts", () => Task.FromResult(feeds.Select(Feed).ToArray()), null);
    }

    static IPlayListFolder Feed(string url)
    {
        Task<(string Title, INamedRandomAccessStream[] Episodes)> feed = null;
        Task<(string, INamedRandomAccessStream[])> Load() => feed ??= LoadAsync(url);
        // Each feed folder is named by its URL and has files only. Its feed is fetched once, on
        // the first await.
        return new PlayListFolder(url, null, async () => (await Load()).Item2);
    }

    static async Task<(string, INamedRandomAccessStream[])> LoadAsync(string url)
    {
        // Reads channel/item elements under the root. Only items whose enclosure url is a
        // well-formed absolute URI become episodes; each is named by its item title and uses the
        // enclosure length as its size when positive. Without a channel there are no episodes and
        // the title falls back to the URL.
        var doc = XDocument.Parse(await Http.GetStringAsync(url).ConfigureAwait(false));
        var channel = doc.Root?.Element("channel");
        var episodes = channel?.Elements("item")
            .Select(i => (Title: i.Element("title")?.Value, Enclosure: i.Element("enclosure")))
            .Where(i => Uri.IsWellFormedUriString(i.Enclosure?.Attribute("url")?.Value, UriKind.Absolute))
            .Select(i => (INamedRandomAccessStream)new HttpNamedStream(i.Title, new Uri(i.Enclosure.Attribute("url").Value),
                long.TryParse(i.Enclosure.Attribute("length")?.Value, out var len) && len > 0 ? len : null))
            .ToArray() ?? Array.Empty<INamedRandomAccessStream>();
        return (channel?.Element("title")?.Value ?? url, episodes);
    }
}

/// <summary>OneDrive (Microsoft Graph, access_token): the drive's folders and files.</summary>
public class ONEDRIVERuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "ONEDRIVE";

    const string Graph = "https://graph.microsoft.com/v1.0";

    /// <summary>
    /// Sends a bearer-authorised GET; any non-success status throws.
    /// </summary>
    static async Task<JObject> GetAsync(string token, string url)
    {
        using var req = new HttpRequestMessage(HttpMethod.Get, url);
        req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        using var resp = await Http.SendAsync(req).ConfigureAwait(false);
        resp.EnsureSuccessStatusCode();
        return JObject.Parse(await resp.Content.ReadAsStringAsync().ConfigureAwait(false));
    }

    /// <summary>
    /// Null without an access token. The root lists the children of the drive root.
    /// </summary>
    public override IPlayListFolder CreateRootFolder(PlayListFolderRuntimeConfigHandlerContext context)
    {
        var token = Setting(context, "access_token");
        return string.IsNullOrEmpty(token) ? null : Folder(token, "OneDrive", $"{Graph}/me/drive/root/children");
    }

    /// <summary>
    /// One cached, paged load per folder feeds both delegates. Items with a folder facet become
    /// subfolders addressed by id. Items with a file facet and a download URL become streams read
    /// from that pre-authenticated URL, with no token header.
    /// </summary>
    static IPlayListFolder Folder(string token, string name, string childrenUrl)
    {
        Task<List<JObject>> items = null;
        Task<List<JObject>> Load() => items ??= LoadAsync(token, childrenUrl);
        return new PlayListFolder(name,
            async () => (await Load()).Where(i => i["folder"] != null)
                .Select(i => Folder(token, i["name"]?.ToString(), $"{Graph}/me/drive/items/{i["id"]}/children")).ToArray(),
            async () => (await Load()).Where(i => i["file"] != null && i["@microsoft.graph.downloadUrl"] != null)
                .Select(i => (INamedRandomAccessStream)new HttpNamedStream(i["name"]?.ToString(), new Uri(i["@microsoft.graph.downloadUrl"].ToString()), i["size"]?.Value<long>()))
                .ToArray());
    }

    static async Task<List<JObject>> LoadAsync(string token, string url)
    {
        var all = new List<JObject>();
        while (url != null)
        {
            var page = await GetAsync(token, url).ConfigureAwait(false);
            all.AddRange(page["value"]?.OfType<JObject>() ?? Enumerable.Empty<JObject>());
            url = page["@odata.nextLink"]?.ToString();
        }
        return all;
    }

    /// <summary>
    /// Resolves the entry path through the root:/path form, with each segment escaped, then streams
    /// the item's download URL. Returns null when the item has none, such as a folder.
    /// </summary>
    public override async Task<INamedRandomAccessStream> CreatePlaybackStreamAsync(CreateStreamRuntimeConfigHandlerContext context)
    {
        var token = Setting(context, "access_token");
        var path = EntryPath(context);
        if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(path)) return null;
        var item = await GetAsync(token, $"{Graph}/me/drive/root:/{string.Join("/", path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.EscapeDataString))}").ConfigureAwait(false);
        var url = item["@microsoft.graph.downloadUrl"]?.ToString();
        return url == null ? null : new HttpNamedStream(item["name"]?.ToString(), new Uri(url), item["size"]?.Value<long>());
    }
}

/// <summary>OneDrive for Business (same Graph API, work account token).</summary>
public class ONEDRIVEBRuntimeConfigHandler : ONEDRIVERuntimeConfigHandler
{
    /// <summary>
    /// Uses the same Graph calls as its base; only the runtime type differs.
    /// </summary>
    public override string RuntimeType => "ONEDRIVEB";
}

/// <summary>A source whose kind is chosen by the user (DynamicType): forwards every request to that kind's handler.</summary>
public class DynamicRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "Dynamic";

    /// <summary>
    /// Null when DynamicType is empty or names this handler's own type, so the handler never
    /// forwards to itself.
    /// </summary>
    static IRuntimeConfigHandler Target(RuntimeConfigHandlerContext c)
    {
        var type = Setting(c, "DynamicType");
        return string.IsNullOrEmpty(type) || type.Equals("Dynamic", StringComparison.OrdinalIgnoreCase) ? null : RuntimeConfigHandlerHelper.Find(type);
    }

    /// <summary>
    /// Without a target there is no root folder.
    /// </summary>
    public override IPlayListFolder CreateRootFolder(PlayListFolderRuntimeConfigHandlerContext context) => Target(context)?.CreateRootFolder(context);

    /// <summary>
    /// Falls back to the base implementation when there is no target, or when the target returns a
    /// null task.
    /// </summary>
    public override Task<INamedRandomAccessStream> CreatePlaybackStreamAsync(CreateStreamRuntimeConfigHandlerContext context)
        => Target(context)?.CreatePlaybackStreamAsync(context) ?? base.CreatePlaybackStreamAsync(context);

    public override Task<string> DownloadAsync(DownloadRuntimeConfigHandlerContext context)
        => Target(context)?.DownloadAsync(context) ?? base.DownloadAsync(context);
}

/// <summary>An ASP.NET web host of the user's (URL): its files are served over HTTP(S) under the entry path.</summary>
public class ASPNETRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "ASPNET";

    /// <summary>
    /// Null without a base URL or an entry path. The URL is the base plus the escaped path
    /// segments. An ApiKey, when set, is sent as a Bearer Authorization header; otherwise no
    /// headers are sent. A known positive file size is passed on.
    /// </summary>
    public override Task<INamedRandomAccessStream> CreatePlaybackStreamAsync(CreateStreamRuntimeConfigHandlerContext context)
    {
        var baseUrl = BaseUrl(context, "https");
        var path = EntryPath(context);
        if (baseUrl == null || string.IsNullOrEmpty(path)) return Task.FromResult<INamedRandomAccessStream>(null);
        var headers = ApiKey(context) is { } key ? new Dictionary<string, string> { ["Authorization"] = "Bearer " + key } : null;
        var url = new Uri(baseUrl + "/" + string.Join("/", path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.EscapeDataString)));
        return Task.FromResult<INamedRandomAccessStream>(new HttpNamedStream(null, url, context.TheFile?.Size > 0 ? context.TheFile.Size : null, ContentSource.RuntimeConfig, headers));
    }
}

/// <summary>Keeps secrets (API keys) in the user's key vault; a settings holder, nothing to play or download.</summary>
public class KeyVaultRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "KeyVault";
}

/// <summary>A Jackett indexer proxy (URL, ApiKey) the search pages query; nothing to play or download itself.</summary>
public class JackettRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "Jackett";
}

/// <summary>A Scorpio Player file server on the LAN (URL): its shared files served over HTTP under the entry path.</summary>
public class SPFSRuntimeConfigHandler : ASPNETRuntimeConfigHandler
{
    /// <summary>
    /// Served exactly like its base; only the runtime type differs.
    /// </summary>
    public override string RuntimeType => "SPFS";
}

/// <summary>A Scorpio Player media server on the LAN (URL): its media served over HTTP under the entry path.</summary>
public class SPMSRuntimeConfigHandler : ASPNETRuntimeConfigHandler
{
    /// <summary>
    /// Served exactly like its base; only the runtime type differs.
    /// </summary>
    public override string RuntimeType => "SPMS";
}
