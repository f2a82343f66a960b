using System.Collections;
using System.Globalization;
using System.IO.Compression;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Text;
using dalnefen.Toolkit14;
using Newtonsoft.Json;

namespace System;

/// <summary>General helpers on strings, collections and objects (in namespace System, so every file sees them).</summary>
public static class SystemExtension
{
    public static bool IsEmptyItems(this string text) => string.IsNullOrEmpty(text);

    public static bool IsNotEmptyItems(this string text) => !string.IsNullOrEmpty(text);

    /// <summary>
    /// Collections are counted without enumerating. Anything else reads at most one item, so a lazy
    /// query runs only that far.
    /// </summary>
    public static bool IsEmptyItems(this IEnumerable items)
    {
        if (items == null) return true;
        if (items is ICollection collection) return collection.Count == 0;
        var enumerator = items.GetEnumerator();
        try
        {
            return !enumerator.MoveNext();
        }
        finally
        {
            (enumerator as IDisposable)?.Dispose();
        }
    }

    public static bool IsNotEmptyItems(this IEnumerable items) => !IsEmptyItems(items);

    public static bool IsEmptyItems<T>(this IEnumerable<T> items) => IsEmptyItems((IEnumerable)items);

    public static bool IsNotEmptyItems<T>(this IEnumerable<T> items) => !IsEmptyItems((IEnumerable)items);

    /// <summary>The text, or <paramref name="fallback"/> when the text is null or empty.</summary>
    public static string IfEmptyUse(this string text, string fallback) => string.IsNullOrEmpty(text) ? fallback : text;

    public static string ToJSONString(this object value) => JsonConvert.SerializeObject(value);

    public static string ToJSONString<T>(this T value, bool indent, bool ignoreNullValues = false) => JsonConvert.SerializeObject(value,
        indent ? Formatting.Indented : Formatting.None,
        new JsonSerializerSettings { NullValueHandling = ignoreNullValues ? NullValueHandling.Ignore : NullValueHandling.Include });

    public static T FromJSONObject<T>(this string json)
    {
        // Empty text gives default, but invalid JSON throws here; the overload below catches
        // JsonException instead.
        if (string.IsNullOrWhiteSpace(json)) return default;
        return JsonConvert.DeserializeObject<T>(json);
    }

    /// <summary>The JSON read as the type of <paramref name="defaultValue"/> (works for anonymous types); <paramref name="defaultValue"/> when the text is empty or not valid.</summary>
    public static T FromJSONObject<T>(this string json, T defaultValue)
    {
        if (string.IsNullOrWhiteSpace(json)) return defaultValue;
        try
        {
            var value = (T)JsonConvert.DeserializeObject(json, typeof(T));
            return value == null ? defaultValue : value;
        }
        catch (JsonException)
        {
            return defaultValue;
        }
    }

    /// <summary>The value stored under <paramref name="key"/>, or default when there is none.</summary>
    public static TValue TryGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
    {
        // A null key returns default instead of letting the dictionary throw.
        if (dictionary == null || key == null) return default;
        return dictionary.TryGetValue(key, out var value) ? value : default;
    }

    /// <summary>The value stored under <paramref name="key"/>, or <paramref name="defaultValue"/> when there is none.</summary>
    public static TValue TryGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
    {
        if (dictionary == null || key == null) return defaultValue;
        return dictionary.TryGetValue(key, out var value) ? value : defaultValue;
    }

    /// <summary>A hash of the text that stays the same across runs and processes.</summary>
    public static int GetStringStableHashCode(this string text)
    {
        // string.GetHashCode differs per process in .NET, hence this. Two interleaved hash = hash
        // * 33 ^ char runs over the even and odd characters, stopping at the first '\0'. For "a",
        // hash1 = 5381 * 33 ^ 97 = 177604. Changing any constant changes every hash.
        unchecked
        {
            int hash1 = 5381;
            int hash2 = hash1;
            var s = text ?? string.Empty;
            for (int i = 0; i < s.Length && s[i] != '\0'; i += 2)
            {
                hash1 = ((hash1 << 5) + hash1) ^ s[i];
                if (i == s.Length - 1 || s[i + 1] == '\0') break;
                hash2 = ((hash2 << 5) + hash2) ^ s[i + 1];
            }
            // Overflow wraps because of unchecked.
            return hash1 + (hash2 * 1566083941);
        }
    }

    public static string ToBase64(this string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));

    public static string ToBase64(this byte[] bytes) => Convert.ToBase64String(bytes ?? Array.Empty<byte>());

    /// <summary>
    /// Invalid Base64 throws FormatException.
    /// </summary>
    public static byte[] FromBase64ToBytes(this string base64) => string.IsNullOrEmpty(base64) ? Array.Empty<byte>() : Convert.FromBase64String(base64);

    /// <summary>The rest of the stream as text.</summary>
    public static string ReadToEnd(this Stream stream, Encoding encoding)
    {
        // leaveOpen keeps the caller's stream usable. A byte order mark overrides the given
        // encoding.
        using var reader = new StreamReader(stream, encoding ?? Encoding.UTF8, true, 4096, leaveOpen: true);
        return reader.ReadToEnd();
    }

    public static Stream GenerateStreamFromString(this string text) => new MemoryStream(Encoding.UTF8.GetBytes(text ?? string.Empty));

    /// <summary>
    /// 32 lower-case hex digits; null is hashed as empty text.
    /// </summary>
    public static string ToMD5(this string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty))).ToLowerInvariant();

    /// <summary>A new, not yet existing file path in the temp folder with the given extension.</summary>
    public static string GetTmpFileWithExtension(this string extension)
    {
        // "mp4" and ".mp4" give the same name. Only the path is made; no file is created.
        extension = (extension ?? string.Empty).TrimStart('.');
        var name = Guid.NewGuid().ToString("N") + (extension.Length > 0 ? "." + extension : string.Empty);
        return Path.Combine(Path.GetTempPath(), name);
    }

    /// <summary>Localised text for the key (format arguments applied).</summary>
    public static string Translate(this string key, params object[] args) => Extension.Translate(key, args);

    /// <summary>Localised text of the translatable (its DisplayName when no translation is loaded).</summary>
    public static string Translate(this ITranslatable translatable, params object[] args) => Extension.Translate(translatable, args);

    /// <summary>Adds a detail to an operation started with ICustomEvent.StartOp.</summary>
    public static void AddUpdate(this IDisposable operation, string key, string value) => XamarinExtension.AddUpdate(operation, key, value);

    public static void TrackError(this Exception exception, IDictionary<string, string> properties = null) => XamarinExtension.TrackError(exception, properties);

    public static bool IsEmpty(this object value) => value == null || (value is string s && s.Length == 0);

    public static bool IsNotEmpty(this object value) => !IsEmpty(value);

    public static bool IsFalse(this bool? value) => value != true;

    public static bool IsFalse(this bool value) => !value;

    public static bool IsEqualToInsensitive(this string text, string other) => string.Equals(text, other, StringComparison.OrdinalIgnoreCase);

    public static double? AsDouble(this string text) => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;

    public static double ToDoubleInvariantCulture(this string text) => double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);

    public static string[] SplitChar(this string text, string separator, StringSplitOptions options = StringSplitOptions.None) => (text ?? string.Empty).Split(separator, options);

    public static string[] ReadAllLines(this string text) => (text ?? string.Empty).Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

    /// <summary>The first <paramref name="length"/> characters and the rest.</summary>
    public static (string, string) TakeStringLeftEX(this string text, int length)
    {
        if (text == null) return (null, null);
        // A negative length throws. "abcdef" with 2 gives ("ab", "cdef").
        if (text.Length <= length) return (text, string.Empty);
        return (text.Substring(0, length), text.Substring(length));
    }

    /// <summary>The first non-empty of <paramref name="candidates"/>, else the text itself.</summary>
    public static string SelectText(this string text, IEnumerable<string> candidates)
        => candidates?.FirstOrDefault(c => !string.IsNullOrWhiteSpace(c)) ?? text;

    public static string GetMD5(this string text) => ToMD5(text);

    /// <summary>Passes the value to <paramref name="action"/> and returns it (for use inside expressions).</summary>
    public static T F<T>(this T value, Action<T> action)
    {
        action?.Invoke(value);
        return value;
    }

    /// <summary>The link of a forwarder id (see WhisperUI.ForwarderEX).</summary>
    public static string GetLink(this string id, string from = "", string reason = "", string type = "doc", bool read302 = false)
        => WhisperUI.ForwarderEX.GetLink(id, from, reason, type, read302);

    public static string TakeStringEX(this string text, int length) => text == null || text.Length <= length ? text : text.Substring(0, length);

    /// <summary>The text up to and including its first sentence end (. ! ?).</summary>
    public static string TakeFirstSentence(this string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        var index = text.IndexOfAny(new[] { '.', '!', '?', '。', '！', '？' });
        return index < 0 ? text : text.Substring(0, index + 1);
    }

    /// <summary>The character of a hexadecimal code point, e.g. "E710" (icon glyphs).</summary>
    public static string ToUnicode(this string hex) => char.ConvertFromUtf32(int.Parse(hex, NumberStyles.HexNumber));

    public static string TryUniCode(this string hex)
    {
        try
        {
            return ToUnicode(hex);
        }
        catch (Exception)
        {
            return hex;
        }
    }

    public static R Let<T, R>(this T value, Func<T, R> func) => func(value);

    public static T[] AsArrayEX<T>(this T value) => new[] { value };

    public static int GetStableHashCode(this string text) => GetStringStableHashCode(text);

    public static string FromBase64(this string base64) => Encoding.UTF8.GetString(FromBase64ToBytes(base64));

    public static byte[] ToBytes(this string text) => Encoding.UTF8.GetBytes(text ?? string.Empty);

    public static string FromBytes(this byte[] bytes) => bytes == null ? null : Encoding.UTF8.GetString(bytes);

    /// <summary>GZip-compressed UTF-8 bytes of the text.</summary>
    /// <summary>MD5 of the whole stream (from its start), lower-case hex.</summary>
    public static string GetMD5String(this Stream stream)
    {
        // Only seekable streams are rewound; others are hashed from their current position.
        if (stream.CanSeek) stream.Position = 0;
        return Convert.ToHexString(MD5.HashData(stream)).ToLowerInvariant();
    }

    /// <summary>
    /// The Shooter subtitle hash of a media file: MD5 of four 4 KiB blocks (at 4 KiB, 1/3, 2/3 of the length and
    /// 8 KiB before the end), hex, joined by ';'. Empty for files shorter than 8 KiB.
    /// </summary>
    public static string GetShooterHashString(this Stream stream)
    {
        // Needs a seekable stream with a known Length.
        const int block = 4096;
        var length = stream.Length;
        if (length < 2 * block) return string.Empty;
        // Integer division: for 12288 bytes the offsets are 4096, 8192, 4096 and 4096.
        var offsets = new[] { block, length / 3 * 2, length / 3, length - 2 * block };
        var buffer = new byte[block];
        var parts = new List<string>();
        foreach (var offset in offsets)
        {
            stream.Position = offset;
            var read = 0;
            while (read < block)
            {
                var n = stream.Read(buffer, read, block - read);
                if (n == 0) break;
                read += n;
            }
            // A short read near the end hashes only the bytes read.
            parts.Add(Convert.ToHexString(MD5.HashData(buffer.AsSpan(0, read))).ToLowerInvariant());
        }
        return string.Join(";", parts);
    }

    /// <summary>The next item of the queue, or default when it is empty.</summary>
    public static T DequeueOrDefaultEX<T>(this Queue<T> queue) => queue != null && queue.TryDequeue(out var item) ? item : default;

    public static byte[] Compress(this string text)
    {
        using var output = new MemoryStream();
        // The gzip stream is disposed before ToArray so its footer is written; reading inside the
        // block would give cut-off data.
        using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
        {
            var bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            gzip.Write(bytes, 0, bytes.Length);
        }
        return output.ToArray();
    }

    /// <summary>The text of GZip-compressed UTF-8 bytes.</summary>
    public static string Uncompress(this byte[] bytes)
    {
        // Null bytes throw.
        using var input = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress);
        using var reader = new StreamReader(input, Encoding.UTF8);
        return reader.ReadToEnd();
    }

    public static T FromJSONObjectEX<T>(this string json) => FromJSONObject<T>(json);

    public static T TryFromJSONObject<T>(this string json)
    {
        try
        {
            return FromJSONObject<T>(json);
        }
        catch (Exception)
        {
            // Swallows every error, so the caller can't tell invalid JSON from empty text.
            return default;
        }
    }

    public static JObject FromJObject(this string json) => JObject.Parse(json);

    public static JToken JToken(this string json) => Newtonsoft.Json.Linq.JToken.Parse(json);

    /// <summary>The property's value as text (null when missing or null).</summary>
    public static string GetStringValue(this JObject json, string propertyName)
    {
        var token = json?[propertyName];
        // Non-string values come back as their JSON text, e.g. 12 gives "12".
        return token == null || token.Type == JTokenType.Null ? null : token.Type == JTokenType.String ? token.Value<string>() : token.ToString();
    }

    /// <summary>The value at a dotted path ("tags.language") as text (null when missing).</summary>
    public static string GetStringValueByPath(this JObject json, string path)
    {
        var token = json?.SelectToken(path);
        return token == null || token.Type == JTokenType.Null ? null : token.Type == JTokenType.String ? token.Value<string>() : token.ToString();
    }

    /// <summary>The object at a dotted path (null when missing or not an object).</summary>
    public static JObject GetJObjectValueByPath(this JObject json, string path) => json?.SelectToken(path) as JObject;

    /// <summary>The array property's items (null when missing or not an array).</summary>
    public static T[] GetArrayValue<T>(this JObject json, string propertyName) => (json?[propertyName] as JArray)?.ToObject<T[]>();

    /// <summary>Sets (adds or replaces) a property.</summary>
    public static JObject AddPropertyValue(this JObject json, string propertyName, object value)
    {
        if (json == null) return null;
        // A null value is stored as JSON null; the property is not removed.
        json[propertyName] = value == null ? Newtonsoft.Json.Linq.JValue.CreateNull() : Newtonsoft.Json.Linq.JToken.FromObject(value);
        return json;
    }

    public static JObject TryFromJObject(this string json) => TryFromJSONObject<JObject>(json);

    public static string GetStringValueByKey(this IDictionary<string, string> dictionary, string key) => TryGetValue(dictionary, key);

    public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
    {
        if (collection == null || items == null) return;
        // Copied first, so adding a collection to itself doesn't fail mid-enumeration.
        foreach (var item in items.ToList())
        {
            collection.Add(item);
        }
    }

    public static void AddRangeEX<T>(this ICollection<T> collection, IEnumerable<T> items) => AddRange(collection, items);

    public static IEnumerable<T> DistinctByEX<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector) => items?.DistinctBy(keySelector);

    static readonly string[] VideoExtensions = { ".mp4", ".mkv", ".avi", ".mov", ".wmv", ".flv", ".webm", ".m4v", ".mpg", ".mpeg", ".ts", ".m2ts", ".3gp", ".rmvb", ".vob" };
    static readonly string[] AudioExtensions = { ".mp3", ".wav", ".flac", ".aac", ".m4a", ".ogg", ".opus", ".wma", ".aiff", ".ape", ".alac" };
    static readonly string[] PictureExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff", ".webp", ".heic", ".heif", ".ico", ".avif" };
    static readonly string[] SubtitleExtensions = { ".srt", ".ass", ".ssa", ".vtt", ".sub", ".lrc", ".smi", ".ttml" };

    /// <summary>
    /// Accepts paths and bare extensions with or without a dot, in any case: "MKV" and "a/b.mkv"
    /// both give ".mkv".
    /// </summary>
    static string ExtensionOf(string pathOrExtension)
    {
        if (string.IsNullOrEmpty(pathOrExtension)) return string.Empty;
        var ext = Path.GetExtension(pathOrExtension);
        if (string.IsNullOrEmpty(ext)) ext = "." + pathOrExtension.TrimStart('.');
        return ext.ToLowerInvariant();
    }

    public static bool IsVideoType(this string pathOrExtension) => VideoExtensions.Contains(ExtensionOf(pathOrExtension));

    public static bool IsAudioType(this string pathOrExtension) => AudioExtensions.Contains(ExtensionOf(pathOrExtension));

    public static bool IsPictureType(this string pathOrExtension) => PictureExtensions.Contains(ExtensionOf(pathOrExtension));

    public static bool IsSubtitleType(this string pathOrExtension) => SubtitleExtensions.Contains(ExtensionOf(pathOrExtension));

    /// <summary>The MIME type of a file extension (or path).</summary>
    public static string GetContentType(this string pathOrExtension)
    {
        var ext = ExtensionOf(pathOrExtension);
        return ext switch
        {
            ".jpg" or ".jpeg" => "image/jpeg",
            ".png" => "image/png",
            ".gif" => "image/gif",
            ".bmp" => "image/bmp",
            ".webp" => "image/webp",
            ".tif" or ".tiff" => "image/tiff",
            ".heic" => "image/heic",
            ".mp4" or ".m4v" => "video/mp4",
            ".mkv" => "video/x-matroska",
            ".webm" => "video/webm",
            ".avi" => "video/x-msvideo",
            ".mov" => "video/quicktime",
            ".mp3" => "audio/mpeg",
            ".wav" => "audio/wav",
            ".flac" => "audio/flac",
            ".m4a" => "audio/mp4",
            ".ogg" or ".opus" => "audio/ogg",
            ".srt" => "application/x-subrip",
            ".vtt" => "text/vtt",
            ".txt" => "text/plain",
            ".json" => "application/json",
            ".pdf" => "application/pdf",
            ".html" or ".htm" => "text/html",
            _ => "application/octet-stream",
        };
    }

    /// <summary>
    /// No client timeout; each call sets its own through a cancellation token, 100 s unless given.
    /// </summary>
    static readonly HttpClient Http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

    /// <summary>GETs the URL and returns the response text (null when the request fails).</summary>
    public static async Task<string> GetUrlStringAsync(this string url, TimeSpan? timeout = null)
    {
        try
        {
            using var cts = new CancellationTokenSource(timeout ?? TimeSpan.FromSeconds(100));
            return await Http.GetStringAsync(url, cts.Token);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>GETs the URL with the given client (its timeout and headers) and returns the response text (null when the request fails).</summary>
    public static async Task<string> GetUrlStringAsync(this string url, HttpClient client)
    {
        try
        {
            // A null client uses the shared one, which has no timeout of its own.
            return await (client ?? Http).GetStringAsync(url);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// POSTs to the URL and returns the response text (null when the request fails). The body is sent as
    /// <paramref name="content"/> when given, else as text: JSON when <paramref name="isJson"/> or when it looks like JSON.
    /// </summary>
    public static async Task<string> PostUrlStringAsync(this string url, string body, bool isJson = false, TimeSpan? timeout = null, HttpContent content = null)
    {
        try
        {
            using var cts = new CancellationTokenSource(timeout ?? TimeSpan.FromSeconds(100));
            var trimmed = body?.TrimStart();
            // Leading whitespace is ignored when guessing JSON.
            var json = isJson || (trimmed != null && (trimmed.StartsWith('{') || trimmed.StartsWith('[')));
            // Passed content is disposed here along with the request.
            using var requestContent = content ?? new StringContent(body ?? string.Empty, Encoding.UTF8, json ? "application/json" : "text/plain");
            using var response = await Http.PostAsync(url, requestContent, cts.Token);
            // The response text is returned for any status code, errors included.
            return await response.Content.ReadAsStringAsync();
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>The final URL after redirects.</summary>
    public static async Task<string> GetRealUrlAsync(this string url)
    {
        try
        {
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(100));
            using var request = new HttpRequestMessage(HttpMethod.Head, url);
            using var response = await Http.SendAsync(request, cts.Token);
            // HttpClient follows redirects by default, so the request message then holds the final
            // URI. Any failure returns the input URL.
            return response.RequestMessage?.RequestUri?.ToString() ?? url;
        }
        catch (Exception)
        {
            return url;
        }
    }

    /// <summary>Calls the URL (GET): true when it answers with success, false with an error status, null when it can't be reached.</summary>
    public static async Task<bool?> TestUrlAsync(this string url)
    {
        try
        {
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(100));
            // Reading only the headers avoids downloading the body.
            using var response = await Http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cts.Token);
            return response.IsSuccessStatusCode;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>The Content-Length the URL reports (0 when unknown).</summary>
    public static async Task<long> TestUrlSizeAsync(this string url)
    {
        try
        {
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(100));
            using var request = new HttpRequestMessage(HttpMethod.Head, url);
            using var response = await Http.SendAsync(request, cts.Token);
            // Servers that send no Content-Length give 0, the same as a failure.
            return response.Content.Headers.ContentLength ?? 0;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>See XamarinExtension.WriteMessage.</summary>
    public static Task WriteMessage(this string message, dalnefen.ScorpioPlayer.Core.MessageTarget target = dalnefen.ScorpioPlayer.Core.MessageTarget.Debug,
        dalnefen.ScorpioPlayer.Core.LogLevel level = dalnefen.ScorpioPlayer.Core.LogLevel.Information, string title = "")
        => XamarinExtension.WriteMessage(message, target, level, title);
}
