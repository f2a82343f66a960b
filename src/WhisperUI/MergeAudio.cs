/*
 * Defines a request for merging timed audio clips with ffmpeg, and a view model for a timeline of
 * text-to-speech message blocks. The view model keeps a ruler of five-second ticks sized to the
 * latest block start; after LoadAsync subscribes, every change to Messages rebuilds it. Play,
 * pause and next/previous commands drive an injected media player, whose progress callback feeds
 * the marker position and current block that navigation later reads. Export turns each block into
 * a timed clip, passes the set to CLIToolBox, and opens the result and its folder.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.UI.Xaml;

namespace WhisperUI
{
    /// <summary>
    /// Request built by ExportCommand: Output receives a folder path, and Delay is zero when blocks
    /// carry distinct start times, otherwise the TTSCumulativeDelay setting in milliseconds.
    /// </summary>
    public class MergeAudio
    {
        public required string Ffmpeg { get; set; }
        public required string Output { get; set; }
        public required MergeAudioItem[] Items { get; set; }
        public required TimeSpan Delay { get; set; }
    }
    /// <summary>
    /// One clip of the merge; as built by ExportCommand, EndTime is always StartTime plus the
    /// block's Duration.
    /// </summary>
    public class MergeAudioItem
    {
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public required string Text { get; set; }
        public required string Path { get; set; }
    }

    public class TimelineBlocksControlViewModel : dalnefen.Toolkit14.ViewModelBase
    {
        /// <summary>
        /// Assigned in the constructor, so it refers to the most recently constructed view model.
        /// </summary>
        public static TimelineBlocksControlViewModel Instance;
        public SimpleCommand PickLocalFileCommand;
        public SimpleCommand TogglePlayPauseCommand;
        public SimpleCommand SelectNextCommand;
        public SimpleCommand SelectPreviousCommand;
        public SimpleCommand ExportCommand;

        /// <summary>
        /// Called only when export finds blocks without audio, to host the dialog; it has to be
        /// assigned before that case can run.
        /// </summary>
        public Func<XamlRoot> GetXamlRootCallback;

        string myVar;
        private Action _cancelResponseCallback;
        private readonly dalnefen.Toolkit14.ICustomEvent customEvent;
        private readonly IMediaPlayerInstance mediaPlayerInstance;

        public INavigation Navigation { get; }
        public IWindowAccessor WindowAccessor { get; }
        public ObservableCollection<TTSMessageBlock> Messages = new ObservableCollection<TTSMessageBlock>();

        public TimelineBlocksControlViewModel(INavigation navigation, dalnefen.Toolkit14.ICustomEvent customEvent, IWindowAccessor windowAccessor, IMediaPlayerInstance mediaPlayerInstance)
        {
            Instance = this;
            Navigation = navigation;
            this.customEvent = customEvent;
            WindowAccessor = windowAccessor;
            this.mediaPlayerInstance = mediaPlayerInstance;
            // Player state changes are copied into IsPlaying through IOC.RunAtUI, and the
            // next/previous and toggle commands branch on IsPlaying.
            this.mediaPlayerInstance.IsPlayingChanged += (a, b) =>
            {
                IOC.RunAtUI(() => IsPlaying = b);
            };
            base.UseLocalDispather = true;
            InitCommands();
        }

        public override async Task LoadAsync()
        {
            using (MakeBusy())
            {
                using (customEvent.StartOp(nameof(TimelineBlocksControlViewModel) + "_" + nameof(LoadAsync)))
                {
                    if (Messages != null)
                    {
                        Messages.CollectionChanged += (a, b) =>
                        {
                            // Only the first entry of NewItems gets a Duration listener, and
                            // blocks already in Messages before LoadAsync runs get none.
                            if (b.NewItems != null && b.NewItems.Count > 0)
                            {
                                var message = b.NewItems[0] as TTSMessageBlock;
                                if (message != null)
                                {
                                    message.PropertyChanged += (c, d) =>
                                    {
                                        if (d.PropertyName == nameof(TTSMessageBlock.Duration))
                                        {
                                            // RaiseMessageChanged carries no value of its own;
                                            // raising it lets bindings on it re-evaluate whenever
                                            // a tracked block's Duration changes.
                                            RaisePropertyChanged(nameof(RaiseMessageChanged));
                                        }
                                    };
                                }
                            }
                            // Runs for every change, including removals and resets where NewItems
                            // is null, so the ruler also shrinks back.
                            RebuildHalfTicks();
                            return;
                        };
                    }
                }
            }
        }

        /// <summary>
        /// The scale is floored at 1 and the width never drops below 120 seconds' worth; for
        /// example, scale 10 and an end time of 300 s gives max(1200, 3000) = 3000.
        /// </summary>
        public double ContainerWidth
        {
            get
            {
                var timelineScale = Math.Max(HalfTick.TimelineScale, 1);
                return Math.Max(120 * timelineScale, _endTime * timelineScale);
            }
        }
        /// <summary>
        /// Ruler end in whole seconds, written only by RebuildHalfTicks.
        /// </summary>
        int _endTime;

        public ObservableCollection<HalfTick> HalfTicks { get; set; }
        const double MinSeconds = 5;
        /// <summary>
        /// The end is the larger of 120 s and the latest block start, truncated; block durations
        /// are not added. A latest start of 137.8 s gives 137, so 137 / 5 = 27 ticks at 0 to 130 s;
        /// with no blocks it gives 24 ticks ending at 115 s.
        /// </summary>
        public void RebuildHalfTicks()
        {
            var endTimeSeconds = (int)TimeSpan.FromSeconds(120).TotalSeconds;
            if (Messages.IsNotEmptyItems())
            {
                endTimeSeconds = Math.Max(endTimeSeconds, (int)Messages.Max(c => c.StartTime.TotalSeconds));
            }

            _endTime = endTimeSeconds;
            RaisePropertyChanged(nameof(ContainerWidth));

            var arr = Enumerable.Range(0, endTimeSeconds / 5).Select(c => new HalfTick()
            {
                Duration = TimeSpan.FromSeconds(5),
                Time = TimeSpan.FromSeconds(c * 5)
            }).ToArray();

            // A new collection replaces the old one, so the property change below is what makes
            // bindings pick it up.
            HalfTicks = new ObservableCollection<HalfTick>(arr);
            RaisePropertyChanged(nameof(HalfTicks));
        }

        private void InitCommands()
        {
            // Export needs at least one block and an audio file on every block; otherwise the else
            // branch lists the blocks still missing audio.
            ExportCommand = new SimpleCommand(async _ =>
            {
                using (MakeBusy())
                {
                    if (Messages.IsNotEmptyItems() && Messages.All(c => c.ActiveFileName.IsNotEmptyItems()))
                    {
                        // The folder comes from the chat page's selected item, falls back to the
                        // temp path, then gets an outputs subfolder that is created if absent.
                        string? output = ChatTTSPageViewModel.Instance?.SelectedItem?.Folder;
                        if (output.IsEmptyItems())
                        {
                            output = Path.GetTempPath();
                        }
                        if (output.IsNotEmptyItems())
                        {
                            output = Path.Combine(output, "outputs");
                        }
                        if (output.IsNotEmptyItems() && Directory.Exists(output) == false)
                        {
                            Directory.CreateDirectory(output);
                        }

                        var dountStartTimes = Messages.Select(c => c.StartTime).Distinct().Count();
                        // True only with more than one block and all start times distinct; starts
                        // 0, 3, 3 give 2 distinct of 3, so placement falls back to screen
                        // positions, and a single block always does.
                        var startTimeManaged = dountStartTimes == Messages.Count && Messages.Count > 1;


                        // Delay is added only in the screen-position case; with managed start
                        // times it is zero.
                        var savedPath = await CLIToolBox.ConvertToMergeAudioAsync(new MergeAudio()
                        {
                            Ffmpeg = NativeResource.FFmpegExecutable,
                            Output = output,
                            Items = Messages.Select(c =>
                           {
                               var item = new MergeAudioItem()
                               {
                                   Path = c.ActiveFileName,
                                   Text = c.Message
                               };
                               if (startTimeManaged)
                               {
                                   item.StartTime = c.StartTime;
                                   item.EndTime = item.StartTime + c.Duration;
                                   return item;
                               }
                               // Screen positions are divided by TimelineScale without the floor
                               // of 1 used in ContainerWidth; ArrangePosition 200 and TranslateX
                               // 50 at scale 10 give 20 + 5 = 25 s.
                               var middleScreenPosition = c.ArrangePosition / HalfTick.TimelineScale;
                               if (c.TranslateX != 0)
                               {
                                   var offset = c.TranslateX / HalfTick.TimelineScale;
                                   middleScreenPosition = middleScreenPosition + offset;
                               };
                               item.StartTime = TimeSpan.FromSeconds(middleScreenPosition);
                               item.EndTime = item.StartTime + c.Duration;
                               return item;
                           }).ToArray(),
                            Delay = startTimeManaged ? TimeSpan.Zero : TimeSpan.FromMilliseconds(AppGlobalSettings.TTSCumulativeDelay)
                        });
                        // On macOS Skia both the file and the folder go through OpenFileAsync;
                        // elsewhere the folder is opened with Launcher.LaunchFolderPathAsync.
                        if (savedPath.IsNotEmptyItems())
                        {
                            if (AppGlobalSettings.IsSkiaMacOSApp)
                            {
                                await GlobalApp.OpenFileAsync(savedPath);
                                await GlobalApp.OpenFileAsync(output);
                            }
                            else
                            {
                                await GlobalApp.OpenFileAsync(savedPath);
                                await Windows.System.Launcher.LaunchFolderPathAsync(output);
                            }
                        }
                    }
                    else
                    {
                        // The texts of blocks lacking ActiveFileName are shown in the dialog as a
                        // JSON string.
                        var items = Messages.Where(c => c.ActiveFileName.IsEmptyItems()).Select(c => c.Message).ToArray();

                        await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(), Extension.Translate("LogoTTS_InCompltePrompt"), items.ToJSONString(true, true));
                    }
                }
            });

            // Pauses first when playing, then steps from the selected block, or failing that the
            // block under the marker, clamping at the last block. If neither is found nothing is
            // raised, and playback that was paused here stays paused.
            SelectNextCommand = new SimpleCommand(async _ =>
            {
                var resumePlaying = false;
                if (IsPlaying)
                {
                    resumePlaying = true;
                    mediaPlayerInstance.Pause();
                }
                var selectedMessage = Messages.FirstOrDefault(c => c.Selected);
                if (selectedMessage == null)
                {
                    selectedMessage = Messages.FirstOrDefault(c => c == TimelineMarkerCurrentBlock);
                }
                if (selectedMessage != null)
                {
                    var msgIndex = Messages.IndexOf(selectedMessage);
                    msgIndex++;
                    // With three blocks and the last selected, Math.Min(3, 2) keeps index 2, so
                    // the marker event repeats the same block.
                    var nextMsg = Messages[Math.Min(msgIndex, Messages.Count - 1)];
                    TimelineMarkerUpdated?.Invoke(this, nextMsg);
                    mediaPlayerInstance.Reset();
                    if (resumePlaying)
                    {
                        PlayTheMedia();
                    }
                }
            });

            // Same flow as SelectNextCommand, stepping back and clamping at index 0.
            SelectPreviousCommand = new SimpleCommand(async _ =>
            {
                var resumePlaying = false;
                if (IsPlaying)
                {
                    resumePlaying = true;
                    mediaPlayerInstance.Pause();
                }
                var selectedMessage = Messages.FirstOrDefault(c => c.Selected);
                if (selectedMessage == null)
                {
                    selectedMessage = Messages.FirstOrDefault(c => c == TimelineMarkerCurrentBlock);
                }
                if (selectedMessage != null)
                {
                    var msgIndex = Messages.IndexOf(selectedMessage);
                    msgIndex--;
                    var nextMsg = Messages[Math.Max(msgIndex, 0)];
                    TimelineMarkerUpdated?.Invoke(this, nextMsg);
                    mediaPlayerInstance.Reset();
                    if (resumePlaying)
                    {
                        PlayTheMedia();
                    }
                }
            });

            // IsBusy is cleared in finally, so a throwing Pause or Play does not leave the view
            // busy.
            TogglePlayPauseCommand = new SimpleCommand(async _ =>
            {
                using (customEvent.StartOp(nameof(TimelineBlocksControlViewModel) + "_" + nameof(TogglePlayPauseCommand)))
                {
                    try
                    {
                        IsBusy = true;
                        if (IsPlaying)
                        {
                            mediaPlayerInstance.Pause();
                        }
                        else
                        {
                            PlayTheMedia();
                        }
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                }
            });

            // GlobalApp.Initialize receives the picker before it is shown; a cancelled pick
            // returns null and leaves SelectedItem unchanged.
            PickLocalFileCommand = new SimpleCommand(async _ =>
            {
                using (customEvent.StartOp(nameof(TimelineBlocksControlViewModel) + "_" + nameof(PickLocalFileCommand)))
                {
                    try
                    {
                        IsBusy = true;

                        Windows.Storage.Pickers.FolderPicker folderPicker =
                               new Windows.Storage.Pickers.FolderPicker();
                        folderPicker.SuggestedStartLocation =
                            Windows.Storage.Pickers.PickerLocationId.Desktop;
                        folderPicker.FileTypeFilter.Add("*");

                        GlobalApp.Initialize(folderPicker);

                        var folder = await folderPicker.PickSingleFolderAsync();

                        if (folder != null)
                        {
                            SelectedItem = folder.Path;
                        }
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                }
            });
        }

        /// <summary>
        /// The live Messages collection goes to the player. Its callback stores the position and
        /// current block, but only TimelineMarkerPosition raises a change; the block is read later
        /// by the next/previous commands.
        /// </summary>
        private void PlayTheMedia()
        {
            mediaPlayerInstance.Play(this.Messages, (a, b) =>
            {
                TimelineMarkerPosition = a;
                TimelineMarkerCurrentBlock = b;
                RaisePropertyChanged(nameof(TimelineMarkerPosition));
                return;
            });
        }

        public TimeSpan TimelineMarkerPosition { get; set; }
        public TTSMessageBlock TimelineMarkerCurrentBlock { get; set; }

        public string SelectedItem { get => _item; set => Set(nameof(SelectedItem), ref _item, value); }
        string _item;
        public string ProjectName { get => _item2; set => Set(nameof(ProjectName), ref _item2, value); }
        string _item2;
        /// <summary>
        /// Reads and writes the global setting directly; the double is truncated to int on set, and
        /// no change notification is raised.
        /// </summary>
        public double TTSVolume { get => AppGlobalSettings.TTSVolume; set => AppGlobalSettings.TTSVolume = (int)value; }
        public bool IsResponding { get => _isResponding; set => Set(nameof(IsResponding), ref _isResponding, value); }
        bool _isResponding;
        public bool IsPlaying { get => _isPlaying; set => Set(nameof(IsPlaying), ref _isPlaying, value); }
        bool _isPlaying;
        public bool IsReady { get => _isReady; set => Set(nameof(IsReady), ref _isReady, value); }
        bool _isReady;

        //binding purpose only
        public bool RaiseMessageChanged { get; set; }

        /// <summary>
        /// Raised by the next/previous commands with the block to move to; this view model changes
        /// neither selection nor marker itself, leaving that to subscribers.
        /// </summary>
        public EventHandler<TTSMessageBlock> TimelineMarkerUpdated;

    }
}
