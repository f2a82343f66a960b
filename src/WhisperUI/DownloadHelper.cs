/*
 * Starts file downloads from a URL or from an open stream and saves them under the "downloads"
 * save folder. For a URL, GetMetaAsync first reads the response headers to find a file name and a
 * nonzero Content-Length, and that same response is reused as the download's source. Each item
 * gets an ID from a stable hash, so a second request with the same key returns null instead of
 * starting again. Every item is built with a source-stream factory, a target factory that opens
 * the local file and pairs it with a delete callback, and the total size, then is added to Items
 * and started at once.
 */
using dalnefen.Toolkit;

namespace WhisperUI;

public static class DownloadHelper
{
    /// <summary>
    /// Shared list used to spot duplicates by ID; this class only adds to it, so a key once started
    /// keeps blocking new requests with that key.
    /// </summary>
    public static List<DownloadAbleItemNova> Items = new List<DownloadAbleItemNova>();

    public static async Task<DownloadAbleItemNova> CreateDownloadAsync(string url)
    {
        var (filename, httpMsg, fileSize) = await GetMetaAsync(url);
        // A size of zero means GetMetaAsync gave up, and then nothing is started.
        if (fileSize > 0)
        {
            // The same URL always yields the same ID, which is what makes the duplicate check work
            // across calls.
            var id = url.GetStableHashCode();
            if (!Items.Any(x => x.ID == id))
            {
                var rootPath = XamarinExtension.GetSaveFolder("downloads");
                var localName = GetLocalFileName(filename);
                if (localName == null)
                {
                    return null;
                }
                var fileToDownload =  Path.Combine(rootPath, localName);
                var downloadAbleItem = new DownloadAbleItemNova(
                    async () =>
                    { 
                        try
                        {
                            // Reads the body of the response already fetched for the headers; if
                            // that stream cannot be read or reading throws, a fresh GET is made
                            // and its body used instead.
                            var stream = await httpMsg.Content.ReadAsStreamAsync();
                            if (!stream.CanRead)
                            {
                                var (name, meta, slength) = (await DownloadHelper.GetMetaAsync(url));
                                return await meta.Content.ReadAsStreamAsync();
                            }
                            return stream;
                        }
                        catch (Exception ex)
                        {
                            var (name, meta, slength) = (await DownloadHelper.GetMetaAsync(url));
                            return await meta.Content.ReadAsStreamAsync();
                        }
                    },
                    async () =>
                    {
                        // OpenOrCreate opens an existing file without truncating it or creates a
                        // new one; the paired callback deletes the target file.
                        var stream = File.Open(fileToDownload, FileMode.OpenOrCreate);
                        return (stream, () =>
                        {
                            File.Delete(fileToDownload);
                        });
                    },
                    fileSize);
                downloadAbleItem.PropertyChanged += (e, a) =>
                {
                    // Logs every property change by looking up the named property through
                    // reflection and reading its current value.
                    Console.WriteLine($"{a.PropertyName}: {typeof(DownloadAbleItemNova).GetProperty(a.PropertyName).GetValue(downloadAbleItem)}");
                };
                downloadAbleItem.ID = id;
                downloadAbleItem.DisplayName = filename;
                downloadAbleItem.FilePath = fileToDownload;
                Items.Add(downloadAbleItem);
                downloadAbleItem.Start();

                return downloadAbleItem;
            }
        }

        return null;
    }

    public static async Task<DownloadAbleItemNova> CreateDownloadAsync(Stream url, string fileName)
    {
        {
            // Key is the stream length followed by the name, e.g. a 2048-byte stream named "a.mp3"
            // hashes "2048a.mp3"; reading Length requires a stream that supports it.
            var id = ($"{url.Length}{fileName}").GetStableHashCode();
            if (!Items.Any(x => x.ID == id))
            {
                var rootPath = XamarinExtension.GetSaveFolder("downloads");
                var localName = GetLocalFileName(fileName);
                if (localName == null)
                {
                    return null;
                }
                var fileToDownload = Path.Combine(rootPath, localName);
                var downloadAbleItem = new DownloadAbleItemNova(
                    async () =>
                    {
                        // The source factory hands back the caller's stream itself.
                        return url;
                    },
                    async () =>
                    {
                        var stream = File.Open(fileToDownload, FileMode.OpenOrCreate);
                        return (stream, () => {
                            File.Delete(fileToDownload);
                        });
                    },
                    (ulong)url.Length);
                downloadAbleItem.PropertyChanged += (e, a) =>
                {
                    Console.WriteLine($"{a.PropertyName}: {typeof(DownloadAbleItemNova).GetProperty(a.PropertyName).GetValue(downloadAbleItem)}");
                };
                downloadAbleItem.ID = id;
                downloadAbleItem.DisplayName = fileName;
                downloadAbleItem.FilePath = fileToDownload;
                Items.Add(downloadAbleItem);
                downloadAbleItem.Start();

                return downloadAbleItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the file name, the open response and the size, or (null, null, 0) after too many
    /// tries. Each attempt requests headers only; a missing Content-Length header or a zero length
    /// triggers another request, and a non-success status throws at once. The name comes from
    /// Content-Disposition FileName, then FileNameStar, then the last segment of the URL path.
    /// </summary>
    public static async Task<(string, HttpResponseMessage, ulong)> GetMetaAsync(string url)
    {
        HttpResponseMessage httpMsg = null;
        ulong fileSize = 0;

        var client = new HttpClient();
        int tryCount = 0;
        KeyValuePair<string, IEnumerable<string>> _kvHeader;
        string filename;
        while (true)
        {
            tryCount++;
            httpMsg = await client.GetAsync(new Uri(url), HttpCompletionOption.ResponseHeadersRead);
            httpMsg.EnsureSuccessStatusCode();
            // The header key is compared case-sensitively with "Content-Length".
            _kvHeader = httpMsg.Content.Headers.FirstOrDefault(h => h.Key.Equals("Content-Length"));
            if (_kvHeader.Value.IsEmptyItems())
            {
                // tryCount is raised before each request, so at most 11 requests are made before
                // giving up.
                if (tryCount > 10)
                {
                    return (null, null, 0);
                }
                else
                {
                    continue;
                }
            }
            filename = null;
            var name1 = httpMsg?.Content?.Headers?.ContentDisposition?.FileName;
            if (name1 != null && name1.IsNotEmptyItems())
            {
                filename = name1.Trim('"');
            }
            else
            {
                var name2 = httpMsg?.Content?.Headers?.ContentDisposition?.FileNameStar;
                if (name2 != null && name2.IsNotEmptyItems())
                {
                    filename = name2.Trim('"');
                }
                else
                {
                    filename = new FileInfo(new Uri(url).LocalPath).Name;
                }
            }
            // ulong.Parse throws on a non-numeric header value, which ends the loop with an
            // exception.
            fileSize = (ulong.Parse(_kvHeader.Value.First()));
            if (fileSize != 0)
                break;
            if (tryCount > 10)
                return (null, null, 0);
        }


        // The response is returned undisposed because its body is read later as the download
        // source.
        return (filename, httpMsg, fileSize);
    }

    /// <summary>
    /// Strips any directory part so files land directly in the downloads folder, e.g.
    /// "dir/clip.mp4" becomes "clip.mp4"; blank names, "." and ".." give null and stop the
    /// download.
    /// </summary>
    private static string GetLocalFileName(string fileName)
    {
        var name = Path.GetFileName(fileName);
        if (string.IsNullOrWhiteSpace(name) || name == "." || name == "..")
        {
            return null;
        }
        return name;
    }
}
