using System.ComponentModel;

namespace WhisperUI;

/// <summary>A download shown by DownloadItemControl (DownloadAbleItemNova, Aria2DownloadItem).</summary>
public interface IDownloadAbleItemNova : INotifyPropertyChanged
{
    string DisplayName { get; }
    string FilePath { get; }
    double Progress { get; }
    string Status { get; }
}
