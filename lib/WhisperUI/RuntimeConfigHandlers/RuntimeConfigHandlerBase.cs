using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;

namespace WhisperUI;

/// <summary>
/// Common part of the runtime config handlers (one per kind of user source: file share, debrid service, feed ...).
/// A handler answers only the requests its kind supports; the others give null.
/// </summary>
public abstract class RuntimeConfigHandlerBase : IRuntimeConfigHandler
{
    protected static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };

    /// <summary>RuntimeSettings["RuntimeType"] of the sources this handler serves.</summary>
    public abstract string RuntimeType { get; }

    public virtual IPlayListFolder CreateRootFolder(PlayListFolderRuntimeConfigHandlerContext context) => null;

    public virtual Task<INamedRandomAccessStream> CreatePlaybackStreamAsync(CreateStreamRuntimeConfigHandlerContext context)
        => Task.FromResult<INamedRandomAccessStream>(null);

    public virtual Task<string> DownloadAsync(DownloadRuntimeConfigHandlerContext context) => Task.FromResult<string>(null);

    public virtual void InitDelegateMediaCategorizer()
    {
    }

    public virtual void InitNativeHandler(NativeHandlerRuntimeConfigHandlerContext context)
    {
    }

    /// <summary>First non empty setting among <paramref name="keys"/> (keys compared without case).</summary>
    protected static string Setting(RuntimeConfigHandlerContext context, params string[] keys)
    {
        var pairs = context?.Pairs;
        if (pairs == null) return null;
        foreach (var key in keys)
        {
            foreach (var p in pairs)
            {
                if (string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(p.Value))
                    return p.Value.Trim();
            }
        }
        return null;
    }

    protected static string Host(RuntimeConfigHandlerContext c) => Setting(c, "URL", "Host", "ServerIP", "Server", "Address");
    protected static string User(RuntimeConfigHandlerContext c) => Setting(c, "Username", "UserName", "User", "Login", "account");
    protected static string Password(RuntimeConfigHandlerContext c) => Setting(c, "Password", "Pass", "passwd");
    protected static string ApiKey(RuntimeConfigHandlerContext c) => Setting(c, "ApiKey", "api_key", "apikey", "access_token", "Token");
    protected static string RootPath(RuntimeConfigHandlerContext c) => Setting(c, "Path", "RootPath", "Share", "Folder") ?? "/";

    /// <summary>The base url of a server setting: scheme added when missing, no trailing slash.</summary>
    protected static string BaseUrl(RuntimeConfigHandlerContext c, string defaultScheme = "http")
    {
        var host = Host(c);
        if (string.IsNullOrEmpty(host)) return null;
        if (!host.Contains("://")) host = defaultScheme + "://" + host;
        return host.TrimEnd('/');
    }

    /// <summary>The path inside the source of the entry to play (runtimeconfig://&lt;id&gt;/&lt;path&gt;, else the file's path).</summary>
    protected static string EntryPath(CreateStreamRuntimeConfigHandlerContext c)
    {
        if (c?.Parsed is Uri u) return Uri.UnescapeDataString(u.AbsolutePath);
        if (Uri.TryCreate(c?.Entry?.Uri, UriKind.Absolute, out var e)) return Uri.UnescapeDataString(e.AbsolutePath);
        return c?.Entry?.Uri;
    }

    /// <summary>The link (magnet / url) a download request names.</summary>
    protected static string DownloadLink(DownloadRuntimeConfigHandlerContext c) => c?.Link switch
    {
        DebridDownloadConfig d => d.Link,
        string s => s,
        Uri u => u.ToString(),
        _ => c?.Link?.ToString(),
    };

    protected static bool InstantOnly(DownloadRuntimeConfigHandlerContext c) => (c?.Link as DebridDownloadConfig)?.KeepInstantOnly == true;

    /// <summary>The answer of a download whose direct link is known (what callers read as DebridInstantDownloadResponse).</summary>
    protected static string InstantAnswer(string url) => new DebridInstantDownloadResponse { InstantURL = url }.ToJSONString();

    protected static string BasicAuth(string user, string password)
        => "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{user}:{password}"));

    protected static bool IsVideoOrAudio(string name)
        => dalnefen.ScorpioPlayer.Core.Extension.IsVideoType(name) || dalnefen.ScorpioPlayer.Core.Extension.IsAudioType(name);
}

/// <summary>A folder of a source, listed on demand.</summary>
public class PlayListFolder : IPlayListFolder
{
    readonly Func<Task<IPlayListFolder[]>> _folders;
    readonly Func<Task<INamedRandomAccessStream[]>> _files;

    public PlayListFolder(string name, Func<Task<IPlayListFolder[]>> folders, Func<Task<INamedRandomAccessStream[]>> files)
    {
        Name = name;
        _folders = folders;
        _files = files;
    }

    public string Name { get; }

    public Task<IPlayListFolder[]> GetFoldersAsync() => _folders?.Invoke() ?? Task.FromResult(Array.Empty<IPlayListFolder>());

    public Task<INamedRandomAccessStream[]> GetFilesAsync() => _files?.Invoke() ?? Task.FromResult(Array.Empty<INamedRandomAccessStream>());

    public override string ToString() => Name;
}
