using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace dalnefen.ScorpioPlayer.Core
{
    /// <summary>Where a log message goes (combinable): Console, Debug and File only log; Main shows it to the user.</summary>
    [Flags]
    public enum MessageTarget
    {
        Console = 1,
        Debug = 2,
        File = 4,
        /// <summary>Shown to the user on the main window.</summary>
        Main = 8,
        Toast = 16,
        Dialog = 32,
        /// <summary>Logged (debug) and shown to the user.</summary>
        Both = Debug | Main,
        All = Console | Debug | File | Main,
    }

    public enum LogLevel
    {
        Trace,
        Debug,
        Information,
        Warning,
        Error,
        Critical,
        /// <summary>A message for the user (no problem).</summary>
        Message,
        ERROR = Error,
    }

    /// <summary>Small shared helpers of the player core (HTTP strings, file kinds, title suggestions).</summary>
    public static class Extension
    {
        static readonly HttpClient Http = CreateClient();

        static HttpClient CreateClient()
        {
            var c = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
            c.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (Windows NT 10.0; Win64; x64) ScorpioPlayer");
            return c;
        }

        static void AddHeaders(HttpRequestMessage req, IDictionary<string, string> headers)
        {
            if (headers == null) return;
            foreach (var h in headers)
                if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
        }

        /// <summary>GETs <paramref name="url"/> and returns the body, or null when the request fails.</summary>
        public static async Task<string> GetUrlStringAsync(string url, IDictionary<string, string> headers = null, TimeSpan? timeout = null)
        {
            if (string.IsNullOrWhiteSpace(url)) return null;
            try
            {
                using var req = new HttpRequestMessage(HttpMethod.Get, url);
                AddHeaders(req, headers);
                using var cts = new System.Threading.CancellationTokenSource(timeout ?? TimeSpan.FromSeconds(60));
                using var resp = await Http.SendAsync(req, cts.Token).ConfigureAwait(false);
                if (!resp.IsSuccessStatusCode) return null;
                return await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is UriFormatException || ex is InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>POSTs <paramref name="body"/> (JSON when it starts with { or [, else plain text) and returns the answer body, or null.</summary>
        public static async Task<string> PostUrlStringAsync(string url, string body, IDictionary<string, string> headers = null, TimeSpan? timeout = null)
        {
            if (string.IsNullOrWhiteSpace(url)) return null;
            try
            {
                var trimmed = body?.TrimStart() ?? "";
                var mediaType = trimmed.StartsWith("{") || trimmed.StartsWith("[") ? "application/json" : "text/plain";
                using var req = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(body ?? "", Encoding.UTF8, mediaType) };
                AddHeaders(req, headers);
                using var cts = new System.Threading.CancellationTokenSource(timeout ?? TimeSpan.FromSeconds(120));
                using var resp = await Http.SendAsync(req, cts.Token).ConfigureAwait(false);
                if (!resp.IsSuccessStatusCode) return null;
                return await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is UriFormatException || ex is InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>POSTs <paramref name="body"/> as JSON (<paramref name="isJson"/>) or as plain text and returns the answer body, or null.</summary>
        public static async Task<string> PostUrlStringAsync(string url, string body, bool isJson, TimeSpan? timeout = null)
        {
            if (string.IsNullOrWhiteSpace(url)) return null;
            try
            {
                using var req = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(body ?? "", Encoding.UTF8, isJson ? "application/json" : "text/plain") };
                using var cts = new System.Threading.CancellationTokenSource(timeout ?? TimeSpan.FromSeconds(120));
                using var resp = await Http.SendAsync(req, cts.Token).ConfigureAwait(false);
                if (!resp.IsSuccessStatusCode) return null;
                return await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is UriFormatException || ex is InvalidOperationException)
            {
                return null;
            }
        }

        static readonly HashSet<string> VideoExtensions = new(StringComparer.OrdinalIgnoreCase)
        { ".mp4", ".mkv", ".avi", ".mov", ".wmv", ".flv", ".webm", ".m4v", ".mpg", ".mpeg", ".ts", ".m2ts", ".mts", ".3gp", ".ogv", ".vob", ".rmvb", ".rm", ".asf", ".divx", ".f4v" };
        static readonly HashSet<string> PictureExtensions = new(StringComparer.OrdinalIgnoreCase)
        { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp", ".tif", ".tiff", ".heic", ".heif", ".ico", ".avif" };
        static readonly HashSet<string> AudioExtensions = new(StringComparer.OrdinalIgnoreCase)
        { ".mp3", ".wav", ".flac", ".aac", ".m4a", ".ogg", ".opus", ".wma", ".aiff", ".aif", ".amr" };

        static string Ext(string pathOrExtension)
        {
            if (string.IsNullOrEmpty(pathOrExtension)) return "";
            var e = Path.GetExtension(pathOrExtension);
            if (string.IsNullOrEmpty(e)) e = pathOrExtension.StartsWith(".") ? pathOrExtension : "." + pathOrExtension;
            return e;
        }

        /// <summary>True when the path or extension names a video file.</summary>
        public static bool IsVideoType(string pathOrExtension) => VideoExtensions.Contains(Ext(pathOrExtension));
        /// <summary>True when the path or extension names a picture file.</summary>
        public static bool IsPictureType(string pathOrExtension) => PictureExtensions.Contains(Ext(pathOrExtension));
        /// <summary>True when the path or extension names an audio file.</summary>
        public static bool IsAudioType(string pathOrExtension) => AudioExtensions.Contains(Ext(pathOrExtension));

        /// <summary>Title suggestions for the typed words (IMDb's public suggestion service): "Title (Year)".</summary>
        public static async Task<string[]> TryGetSuggestAsync(string keyWords)
        {
            var items = await IMDb.IMDbService.QuerySuggestionsAsync(keyWords).ConfigureAwait(false);
            return items.Select(c => c.Year is int y ? $"{c.Title} ({y})" : c.Title).Where(c => !string.IsNullOrEmpty(c)).Distinct().ToArray();
        }
    }

    /// <summary>GZip helpers for the compressed settings storage.</summary>
    public static class Zip
    {
        public static byte[] Compress(string text) => Compress(Encoding.UTF8.GetBytes(text ?? ""));

        public static byte[] Compress(byte[] data)
        {
            using var ms = new MemoryStream();
            using (var gz = new GZipStream(ms, CompressionLevel.Optimal, true))
                gz.Write(data, 0, data.Length);
            return ms.ToArray();
        }

        /// <summary>Decompresses GZip data back to the UTF-8 text.</summary>
        public static string Uncompress(byte[] data)
        {
            using var input = new MemoryStream(data ?? Array.Empty<byte>());
            using var gz = new GZipStream(input, CompressionMode.Decompress);
            using var reader = new StreamReader(gz, Encoding.UTF8);
            return reader.ReadToEnd();
        }
    }
}

namespace dalnefen.ScorpioPlayer.Core.Localization
{
    /// <summary>
    /// Looks up localized strings in tables shaped key -> (language -> text) (the strings.json runtime config);
    /// tables shaped language -> (key -> text) are read as well.
    /// </summary>
    public static class Tool
    {
        /// <summary>The app's string table (from strings.json).</summary>
        public static Dictionary<string, Dictionary<string, string>> RS { get; set; }

        static IEnumerable<string> Candidates(string language)
        {
            if (!string.IsNullOrEmpty(language))
            {
                yield return language;
                var dash = language.IndexOf('-');
                if (dash > 0) yield return language.Substring(0, dash);
            }
            yield return "en";
            yield return "en-US";
        }

        /// <summary>Text of <paramref name="key"/> in the current UI language, or the key itself.</summary>
        public static string Get(string key) => Get(System.Globalization.CultureInfo.CurrentUICulture.Name, key, RS) ?? key;

        /// <summary>Text of <paramref name="key"/> in <paramref name="language"/> from <paramref name="table"/>; null when absent.</summary>
        public static string Get(string language, string key, Dictionary<string, Dictionary<string, string>> table)
        {
            if (table == null || key == null) return null;
            if (table.TryGetValue(key, out var byLang) && byLang != null)
            {
                foreach (var l in Candidates(language))
                {
                    var hit = byLang.FirstOrDefault(c => string.Equals(c.Key, l, StringComparison.OrdinalIgnoreCase));
                    if (hit.Value != null) return hit.Value;
                }
            }
            foreach (var l in Candidates(language))
            {
                var lang = table.FirstOrDefault(c => string.Equals(c.Key, l, StringComparison.OrdinalIgnoreCase));
                if (lang.Value != null && lang.Value.TryGetValue(key, out var text)) return text;
            }
            return null;
        }
    }
}
