/*
 * Wraps an aria2 download status for display. Each Update call copies the largest file's path, the
 * status text, a formatted speed and a completion percentage into plain properties, then raises
 * change notifications for all four. The properties have no notifying setters, so bindings refresh
 * only when Update runs.
 */
using AriaNet.Attributes;
using Humanizer.Bytes;
using Humanizer;
using System;
using System.ComponentModel;
using System.Linq;

namespace WhisperUI
{
    public class Aria2DownloadItem : IDownloadAbleItemNova, INotifyPropertyChanged
    {
        public readonly AriaStatus _status;
        public Aria2DownloadItem(AriaStatus status)
        {
            _status = status;
            Update(status);
        }
        /// <summary>
        /// Returns early on null. A field that fails to parse keeps its previous value, yet all
        /// four notifications still fire.
        /// </summary>
        public void Update(AriaStatus status)
        {
            if (status == null)
            {
                return;
            }
            // The name is the path of the file with the greatest Length; with no files it becomes
            // null.
            DisplayName = status?.Files?.OrderByDescending(c => c.Length)?.FirstOrDefault()?.Path;
            Status = status.Status;
            if (double.TryParse(status.DownloadSpeed, out var speed))
            {
                // FilePath receives the humanized per-second download rate, not a path.
                FilePath = ByteSize.FromBytes(speed).Per(TimeSpan.FromSeconds(1)).Humanize();
            }
            if (double.TryParse(status.TotalLength, out var all) && double.TryParse(status.CompletedLength, out var complete))
            {
                // For example, 250 of 1000 gives 25. A total of 0 yields NaN or infinity, which is
                // stored unchanged.
                var per = (complete / all * 100);
                Progress = per;
            }

            IOC.RunAtUI(new Action(() =>
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayName)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FilePath)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Progress)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
            }));
        }

        public string DisplayName { get; set; }

        public string FilePath { get; set; }

        public double Progress { get; set; }
        public string Status { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
