// Stand-ins for the download apps' servers.
// 1. GET /api/hub?method=..&name=..&lang=.. : the subtitle search service of the subtitle downloader
// (SubhubPageViewModel.base_url, setting AppGlobalSettings.CaptionHubHost): a JSON array of SubtitleSelection
// ({File, Selection{Id, FileName, Language, ...}}) built from the searched name (an .srt and an .ass in the asked
// language); an empty name answers "" (nothing found). GET /api/hub/files/{name} serves such a subtitle.
// 2. A Synology NAS's Download Station Web API (GET or POST /webapi/entry.cgi, a POST's form fields read as the query's), as called by
// DownloadStationForSynologyPageViewModel: SYNO.API.Auth login/logout and SYNO.DownloadStation.Task
// list/create/pause/resume/delete. It keeps the tasks in memory; the one account is "admin" with password
// "synology" (a wrong password answers error 400, a missing or unknown _sid error 119, an unknown task id 404).
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace StandInServer;

public static class DownloadsEndpoints
{
    sealed record DsTask(string Id, string Title, string Uri)
    {
        public string Status { get; set; } = "downloading";
    }

    static readonly ConcurrentDictionary<string, bool> Sessions = new();
    static readonly ConcurrentDictionary<string, DsTask> Tasks = new();
    static int _nextId;

    static IResult Ok(JsonNode? data = null) => Results.Json(new JsonObject { ["success"] = true, ["data"] = data ?? new JsonObject() });
    static IResult Error(int code) => Results.Json(new JsonObject { ["success"] = false, ["error"] = new JsonObject { ["code"] = code } });

    public static void MapDownloadsEndpoints(this WebApplication app)
    {
        app.MapGet("/api/hub", (HttpRequest r) =>
        {
            var name = r.Query["name"].ToString().Trim();
            if (name.Length == 0) return Results.Text("");
            var lang = r.Query["lang"].ToString() is { Length: > 0 } l ? l : "eng";
            var stem = string.Join('.', name.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            var host = $"{r.Scheme}://{r.Host}";
            return Results.Json(new[] { "srt", "ass" }.Select((ext, i) => new
            {
                File = $"{host}/api/hub/files/{Uri.EscapeDataString($"{stem}.{lang}.{ext}")}",
                Selection = new { Id = $"{stem.ToLowerInvariant()}-{i + 1}", FileName = $"{stem}.{lang}.{ext}", Language = lang, UploadDate = DateTime.UtcNow.ToString("yyyy-MM-dd"), UploaderNameex = "stand-in", DownloadCountex = "0" },
            }));
        });
        app.MapGet("/api/hub/files/{name}", (string name) =>
            Results.Text($"1\n00:00:01,000 --> 00:00:03,000\n{Path.GetFileNameWithoutExtension(name)}\n", "application/x-subrip"));

        app.MapMethods("/webapi/entry.cgi", ["GET", "POST"], async (HttpRequest r) =>
        {
            var form = r.HasFormContentType ? await r.ReadFormAsync() : null;
            string Q(string name) => form?.ContainsKey(name) == true ? form[name].ToString() : r.Query[name].ToString();
            var (api, method) = (Q("api"), Q("method"));
            if (api == "SYNO.API.Auth" && method == "login")
            {
                if (Q("account") != "admin" || Q("passwd") != "synology") return Error(400);
                var sid = Guid.NewGuid().ToString("N");
                Sessions[sid] = true;
                return Ok(new JsonObject { ["sid"] = sid });
            }
            if (!Sessions.ContainsKey(Q("_sid"))) return Error(119);
            if (api == "SYNO.API.Auth" && method == "logout")
            {
                Sessions.TryRemove(Q("_sid"), out _);
                return Ok();
            }
            if (api != "SYNO.DownloadStation.Task") return Error(102);
            switch (method)
            {
                case "list":
                    var list = new JsonArray(Tasks.Values.OrderBy(t => t.Id).Select(t => (JsonNode)new JsonObject
                    {
                        ["id"] = t.Id, ["title"] = t.Title, ["status"] = t.Status, ["type"] = "http",
                        ["additional"] = new JsonObject
                        {
                            ["detail"] = new JsonObject { ["uri"] = t.Uri, ["total_size"] = 0 },
                            ["transfer"] = new JsonObject { ["size_downloaded"] = 0, ["speed_download"] = 0 },
                        },
                    }).ToArray());
                    return Ok(new JsonObject { ["total"] = list.Count, ["offset"] = 0, ["tasks"] = list });
                case "create":
                    if (!Uri.TryCreate(Q("uri"), UriKind.Absolute, out var uri)) return Error(400);
                    var id = "dbid_" + Interlocked.Increment(ref _nextId);
                    Tasks[id] = new DsTask(id, Path.GetFileName(uri.AbsolutePath) is { Length: > 0 } name ? name : uri.Host, uri.ToString());
                    return Ok();
                case "pause" or "resume" or "delete":
                    var ids = Q("id").Split(',', StringSplitOptions.RemoveEmptyEntries);
                    if (ids.Length == 0 || ids.Any(i => !Tasks.ContainsKey(i))) return Error(404);
                    foreach (var i in ids)
                    {
                        if (method == "delete") Tasks.TryRemove(i, out _);
                        else Tasks[i].Status = method == "pause" ? "paused" : "downloading";
                    }
                    return Ok(new JsonArray(ids.Select(i => (JsonNode)new JsonObject { ["id"] = i, ["error"] = 0 }).ToArray()));
                default:
                    return Error(103);
            }
        });
    }
}
