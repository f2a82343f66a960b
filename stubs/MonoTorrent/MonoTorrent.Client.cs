// Stand-in for MonoTorrent.Client (MonoTorrent package, not served by NuGet here): TorrentManager and the
// state, file, tracker, peer and transfer-statistics types the project reads from it. No BitTorrent engine
// runs behind it: StartAsync/PauseAsync/StopAsync move the state and raise TorrentStateChanged, the counters
// stay at what was recorded.
namespace MonoTorrent.Client
{
    public enum TorrentState
    {
        Stopped,
        Paused,
        Starting,
        Downloading,
        Seeding,
        Hashing,
        HashingPaused,
        Stopping,
        Error,
        Metadata,
        FetchingHashes,
    }

    public sealed class TorrentStateChangedEventArgs : EventArgs
    {
        public TorrentStateChangedEventArgs(TorrentManager torrentManager, TorrentState oldState, TorrentState newState)
        {
            TorrentManager = torrentManager;
            OldState = oldState;
            NewState = newState;
        }

        public TorrentManager TorrentManager { get; }
        public TorrentState OldState { get; }
        public TorrentState NewState { get; }
    }

    /// <summary>Transfer rates (bytes/second) and totals (bytes) of a torrent.</summary>
    public sealed class ConnectionMonitor
    {
        /// <summary>
        /// Nothing in this stub updates these counters, and StopAsync only zeroes the two speeds,
        /// so a manager reports no transfer; in MonoTorrent they follow the data actually sent and
        /// received.
        /// </summary>
        public long DownloadSpeed { get; internal set; }
        public long UploadSpeed { get; internal set; }
        public long DataBytesDownloaded { get; internal set; }
        public long DataBytesUploaded { get; internal set; }
    }

    /// <summary>Counts of connected peers.</summary>
    public sealed class PeerManager
    {
        /// <summary>
        /// These peer counts are never raised in this stub, so they stay 0; in MonoTorrent they
        /// track the peers the engine connects to.
        /// </summary>
        public int Seeds { get; internal set; }
        public int Leechs { get; internal set; }
        public int Available { get; internal set; }
    }

    public sealed class Tracker
    {
        public Tracker(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }

        public override string ToString() => Uri.ToString();
    }

    public sealed class TrackerTier
    {
        public TrackerTier(IEnumerable<Tracker> trackers)
        {
            Trackers = trackers.ToList().AsReadOnly();
        }

        public IList<Tracker> Trackers { get; }
    }

    public sealed class TrackerManager
    {
        public TrackerManager(IEnumerable<IEnumerable<string>> tiers)
        {
            Tiers = tiers
                .Select(t => new TrackerTier(t.Select(u => Uri.TryCreate(u, UriKind.Absolute, out var uri) ? new Tracker(uri) : null)
                    .Where(x => x is not null)!))
                .ToList()
                .AsReadOnly();
        }

        public IList<TrackerTier> Tiers { get; }
    }

    /// <summary>A file of a managed torrent, with its priority and piece state.</summary>
    public interface ITorrentManagerFile : ITorrentFileInfo
    {
    }

    internal sealed class TorrentManagerFile : ITorrentManagerFile
    {
        public TorrentManagerFile(ITorrentFile file, string fullPath, int pieceCount)
        {
            Path = file.Path;
            Length = file.Length;
            OffsetInTorrent = file.OffsetInTorrent;
            StartPieceIndex = file.StartPieceIndex;
            EndPieceIndex = file.EndPieceIndex;
            FullPath = fullPath;
            BitField = new BitField(Math.Max(0, pieceCount));
        }

        public string Path { get; }
        public long Length { get; }
        public long OffsetInTorrent { get; }
        public int StartPieceIndex { get; }
        public int EndPieceIndex { get; }
        public string FullPath { get; }
        public BitField BitField { get; }
        public Priority Priority { get; set; } = Priority.Normal;

        public override string ToString() => Path;
    }

    /// <summary>One torrent (from a .torrent file or a magnet link) and its download state.</summary>
    public sealed class TorrentManager
    {
        private TorrentState state = TorrentState.Stopped;

        public TorrentManager(Torrent torrent, string savePath)
        {
            Torrent = torrent ?? throw new ArgumentNullException(nameof(torrent));
            InfoHash = torrent.InfoHash;
            SavePath = savePath;
            ContainingDirectory = torrent.Files.Count > 1 ? System.IO.Path.Combine(savePath, torrent.Name) : savePath;
            MetadataPath = System.IO.Path.Combine(savePath, ".metadata", torrent.InfoHash.ToHex() + ".torrent");
            Bitfield = new BitField(torrent.PieceCount);
            Files = torrent.Files
                .Select(f => (ITorrentManagerFile)new TorrentManagerFile(f, System.IO.Path.Combine(ContainingDirectory, f.Path), f.EndPieceIndex - f.StartPieceIndex + 1))
                .ToList()
                .AsReadOnly();
            TrackerManager = new TrackerManager(torrent.AnnounceUrls);
        }

        public TorrentManager(MagnetLink magnetLink, string savePath)
        {
            MagnetLink = magnetLink ?? throw new ArgumentNullException(nameof(magnetLink));
            InfoHash = magnetLink.InfoHash;
            SavePath = savePath;
            ContainingDirectory = savePath;
            MetadataPath = System.IO.Path.Combine(savePath, ".metadata", magnetLink.InfoHash.ToHex() + ".torrent");
            Bitfield = new BitField(0);
            Files = Array.Empty<ITorrentManagerFile>();
            TrackerManager = new TrackerManager(new[] { magnetLink.AnnounceUrls });
        }

        public Torrent? Torrent { get; }
        public MagnetLink? MagnetLink { get; }
        public InfoHash InfoHash { get; }
        public string SavePath { get; }
        public string ContainingDirectory { get; }
        public string MetadataPath { get; }
        public BitField Bitfield { get; }
        public IList<ITorrentManagerFile> Files { get; }
        public TrackerManager TrackerManager { get; }
        public ConnectionMonitor Monitor { get; } = new();
        public PeerManager Peers { get; } = new();

        public TorrentState State => state;

        /// <summary>Share of pieces present, 0-100.</summary>
        public double Progress => Bitfield.PercentComplete;

        public event EventHandler<TorrentStateChangedEventArgs>? TorrentStateChanged;

        /// <summary>
        /// This stub goes straight to Seeding or Downloading, with no Starting, Hashing or Metadata
        /// state in between and no files read from disk. In MonoTorrent, starting first checks
        /// existing data, or fetches metadata for a magnet link. A magnet-link manager here has a
        /// zero-length Bitfield, so it always gets Downloading.
        /// </summary>
        public Task StartAsync()
        {
            SetState(Bitfield.Length > 0 && Bitfield.AllTrue ? TorrentState.Seeding : TorrentState.Downloading);
            return Task.CompletedTask;
        }

        public Task PauseAsync()
        {
            if (state is TorrentState.Downloading or TorrentState.Seeding)
                SetState(TorrentState.Paused);
            return Task.CompletedTask;
        }

        /// <summary>
        /// This stub moves straight to Stopped; MonoTorrent passes through Stopping first.
        /// </summary>
        public Task StopAsync()
        {
            SetState(TorrentState.Stopped);
            Monitor.DownloadSpeed = 0;
            Monitor.UploadSpeed = 0;
            return Task.CompletedTask;
        }

        private void SetState(TorrentState newState)
        {
            var old = state;
            if (old == newState) return;
            state = newState;
            TorrentStateChanged?.Invoke(this, new TorrentStateChangedEventArgs(this, old, newState));
        }

        public override string ToString() => Torrent?.Name ?? MagnetLink?.Name ?? InfoHash.ToHex();
    }
}
