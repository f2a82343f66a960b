// Stand-in for the speech engines behind the whisper.cpp server (speech to text, used by
// RemoteWhisperListenClient) and the Piper TTS server (text to speech, used by RemotePiperSpeechService):
// recognises words with Debian's pocketsphinx (pocketsphinx_continuous, US English model) and speaks with
// espeak-ng, converting audio with ffmpeg. All run as child processes on temporary files.
using System.Diagnostics;

namespace StandInServer;

public static class Speech
{
    public static async Task<(int code, string stdout, string stderr)> RunAsync(string file, CancellationToken ct, params string[] args)
    {
        var psi = new ProcessStartInfo(file) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
        foreach (var a in args) psi.ArgumentList.Add(a);
        using var p = Process.Start(psi) ?? throw new InvalidOperationException("cannot start " + file);
        var o = p.StandardOutput.ReadToEndAsync(ct);
        var e = p.StandardError.ReadToEndAsync(ct);
        await p.WaitForExitAsync(ct);
        return (p.ExitCode, await o, await e);
    }

    public static string Tmp(string ext) => Path.Combine(Path.GetTempPath(), $"standin_{Guid.NewGuid():N}{ext}");

    /// <summary>Any audio that ffmpeg reads -> 16 kHz mono 16-bit wav, with half a second of silence
    /// on both sides (pocketsphinx misses words that start or end right at the edge).</summary>
    public static async Task<byte[]> ToWav16kAsync(byte[] input, CancellationToken ct, bool pad = true)
    {
        var src = Tmp(".in"); var dst = Tmp(".wav");
        try
        {
            await File.WriteAllBytesAsync(src, input, ct);
            var args = new List<string> { "-nostdin", "-loglevel", "error", "-y", "-i", src, "-ar", "16000", "-ac", "1", "-sample_fmt", "s16" };
            if (pad) args.AddRange(new[] { "-af", "adelay=500,apad=pad_dur=0.5" });
            args.Add(dst);
            var r = await RunAsync("ffmpeg", ct, args.ToArray());
            if (r.code != 0) throw new InvalidDataException("ffmpeg could not read the audio: " + r.stderr.Trim());
            return await File.ReadAllBytesAsync(dst, ct);
        }
        finally { File.Delete(src); File.Delete(dst); }
    }

    public static async Task<string> RecogniseAsync(byte[] audio, CancellationToken ct)
    {
        var wav = Tmp(".wav");
        try
        {
            await File.WriteAllBytesAsync(wav, await ToWav16kAsync(audio, ct), ct);
            var r = await RunAsync("pocketsphinx_continuous", ct, "-infile", wav, "-logfn", "/dev/null");
            if (r.code != 0) throw new InvalidOperationException("pocketsphinx failed: " + r.stderr.Trim());
            return string.Join(" ", r.stdout.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        }
        finally { File.Delete(wav); }
    }

    public static async Task<byte[]> SpeakAsync(string text, string? voice, double speed, CancellationToken ct)
    {
        var wav = Tmp(".wav");
        try
        {
            var wpm = speed > 0 ? (int)Math.Clamp(175 * speed, 80, 450) : 175;
            var args = new List<string> { "-s", wpm.ToString(), "-w", wav };
            var r = (code: 1, stdout: "", stderr: "");
            if (!string.IsNullOrWhiteSpace(voice))
                r = await RunAsync("espeak-ng", ct, args.Concat(new[] { "-v", voice.Trim().ToLowerInvariant(), "--", text }).ToArray());
            if (r.code != 0 || !File.Exists(wav) || new FileInfo(wav).Length == 0)   // unknown voice: default one
                r = await RunAsync("espeak-ng", ct, args.Concat(new[] { "--", text }).ToArray());
            if (r.code != 0) throw new InvalidOperationException("espeak-ng failed: " + r.stderr.Trim());
            return await File.ReadAllBytesAsync(wav, ct);
        }
        finally { File.Delete(wav); }
    }

    public static async Task<string> EspeakVersionAsync(CancellationToken ct)
    {
        var r = await RunAsync("espeak-ng", ct, "--version");
        return r.stdout.Trim();
    }
}
