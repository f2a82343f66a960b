using System.Diagnostics;
using Newtonsoft.Json.Linq;

namespace dalnefen.Toolkit14;

/// <summary>A queued work item of the app's API (a user/profile action on a title, or a worker address).</summary>
public class QueueItem
{
    public string IMDbID { get; set; }
    public string UserId { get; set; }
    public int ProfileId { get; set; }
    public string Payload { get; set; }
}

/// <summary>How the extractor reaches the network: directly, or through <see cref="RawVideoInfoExtractor.ProxyUrl"/>.</summary>
public class HttpClientProxyWorkItem
{
    /// <summary>Seconds to wait for the extractor program.</summary>
    public int TimeoutSeconds { get; set; } = 120;
}

/// <summary>One downloadable format of a video, as yt-dlp lists it.</summary>
public class RawVideoFormat
{
    public string FormatId { get; set; }
    public string Extension { get; set; }
    public string Link { get; set; }
    public string VideoCodec { get; set; }
    public string AudioCodec { get; set; }
    public long? FileSize { get; set; }
    public long? FileSizeApprox { get; set; }

    /// <summary>True when the format carries both video and audio.</summary>
    public bool IsMuxed() => HasCodec(VideoCodec) && HasCodec(AudioCodec);

    /// <summary>The (approximate) size in bytes, 0 when unknown.</summary>
    public long SizeNumber() => FileSize ?? FileSizeApprox ?? 0;

    /// <summary>
    /// yt-dlp writes "none" for a stream the format doesn't carry.
    /// </summary>
    static bool HasCodec(string codec) => !string.IsNullOrEmpty(codec) && codec != "none";
}

/// <summary>
/// Reads the information of an online video (title, thumbnail, subtitles, formats) with the yt-dlp program:
/// the app's copy (NativeResource.yt_dlp) when present, else yt-dlp on the PATH.
/// </summary>
public class RawVideoInfoExtractor
{
    /// <summary>
    /// Compared with the whole host in lower case, or as a sub domain of it.
    /// </summary>
    static readonly string[] HostNames =
    {
        "youtube.com", "youtu.be", "vimeo.com", "dailymotion.com", "twitch.tv", "bilibili.com", "tiktok.com",
        "twitter.com", "x.com", "facebook.com", "instagram.com", "soundcloud.com", "rumble.com",
    };

    readonly HttpClientProxyWorkItem _workItem;

    public RawVideoInfoExtractor(HttpClientProxyWorkItem workItem) => _workItem = workItem ?? new HttpClientProxyWorkItem();

    /// <summary>The app's extraction server (callers post the info there to get the streams).</summary>
    public string ServerUrl { get; set; }

    /// <summary>Proxy the extractor goes through (empty = direct).</summary>
    public string ProxyUrl { get; set; }

    /// <summary>True when the host (or a sub domain of it) is a video site the extractor knows.</summary>
    public static bool CanExtract(string host)
    {
        if (string.IsNullOrEmpty(host)) return false;
        host = host.ToLowerInvariant();
        // The leading dot keeps "notyoutube.com" from matching while "m.youtube.com" still does.
        return HostNames.Any(h => host == h || host.EndsWith("." + h, StringComparison.Ordinal));
    }

    /// <summary>The video's information as yt-dlp's JSON; without the subtitle lists unless <paramref name="IncludeText"/>. Null when it can't be read.</summary>
    public async Task<string> GetInfoAutoAsync(string url, bool IncludeText)
    {
        if (string.IsNullOrWhiteSpace(url)) return null;
        // -J prints one JSON document; --no-playlist keeps a video URL inside a playlist to that
        // single video.
        var args = new List<string> { "-J", "--no-warnings", "--no-playlist" };
        if (!string.IsNullOrEmpty(ProxyUrl))
        {
            args.Add("--proxy");
            args.Add(ProxyUrl);
        }
        // "--" ends option parsing, so a URL starting with '-' can't be read as an option.
        args.Add("--");
        args.Add(url);
        var json = await RunAsync(args);
        if (string.IsNullOrWhiteSpace(json)) return null;
        if (IncludeText) return json;
        var info = json.TryFromJObject();
        // Output that isn't a JSON object is returned unchanged rather than dropped.
        if (info == null) return json;
        info.Remove("subtitles");
        info.Remove("automatic_captions");
        return info.ToString(Newtonsoft.Json.Formatting.None);
    }

    /// <summary>The formats listed in an info JSON of <see cref="GetInfoAutoAsync"/>.</summary>
    public RawVideoFormat[] ToFormats(string infoJson)
    {
        // Sizes are taken only when they are integers, and formats without a URL are left out.
        if (infoJson.TryFromJObject()?["formats"] is not JArray formats) return Array.Empty<RawVideoFormat>();
        return formats.OfType<JObject>().Select(f => new RawVideoFormat
        {
            FormatId = f.GetStringValue("format_id"),
            Extension = f.GetStringValue("ext"),
            Link = f.GetStringValue("url"),
            VideoCodec = f.GetStringValue("vcodec"),
            AudioCodec = f.GetStringValue("acodec"),
            FileSize = f["filesize"]?.Type == JTokenType.Integer ? f.Value<long>("filesize") : null,
            FileSizeApprox = f["filesize_approx"]?.Type == JTokenType.Integer ? f.Value<long>("filesize_approx") : null,
        }).Where(f => !string.IsNullOrEmpty(f.Link)).ToArray();
    }

    /// <summary>A one-line description of the video ("title (uploader, 12:34)"), or null when it can't be read.</summary>
    public async Task<string> ExtractDetailsFromURL(string url, bool IncludeText, bool includeFormats)
    {
        var info = (await GetInfoAutoAsync(url, IncludeText)).TryFromJObject();
        var title = info?.GetStringValue("title");
        if (string.IsNullOrEmpty(title)) return null;
        var details = new List<string>();
        if (info.GetStringValue("uploader") is { Length: > 0 } uploader) details.Add(uploader);
        // Seconds shown as h:mm:ss, e.g. 754 gives "0:12:34".
        if (info["duration"]?.Type is JTokenType.Integer or JTokenType.Float) details.Add(TimeSpan.FromSeconds(info.Value<double>("duration")).ToString(@"h\:mm\:ss"));
        if (includeFormats) details.Add($"{ToFormats(info.ToString()).Length} formats");
        return details.Count == 0 ? title : $"{title} ({string.Join(", ", details)})";
    }

    async Task<string> RunAsync(IEnumerable<string> args)
    {
        string program;
        try
        {
            // Reading the resource can throw; that is treated as no bundled copy.
            program = WhisperUI.NativeResource.yt_dlp;
        }
        catch (Exception)
        {
            program = null;
        }
        if (string.IsNullOrEmpty(program) || !File.Exists(program)) program = "yt-dlp";
        var start = new ProcessStartInfo(program) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
        // ArgumentList passes each argument on its own, so spaces or quotes in the URL need no
        // escaping.
        foreach (var arg in args) start.ArgumentList.Add(arg);
        try
        {
            using var process = Process.Start(start);
            if (process == null) return null;
            // The timeout comes from the work item, 120 s by default.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(_workItem.TimeoutSeconds));
            var output = process.StandardOutput.ReadToEndAsync(cts.Token);
            // Standard error is drained too, so a chatty program can't block on a full pipe.
            _ = process.StandardError.ReadToEndAsync(cts.Token);
            try
            {
                await process.WaitForExitAsync(cts.Token);
            }
            catch (OperationCanceledException)
            {
                // On timeout the whole process tree is killed and no partial output is used.
                process.Kill(true);
                return null;
            }
            // A non-zero exit gives null even when some output was written.
            return process.ExitCode == 0 ? await output : null;
        }
        catch (Exception ex) when (ex is System.ComponentModel.Win32Exception or InvalidOperationException)
        {
            // Win32Exception here means the program couldn't be started, e.g. yt-dlp is not on the
            // PATH.
            return null;
        }
    }
}
