/*
 * Looks up captions for a media file on the subtitle API and returns each downloaded file as an
 * in-memory package. A CaptionService wraps one CaptionRequest. DownloadCaptionsAsync posts the
 * shooter hash, display name and a language code, then parses the JSON array of matches. It then
 * fetches each distinct file link with the same HttpClient. Audio-only requests, requests without
 * a shooter hash, and failed or non-array replies yield an empty array rather than an error.
 */
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace WhisperUI;

/// <summary>
/// Finds subtitles for a local media file by its shooter hash (shooter.cn subtitle API) and downloads them.
/// </summary>
public class CaptionService
{
    /// <summary>
    /// Built on each read, so a change to AppGlobalSettings.ShooterHost applies to the next
    /// request.
    /// </summary>
    static string ShooterApi => AppGlobalSettings.ShooterHost + "/api/subapi.php";

    /// <summary>The media file to find captions for.</summary>
    public class CaptionRequest
    {
        public string Id { get; set; }
        public string displayName { get; set; }
        public bool isAudioOnly { get; set; }
        /// <summary>ISO 639-2 language of the wanted captions (e.g. "chi", "eng").</summary>
        public string languageTag { get; set; }
        public string musicTitle { get; set; }
        public string opensubtitleHash { get; set; }
        public string shooterHash { get; set; }
    }

    /// <summary>A downloaded caption file.</summary>
    public class CaptionPackage
    {
        public MemoryStream Stream { get; set; }
        /// <summary>Extension such as "srt" or "ass".</summary>
        public string FileType { get; set; }
        public string Link { get; set; }
    }

    readonly CaptionRequest _request;

    public CaptionService(CaptionRequest request) => _request = request;

    public async Task<CaptionPackage[]> DownloadCaptionsAsync(CancellationToken cancellationToken = default)
    {
        // The lookup works only from the shooter hash, so with no hash, or for audio-only media,
        // no request is sent.
        if (_request == null || _request.isAudioOnly || string.IsNullOrEmpty(_request.shooterHash))
        {
            return Array.Empty<CaptionPackage>();
        }
        // Only Chinese or English is asked for: a tag such as "chi" or "zh-CN" maps to "Chn", and
        // any other tag, null included, maps to "eng".
        var lang = _request.languageTag?.StartsWith("chi", StringComparison.OrdinalIgnoreCase) == true
            || _request.languageTag?.StartsWith("zh", StringComparison.OrdinalIgnoreCase) == true ? "Chn" : "eng";
        using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        try
        {
            using var response = await client.PostAsync(ShooterApi, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["filehash"] = _request.shooterHash,
                ["pathinfo"] = _request.displayName ?? string.Empty,
                ["format"] = "json",
                ["lang"] = lang,
            }), cancellationToken);
            var text = (await response.Content.ReadAsStringAsync(cancellationToken)).Trim();
            // A reply that isn't a JSON array, such as a plain-text message with a success status,
            // counts as no match.
            if (!response.IsSuccessStatusCode || !text.StartsWith("["))
            {
                return Array.Empty<CaptionPackage>();
            }
            var packages = new List<CaptionPackage>();
            foreach (var sub in JArray.Parse(text).OfType<JObject>())
            {
                if (sub["Files"] is not JArray files)
                {
                    continue;
                }
                foreach (var file in files.OfType<JObject>())
                {
                    var link = file.Value<string>("Link");
                    // The same link can appear under several matches, and the Link check downloads
                    // it only once.
                    if (string.IsNullOrEmpty(link) || packages.Any(p => p.Link == link))
                    {
                        continue;
                    }
                    var bytes = await client.GetByteArrayAsync(link, cancellationToken);
                    // Empty downloads are dropped, so every returned package has content.
                    if (bytes.Length > 0)
                    {
                        packages.Add(new CaptionPackage { Stream = new MemoryStream(bytes), FileType = file.Value<string>("Ext"), Link = link });
                    }
                }
            }
            return packages.ToArray();
        }
        catch (HttpRequestException)
        {
            return Array.Empty<CaptionPackage>();
        }
        catch (TaskCanceledException) when (!cancellationToken.IsCancellationRequested)
        {
            return Array.Empty<CaptionPackage>();
        }
    }
}
