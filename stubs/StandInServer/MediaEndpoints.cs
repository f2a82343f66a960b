// Media answers and endpoints of the stand-in server.
//  - Chatbot CompletionWithFiles with AIFFmpegService's system prompt ("You are an FFmpeg expert ..."): the answer is
//    one ffmpeg command built from the request (input file, ffprobe JSON, wording of the request or preset), as the
//    AI FFmpeg and AI media toolkit apps expect.
//  - POST /api/AIVideo/Generate?timeoutSeconds=N  {Prompt, SessionId} (bearer token) -> video/mp4: AIVideoCreatorPageViewModel.
//    No model: ffmpeg draws a 3-second clip of moving gradients seeded by the prompt, with the prompt written over it.
//  - POST /api/AIImage/Generate?timeoutSeconds=N  {Prompt|prompt, SessionId|sessionId|session_id, aspect_ratio?} (bearer
//    token) -> image/png: the cloud image generator of ImagineIt (cloud mode), AITinyBanana and the AI photo generator.
//    No model: ImageMagick paints a picture seeded by the prompt (512 wide or high by the aspect ratio) with the prompt on it.
using System.Text.RegularExpressions;

namespace StandInServer;

public static class MediaAnswers
{
    /// <summary>An ffmpeg command for AIFFmpegService's request; null when the system prompt is not the FFmpeg one.</summary>
    public static string? FFmpegCommand(string system, string message)
    {
        if (!system.Contains("FFmpeg expert", StringComparison.OrdinalIgnoreCase)) return null;
        var input = Regex.Match(message, "Input file: \"([^\"]+)\"").Groups[1].Value;
        var request = Regex.Match(message, @"Request:\s*(.+)").Groups[1].Value.Trim().ToLowerInvariant();
        if (input.Length == 0 || request.Length == 0) return "Please name the input file and what to do with it.";
        bool Has(params string[] words) => words.Any(w => request.Contains(w));
        var isImage = Regex.IsMatch(message, "\"codec_name\":\\s*\"(png|mjpeg|bmp|webp|gif|tiff)\"") && !message.Contains("\"codec_type\": \"audio\"");
        var hasVideo = message.Contains("\"codec_type\": \"video\"") && !isImage;

        string action, ext, args;
        if (Has("gif")) (action, ext, args) = ("anim", "gif", "-vf fps=5,scale=160:-1");
        else if (Has("video from")) (action, ext, args) = ("video", "mp4", "-loop 1 -t 5 -c:v libx264 -pix_fmt yuv420p -vf scale=trunc(iw/2)*2:trunc(ih/2)*2");
        else if (Has("extract audio", "audio only", "mp3")) (action, ext, args) = ("audio", "mp3", "-vn -c:a libmp3lame");
        else if (Has("wav")) (action, ext, args) = ("audio", "wav", "-vn -c:a pcm_s16le");
        else if (Has("remove audio", "mute", "without audio")) (action, ext, args) = ("muted", "mp4", "-an -c:v copy");
        else if (Has("first frame", "thumbnail")) (action, ext, args) = ("frame", "jpg", "-frames:v 1");
        else if (Has("rotate")) (action, ext, args) = ("rotated", Ext(input), "-vf transpose=1");
        else if (Has("50%", "half")) (action, ext, args) = ("half", Ext(input), "-vf scale=iw/2:ih/2");
        else if (Regex.Match(request, @"(\d{3,4})p\b") is { Success: true } p) (action, ext, args) = ($"{p.Groups[1].Value}p", "mp4", $"-vf scale=-2:{p.Groups[1].Value} -c:v libx264 -pix_fmt yuv420p");
        else if (Has("gray", "grey", "black and white")) (action, ext, args) = ("gray", hasVideo ? "mp4" : Ext(input), "-vf format=gray");
        else if (Has("speed up", "2x")) (action, ext, args) = ("fast", Ext(input), hasVideo ? "-vf setpts=0.5*PTS -af atempo=2.0" : "-af atempo=2.0");
        else if (Has("normalize")) (action, ext, args) = ("normalized", Ext(input), "-af loudnorm");
        else if (Has("jpg", "jpeg")) (action, ext, args) = ("converted", "jpg", "");
        else if (Has("png")) (action, ext, args) = ("converted", "png", "");
        else (action, ext, args) = ("converted", "mp4", "-c:v libx264 -pix_fmt yuv420p -c:a aac");

        var output = Path.Combine(Path.GetDirectoryName(input) ?? "", $"{Path.GetFileNameWithoutExtension(input)}_{action}.{ext}");
        return $"ffmpeg -y -i \"{input}\" {args} \"{output}\"".Replace("  ", " ");
    }

    static string Ext(string path) => Path.GetExtension(path).TrimStart('.') is { Length: > 0 } e ? e : "mp4";
}

public static class MediaEndpoints
{
    public static void MapMediaEndpoints(this WebApplication app)
    {
        app.MapPost("/api/AIVideo/Generate", async (HttpRequest req) =>
        {
            if (!ApiTokens.IsIssued(req))
                return Results.Json(new { error = "missing bearer token" }, statusCode: 401);
            var body = await System.Text.Json.JsonSerializer.DeserializeAsync<System.Text.Json.JsonElement>(req.Body);
            var prompt = body.TryGetProperty("Prompt", out var p) ? p.GetString() ?? "" : "";
            if (prompt.Trim().Length == 0) return Results.Json(new { error = "Prompt is required" }, statusCode: 400);
            var output = Path.Combine(Path.GetTempPath(), $"standin_video_{Guid.NewGuid():N}.mp4");
            var seed = (uint)prompt.GetHashCode() % 100000;
            var text = prompt.Length > 40 ? prompt[..40] : prompt;
            text = text.Replace("\\", "\\\\").Replace(":", "\\:").Replace("'", "\u2019");
            var psi = new System.Diagnostics.ProcessStartInfo("ffmpeg") { RedirectStandardError = true };
            foreach (var a in new[] { "-y", "-v", "error", "-f", "lavfi", "-i", $"gradients=s=320x180:r=12:d=3:seed={seed}:speed=0.05",
                         "-vf", $"drawtext=text='{text}':fontcolor=white:fontsize=16:x=(w-tw)/2:y=h-30", "-c:v", "libx264", "-pix_fmt", "yuv420p", output })
                psi.ArgumentList.Add(a);
            using var ffmpeg = System.Diagnostics.Process.Start(psi)!;
            var err = await ffmpeg.StandardError.ReadToEndAsync();
            await ffmpeg.WaitForExitAsync();
            if (ffmpeg.ExitCode != 0) return Results.Json(new { error = err }, statusCode: 500);
            var bytes = await File.ReadAllBytesAsync(output);
            File.Delete(output);
            return Results.Bytes(bytes, "video/mp4");
        });

        app.MapPost("/api/AIImage/Generate", async (HttpRequest req) =>
        {
            if (!ApiTokens.IsIssued(req))
                return Results.Json(new { error = "missing bearer token" }, statusCode: 401);
            var body = await System.Text.Json.Nodes.JsonNode.ParseAsync(req.Body, new System.Text.Json.Nodes.JsonNodeOptions { PropertyNameCaseInsensitive = true });
            var prompt = body?["prompt"]?.ToString() ?? "";
            if (prompt.Trim().Length == 0) return Results.Json(new { error = "Prompt is required" }, statusCode: 400);
            var (width, height) = body?["aspect_ratio"]?.ToString() switch { "16:9" => (512, 288), "9:16" => (288, 512), _ => (512, 512) };
            var output = Path.Combine(Path.GetTempPath(), $"standin_image_{Guid.NewGuid():N}.png");
            var r = await SdApiEndpoints.PaintAsync(width, height, prompt, null, prompt, output);
            if (r.code != 0) return Results.Json(new { error = r.stderr }, statusCode: 500);
            var bytes = await File.ReadAllBytesAsync(output);
            File.Delete(output);
            return Results.Bytes(bytes, "image/png");
        });
    }
}
