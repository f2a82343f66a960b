using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace WhisperUI;

/// <summary>Current transfer speed in bytes per second: (download, upload).</summary>
public interface IDownloadSpeed
{
    (double Download, double Upload) Speed { get; }
}

/// <summary>One file inside a download task.</summary>
public interface IDLItemFile
{
    string Name { get; }
    /// <summary>Progress in percent.</summary>
    double Progress { get; }
    double Size { get; }
    /// <summary>Piece bit field as "0"/"1" characters.</summary>
    string Bits { get; }
}

/// <summary>One download task (torrent or url) shown in the downloader pages.</summary>
public interface IDLItem : IDLItemFile, IDownloadSpeed
{
    string OverviewStatus { get; }
    int Count { get; }
    /// <summary>"active", "waiting", "paused", "stopped", ...</summary>
    string State { get; }
    string Trackers { get; }
    string InfoHash { get; }
    IDLItemFile[] Files { get; }
    (string SavePath, string MetadataPath, string ContainingDirectory) Paths { get; }
    (double Seeding, double Leeching) Peers { get; }
    (double Download, double Upload) CurrentTransferSize { get; }
    Task PauseAsync();
    Task StartAsync();
    Task StopAsync();
}

/// <summary>The download engine behind the downloader apps.</summary>
public interface IDownloadManager : IDownloadSpeed
{
    event EventHandler<string> Added;
    event EventHandler<string> MessageReceived;

    ObservableCollection<IDLItem> Items { get; }
    /// <summary>Active tasks.</summary>
    ObservableCollection<IDLItem> Items0 { get; }
    /// <summary>Stopped tasks.</summary>
    ObservableCollection<IDLItem> Items1 { get; }
    /// <summary>Waiting tasks.</summary>
    ObservableCollection<IDLItem> Items2 { get; }

    Task InitAsync();
    Task PauseAsync(string taskId);
    Task DeleteAsync(string taskId);
    Task ContinueAsync(string taskId);
    Task DownloadAsync(string url, bool downloadNow);
    Task DownloadTorrentAsync(byte[] torrentBytes, bool downloadNow);
    void UpdateCurrentDirectory(string path);
    bool IsMagnetLink(string url);
    bool IsTorrentFile(byte[] torrentBytes);
}
