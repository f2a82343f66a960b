// Stands in for the cloud photo editor of AI photo ops and the cloud frame-rate enhancer of the AI video frame-rate
// enhancer. Both apps put their input into the shared cache (GCPGlobalCache -> /api/cache/{key}) under a key that holds
// their session id; these endpoints read it from the stand-in's cache by that id (the entries no earlier request took):
//  POST /api/PhotoOps/Generate  {Prompt, SessionId} (bearer token), inputs IXREVIK_PhotoOps_FILE_{SessionId}_* ->
//       JSON {SessionId, Status, OutputCount, FileCount, Files: [{FileName, CacheKey, Size, ContentType}]}; each edited
//       photo is kept in the cache under its CacheKey (AIPhotoOpsService reads it from there). ImageMagick does what the
//       prompt names, in its order: resize (N% or WxH), rotate (N degrees), grayscale, sepia, invert, blur, sharpen,
//       flip, mirror, remove the background / background to COLOR, text "..." (DejaVu-Sans), as png/jpg/webp.
//  POST /api/AIVideo/Generate?app=enhanceframerate  {Key: SessionId, Value: "targetFPS=N;quality=fast|balanced|high"}
//       (bearer token), input IXREVIK_AIVideoEnhanceFrameRate_FILE_{Key}_* -> video/mp4 at N frames a second (ffmpeg:
//       fast = fps filter, balanced = minterpolate blend, high = minterpolate mci). Other calls of this route go on
//       to the video generator of MediaEndpoints.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandInServer;

public static class PhotoOpsEndpoints
{
    public static void MapPhotoOpsEndpoints(this WebApplication app, ConcurrentDictionary<string, byte[]> cache)
    {
        app.MapPost("/api/PhotoOps/Generate", async (HttpRequest req) =>
        {
            if (!ApiTokens.IsIssued(req))
                return Results.Json(new { error = "missing bearer token" }, statusCode: 401);
            var body = await JsonNode.ParseAsync(req.Body, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
            string prompt = body?["Prompt"]?.ToString() ?? "", session = body?["SessionId"]?.ToString() ?? "";
            var inputs = Take(cache, $"IXREVIK_PhotoOps_FILE_{session}_");
            if (inputs.Count == 0) return Results.Json(new { error = $"no input photo in the cache for session {session}" }, statusCode: 404);
            var (ops, ext) = PhotoOps(prompt);
            if (ops.Count == 0) return Results.Json(new { error = "no photo operation named in: " + prompt }, statusCode: 400);

            var files = new List<object>();
            foreach (var (key, bytes) in inputs)
            {
                string src = Speech.Tmp(".img"), dst = Speech.Tmp("." + ext);
                await File.WriteAllBytesAsync(src, bytes);
                var r = await Speech.RunAsync("/usr/bin/convert", default, new[] { src + "[0]" }.Concat(ops).Append(dst).ToArray());
                if (r.code != 0) return Results.Json(new { error = r.stderr.Trim() }, statusCode: 422);
                var outKey = key.Replace("_FILE_", "_OUTPUT_");
                cache[outKey] = await File.ReadAllBytesAsync(dst);
                File.Delete(src); File.Delete(dst);
                files.Add(new { FileName = $"photoops_{files.Count + 1}_{session[..Math.Min(8, session.Length)]}.{ext}", CacheKey = outKey,
                    Size = cache[outKey].Length, ContentType = ext == "jpg" ? "image/jpeg" : "image/" + ext });
            }
            return Results.Json(new { SessionId = session, Status = "completed", OutputCount = files.Count, FileCount = inputs.Count, Files = files });
        });

        // The frame-rate enhancer shares the video generator's route (MediaEndpoints): its calls are answered here, in
        // front of that endpoint; every other call, and one without a bearer token (401 there), goes on to it.
        app.Use(async (ctx, next) =>
        {
            if (ctx.Request.Path != "/api/AIVideo/Generate" || !HttpMethods.IsPost(ctx.Request.Method) || ctx.Request.Query["app"] != "enhanceframerate"
                || !ApiTokens.IsIssued(ctx.Request))
            {
                await next();
                return;
            }
            await (await EnhanceFrameRateAsync(ctx, cache)).ExecuteAsync(ctx);
        });
    }

    static async Task<IResult> EnhanceFrameRateAsync(HttpContext ctx, ConcurrentDictionary<string, byte[]> cache)
    {
        var body = await JsonNode.ParseAsync(ctx.Request.Body, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
        string session = body?["Key"]?.ToString() ?? "", value = body?["Value"]?.ToString() ?? "";
        var input = Take(cache, $"IXREVIK_AIVideoEnhanceFrameRate_FILE_{session}_").LastOrDefault().Value;
        var fps = Regex.Match(value, @"targetFPS=(\d+)").Groups[1].Value;
        var filter = Regex.Match(value, @"quality=(\w+)").Groups[1].Value switch
        {
            "fast" => $"fps={fps}",
            "high" => $"minterpolate=fps={fps}:mi_mode=mci",
            _ => $"minterpolate=fps={fps}:mi_mode=blend",
        };
        IResult result;
        if (input == null) result = Results.Json(new { error = $"no input video in the cache for session {session}" }, statusCode: 404);
        else if (fps.Length == 0) result = Results.Json(new { error = "targetFPS is required" }, statusCode: 400);
        else
        {
            string src = Speech.Tmp(".video"), dst = Speech.Tmp(".mp4");
            await File.WriteAllBytesAsync(src, input);
            var r = await Speech.RunAsync("ffmpeg", ctx.RequestAborted, "-nostdin", "-v", "error", "-y", "-i", src, "-vf", filter,
                "-c:v", "libx264", "-pix_fmt", "yuv420p", "-c:a", "aac", dst);
            result = r.code != 0 ? Results.Json(new { error = "ffmpeg could not read the video: " + r.stderr.Trim() }, statusCode: 422)
                : Results.Bytes(await File.ReadAllBytesAsync(dst), "video/mp4");
            File.Delete(src); File.Delete(dst);
        }
        return result;
    }

    static readonly ConcurrentDictionary<string, bool> Taken = new();

    /// <summary>The inputs of a request: the session's entries that no earlier request took (a session runs again with new uploads).</summary>
    static List<KeyValuePair<string, byte[]>> Take(ConcurrentDictionary<string, byte[]> cache, string prefix)
        => cache.Where(e => e.Key.StartsWith(prefix) && Taken.TryAdd(e.Key, true)).ToList();

    /// <summary>ImageMagick's options for what the prompt names, in the prompt's order, and the output's format.</summary>
    static (List<string> ops, string ext) PhotoOps(string prompt)
    {
        var p = prompt.ToLowerInvariant();
        var found = new List<(int at, string[] args)>();
        void Add(string pattern, Func<Match, string[]> args)
        {
            foreach (Match m in Regex.Matches(p, pattern)) found.Add((m.Index, args(m)));
        }
        Add(@"\b(resize|scale|shrink|enlarge)(?:\D{0,20}?(\d+\s*%|\d+\s*x\s*\d+))?", m => new[] { "-resize", m.Groups[2].Success ? m.Groups[2].Value.Replace(" ", "") : "50%" });
        Add(@"\brotate(?:\D{0,20}?(-?\d+))?", m => new[] { "-rotate", m.Groups[1].Success ? m.Groups[1].Value : "90" });
        Add(@"(?<!background (to|with|into|in) )\b(gr[ae]y\s*scale|gr[ae]y|black and white|monochrome)\b", _ => new[] { "-colorspace", "Gray" });
        Add(@"\bsepia\b", _ => new[] { "-sepia-tone", "80%" });
        Add(@"\b(invert|negative)\b", _ => new[] { "-negate" });
        Add(@"\bblur\b", _ => new[] { "-blur", "0x3" });
        Add(@"\bsharpen\b", _ => new[] { "-sharpen", "0x2" });
        Add(@"\bflip\b", _ => new[] { "-flip" });
        Add(@"\bmirror\b", _ => new[] { "-flop" });
        Add(@"\bremove (the )?background\b", _ => new[] { "-alpha", "set", "-fuzz", "15%", "-fill", "none", "-draw", "color 0,0 floodfill" });
        Add(@"\bbackground (to|with|into|in) ([a-z]+)\b", m => new[] { "-fuzz", "15%", "-fill", m.Groups[2].Value, "-draw", "color 0,0 floodfill" });
        var text = Regex.Match(prompt, @"\b(?:text|caption|write|words?)\b\D{0,10}?[""'“](.+?)[""'”]", RegexOptions.IgnoreCase);
        if (text.Success) found.Add((text.Index, new[] { "-gravity", "south", "-font", "DejaVu-Sans", "-pointsize", "14", "-fill", "white",
            "-stroke", "black", "-annotate", "+0+4", text.Groups[1].Value }));
        var ext = Regex.Match(p, @"\b(png|jpe?g|webp)\b") is { Success: true } f ? f.Value.Replace("jpeg", "jpg") : "png";
        if (p.Contains("remove") && p.Contains("background")) ext = ext == "jpg" ? "png" : ext;   // keeps the transparency
        return (found.OrderBy(x => x.at).SelectMany(x => x.args).ToList(), ext);
    }
}
