using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using dalnefen.ScorpioPlayer.Core.NewPlayback;
using dalnefen.Toolkit14;

namespace dalnefen.ScorpioPlayer.Core
{
    /// <summary>What a playback page receives as its navigation parameter.</summary>
    public interface IPlaybackHint
    {
        /// <summary>The file to play (null for a trailer).</summary>
        TheFile TheFile { get; }
        /// <summary>Where to resume (null for a trailer).</summary>
        IIMDbProgress Progress { get; }
    }

    /// <summary>Plays a playback hint on the target page type (the page builder of the host window).</summary>
    public interface IPlaybackHandle
    {
        void Play(Type page, object parameter);
    }

    /// <summary>Play a file of a title: the file, the chosen access entry, the watch progress and the subtitle tracks.</summary>
    public class PlaybackHintTracks : IPlaybackHintTracks
    {
        public TheFile TheFile { get; set; }
        public AccessEntry Entry { get; set; }
        public IIMDbProgress Progress { get; set; }
        public List<TheTrack> Tracks { get; set; }
        public IMovieDetail Detail { get; set; }
        /// <summary>An already opened stream for the file (SMB / FTP / debrid ...), else null.</summary>
        public INamedRandomAccessStream Stream { get; set; }
    }

    /// <summary>Play the trailer of a title.</summary>
    public class TrailerPlaybackHint : IPlaybackTrailerHint
    {
        TheFile IPlaybackHint.TheFile => null;
        IIMDbProgress IPlaybackHint.Progress => null;
        public IMovieDetail MovieDetail { get; set; }
        public string Url { get; set; }
        public long Size { get; set; }
    }

    /// <summary>A named, seekable media source (file share, ftp, web, debrid link ...).</summary>
    public interface INamedRandomAccessStream
    {
        string Name { get; }
        /// <summary>Where the stream comes from (app storage, debrid link, runtime config ...).</summary>
        ContentSource ContentSource { get; }
        /// <summary>Length in bytes, when known.</summary>
        long? Size { get; }
        /// <summary>The opened .NET stream (null until <see cref="OpenReadAsync"/> ran).</summary>
        Stream Stream { get; }
        /// <summary>Opens the source for reading; the result's <see cref="Stream"/> is positioned at the beginning.</summary>
        Task<INamedRandomAccessStream> OpenReadAsync();
    }

    /// <summary>The stream the player reads from: a WinRT random access stream or a .NET (network) stream.</summary>
    public class IRandomAccessStreamOrNetStream
    {
        public Windows.Storage.Streams.IRandomAccessStream RandomAccessStream { get; set; }
        public Stream Stream { get; set; }
        public string ContentType { get; set; }

        public bool IsEmpty => RandomAccessStream == null && Stream == null;
    }

    /// <summary>A folder of playable items a runtime config (file share, cloud drive, IPTV ...) exposes.</summary>
    public interface IPlayListFolder
    {
        string Name { get; }
        Task<IPlayListFolder[]> GetFoldersAsync();
        Task<INamedRandomAccessStream[]> GetFilesAsync();
    }

    /// <summary>Common input of the runtime config handlers: the user's key/value settings and the IoC container.</summary>
    public abstract class RuntimeConfigHandlerContext
    {
        public Dictionary<string, string> Pairs { get; set; }
        public IIoCContainer Container { get; set; }

        public string GetPair(string key) => Pairs != null && key != null && Pairs.TryGetValue(key, out var v) ? v : null;
    }

    public class PlayListFolderRuntimeConfigHandlerContext : RuntimeConfigHandlerContext
    {
    }

    public class CreateStreamRuntimeConfigHandlerContext : RuntimeConfigHandlerContext
    {
        public AccessEntry Entry { get; set; }
        public TheFile TheFile { get; set; }
        public object Parsed { get; set; }
    }

    public class DownloadRuntimeConfigHandlerContext : RuntimeConfigHandlerContext
    {
        public TheFile TheFile { get; set; }
        /// <summary>What to download (a link, a folder, a debrid request ...).</summary>
        public object Link { get; set; }
    }

    public class NativeHandlerRuntimeConfigHandlerContext : RuntimeConfigHandlerContext
    {
        /// <summary>Shows a message to the user.</summary>
        public Action<string> AlertCallback { get; set; }
        /// <summary>Translates a resource key.</summary>
        public Func<string, string> TranslatableCallback { get; set; }
        /// <summary>The app's native handler table (name -> action run from a settings entry); handlers add theirs here.</summary>
        public Dictionary<string, Func<SetttingsGroupEventArgs, Task<NativeHandlerInvokeResult>>> NativeHandlers { get; set; }

        public void Alert(string message) => AlertCallback?.Invoke(message);
        public string Translate(string key) => TranslatableCallback?.Invoke(key) ?? key;
    }

    /// <summary>Finds the runtime config handler of a runtime type and forwards the request to it.</summary>
    public static class RuntimeConfigHandlerHelper
    {
        static readonly List<IRuntimeConfigHandler> _handlers = new();
        static bool _discovered;

        /// <summary>Set by the app: the list of its handlers (used instead of searching the loaded assemblies).</summary>
        public static Func<IRuntimeConfigHandler[]> GetAllHandlers
        {
            get => _getAllHandlers;
            set { lock (_handlers) { _getAllHandlers = value; if (_discovered) { _discovered = false; _handlers.Clear(); } } }
        }
        static Func<IRuntimeConfigHandler[]> _getAllHandlers;

        public static void Register(IRuntimeConfigHandler handler)
        {
            lock (_handlers)
            {
                _handlers.RemoveAll(h => string.Equals(h.RuntimeType, handler.RuntimeType, StringComparison.OrdinalIgnoreCase));
                _handlers.Add(handler);
            }
        }

        /// <summary>All handlers: the registered ones, else every IRuntimeConfigHandler class with a public parameterless constructor in the loaded assemblies.</summary>
        public static IRuntimeConfigHandler[] Handlers
        {
            get
            {
                lock (_handlers)
                {
                    if (!_discovered && _handlers.Count == 0 && GetAllHandlers?.Invoke() is { } all)
                    {
                        _discovered = true;
                        _handlers.AddRange(all.Where(h => h != null));
                    }
                    if (!_discovered && _handlers.Count == 0)
                    {
                        _discovered = true;
                        foreach (var t in AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes))
                        {
                            if (t.IsClass && !t.IsAbstract && typeof(IRuntimeConfigHandler).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                            {
                                try { _handlers.Add((IRuntimeConfigHandler)Activator.CreateInstance(t)); }
                                catch (Exception) { }
                            }
                        }
                    }
                    return _handlers.ToArray();
                }
            }
        }

        static IEnumerable<Type> SafeTypes(System.Reflection.Assembly a)
        {
            try { return a.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); }
            catch (Exception) { return Array.Empty<Type>(); }
        }

        public static IRuntimeConfigHandler Find(string runtimeType) =>
            Handlers.FirstOrDefault(h => string.Equals(h.RuntimeType, runtimeType, StringComparison.OrdinalIgnoreCase));

        /// <summary>All handlers of a runtime type (an app part and a library part may serve the same type).</summary>
        public static IRuntimeConfigHandler[] FindAll(string runtimeType) =>
            Handlers.Where(h => string.Equals(h.RuntimeType, runtimeType, StringComparison.OrdinalIgnoreCase)).ToArray();

        /// <summary>The first stream a handler of the type gives.</summary>
        public static async Task<INamedRandomAccessStream> CreatePlaybackStreamAsync(CreateStreamRuntimeConfigHandlerContext context, string runtimeType)
        {
            foreach (var h in FindAll(runtimeType))
                if (await h.CreatePlaybackStreamAsync(context).ConfigureAwait(false) is { } s) return s;
            return null;
        }

        /// <summary>The answer of the first handler of the type that takes the download.</summary>
        public static async Task<string> DownloadAsync(DownloadRuntimeConfigHandlerContext context, string runtimeType)
        {
            foreach (var h in FindAll(runtimeType))
                if (await h.DownloadAsync(context).ConfigureAwait(false) is { } answer) return answer;
            return null;
        }

        public static IPlayListFolder CreateRootFolder(PlayListFolderRuntimeConfigHandlerContext context, string runtimeType)
            => FindAll(runtimeType).Select(h => h.CreateRootFolder(context)).FirstOrDefault(f => f != null);
    }
}

namespace dalnefen.ScorpioPlayer.Core.NewPlayback
{
    /// <summary>An external subtitle / audio track of a file.</summary>
    public class TheTrack
    {
        public string Uri { get; set; }
        public string Name { get; set; }
        public string Language { get; set; }
        /// <summary>"subtitles" or "audio".</summary>
        public string Kind { get; set; } = "subtitles";
        public string Format { get; set; }
        public bool IsEnabled { get; set; }

        public override string ToString() => Name ?? Language ?? Uri;
    }

    public interface IPlaybackHintTracks : IPlaybackHint
    {
        TheFile TheFile { get; set; }
        AccessEntry Entry { get; set; }
        IIMDbProgress Progress { get; set; }
        List<TheTrack> Tracks { get; set; }
        IMovieDetail Detail { get; set; }
        INamedRandomAccessStream Stream { get; set; }
    }

    public interface IPlaybackTrailerHint : IPlaybackHint
    {
        IMovieDetail MovieDetail { get; set; }
        string Url { get; set; }
        long Size { get; set; }
    }

    /// <summary>A control that shows a playlist spotlight and its items.</summary>
    public interface IPlaylistSpotlightUpdater
    {
        void UpdatePlaylistSpotlight(PlaylistSpotlight item, PlaylistSpotlight[] parent);
    }

    /// <summary>Where a cast receiver keeps the session of what it plays.</summary>
    public interface IPlaybackSessionStore
    {
        /// <summary>Identifies the session (title, season, episode and a unique part).</summary>
        string PlaybackSessionKey { get; set; }
        /// <summary>One byte per <see cref="PlaybackSessionHelper.SliceSeconds"/>-second slice of the file: 1 = watched.</summary>
        byte[] PlaybackSession { get; set; }
    }

    /// <summary>Starts the watch session of a cast playback: which slices of the file were watched.</summary>
    public static class PlaybackSessionHelper
    {
        public const int SliceSeconds = 10;

        /// <summary>Gives <paramref name="store"/> a new key and a slice array for <paramref name="duration"/>, the part before the progress marked watched.</summary>
        public static void InitSessionArray(TimeSpan duration, IIMDbProgress progress, IPlaybackSessionStore store)
        {
            if (store == null) return;
            var slices = duration > TimeSpan.Zero ? (int)Math.Ceiling(duration.TotalSeconds / SliceSeconds) : 0;
            var session = new byte[slices];
            var watched = (int)Math.Floor(slices * Math.Clamp(progress?.Value ?? 0, 0, 100) / 100.0);
            for (var i = 0; i < watched; i++) session[i] = 1;
            store.PlaybackSession = session;
            store.PlaybackSessionKey = $"{progress?.IMDbId ?? "none"}_{progress?.Season ?? 0}_{progress?.Episode ?? 0}_{Guid.NewGuid():N}";
        }
    }

    /// <summary>A control that shows a title and tells when it changes.</summary>
    public interface ITitleUpdatable
    {
        event EventHandler<TypedEventArgs<string>> TitleChanged;
    }
}
