// Stand-in for the WhisperUI app's helper server (WhisperUIHttpStartServer runs it from the install folder; GlobalApp.Host
// points at it):
//  GET  /api/whisper/version                     WhisperUITools.IsActiveAsync (is the server up?)
//  GET  /api/whisper/options?whisper=EXE         ModelsPageViewModel: whisper.cpp's options (EXE --help)
//  POST /api/whisper/models/setpath              WhisperUITools.UpdateModelInfo: the model and options whisper runs with
//  GET  /api/whisper/ffmpeg/listdevicesdshow?ffmpeg=EXE   DictationPageViewModel: the microphones as AudioDevice[]
//  GET  /api/whisper/ffmpeg/recording/start?ffmpeg=EXE&deviceName=&segment_time=&segment_time_file=
//       -> AudioSessionDir {outputFile, sessionId, workDir}
//  GET  /api/whisper/ffmpeg/recording/stop?sessionId=
// No microphone here: each sound file in the microphones folder (--MicrophonesFolder, default TEMP/standin-microphones) is
// a device named by its file name. Recording "hears" it in real time with the app's ffmpeg (then silence) until stopped or
// segment_time_file has passed, writing the whole recording to outputFile (mp3) and every segment_time seconds (default 10)
// a finished 16 kHz piece into workDir, in one write, where the dictation page's watcher hands it to whisper.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Text.Json.Nodes;

namespace StandInServer;

public static class WhisperEndpoints
{
    sealed record Recording(Process Ffmpeg, Task Pieces, string OutputFile, string WorkDir);

    static readonly ConcurrentDictionary<string, Recording> Recordings = new();
    static JsonNode? _modelInfo;

    public static void MapWhisperEndpoints(this WebApplication app)
    {
        var microphones = app.Configuration["MicrophonesFolder"] ?? Path.Combine(Path.GetTempPath(), "standin-microphones");
        string[] Microphones() => Directory.Exists(microphones) ? Directory.GetFiles(microphones) : Array.Empty<string>();

        app.MapGet("/api/whisper/version", () => Results.Json(new { version = "stand-in", model = _modelInfo?["ExecutingModel"]?.ToString() }));

        app.MapGet("/api/whisper/options", async (string? whisper, CancellationToken ct) =>
        {
            if (string.IsNullOrEmpty(whisper) || !File.Exists(whisper)) return Results.Json(new { error = "whisper.cpp not found" }, statusCode: 404);
            var help = await Speech.RunAsync(whisper, ct, "--help");
            return Results.Text(help.stdout + help.stderr);
        });

        app.MapPost("/api/whisper/models/setpath", async (HttpRequest req) =>
        {
            var body = JsonNode.Parse(await new StreamReader(req.Body).ReadToEndAsync());
            if (body?["ExecutingModel"]?.ToString() is not { Length: > 0 } model || !File.Exists(model))
                return Results.Json(new { error = "model not found" }, statusCode: 404);
            _modelInfo = body;
            return Results.Json(body);
        });

        app.MapGet("/api/whisper/ffmpeg/listdevicesdshow", () => Results.Json(Microphones().Select(f => new
        {
            Id = Path.GetFileNameWithoutExtension(f),
            Name = Path.GetFileNameWithoutExtension(f),
            Description = "stand-in microphone: " + Path.GetFileName(f),
        })));

        app.MapGet("/api/whisper/ffmpeg/recording/start", (string? ffmpeg, string? deviceName, string? segment_time, string? segment_time_file) =>
        {
            var sound = Microphones().FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == deviceName);
            if (sound == null) return Results.NotFound();
            var seconds = double.TryParse(segment_time, NumberStyles.Float, CultureInfo.InvariantCulture, out var s) && s > 0 ? s : 10;
            var sessionId = Guid.NewGuid().ToString("N");
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "standin-recordings", sessionId)).FullName;
            var workDir = Directory.CreateDirectory(Path.Combine(root, "pieces")).FullName;
            var staging = Directory.CreateDirectory(Path.Combine(root, "recording")).FullName;
            var outputFile = Path.Combine(root, "recording.mp3");

            var psi = new ProcessStartInfo(string.IsNullOrEmpty(ffmpeg) ? "ffmpeg" : ffmpeg) { RedirectStandardInput = true, RedirectStandardError = true, UseShellExecute = false };
            var limit = TimeSpan.TryParse(segment_time_file, CultureInfo.InvariantCulture, out var l) && l > TimeSpan.Zero ? new[] { "-t", l.ToString() } : Array.Empty<string>();
            var microphone = $"amovie='{sound.Replace("'", "'\\''")}',aresample=16000,pan=mono|c0=c0,apad";
            foreach (var a in new[] { "-loglevel", "error", "-re", "-f", "lavfi", "-i", microphone }
                .Concat(limit).Concat(new[] { "-c:a", "libmp3lame", outputFile })
                .Concat(limit).Concat(new[] { "-f", "segment", "-segment_time", seconds.ToString(CultureInfo.InvariantCulture), Path.Combine(staging, "%05d.wav") }))
                psi.ArgumentList.Add(a);
            var process = Process.Start(psi)!;
            process.ErrorDataReceived += (_, _) => { };
            process.BeginErrorReadLine();
            Recordings[sessionId] = new Recording(process, HandOnPiecesAsync(process, staging, workDir), outputFile, workDir);
            return Results.Json(new { outputFile, sessionId, workDir });
        });

        app.MapGet("/api/whisper/ffmpeg/recording/stop", async (string? sessionId) =>
        {
            if (sessionId == null || !Recordings.TryRemove(sessionId, out var r)) return Results.NotFound();
            try
            {
                await r.Ffmpeg.StandardInput.WriteAsync('q');   // ffmpeg's own stop key: it closes both outputs
                await r.Ffmpeg.StandardInput.FlushAsync();
            }
            catch (IOException) { }
            using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
            {
                try { await r.Ffmpeg.WaitForExitAsync(cts.Token); }
                catch (OperationCanceledException) { r.Ffmpeg.Kill(); }
            }
            await r.Pieces;
            return Results.Json(new { outputFile = r.OutputFile, sessionId, workDir = r.WorkDir });
        });
    }

    /// <summary>Each piece ffmpeg has finished (the next one started, or ffmpeg ended) goes into workDir in one write.</summary>
    static async Task HandOnPiecesAsync(Process ffmpeg, string staging, string workDir)
    {
        for (var next = 0; ; )
        {
            var ended = ffmpeg.HasExited;
            var piece = Path.Combine(staging, $"{next:D5}.wav");
            if (File.Exists(piece) && (ended || File.Exists(Path.Combine(staging, $"{next + 1:D5}.wav"))))
            {
                var bytes = await File.ReadAllBytesAsync(piece);
                using (var target = new FileStream(Path.Combine(workDir, $"{next:D5}.wav"), FileMode.CreateNew, FileAccess.Write, FileShare.Read, 1))
                    target.Write(bytes);
                next++;
                continue;
            }
            if (ended) return;
            await Task.Delay(200);
        }
    }
}
