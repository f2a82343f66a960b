/*
 * Exposes disk folders, WebDAV, FTP, SFTP, SMB and NFS sources, and an external documents folder,
 * as folder trees that are listed only when their contents are awaited, and as streams for
 * playback. Each network handler builds a root PlayListFolder whose subfolder and file delegates
 * share one cached listing task, so both come from a single request. Children are created
 * recursively with the same settings. Playback streams are built straight from the entry path,
 * with no listing. LocalFolders serves the two disk-backed handlers, and the documents handler
 * also copies downloads into its folder while raising progress events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;

namespace WhisperUI;

/// <summary>A folder on a file system path (local disk, mounted NFS / SMB share).</summary>
static class LocalFolders
{
    /// <summary>
    /// Returns null for a null or empty path. The display name is the last segment once trailing
    /// separators are trimmed, so "/mnt/music/" shows as "music", while "/" trims to empty and
    /// falls back to the full path. Nothing is cached: every await enumerates the disk again on the
    /// thread pool. A path that no longer exists yields empty arrays instead of throwing.
    /// </summary>
    public static IPlayListFolder Create(string path, ContentSource source)
    {
        if (string.IsNullOrEmpty(path)) return null;
        var name = Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
        return new PlayListFolder(string.IsNullOrEmpty(name) ? path : name,
            () => Task.Run(() => Directory.Exists(path)
                ? Directory.GetDirectories(path).Select(d => Create(d, source)).ToArray()
                : Array.Empty<IPlayListFolder>()),
            () => Task.Run(() => Directory.Exists(path)
                ? Directory.GetFiles(path).Select(f => (INamedRandomAccessStream)new FileNamedStream(f, source)).ToArray()
                : Array.Empty<INamedRandomAccessStream>()));
    }

    /// <summary>The file of an entry path below <paramref name="root"/> (no escaping the root).</summary>
    public static string Resolve(string root, string entryPath)
    {
        // Leading slashes are stripped before combining, because Path.Combine would otherwise
        // treat a rooted entry path as absolute and drop root. GetFullPath collapses "..", so
        // "a/../../etc" under "/mnt" becomes "/etc", which fails the prefix check (compared
        // ignoring case) and gives null.
        if (string.IsNullOrEmpty(root) || entryPath == null) return null;
        var full = Path.GetFullPath(Path.Combine(root, entryPath.TrimStart('/', '\\')));
        return full.StartsWith(Path.GetFullPath(root), StringComparison.OrdinalIgnoreCase) ? full : null;
    }
}

/// <summary>A WebDAV server: folders listed with PROPFIND, files read with range requests.</summary>
public class WebDAVRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "WebDAV";

    /// <summary>
    /// Builds a new dictionary on each call. A Basic Authorization header is added only when a user
    /// is set, and the same headers go to every file stream so their requests carry them too.
    /// </summary>
    static IDictionary<string, string> Headers(RuntimeConfigHandlerContext c)
    {
        var h = new Dictionary<string, string>();
        if (User(c) is { } user) h["Authorization"] = BasicAuth(user, Password(c));
        return h;
    }

    /// <summary>
    /// Splits on '/', drops empty segments and escapes each one. For example, "/Music//My Song.mp3"
    /// becomes base + "/Music/My%20Song.mp3", and a null or empty path gives base + "/".
    /// </summary>
    static Uri UrlOf(RuntimeConfigHandlerContext c, string path)
        => new Uri(BaseUrl(c, "https") + "/" + string.Join("/", (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.EscapeDataString)));

    /// <summary>
    /// Returns null when no base URL is configured. No request is made until the root's contents
    /// are awaited.
    /// </summary>
    public override IPlayListFolder CreateRootFolder(PlayListFolderRuntimeConfigHandlerContext context)
        => BaseUrl(context) == null ? null : Folder(context, RootPath(context));

    /// <summary>
    /// The listing task is created on the first await of either delegate and then reused, so a
    /// folder's subfolders and files come from one PROPFIND. A faulted task stays cached as well,
    /// so every later await rethrows its exception. The name is the last segment, e.g.
    /// "/Music/Rock/" gives "Rock", and "/" falls back to the path itself.
    /// </summary>
    IPlayListFolder Folder(RuntimeConfigHandlerContext c, string path)
    {
        Task<(IPlayListFolder[] Folders, INamedRandomAccessStream[] Files)> listing = null;
        Task<(IPlayListFolder[], INamedRandomAccessStream[])> List() => listing ??= ListAsync(c, path);
        return new PlayListFolder(Path.GetFileName(path.TrimEnd('/')) is { Length: > 0 } n ? n : path,
            async () => (await List()).Item1,
            async () => (await List()).Item2);
    }

    async Task<(IPlayListFolder[], INamedRandomAccessStream[])> ListAsync(RuntimeConfigHandlerContext c, string path)
    {
        // A trailing slash is forced here, and this same URL is later compared with each href to
        // skip the folder's own entry.
        var url = UrlOf(c, path.EndsWith("/") ? path : path + "/");
        // The body asks only for resourcetype and getcontentlength, the two properties read below.
        using var req = new HttpRequestMessage(new HttpMethod("PROPFIND"), url)
        {
            Content = new StringContent("<?xml version=\"1.0\"?><d:propfind xmlns:d=\"DAV:\"><d:prop><d:resourcetype/><d:getcontentlength/></d:prop></d:propfind>", System.Text.Encoding.UTF8, "application/xml"),
        };
        // Depth 1 limits the answer to the folder itself and its direct children. Deeper levels
        // are listed by the child folders' own requests.
        req.Headers.Add("Depth", "1");
        foreach (var h in Headers(c)) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
        using var resp = await Http.SendAsync(req).ConfigureAwait(false);
        // A non-success status throws HttpRequestException, which faults the cached listing task.
        resp.EnsureSuccessStatusCode();
        XNamespace d = "DAV:";
        var doc = XDocument.Parse(await resp.Content.ReadAsStringAsync().ConfigureAwait(false));
        var folders = new List<IPlayListFolder>();
        var files = new List<INamedRandomAccessStream>();
        foreach (var r in doc.Descendants(d + "response"))
        {
            // The href is unescaped first and may be absolute or server-relative; only its path
            // part is kept.
            var href = Uri.UnescapeDataString(r.Element(d + "href")?.Value ?? "");
            var hrefPath = Uri.TryCreate(href, UriKind.Absolute, out var abs) ? abs.AbsolutePath : href;
            // A Depth 1 answer includes the requested collection itself. It is skipped by
            // comparing trimmed paths in both forms, because hrefPath is unescaped while
            // url.AbsolutePath is escaped: "/dav/My Music" must match "/dav/My%20Music".
            if (hrefPath.TrimEnd('/') == url.AbsolutePath.TrimEnd('/') || hrefPath.TrimEnd('/') == Uri.UnescapeDataString(url.AbsolutePath).TrimEnd('/')) continue;
            var prop = r.Descendants(d + "prop").FirstOrDefault();
            // The name is the last segment of the href, e.g. "/dav/Music/a.mp3" gives "a.mp3". The
            // child path is built from the requested path rather than from the href, so it stays
            // relative to the configured base.
            var name = hrefPath.TrimEnd('/').Split('/').Last();
            var childPath = path.TrimEnd('/') + "/" + name;
            // An entry is a folder only when resourcetype holds collection. Anything else,
            // including an entry without a prop, becomes a file whose size is getcontentlength
            // when that parses, otherwise null.
            if (prop?.Element(d + "resourcetype")?.Element(d + "collection") != null)
                folders.Add(Folder(c, childPath));
            else
                files.Add(new HttpNamedStream(name, UrlOf(c, childPath), long.TryParse(prop?.Element(d + "getcontentlength")?.Value, out var len) ? len : null, ContentSource.RuntimeConfig, Headers(c)));
        }
        return (folders.ToArray(), files.ToArray());
    }

    /// <summary>
    /// Built directly from the entry path, without a PROPFIND. A known file size is passed only
    /// when it is positive; otherwise null is passed and the size stays unknown.
    /// </summary>
    public override Task<INamedRandomAccessStream> CreatePlaybackStreamAsync(CreateStreamRuntimeConfigHandlerContext context)
        => Task.FromResult<INamedRandomAccessStream>(BaseUrl(context) == null ? null
            : new HttpNamedStream(null, UrlOf(context, EntryPath(context)), context.TheFile?.Size > 0 ? context.TheFile.Size : null, ContentSource.RuntimeConfig, Headers(context)));
}

/// <summary>A file on an FTP server, read from an offset (REST) on each seek.</summary>
#pragma warning disable SYSLIB0014 // FtpWebRequest: the framework's only FTP client
public class FtpNamedStream : NamedStream
{
    public FtpNamedStream(Uri source, NetworkCredential credential, long? size)
        : base(Uri.UnescapeDataString(Path.GetFileName(source.AbsolutePath)), size, ContentSource.RuntimeConfig)
    {
        Source = source;
        Credential = credential;
    }

    public Uri Source { get; }
    public NetworkCredential Credential { get; }

    protected override async Task<Stream> OpenAtAsync(long position, CancellationToken cancellationToken)
    {
        // When the size is unknown, a SIZE request runs first and its ContentLength is stored, so
        // later opens of the same stream skip it.
        if (Size == null)
        {
            var sizeReq = (FtpWebRequest)WebRequest.Create(Source);
            sizeReq.Method = WebRequestMethods.Ftp.GetFileSize;
            sizeReq.Credentials = Credential;
            using var sizeResp = (FtpWebResponse)await sizeReq.GetResponseAsync().ConfigureAwait(false);
            Size = sizeResp.ContentLength;
        }
        // Each open makes a new download request. ContentOffset makes the server start sending at
        // position, which is how a seek is served.
        var req = (FtpWebRequest)WebRequest.Create(Source);
        req.Method = WebRequestMethods.Ftp.DownloadFile;
        req.Credentials = Credential;
        // Binary mode transfers the bytes unchanged; ASCII mode may rewrite line endings.
        req.UseBinary = true;
        req.ContentOffset = position;
        var resp = await req.GetResponseAsync().ConfigureAwait(false);
        return resp.GetResponseStream();
    }
}

/// <summary>An FTP server.</summary>
public class FTPRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "FTP";

    /// <summary>
    /// Falls back to user "anonymous" and an empty password when these are not configured.
    /// </summary>
    static NetworkCredential Credential(RuntimeConfigHandlerContext c)
        => new NetworkCredential(User(c) ?? "anonymous", Password(c) ?? "");

    /// <summary>
    /// Escapes the path the same way as the WebDAV handler, but against an "ftp" base URL.
    /// </summary>
    static Uri UrlOf(RuntimeConfigHandlerContext c, string path)
        => new Uri(BaseUrl(c, "ftp") + "/" + string.Join("/", (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.EscapeDataString)));

    public override IPlayListFolder CreateRootFolder(PlayListFolderRuntimeConfigHandlerContext context)
        => BaseUrl(context) == null ? null : Folder(context, RootPath(context));

    /// <summary>
    /// As in the WebDAV handler, one cached LIST task feeds both delegates, and a faulted task
    /// stays cached.
    /// </summary>
    IPlayListFolder Folder(RuntimeConfigHandlerContext c, string path)
    {
        Task<(IPlayListFolder[], INamedRandomAccessStream[])> listing = null;
        Task<(IPlayListFolder[], INamedRandomAccessStream[])> List() => listing ??= ListAsync(c, path);
        return new PlayListFolder(Path.GetFileName(path.TrimEnd('/')) is { Length: > 0 } n ? n : path,
            async () => (await List()).Item1,
            async () => (await List()).Item2);
    }

    /// <summary>Reads a LIST answer in the unix ("drwxr-xr-x 1 u g size mon day time name") or DOS ("date time &lt;DIR&gt;|size name") form.</summary>
    async Task<(IPlayListFolder[], INamedRandomAccessStream[])> ListAsync(RuntimeConfigHandlerContext c, string path)
    {
        // The URL always ends with "/" so the request addresses the directory.
        // ListDirectoryDetails returns one text line per entry, parsed below.
        var req = (FtpWebRequest)WebRequest.Create(UrlOf(c, path.TrimEnd('/') + "/"));
        req.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
        req.Credentials = Credential(c);
        using var resp = await req.GetResponseAsync().ConfigureAwait(false);
        using var reader = new StreamReader(resp.GetResponseStream());
        var folders = new List<IPlayListFolder>();
        var files = new List<INamedRandomAccessStream>();
        string line;
        while ((line = await reader.ReadLineAsync().ConfigureAwait(false)) != null)
        {
            if (string.IsNullOrWhiteSpace(line)) continue;
            var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            bool isDir;
            long size;
            string name;
            // The unix form is recognised by at least nine fields and a first character of 'd',
            // '-' or 'l'; links count as files. The size is field 4 and the name is field 8
            // onward, rejoined with single spaces. For example, "-rw-r--r-- 1 u g 1234 Jan 1 12:00
            // My Song.mp3" gives 1234 and "My Song.mp3".
            if (parts.Length >= 9 && (line[0] == 'd' || line[0] == '-' || line[0] == 'l'))
            {
                isDir = line[0] == 'd';
                long.TryParse(parts[4], out size);
                name = string.Join(" ", parts.Skip(8));
            }
            else if (parts.Length >= 4)
            {
                // In the DOS form, field 2 is either "<DIR>" or the size, and the name starts at
                // field 3. "01-02-20 10:00AM 5678 a.mp3" gives a 5678-byte file; for "<DIR>" the
                // size parse fails and leaves 0.
                isDir = parts[2] == "<DIR>";
                long.TryParse(parts[2], out size);
                name = string.Join(" ", parts.Skip(3));
            }
            else continue;
            // "." and ".." are dropped so that the folder itself and its parent are not listed as
            // children.
            if (name == "." || name == "..") continue;
            var child = path.TrimEnd('/') + "/" + name;
            if (isDir) folders.Add(Folder(c, child));
            else files.Add(new FtpNamedStream(UrlOf(c, child), Credential(c), size));
        }
        return (folders.ToArray(), files.ToArray());
    }

    /// <summary>
    /// Built from the entry path without listing. As in the WebDAV handler, only a positive known
    /// size is passed on.
    /// </summary>
    public override Task<INamedRandomAccessStream> CreatePlaybackStreamAsync(CreateStreamRuntimeConfigHandlerContext context)
        => Task.FromResult<INamedRandomAccessStream>(BaseUrl(context) == null ? null
            : new FtpNamedStream(UrlOf(context, EntryPath(context)), Credential(context), context.TheFile?.Size > 0 ? context.TheFile.Size : null));
}
#pragma warning restore SYSLIB0014

/// <summary>A file on an SFTP server (SSH.NET), seekable.</summary>
public class SftpNamedStream : NamedStream
{
    /// <summary>
    /// Creates a new, unconnected client. The handler supplies it so each stream can reconnect on
    /// its own.
    /// </summary>
    readonly Func<Renci.SshNet.SftpClient> _connect;
    /// <summary>
    /// Kept across seeks, so repeated opens reuse one connection. It is replaced when found
    /// disconnected and disposed together with the stream.
    /// </summary>
    Renci.SshNet.SftpClient _client;

    public SftpNamedStream(string path, long? size, Func<Renci.SshNet.SftpClient> connect)
        : base(Path.GetFileName(path), size, ContentSource.RuntimeConfig)
    {
        RemotePath = path;
        _connect = connect;
    }

    public string RemotePath { get; }

    /// <summary>
    /// Runs on the thread pool because the client calls here are synchronous. The token only
    /// prevents the work if it is cancelled before the task starts.
    /// </summary>
    protected override Task<Stream> OpenAtAsync(long position, CancellationToken cancellationToken) => Task.Run<Stream>(() =>
    {
        if (_client == null || !_client.IsConnected)
        {
            _client?.Dispose();
            _client = _connect();
            _client.Connect();
        }
        // Each open gets a new read handle on the shared client. The size is taken from the remote
        // length only when still unknown, then the handle is moved to the requested offset.
        var s = _client.OpenRead(RemotePath);
        Size ??= s.Length;
        s.Seek(position, SeekOrigin.Begin);
        return s;
    }, cancellationToken);

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // The client is released only on explicit disposal, not during finalisation.
        if (disposing)
        {
            _client?.Dispose();
            _client = null;
        }
    }
}

/// <summary>An SFTP server (SSH.NET).</summary>
public class SFTPRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "SFTP";

    static Func<Renci.SshNet.SftpClient> Connector(RuntimeConfigHandlerContext c)
    {
        var host = Host(c);
        if (string.IsNullOrEmpty(host)) return null;
        if (host.Contains("://")) host = new Uri(host).Host;
        var port = int.TryParse(Setting(c, "Port"), out var p) ? p : 22;
        var user = User(c);
        var password = Password(c) ?? "";
        return () =>
        {
            var client = new Renci.SshNet.SftpClient(host, port, user, password);
            // Every client gets the handler from SshKnownHosts.Verify for this host and port
            // before it connects.
            client.HostKeyReceived += SshKnownHosts.Verify(host, port);
            return client;
        };
    }

    public override IPlayListFolder CreateRootFolder(PlayListFolderRuntimeConfigHandlerContext context)
        => Connector(context) is { } connect ? Folder(connect, RootPath(context)) : null;

    /// <summary>
    /// Each listing opens its own connection, disposed right after ListDirectory, separate from the
    /// connections file streams open later. Entries that are neither directories nor regular files
    /// are left out. Children use the server's FullName as their path.
    /// </summary>
    IPlayListFolder Folder(Func<Renci.SshNet.SftpClient> connect, string path)
    {
        Task<(IPlayListFolder[], INamedRandomAccessStream[])> listing = null;
        Task<(IPlayListFolder[], INamedRandomAccessStream[])> List() => listing ??= Task.Run(() =>
        {
            using var client = connect();
            client.Connect();
            var entries = client.ListDirectory(path).Where(e => e.Name != "." && e.Name != "..").ToArray();
            return (entries.Where(e => e.IsDirectory).Select(e => Folder(connect, e.FullName)).ToArray(),
                    entries.Where(e => e.IsRegularFile).Select(e => (INamedRandomAccessStream)new SftpNamedStream(e.FullName, e.Length, connect)).ToArray());
        });
        return new PlayListFolder(Path.GetFileName(path.TrimEnd('/')) is { Length: > 0 } n ? n : path,
            async () => (await List()).Item1,
            async () => (await List()).Item2);
    }

    /// <summary>
    /// The entry path is used as the remote path unchanged.
    /// </summary>
    public override Task<INamedRandomAccessStream> CreatePlaybackStreamAsync(CreateStreamRuntimeConfigHandlerContext context)
        => Task.FromResult<INamedRandomAccessStream>(Connector(context) is { } connect
            ? new SftpNamedStream(EntryPath(context), context.TheFile?.Size > 0 ? context.TheFile.Size : null, connect)
            : null);
}

/// <summary>An SMB (CIFS) share, smb://host/share/path.</summary>
public class SMBCIFSRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "SMBCIFS";

    static SharpCifs.Smb.SmbFile FileOf(RuntimeConfigHandlerContext c, string path, bool directory)
    {
        var host = Host(c);
        if (string.IsNullOrEmpty(host)) return null;
        if (host.Contains("://")) host = new Uri(host).Host;
        var auth = User(c) is { } user ? new SharpCifs.Smb.NtlmPasswordAuthentication(Setting(c, "Domain"), user, Password(c)) : null;
        var segments = (path ?? "").Split('/', '\\').Where(s => s.Length > 0).Select(Uri.EscapeDataString);
        var url = "smb://" + host + "/" + string.Join("/", segments);
        return new SharpCifs.Smb.SmbFile(directory && !url.EndsWith("/") ? url + "/" : url, auth);
    }

    public override IPlayListFolder CreateRootFolder(PlayListFolderRuntimeConfigHandlerContext context)
        => FileOf(context, RootPath(context), true) is { } root ? Folder(root) : null;

    /// <summary>
    /// One cached ListFiles task feeds both delegates, and its entries are split by IsDirectory. A
    /// directory's GetName ends in "/", which is trimmed for display.
    /// </summary>
    static IPlayListFolder Folder(SharpCifs.Smb.SmbFile dir)
    {
        Task<SharpCifs.Smb.SmbFile[]> listing = null;
        Task<SharpCifs.Smb.SmbFile[]> List() => listing ??= Task.Run(dir.ListFiles);
        return new PlayListFolder(dir.GetName().TrimEnd('/'),
            async () => (await List()).Where(f => f.IsDirectory()).Select(Folder).ToArray(),
            async () => (await List()).Where(f => !f.IsDirectory()).Select(f => (INamedRandomAccessStream)new SMBNamedStream(f)).ToArray());
    }

    /// <summary>
    /// Files are addressed without a trailing slash.
    /// </summary>
    public override Task<INamedRandomAccessStream> CreatePlaybackStreamAsync(CreateStreamRuntimeConfigHandlerContext context)
        => Task.FromResult<INamedRandomAccessStream>(FileOf(context, EntryPath(context), false) is { } f ? new SMBNamedStream(f) : null);
}

/// <summary>An SMB 2/3 share; addressed and read like <see cref="SMBCIFSRuntimeConfigHandler"/>.</summary>
public class SMB2RuntimeConfigHandler : SMBCIFSRuntimeConfigHandler
{
    /// <summary>
    /// Inherits addressing, listing and reading unchanged; only the runtime type differs.
    /// </summary>
    public override string RuntimeType => "SMB2";
}

/// <summary>An NFS export mounted on this device (Path = the mount point).</summary>
public class NFSRuntimeConfigHandler : RuntimeConfigHandlerBase
{
    public override string RuntimeType => "NFS";

    /// <summary>
    /// Reads the mount point from the LocalPath, MountPoint or Path settings.
    /// </summary>
    static string MountPoint(RuntimeConfigHandlerContext c) => Setting(c, "LocalPath", "MountPoint", "Path");

    /// <summary>
    /// Works through the local file system via LocalFolders; the mount itself is not managed here.
    /// </summary>
    public override IPlayListFolder CreateRootFolder(PlayListFolderRuntimeConfigHandlerContext context)
        => LocalFolders.Create(MountPoint(context), ContentSource.RuntimeConfig);

    /// <summary>
    /// Null when the entry path leaves the mount point or the file does not exist.
    /// </summary>
    public override Task<INamedRandomAccessStream> CreatePlaybackStreamAsync(CreateStreamRuntimeConfigHandlerContext context)
        => Task.FromResult<INamedRandomAccessStream>(LocalFolders.Resolve(MountPoint(context), EntryPath(context)) is { } f && File.Exists(f)
            ? new FileNamedStream(f, ContentSource.RuntimeConfig) : null);
}

/// <summary>
/// An external documents folder of this device (LocalPath): its files are played from there, and a download
/// (a link or an opened stream) is copied into it, reporting its progress.
/// </summary>
public class EXTDOCRuntimeConfigHandler : RuntimeConfigHandlerBase, IProgressReporter
{
    public override string RuntimeType => "EXTDOC";

    /// <summary>
    /// Raised with a percentage rounded to one decimal while a download is copied, then once more
    /// with 100 at the end.
    /// </summary>
    public event EventHandler<double> PercentReceived;

    static string LocalPath(RuntimeConfigHandlerContext c)
    {
        // UpdateEXTDocLocalPath receives the pairs on every call before LocalPath is read.
        if (c?.Pairs != null) XamarinExtension.UpdateEXTDocLocalPath(c.Pairs);
        return Setting(c, "LocalPath");
    }

    public override IPlayListFolder CreateRootFolder(PlayListFolderRuntimeConfigHandlerContext context)
        => LocalFolders.Create(LocalPath(context), ContentSource.LocalStorage);

    /// <summary>
    /// Null when the entry path leaves the folder or the file does not exist.
    /// </summary>
    public override Task<INamedRandomAccessStream> CreatePlaybackStreamAsync(CreateStreamRuntimeConfigHandlerContext context)
        => Task.FromResult<INamedRandomAccessStream>(LocalFolders.Resolve(LocalPath(context), EntryPath(context)) is { } f && File.Exists(f)
            ? new FileNamedStream(f) : null);

    /// <summary>
    /// Returns null when no folder is set, or when there is neither an opened-stream download nor
    /// an http(s) link. An opened stream takes precedence over the link. On success it returns the
    /// translated completion text and the target path on a second line.
    /// </summary>
    public override async Task<string> DownloadAsync(DownloadRuntimeConfigHandlerContext context)
    {
        var folder = LocalPath(context);
        if (string.IsNullOrEmpty(folder)) return null;
        // Creates the folder when missing; an existing folder is left alone.
        Directory.CreateDirectory(folder);
        var source = (context.Link as DebridDownloadConfig)?.Stream;
        var link = DownloadLink(context);
        Stream input;
        long? length;
        string name;
        if (source != null)
        {
            var opened = await source.OpenReadAsync().ConfigureAwait(false);
            input = opened.Stream;
            length = opened.Size;
            name = source.Name;
        }
        else if (Uri.TryCreate(link, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
        {
            // ResponseHeadersRead lets copying start before the whole body is buffered, so
            // progress follows the transfer.
            var resp = await Http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
            resp.EnsureSuccessStatusCode();
            input = await resp.Content.ReadAsStreamAsync().ConfigureAwait(false);
            length = resp.Content.Headers.ContentLength;
            // The name comes from Content-Disposition filename*, then its quoted filename, then
            // the unescaped last URL segment.
            name = resp.Content.Headers.ContentDisposition?.FileNameStar ?? resp.Content.Headers.ContentDisposition?.FileName?.Trim('"')
                   ?? Uri.UnescapeDataString(Path.GetFileName(uri.LocalPath));
        }
        else
        {
            return null;
        }
        // Invalid file-name characters are removed by splitting on them and rejoining; on Windows,
        // "a:b?.mp4" becomes "ab.mp4". A blank name falls back to the file's name or "download".
        // File.Create overwrites a file of the same name.
        name = string.Concat((string.IsNullOrWhiteSpace(name) ? context.TheFile?.FileName ?? "download" : name).Split(Path.GetInvalidFileNameChars()));
        var target = Path.Combine(folder, name);
        using (input)
        using (var output = File.Create(target))
        {
            // 1 << 16 gives a 65536-byte copy buffer.
            var buffer = new byte[1 << 16];
            long done = 0;
            int n;
            var lastPercent = -1.0;
            while ((n = await input.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
            {
                await output.WriteAsync(buffer, 0, n).ConfigureAwait(false);
                done += n;
                // Progress is reported only when the length is known and positive; for a null
                // length the test is false.
                if (length > 0)
                {
                    // For example, 123,456 of 1,000,000 bytes gives 12.3. The event fires only
                    // when the rounded value changes, so small reads do not flood listeners.
                    var percent = Math.Round(done * 100.0 / length.Value, 1);
                    if (percent != lastPercent)
                    {
                        lastPercent = percent;
                        PercentReceived?.Invoke(this, percent);
                    }
                }
            }
        }
        // Raised even when the length was unknown, and may repeat a 100 already raised in the
        // loop.
        PercentReceived?.Invoke(this, 100);
        return $"{"DownloadCompleted".Translate()}{Environment.NewLine}{target}";
    }
}
