/*
 * Holds the observable state of one download task as a view model: an ID, title, status, progress,
 * and size and speed values. Each property stores its value through the inherited Set helper,
 * passing its own name and its backing field by reference. Nothing is computed here, so whoever
 * updates the task must set each value.
 */
using System.Threading.Tasks;
using dalnefen.Toolkit14;

namespace WhisperUI
{
    public class DownloadTaskItem : ViewModelBase
    {
        private string _id;
        private string _title;
        private string _status;
        private double _progress;
        /// <summary>
        /// The string fields DownloadSpeed and SizeInfo are independent of the numeric fields
        /// SizeDownloaded, SizeTotal and SpeedDownload. Changing a number does not refresh the
        /// matching text, so callers must keep the two in step.
        /// </summary>
        private string _downloadSpeed;
        private string _sizeInfo;
        private long _sizeDownloaded;
        private long _sizeTotal;
        private long _speedDownload;

        /// <summary>
        /// 任务 ID
        /// </summary>
        public string Id
        {
            get { return _id; }
            // The field goes in by ref so Set can write it. The name tells the base which property
            // changed.
            set { Set(nameof(Id), ref _id, value); }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { Set(nameof(Title), ref _title, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public string Status
        {
            get { return _status; }
            set { Set(nameof(Status), ref _status, value); }
        }

        /// <summary>
        /// 进度
        /// </summary>
        public double Progress
        {
            get { return _progress; }
            // This class neither clamps nor checks the value, so any range must be kept by the
            // caller.
            set { Set(nameof(Progress), ref _progress, value); }
        }

        /// <summary>
        /// 下载速度
        /// </summary>
        public string DownloadSpeed
        {
            get { return _downloadSpeed; }
            set { Set(nameof(DownloadSpeed), ref _downloadSpeed, value); }
        }

        /// <summary>
        /// 大小信息
        /// </summary>
        public string SizeInfo
        {
            get { return _sizeInfo; }
            set { Set(nameof(SizeInfo), ref _sizeInfo, value); }
        }

        /// <summary>
        /// 已下载大小
        /// </summary>
        public long SizeDownloaded
        {
            get { return _sizeDownloaded; }
            set { Set(nameof(SizeDownloaded), ref _sizeDownloaded, value); }
        }

        /// <summary>
        /// 总大小
        /// </summary>
        public long SizeTotal
        {
            get { return _sizeTotal; }
            set { Set(nameof(SizeTotal), ref _sizeTotal, value); }
        }

        /// <summary>
        /// 下载速度
        /// </summary>
        public long SpeedDownload
        {
            get { return _speedDownload; }
            set { Set(nameof(SpeedDownload), ref _speedDownload, value); }
        }

        /// <summary>
        /// There is nothing to load, so an already completed task is returned and awaiting callers
        /// continue at once.
        /// </summary>
        public override Task LoadAsync()
        {
            return Task.CompletedTask;
        }
    }
}
