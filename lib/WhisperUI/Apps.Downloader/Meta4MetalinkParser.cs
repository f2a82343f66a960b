using System.Net.Http;
using System.Xml.Linq;

namespace WhisperUI.Apps.Downloader;

/// <summary>What a Metalink 4 (.meta4) file offers for a torrent download.</summary>
public class Meta4Torrent
{
    /// <summary>The .torrent file's bytes, when its metaurl could be fetched.</summary>
    public byte[] TorrentFileContent { get; set; }
    /// <summary>The torrent's metaurl, else the first plain url of the file.</summary>
    public string TorrentFileURL { get; set; }
}

/// <summary>Reads a Metalink 4 document (RFC 5854): file/metaurl[@mediatype='torrent'] and file/url.</summary>
public static class Meta4MetalinkParser
{
    public static async Task<Meta4Torrent> GetTorrentAsync(string xml)
    {
        var result = new Meta4Torrent();
        XDocument doc;
        try
        {
            doc = XDocument.Parse(xml);
        }
        catch (Exception)
        {
            return result;
        }
        var files = doc.Descendants().Where(e => e.Name.LocalName == "file").ToList();
        var metaurl = files.SelectMany(f => f.Elements().Where(e => e.Name.LocalName == "metaurl" && (string)e.Attribute("mediatype") == "torrent"))
            .Select(e => e.Value.Trim()).FirstOrDefault(v => v.Length > 0);
        if (metaurl != null)
        {
            result.TorrentFileURL = metaurl;
            if (Uri.TryCreate(metaurl, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                try
                {
                    using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
                    result.TorrentFileContent = await client.GetByteArrayAsync(uri);
                }
                catch (Exception)
                {
                }
            }
            return result;
        }
        result.TorrentFileURL = files.SelectMany(f => f.Elements().Where(e => e.Name.LocalName == "url"))
            .Select(e => e.Value.Trim()).FirstOrDefault(v => v.Length > 0);
        return result;
    }
}
