/*
 * Drives a dictation page that lists audio sources, runs transcription sessions and gathers their
 * results. Each session is an AudioSessionDir. A source with a positive duration is treated as a
 * media file and read in a per-session temp folder. Any other source is treated as a device: the
 * local HTTP host is asked to start an ffmpeg recording, and a file watcher feeds its segment
 * files into the session queue. Transcript chunks from the session's Arrived event are handled on
 * the UI thread under a shared lock and appended to TypedTranscripts and Texts, and each chunk
 * moves Position for the progress bar. StopCommand ends the session and offers to save or delete
 * the recording. Finished file sessions are merged into one transcript, ordered by segment start
 * time, for the editor page or a subtitle file.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;
using System.Collections.ObjectModel;
using System.Diagnostics;

using WinRT;
using Microsoft.Psi.Audio;

namespace WhisperUI
{
    [Singleton]
    public class DictationPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplies the XamlRoot for every ContentDialog shown here; if it is unset the dialogs get
        /// a null XamlRoot.
        /// </summary>
        public Func<XamlRoot> GetXamlRootCallback;


        public SimpleCommand StopCommand;
        public SimpleCommand ResetCommand;
        public SimpleCommand RecodingCommand;
        public SimpleCommand SaveFileCommand;
        /// <summary>
        /// The current session; IsRecording is derived from whether it is set, so it must be
        /// cleared to null when a session ends.
        /// </summary>
        AudioSessionDir audioSessionDir;

        public bool IsRecording => audioSessionDir != null;
        /// <summary>
        /// Position and Duration are plain fields, so the UI sees their changes only through the
        /// PropertyChanged events raised for Percentage, IsIndeterminate and ShouldShowProgrossBar.
        /// </summary>
        public TimeSpan Position;
        public TimeSpan Duration;
        /// <summary>
        /// Empty unless the HTTP server setting is on.
        /// </summary>
        public string AppHost => AppGlobalSettings.HttpStartServer ? GlobalApp.Host : string.Empty;

        /// <summary>
        /// Progress in percent, capped at 100: Position 30 s of Duration 120 s gives 25, and
        /// Position 90 s of 60 s gives 150, which becomes 100; zero Duration gives 0.
        /// </summary>
        public double Percentage
        {
            get
            {
                if (Duration > TimeSpan.Zero)
                {
                    return Math.Min((Position.TotalSeconds / Duration.TotalSeconds) * 100, 100); // 添加最大100限制
                }
                return 0;
            }
        }
        /// <summary>
        /// False for device recordings, whose duration lookup yields zero.
        /// </summary>
        public bool ShouldShowProgrossBar => Duration != TimeSpan.Zero;
        /// <summary>
        /// Also true whenever Duration is zero, so device sessions always show an indeterminate
        /// bar.
        /// </summary>
        public bool IsIndeterminate => Percentage == 0;


        /// <summary>
        /// Transcribes a media file and waits for the whole run. It returns the path of the
        /// subtitle file written by the CLI tool, not its text, or null if the file has no duration
        /// or produced no transcripts.
        /// </summary>
        public async Task<string?> TranscriptAsync(string path)
        {
            using var s = customEvent.StartOp("DictationPageViewModel_TranscriptAsync");
            using var _ = MakeBusy();
            // SelectedItem is replaced, so GoGoEditor later takes its display name from this path.
            SelectedItem = new() { Id = path };
            Position = TimeSpan.Zero;
            var pItem = new PlaylistItem(SelectedItem.Id);
            this.Duration = await pItem.GetDurationAsync();
            RaisePropertyChanged(nameof(ShouldShowProgrossBar));
            // A zero duration means the path is not playable media; the method then returns null
            // without starting a session.
            if (Duration > TimeSpan.Zero)
            {
                var workDir = Path.GetTempPath();
                var sessionId = Guid.NewGuid();
                // Each session gets its own GUID-named folder under the system temp directory, so
                // concurrent or repeated runs never share output.
                var whisperSessions = Path.Combine(workDir, "whisper_sessions");
                if (Directory.Exists(whisperSessions) is false)
                {
                    Directory.CreateDirectory(whisperSessions);
                }

                var whisperSession = Path.Combine(whisperSessions, sessionId.ToString());
                Directory.CreateDirectory(whisperSession);
                System.Threading.CancellationTokenSource cancel = new System.Threading.CancellationTokenSource();
                // Bounds the wait below: if the session never signals completion, the loop ends
                // after two hours with whatever transcripts arrived.
                cancel.CancelAfter(TimeSpan.FromHours(2));

                audioSessionDir = new(null, sessionId.ToString(), whisperSession);
                // Each segment is shown with its start and end time, e.g. "[00:01:05 - 00:01:12]
                // text".
                AudioSessionArrivalSetup(audioSessionDir, c => $"[{c.StartTime.ToString("hh\\:mm\\:ss")} - {c.EndTime.ToString("hh\\:mm\\:ss")}] {c.Text}");

                // Transcripts already in the collection from earlier sessions are skipped later by
                // remembering the count before this session starts.
                var startIndex = TypedTranscripts.Count;
                // The second callback runs StopCommand and the third cancels the token, which is
                // the only thing besides the timeout that ends the polling loop.
                audioSessionDir.Start(null, () => StopCommand?.Execute(null), () => cancel.Cancel(), pItem);
                RaisePropertyChanged(nameof(IsRecording));
                // Polls every 100 ms instead of awaiting an event, so the caller resumes up to 100
                // ms after cancellation.
                while (cancel.IsCancellationRequested is false)
                {
                    await Task.Delay(100);
                }

                var sessionTranscripts = TypedTranscripts.Skip(startIndex).ToArray();
                if (sessionTranscripts.IsNotEmptyItems() is false)
                {
                    return default;
                }
                // Copies the first transcript through a JSON round trip so its other fields are
                // kept, then replaces its segments with all of the session's segments sorted by
                // StartTime.
                var merged = sessionTranscripts.First().ToJSONString()!.FromJSONObject<TypedTranscript>()!;
                merged.Segments = sessionTranscripts.SelectMany(c => c.Segments).OrderBy(c => c.StartTime).ToArray();
                // The merged transcript goes to the subtitle converter as indented JSON with null
                // values omitted; an empty result path means no subtitle and a null return.
                var subOutput = await CLIToolBox.ConvertToSubtitleAsync(merged.ToJSONString(indent: true, ignoreNullValues: true));
                if (subOutput.IsNotEmptyItems())
                {
                    var result = File.ReadAllText(subOutput);
                    return subOutput;
                }
            }
            return default;
        }

        /// <summary>
        /// Commands are created here, so they exist before any binding or callback can run them.
        /// </summary>
        public DictationPageViewModel(INavigation navigation, ICustomEvent customEvent)
        {
            Navigation = navigation;
            this.customEvent = customEvent;
            UseLocalDispather = true;
            InitCommands();
        }

        private void InitCommands()
        {
            // Starts a session for SelectedItem and does nothing if none is selected. Its duration
            // chooses the branch: above zero means file transcription, zero means treating the Id
            // as a capture device name.
            RecodingCommand = new(async _ =>
            {
                using var s = customEvent.StartOp("DictationPageViewModel_RecodingCommand");
                try
                {
                    IsBusy = true;
                    if (SelectedItem is not null)
                    {
                        Position = TimeSpan.Zero;
                        var pItem = new PlaylistItem(SelectedItem.Id);
                        this.Duration = await pItem.GetDurationAsync();
                        RaisePropertyChanged(nameof(ShouldShowProgrossBar));
                        if (Duration > TimeSpan.Zero)
                        {
                            var workDir = Path.GetTempPath();
                            var sessionId = Guid.NewGuid();
                            var whisperSessions = Path.Combine(workDir, "whisper_sessions");
                            if (Directory.Exists(whisperSessions) is false)
                            {
                                Directory.CreateDirectory(whisperSessions);
                            }

                            var whisperSession = Path.Combine(whisperSessions, sessionId.ToString());
                            Directory.CreateDirectory(whisperSession);

                            audioSessionDir = new(null, sessionId.ToString(), whisperSession);
                            AudioSessionArrivalSetup(audioSessionDir, c => $"[{c.StartTime.ToString("hh\\:mm\\:ss")} - {c.EndTime.ToString("hh\\:mm\\:ss")}] {c.Text}");

                            // When the file session completes, the UI thread stops the session and
                            // then adds the editor shortcut built from the collected transcripts.
                            audioSessionDir.Start(null, () => StopCommand?.Execute(null), () =>
                                IOC.RunAtUI(async () =>
                                {
                                    StopCommand?.Execute(null);
                                   await AddEditorCommandButtonAsync(SelectedItem.Id, whisperSession);
                                }), pItem);

                            RaisePropertyChanged(nameof(IsRecording));
                        }
                        else
                        {
                            // Asks the local HTTP host to start ffmpeg recording from the device,
                            // passing the ffmpeg path, the device name and both segment time
                            // settings, all URL-escaped.
                            var args = $"{GlobalApp.Host}/api/whisper/ffmpeg/recording/start?" +
                                $"ffmpeg={Uri.EscapeDataString(NativeResource.FFmpegExecutable)}&" +
                                $"deviceName={Uri.EscapeDataString(SelectedItem.Id)}&" +
                                $"segment_time={AppGlobalSettings.ffmpeg_segment_time}&" +
                                $"segment_time_file={AppGlobalSettings.ffmpeg_segment_time_file}";
                            var resp = await args.GetUrlStringAsync();
                            if (resp.IsNotEmptyItems())
                            {
                                // The response JSON is taken as the session description, including
                                // its workDir, sessionId and outputFile, which later steps rely
                                // on.
                                audioSessionDir = resp.FromJSONObject<AudioSessionDir>();
                                // Device chunks are shown as plain text without timestamps.
                                AudioSessionArrivalSetup(audioSessionDir
                                    , c => $"{c.Text}"
                                    );

                                audioSessionDir.Start(SelectedItem.Id, () => StopCommand?.Execute(null), () =>
                                {

                                }, null);
                                // Must follow Start so that segment files the recorder writes into
                                // workDir are queued for transcription.
                                AudioSessionDirMonitorSetup(audioSessionDir);
                                RaisePropertyChanged(nameof(IsRecording));
                            }

                        }
                    }
                }
                finally
                {
                    IsBusy = false;
                }
            });

            // Ends the current session, and is safe to run with no session. For device recordings,
            // which report an outputFile, it also tells the host to stop ffmpeg by sessionId, and
            // it offers the save dialog only if that file exists.
            StopCommand = new(async _ =>
            {
                using var s = customEvent.StartOp("DictationPageViewModel_StopCommand");
                try
                {
                    IsBusy = true;
                    if (audioSessionDir is not null)
                    {
                        audioSessionDir.Dispose();
                        if (audioSessionDir.outputFile.IsNotEmptyItems())
                        {
                            var args = $"{GlobalApp.Host}/api/whisper/ffmpeg/recording/stop?" +
                                $"sessionId={Uri.EscapeDataString(audioSessionDir.sessionId)}";
                            var resp = await args.GetUrlStringAsync();
                        }
                        if(audioSessionDir.outputFile is string outputFile && outputFile.IsNotEmptyItems() && File.Exists(outputFile))
                        {
                            await DisplaySaveFileAsync(outputFile, audioSessionDir.workDir);
                        }
                    }
                    // Cleared even when no session existed, and always followed by the IsRecording
                    // notification.
                    audioSessionDir = null;
                    RaisePropertyChanged(nameof(IsRecording));
                }
                finally
                {
                    IsBusy = false;
                }
            });

            // Clears only the displayed lines; TypedTranscripts is left as it is.
            ResetCommand = new(async _ =>
            {
                using var s = customEvent.StartOp("DictationPageViewModel_ResetCommand");
                try
                {
                    IsBusy = true;
                    Texts.Clear();
                }
                finally
                {
                    IsBusy = false;
                }
            });

            // Expects the path of an existing file as its parameter and ignores anything else.
            SaveFileCommand = new(async param =>
            {
                using var s = customEvent.StartOp("DictationPageViewModel_SaveFileCommand");
                try
                {
                    IsBusy = true;
                    if (param is string fileName && fileName.IsNotEmptyItems() && File.Exists(fileName))
                    {
                        // Suggests a timestamp name such as "2024-05-01 14-30-00" in the music
                        // library; the only offered type is .mp3, and the file is copied as-is.
                        var savePicker = new Windows.Storage.Pickers.FileSavePicker
                        {
                            SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.MusicLibrary,
                            SuggestedFileName = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"),
                        };
                        GlobalApp.Initialize(savePicker);
                        savePicker.FileTypeChoices.Add("audio", new List<string>() { ".mp3" });

                        // A cancelled picker returns null, so nothing is copied.
                        if (await savePicker.PickSaveFileAsync() is Windows.Storage.StorageFile file)
                        {
                            var fsr = await Windows.Storage.StorageFile.GetFileFromPathAsync(fileName);
                            await fsr.CopyAndReplaceAsync(file);
                        }
                    }
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// The formatter turns each segment into a display line; a null formatter or null result
        /// falls back to the segment text.
        /// </summary>
        void AudioSessionArrivalSetup(AudioSessionDir dir, Func<TypedTranscript.Segment, string> callback)
        {
            dir.Arrived += (a, b) =>
            {
                // Arrived can be raised off the UI thread, so all collection and property updates
                // are marshalled there and serialised with the static lock.
                IOC.RunAtUI(() =>
                {
                    lock (_locker)
                    {
                        var typedTranscript = b.Value;
                        if (typedTranscript is not null)
                        {
                            TypedTranscripts.Add(typedTranscript);

                            // Position becomes the largest EndTime in this chunk; a chunk with no
                            // segments leaves Position unchanged. Segments ending at 10 s and 25 s
                            // set Position to 25 s.
                            Position = typedTranscript?.Segments?.Select(c => c.EndTime).DefaultIfEmpty(Position).Max() ?? Position;
                            // Blank lines are dropped, and the rest of a chunk becomes one
                            // newline-joined entry in Texts.
                            var texts = typedTranscript?.Segments?.Select(c => callback?.Invoke(c) ?? c.Text)
                                    .Where(c => c.IsNotEmptyItems())
                                    .ToArray();
                            if (texts.IsNotEmptyItems())
                            {
                                // Progress notifications are raised only for chunks that produced
                                // text, even though Position was already updated.
                                RaisePropertyChanged(nameof(Percentage));

                                RaisePropertyChanged(nameof(IsIndeterminate));

                                Texts.Add(string.Join(Environment.NewLine, texts));
                            }
                        }
                    }
                });
            };
        }
        /// <summary>
        /// Static, so the lock is shared by every instance of the view model.
        /// </summary>
        public static object _locker = new();

        /// <summary>
        /// Queues each file in the session's workDir for transcription, both those already there
        /// and those changed later. A session without workDir gets no watcher.
        /// </summary>
        void AudioSessionDirMonitorSetup(AudioSessionDir dir)
        {
            if (dir.workDir is string folder)
            {
                FileSystemWatcher watcher = new FileSystemWatcher();

                var files = Directory.GetFiles(folder);
                if (files.IsNotEmptyItems())
                {
                    foreach (var file in files)
                    {
                        dir.AudioFiles.Enqueue((file, TimeSpan.Zero));
                    }
                }
                watcher.Path = folder;
                // Every Changed event enqueues the path again, so the queue can receive the same
                // segment file more than once while it is being written.
                watcher.Changed += (a, b) =>
                {
                    // 仅处理文件修改事件
                    if (b.ChangeType == WatcherChangeTypes.Changed)
                    {
                        string file = b.FullPath;
                        dir.AudioFiles.Enqueue((file, TimeSpan.Zero));
                    }
                };
                watcher.EnableRaisingEvents = true;

                dir.Watcher = watcher;
            }
        }

        /// <summary>
        /// Creates a clickable action item that holds this session's transcripts, then asks whether
        /// to open the editor.
        /// </summary>
        public async Task AddEditorCommandButtonAsync(string fileName, string workDir)
        {
            AudioDevice audioDevice = new()
            {
                Id = GotoEditor,
                Name = GotoEditor.Translate(),
                Description = fileName,
            };
            audioDevice.Clicked += (a, b) => GoGoEditor(audioDevice);

            // Snapshots the transcripts into the item before the shared collection is cleared, so
            // the next session starts empty.
            audioDevice.TypedTranscripts = TypedTranscripts?.ToArray();

            TypedTranscripts.Clear();
            ActionItems.Add(audioDevice);

            await DisplayGotoEditorAsync(workDir, new Action(() => GoGoEditor(audioDevice)));
        }

        /// <summary>
        /// Does nothing if the item holds no transcripts.
        /// </summary>
        void GoGoEditor(AudioDevice audioDevice)
        {
            if (audioDevice.TypedTranscripts.IsNotEmptyItems())
            {
                // Builds the merged transcript the same way TranscriptAsync does: a JSON copy of
                // the first transcript with every segment sorted by StartTime.
                var result = audioDevice.TypedTranscripts.First().ToJSONString()!.FromJSONObject<TypedTranscript>()!;
                result.Segments = audioDevice.TypedTranscripts.SelectMany(c => c.Segments).OrderBy(c => c.StartTime).ToArray();
                TranscribeResult m = new()
                {
                    JSON = result.ToJSONString(indent: true, ignoreNullValues: true)
                };

                // Uses the current SelectedItem, not the one active when the item was created; a
                // display name is set only if that Id is an existing file.
                if (SelectedItem?.Id is string fileName && fileName.IsNotEmptyItems() && File.Exists(fileName))
                {
                    m.DisplayName = Path.GetFileNameWithoutExtension(fileName);
                }

                Navigation.Navigate(typeof(EditorPage), m);
            }
        }

        /// <summary>
        /// Each assignment also runs Update on the new item on the UI thread.
        /// </summary>
        public AudioDevice SelectedItem
        {
            get => _item;
            set
            {
                Set(ref _item, value);
                IOC.RunAtUI(new Action(() =>
                {
                    _item?.Update();
                }));

            }
        }
        AudioDevice _item;

        public ObservableCollection<AudioDevice> ActionItems
        {
            get => _actions;
            set => Set(ref _actions, value);
        }
        ObservableCollection<AudioDevice> _actions = new();
        public ObservableCollection<AudioDevice> Devices
        {
            get => _Devices;
            set => Set(ref _Devices, value);
        }
        ObservableCollection<AudioDevice> _Devices;

        public ObservableCollection<string> Texts
        {
            get => _texts;
            set => Set(ref _texts, value);
        }
        ObservableCollection<string> _texts = new();

        public ObservableCollection<TypedTranscript> TypedTranscripts
        {
            get => _typedTranscript;
            set => Set(ref _typedTranscript, value);
        }
        ObservableCollection<TypedTranscript> _typedTranscript = new();

        /// <summary>
        /// Primary runs SaveFileCommand with the recording path, Secondary deletes the recording
        /// and its session folder recursively, and Cancel leaves both in place.
        /// </summary>
        async Task DisplaySaveFileAsync(string path, string folder)
        {
            var result = await new ContentDialog
            {
                XamlRoot = GetXamlRootCallback?.Invoke(),
                Style = Application.Current.Resources["DefaultContentDialogStyle"] as Style,
                Title = "WhisperUI_SaveDictationRecordingTitle".Translate(),
                PrimaryButtonText = "WhisperUI_Save".Translate(),
                SecondaryButtonText = "Delete".Translate(),
                CloseButtonText = "Cancel".Translate(),
                DefaultButton = ContentDialogButton.Primary
            }.ShowAsync();
            switch (result)
            {
                case ContentDialogResult.Primary:
                    {
                        SaveFileCommand.Execute(path!);
                    }
                    break;
                case ContentDialogResult.Secondary:
                    {
                        File.Delete(path);
                        Directory.Delete(folder, true);
                    }
                    break;
                default:
                    break;
            }
        }

        private const string FilePicker = nameof(FilePicker);
        private const string GotoEditor = nameof(GotoEditor);

        private readonly ICustomEvent customEvent;

        public INavigation Navigation { get; }

        /// <summary>
        /// Static so the previous editor prompt can be hidden before a new one is shown, since only
        /// one ContentDialog can be open at a time.
        /// </summary>
        static ContentDialog? dialog;
        async Task DisplayGotoEditorAsync(string folder, Action GoEditor)
        {
            try
            {
                // Failure to hide the previous dialog is only tracked, so the new prompt is still
                // shown.
                dialog?.Hide();
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
            }

            try
            {
                var result = await (dialog = new ContentDialog
                {
                    XamlRoot = GetXamlRootCallback?.Invoke(),
                    Style = Application.Current.Resources["DefaultContentDialogStyle"] as Style,
                    Title = "WhisperUI_GotoEditorTitle".Translate(),
                    PrimaryButtonText = "WhisperUI_GotoEditor".Translate(),
                    SecondaryButtonText = "Later".Translate(),
                    CloseButtonText = "Cancel".Translate(),
                    DefaultButton = ContentDialogButton.Primary
                }).ShowAsync();
                switch (result)
                {
                    // The transcript is already serialised into the navigation argument before the
                    // session folder is deleted.
                    case ContentDialogResult.Primary:
                        {
                            GoEditor?.Invoke();
                            // Cancel keeps the folder; only Primary and Secondary delete it.
                            Directory.Delete(folder, true);
                        }
                        break;
                    case ContentDialogResult.Secondary:
                        {
                            Directory.Delete(folder, true);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
            }
        }

        /// <summary>
        /// Rebuilds Devices with the file picker entry first, followed by either devices listed by
        /// the HTTP host or local capture devices.
        /// </summary>
        public override async Task LoadAsync()
        {
            using var _ = MakeBusy();
            using var s = customEvent.StartOp("DictationPageViewModel_LoadAsync");
            Devices = new ObservableCollection<AudioDevice>();
            Devices.Clear();

            var filePickerItem = new AudioDevice()
            {
                Id = FilePicker,
                Name = FilePicker.Translate(),
                IsFile = true,
                Description = "WhisperUI_PickFileDescription".Translate()
            };
            // Picking a file overwrites the entry's Id with the file path and selects it;
            // cancelling the picker leaves everything unchanged.
            filePickerItem.Clicked += async (a, b) =>
            {
                var openPicker = new Windows.Storage.Pickers.FileOpenPicker
                {
                    ViewMode = Windows.Storage.Pickers.PickerViewMode.Thumbnail,
                    SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.VideosLibrary
                };
                openPicker.FileTypeFilter.Add("*");
                GlobalApp.Initialize(openPicker);

                var file = await openPicker.PickSingleFileAsync();
                // 处理选取的文件
                if (file != null)
                {
                    filePickerItem.Id = file.Path; // 'file' 是选取的文件对象
                    SelectedItem = filePickerItem;
                    RaisePropertyChanged(nameof(IsRecording)); // 触发属性更改通知
                }
            };
            Devices.Add(filePickerItem);
            // The HTTP listing is used when its setting is on or a debugger is attached; otherwise
            // the local capture device names are used.
            if (AppGlobalSettings.UseFFmpegListDevices || Debugger.IsAttached)
            {
                var listDevices = await $"{GlobalApp.Host}/api/whisper/ffmpeg/listdevicesdshow?ffmpeg={Uri.EscapeDataString(NativeResource.FFmpegExecutable)}".GetUrlStringAsync();
                if (listDevices.IsNotEmptyItems())
                {
                    Devices.AddRange(listDevices.FromJSONObject<AudioDevice[]>());
                    foreach (var item in Devices)
                    {
                        customEvent.TrackTrace("ListDevice", new Dictionary<string, string?>()
                        {
                            ["DeviceName"] = item.Name,
                            ["DeviceId"] = item.Id,
                        });
                        // The loop also covers the file picker entry, whose IsFile flag makes this
                        // handler ignore it; only real devices are selected by a click.
                        item.Clicked += (a, b) =>
                        {
                            if (item.IsFile is false)
                                SelectedItem = item;
                        };
                    }
                }
            }
            else
            {
                // Each device name serves as Id, Name and Description, so the Id sent to ffmpeg
                // for recording is this name.
                var listDevices = AudioCapture.GetAvailableDevices();
                if (listDevices.IsNotEmptyItems())
                {
                    Devices.AddRange(listDevices.Select(c =>
                        new AudioDevice()
                        {
                            Id = c,
                            Name = c,
                            Description = c,
                        }));
                    foreach (var item in Devices)
                    {
                        customEvent.TrackTrace("ListDevice", new Dictionary<string, string?>()
                        {
                            ["DeviceName"] = item.Name,
                            ["DeviceId"] = item.Id,
                        });
                        item.Clicked += (a, b) =>
                        {
                            if (item.IsFile is false)
                                SelectedItem = item;
                        };
                    }
                }
            }
        }
    }
}
