// Stands in for the shooter subtitle API that the subtitle downloader asks for a picked video (CaptionService, setting
// AppGlobalSettings.ShooterHost): POST /api/subapi.php, a form of filehash (the video's shooter hash: four MD5s joined
// by ';'), pathinfo (its name), format=json and lang ("Chn" or "eng"). The reply is a JSON array of subtitles with their
// Files [{Ext, Link}]: an .srt and an .ass naming the video in the asked language; a filehash that is no shooter hash
// finds nothing (an empty reply). GET /api/subapi/files/{id}.{ext}?name=..&lang=.. serves such a subtitle.
using System.Text.RegularExpressions;

namespace StandInServer;

public static class SubtitlesEndpoints
{
    public static void MapSubtitlesEndpoints(this WebApplication app)
    {
        app.MapPost("/api/subapi.php", async (HttpRequest r) =>
        {
            var form = await r.ReadFormAsync();
            var hash = form["filehash"].ToString();
            if (!Regex.IsMatch(hash, "^[0-9a-f]{32}(;[0-9a-f]{32}){3}$")) return Results.Text("");
            var query = $"?name={Uri.EscapeDataString(form["pathinfo"].ToString())}&lang={Uri.EscapeDataString(form["lang"].ToString())}";
            return Results.Json(new[]
            {
                new
                {
                    Desc = form["pathinfo"].ToString(), Delay = 0,
                    Files = new[] { "srt", "ass" }.Select(ext => new { Ext = ext, Link = $"{r.Scheme}://{r.Host}/api/subapi/files/{hash[..8]}.{ext}{query}" }),
                },
            });
        });
        app.MapGet("/api/subapi/files/{file}", (string file, string name, string lang) =>
        {
            var line = $"{name} ({(lang == "Chn" ? "中文字幕" : "English subtitles")})";
            return file.EndsWith(".ass")
                ? Results.Text("[Script Info]\nScriptType: v4.00+\n\n[V4+ Styles]\nFormat: Name, Fontname, Fontsize\nStyle: Default,Arial,20\n\n"
                    + $"[Events]\nFormat: Layer, Start, End, Style, Text\nDialogue: 0,0:00:01.00,0:00:04.00,Default,{line}\n", "text/x-ssa")
                : Results.Text($"1\n00:00:01,000 --> 00:00:04,000\n{line}\n", "application/x-subrip");
        });
    }
}
