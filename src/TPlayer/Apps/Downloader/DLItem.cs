/*
 * Wraps a MonoTorrent TorrentManager as a view model whose properties are computed from the
 * manager each time they are read. A torrent state change raises PropertyChanged only for
 * OverviewStatus, so bindings to the other properties are not told when they change. The
 * file-based totals skip files marked DoNotDownload, and most getters return null, zero or a zero
 * pair when the manager's data is missing. The pause, stop and start methods pass straight through
 * to the manager.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using MonoTorrent;
using MonoTorrent.Client;
using WhisperUI;

namespace TPlayer.Apps.Downloader;

public class DLItem : ViewModelBase, IDLItem
{
    private readonly TorrentManager torrentManager;

    public DLItem(TorrentManager torrentManager)
    {
        this.torrentManager = torrentManager;
        // This handler is the only path by which the item raises PropertyChanged.
        this.torrentManager.TorrentStateChanged += TorrentManager_TorrentStateChanged;
    }

    private void TorrentManager_TorrentStateChanged(object? sender, TorrentStateChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(OverviewStatus));
    }

    public double Progress => torrentManager.Progress;

    /// <summary>
    /// Sums only files that will be downloaded: with files of 100 and 50 bytes, where the 50-byte
    /// one is DoNotDownload, the result is 100. It is 0 when Files is null.
    /// </summary>
    public double Size => torrentManager.Files?.Where(c => c.Priority != Priority.DoNotDownload)
        ?.Sum(c => c.Length) ?? 0;

    public int Count => torrentManager.Files?.Where(c => c.Priority != Priority.DoNotDownload)
        ?.Count() ?? 0;

    /// <summary>
    /// Builds new DLItemFile wrappers on every read, so two reads return different arrays and
    /// objects. It returns null when Files is null.
    /// </summary>
    public IDLItemFile[] Files => torrentManager.Files
        ?.Select(c => new DLItemFile(c))
        ?.ToArray();

    public string Bits
    {
        get
        {
            // Writes one character per piece, so a bitfield of true, false, true gives "101". It
            // returns null when the bitfield is null or empty.
            if (torrentManager.Bitfield?.Length > 0)
            {
                StringBuilder sb = new();

                foreach (var item in torrentManager.Bitfield)
                {
                    sb.Append(item ? "1" : "0");
                }

                return sb.ToString();
            }

            return null;
        }
    }

    public string InfoHash
    {
        get
        {
            if (torrentManager.InfoHash is not null)
            {
                return torrentManager.InfoHash?.ToHex();
            }

            return null;
        }
    }

    public string Trackers
    {
        get
        {
            // Flattens the tracker URIs of all tiers, skipping tiers with null or empty tracker
            // lists, and joins them one per line. It returns null when no URI remains.
            var tag = torrentManager.TrackerManager?.Tiers
                ?.Where(c => c.Trackers?.Count > 0)
                ?.SelectMany(c => c.Trackers
                ?.Select(d => d.Uri));

            if (tag?.Count() > 0)
            {
                return string.Join(Environment.NewLine, tag);
            }

            return null;
        }
    }

    public string State => torrentManager.State.ToString();

    /// <summary>
    /// Item1 is download speed and Item2 is upload speed.
    /// </summary>
    public (double, double) Speed
    {
        get
        {
            var monitor = torrentManager?.Monitor;

            if (monitor is not null)
            {
                return (monitor.DownloadSpeed, monitor.UploadSpeed);
            }

            return (0.0, 0.0);
        }
    }

    public (string SavePath, string MetadataPath, string ContainingDirectory) Paths => new(
        torrentManager.SavePath,
        torrentManager.MetadataPath,
        torrentManager.ContainingDirectory);

    public (double, double) CurrentTransferSize
    {
        get
        {
            var monitor = torrentManager?.Monitor;

            if (monitor is not null)
            {
                return (monitor.DataBytesDownloaded, monitor.DataBytesUploaded);
            }

            return (0.0, 0.0);
        }
    }

    /// <summary>
    /// Item1 is seeds and Item2 is leechers, both (0, 0) when the peer manager is null.
    /// </summary>
    public (double, double) Peers
    {
        get
        {
            var peerManager = torrentManager?.Peers;

            if (peerManager is not null)
            {
                return (peerManager.Seeds, peerManager.Leechs);
            }

            return (0, 0);
        }
    }

    public string Name => torrentManager.ToString();

    public string OverviewStatus
    {
        get
        {
            // Produces text such as "name - D <down>, U <up>", with each speed formatted by
            // PerSec.
            var speed = $"D {((IDownloadSpeed)this).Speed.Item1.PerSec()}, U {((IDownloadSpeed)this).Speed.Item2.PerSec()}";
            return $"{((IDLItem)this).Name} - {speed}";
        }
    }

    public async Task PauseAsync()
    {
        await torrentManager.PauseAsync();
    }

    public async Task StopAsync()
    {
        await torrentManager.StopAsync();
    }

    public async Task StartAsync()
    {
        await torrentManager.StartAsync();
    }
}
