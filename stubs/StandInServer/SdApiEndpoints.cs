// Stands in for sdapi (NativeResource.sdapi), the local stable-diffusion server of the PhotoMaker AI and ImagineIt apps
// (StableDiffusionHttpStartServer starts it with "--urls http://host:port"; StableDiffusionPageViewModel calls it):
//  GET  /api/sd/paths                     -> {sd, models_folder} (the page waits for it before it is ready)
//  POST /api/sd/photomaker?id=SESSION&sid=S  StableDiffusionBody {Executable, ModelPath, PromptText, InferenceParams:
//       "{SampleMethod, InputPhotoPath, CFGScale, NegativePrompt, StyleRatio, Width, Height, Steps, ...}"}
//       -> {"output": "<temp>/sdapi/SESSION/S.png"}; the sampling steps go to the SignalR hub /api/chatHub as
//       ReceiveMessage(S, "  |===   | i/N ...") lines, as sd.cpp prints them.
//  GET  /api/sd/cancel?sid=S              stops that run (no image)
// No model runs: ImageMagick paints a picture seeded by the prompt, lays the first ID photo of InputPhotoPath (PhotoMaker's
// input-id-images) in its middle, writes the prompt on it and keeps the settings in the PNG comment.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;

namespace StandInServer;

public static class SdApiEndpoints
{
    static readonly ConcurrentDictionary<string, CancellationTokenSource> Runs = new();

    public static void MapSdApiEndpoints(this WebApplication app)
    {
        app.MapGet("/api/sd/paths", () => Results.Json(new
        {
            sd = "/usr/bin/convert",
            models_folder = app.Configuration["ModelsFolder"] ?? Path.Combine(Path.GetTempPath(), "standin-models"),
        }));

        app.MapGet("/api/sd/cancel", (string? sid) =>
        {
            if (sid == null || !Runs.TryGetValue(sid, out var cts)) return Results.Json(false);
            cts.Cancel();
            return Results.Json(true);
        });

        app.MapPost("/api/sd/photomaker", async (HttpRequest req, string? id, string? sid, IHubContext<ChatHub> hub) =>
        {
            sid ??= Guid.NewGuid().ToString();
            using var reader = new StreamReader(req.Body, Encoding.UTF8);
            var body = JsonNode.Parse(await reader.ReadToEndAsync()) as JsonObject;
            var prompt = Text(body, "PromptText");
            var modelPath = Text(body, "ModelPath");
            var options = JsonNode.Parse(Text(body, "InferenceParams") is { Length: > 0 } p ? p : "{}") as JsonObject;
            if (prompt.Trim().Length == 0) return Results.Json(new { output = (string?)null, error = "prompt is required" }, statusCode: 400);
            if (!Directory.Exists(modelPath)) return Results.Json(new { output = (string?)null, error = $"model folder '{modelPath}' not found" }, statusCode: 400);

            int Number(string name, int unset) => double.TryParse(Text(options, name), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) && v > 0 ? (int)v : unset;
            int width = Number("Width", 512), height = Number("Height", 512), steps = Number("Steps", 20);
            var cfg = Text(options, "CFGScale") is { Length: > 0 } c && c != "0" ? c : "7";
            var sampler = Text(options, "SampleMethod") is { Length: > 0 } s ? s : "euler_a";
            var negative = Text(options, "NegativePrompt");
            var photos = Text(options, "InputPhotoPath") is { Length: > 0 } dir && Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).ToArray() : Array.Empty<string>();
            var seed = Seed(prompt);

            using var cts = new CancellationTokenSource();
            Runs[sid] = cts;
            try
            {
                for (var i = 1; i <= steps; i++)
                {
                    if (cts.IsCancellationRequested) return Results.Json(new { output = (string?)null, error = "cancelled" });
                    await hub.Clients.All.SendAsync("ReceiveMessage", sid, $"  |{new string('=', i * 20 / steps).PadRight(20)}| {i}/{steps} - sampling");
                    await Task.Delay(20);
                }
            }
            finally { Runs.TryRemove(sid, out _); }

            var output = Path.Combine(Path.GetTempPath(), "sdapi", id ?? "session", sid + ".png");
            Directory.CreateDirectory(Path.GetDirectoryName(output)!);
            var comment = $"{prompt}\nNegative prompt: {negative}\nSteps: {steps}, CFG scale: {cfg}, Sampler: {sampler}, Seed: {seed}, "
                + $"Style ratio: {Text(options, "StyleRatio")}, ID images: {photos.Length}, Model: {Path.GetFileName(modelPath.TrimEnd('/'))}";
            var r = await PaintAsync(width, height, prompt, photos.FirstOrDefault(), comment, "PNG:" + output + ".part");
            if (r.code != 0) return Results.Json(new { output = (string?)null, error = r.stderr }, statusCode: 500);
            File.Move(output + ".part", output);
            await hub.Clients.All.SendAsync("ReceiveMessage", sid, $"save result image to '{output}'");
            return Results.Json(new { output, message = comment, error = "" });
        });
    }

    /// <summary>The picture of a prompt (also the cloud image generator's, MediaEndpoints): ImageMagick's plasma seeded by the
    /// prompt, the photo (if any) in its middle, the prompt written on it and the comment kept in it.</summary>
    public static Task<(int code, string stdout, string stderr)> PaintAsync(int width, int height, string prompt, string? photo, string comment, string output)
    {
        var args = new List<string> { "-size", $"{width}x{height}", "-seed", Seed(prompt).ToString(CultureInfo.InvariantCulture), "plasma:" };
        if (photo != null) args.AddRange(new[] { "(", photo, "-resize", $"{width / 2}x{height / 2}^", "-gravity", "center", "-extent", $"{width / 2}x{height / 2}", ")", "-gravity", "center", "-composite" });
        args.AddRange(new[] { "-gravity", "south", "-font", "DejaVu-Sans", "-pointsize", "20", "-fill", "white", "-stroke", "black", "-annotate", "+0+10", prompt.Length > 50 ? prompt[..50] : prompt, "-set", "comment", comment, output });
        return Speech.RunAsync("/usr/bin/convert", default, args.ToArray());
    }

    static uint Seed(string prompt) => Convert.ToUInt32(Answer.Hash(prompt)[..7], 16);

    static string Text(JsonObject? o, string name) => o != null && o.TryGetPropertyValue(name, out var v) && v != null
        ? (v is JsonValue jv && jv.TryGetValue<string>(out var s) ? s : v.ToJsonString().Trim('"')) : "";
}
