/*
 * Backs the download status bar. It mirrors messages from the download manager into Message, and
 * in the speech-studio mode shows the current speaker and refreshes it whenever global settings
 * change. In the other modes, StartListen starts a one-second timer that formats download and
 * upload speeds into strings. In the yt-dlp modes the download figure is taken from the yt-dlp
 * page's messages instead. StopListen disposes the timer, and StartListen calls it first.
 */
using dalnefen.Toolkit14;

namespace WhisperUI
{
    /// <summary>
    /// 状态栏
    /// </summary>
    public class DLStatusBarControlViewModel : ViewModelBase
    {

        /// <summary>
        /// Both commands are public fields, not properties, and are only assigned in InitCommands.
        /// </summary>
        public SimpleCommand StatusCommand;

        public SimpleCommand FloatCommand;

        public DLStatusBarControlViewModel(IDownloadManager downloadManager)
        {
            InitCommands();
            DownloadManager = downloadManager;
            // From here on every MessageReceived event from this manager overwrites Message.
            downloadManager.MessageReceived += DownloadManager_MessageReceived;
        }

        private void DownloadManager_MessageReceived(object? sender, string e)
        {
             // A null message is shown as an empty string.
             Message = e ?? string.Empty;
        }

        private void InitCommands()
        {
            // If the global window is not a MainWindow or has no toggle command, the
            // null-conditional calls make this command do nothing.
            FloatCommand = new SimpleCommand(async _ =>
            {

                //切换悬浮窗口的显示或者隐藏
                (GlobalApp.Window as MainWindow)?.ShowHideWindowCommand?.Execute(this);

            });

            StatusCommand = new SimpleCommand(async _ =>
            {
                // The Aria2Ng page receives the route string "#!/status" as its navigation
                // parameter.
                IOC.Container.GetInstance<DLShellPageViewModel>().Frame.Navigate(typeof(Aria2NgPage), "#!/status");
            });

           

        }

        private string _ConnectionState;
        /// <summary>
        /// 速度
        /// </summary>
        public string ConnectionState
        {
            get { return _ConnectionState; }
            set { Set(ref _ConnectionState, value); }
        }

        private string _ConnectionUpload;
        /// <summary>
        /// 速度
        /// </summary>
        public string ConnectionUpload
        {
            get { return _ConnectionUpload; }
            set { Set(ref _ConnectionUpload, value); }
        }

        private string _ConnectionSpeaker;
        /// <summary>
        /// 发音人
        /// </summary>
        public string ConnectionSpeaker
        {
            get { return _ConnectionSpeaker; }
            set { Set(ref _ConnectionSpeaker, value); }
        }

        private string _ConnectionDownload;
        /// <summary>
        /// 速度
        /// </summary>
        public string ConnectionDownload
        {
            get { return _ConnectionDownload; }
            set { Set(ref _ConnectionDownload, value); }
        }

        private string _Message;
        /// <summary>
        /// 消息
        /// </summary>
        public string Message
        {
            get { return _Message; }
            set { Set(ref _Message, value); }
        }

        public IDownloadManager DownloadManager { get; }

        public override async Task LoadAsync()
        {
            // The speaker label is only maintained in the speech-studio mode, which is also the
            // mode where StartListen does nothing.
            if (AppGlobalSettings.IsFasterSpeechStudioApp)
            {
                UpdateAudioLabel();

                // Any settings property change recomputes the label, and this handler is never
                // removed.
                AppGlobalSettings.PropertyChanged += (_, _) =>
                {
                    UpdateAudioLabel();
                };
            }

           
        }

        private void UpdateAudioLabel()
        {
            // With item "A" and speaker path "voices/bob.wav" the label is "A - bob"; with an
            // empty path it is just "A".
            if (AppGlobalSettings.TTSFastTTSItemSpeakerFilePath.IsNotEmptyItems())
                ConnectionSpeaker = $"{AppGlobalSettings.TTSFastTTSItem} - {Path.GetFileNameWithoutExtension(AppGlobalSettings.TTSFastTTSItemSpeakerFilePath)}";
            else
                ConnectionSpeaker = AppGlobalSettings.TTSFastTTSItem;
        }

        public YtDlpPageViewModel _currentYtDlpPageViewModel;
        public YtDlpPageViewModel CurrentYtDlpPageViewModel
        {
            get
            {
                // Resolved from the container on first access, then cached in the field.
                _currentYtDlpPageViewModel ??= IOC.Container.GetInstance<YtDlpPageViewModel>();
                return _currentYtDlpPageViewModel;
            }
        }

        private System.Threading.Timer timer;
        public void StartListen()
        {
            if (AppGlobalSettings.IsFasterSpeechStudioApp)
                return;


            // Disposing any earlier timer first means repeated StartListen calls leave only one
            // timer running.
            StopListen();

            // The first tick comes one second after start, then one every second, on a thread-pool
            // thread.
            timer = new(t =>
            {
                _ConnectionState = $"D {DownloadManager.Speed.Item1.PerSec()}, U {DownloadManager.Speed.Item2.PerSec()}";

                _ConnectionUpload = $"{DownloadManager.Speed.Item2.PerSec()}";

                if (AppGlobalSettings.IsYtDlpApp || AppGlobalSettings.IsYtDlpMusicApp)
                {
                    if (CurrentYtDlpPageViewModel is not null)
                    {
                        // Adds the bytes-per-second of every yt-dlp message into one total
                        // download speed.
                        var speed = CurrentYtDlpPageViewModel.Messages.Sum(c => c.BytesPerSeconds);

                        _ConnectionDownload = $"{speed.PerSec()}";
                    }
                    else
                    {
                        _ConnectionDownload = $"{DownloadManager.Speed.Item1.PerSec()}";
                    }
                }
                else
                {
                    _ConnectionDownload = $"{DownloadManager.Speed.Item1.PerSec()}";
                }


                // The fields are written directly so that one notification covers all three
                // properties; ConnectionSpeaker and Message are not refreshed here.
                RaisePropertyChanged(nameof(ConnectionState), nameof(ConnectionUpload), nameof(ConnectionDownload));

            }, null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
        }


        public void StopListen()
        {
            // The null-conditional lets this run before StartListen has ever created a timer.
            timer?.Dispose();
            timer = null;
        }



    }
}
