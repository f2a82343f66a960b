/*
 * A view model for subtitle generation: it lets the user choose a Whisper model, runtime, subtitle
 * format, maximum length, segment length and source language, and saves each non-empty choice to
 * AppGlobalSettings. It also picks an input file, transcribes it and writes a subtitle file.
 * LoadAsync fills the option lists first. PickLocalFileCommand then sets SelectedItem, and
 * RecodingCommand starts an AudioSessionDir session for that item. While the session runs,
 * AudioSessionArrivalSetup collects transcript batches into TypedTranscripts and Texts and samples
 * progress for the ETA estimate. When the session finishes, StopCommand disposes it and
 * AddEditorCommandButtonAsync merges all segments, converts them to subtitles and saves or offers
 * the result.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using Microsoft.UI.Dispatching;
using System.Text;
using Microsoft.UI.Xaml;
using WhisperUI.Models;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using dalnefen.ScorpioPlayer.Core.NewPlayback;
using System.Linq;
using NAudio.Wave;
using Humanizer;
namespace WhisperUI.Apps.WhisperUI;
[Singleton]
public class SubtitleGeneratorViewModel : ViewModelBase
{
    public INavigation Navigation { get; }

    /// <summary>
    /// Progress samples: the key is stopwatch elapsed seconds and the value is transcript position
    /// in seconds. One sample is stored per arriving batch that has text. The map is cleared at
    /// each session start and read by PredictX for the ETA.
    /// </summary>
    private Dictionary<double, double> _steps = new();

    private ObservableCollection<string> _texts = new ObservableCollection<string>();
    /// <summary>
    /// Supplies the XamlRoot for the completion dialogs. It is invoked without a null check, so the
    /// host must set it before a session can finish.
    /// </summary>
    public Func<XamlRoot> GetXamlRootCallback;

    private ObservableCollection<TypedTranscript> _typedTranscript = new ObservableCollection<TypedTranscript>();
    /// <summary>
    /// True from the moment RecodingCommand creates a session until StopCommand clears the field.
    /// </summary>
    public bool IsRecording => _audioSessionDir != null;
    private readonly ICustomEvent customEvent;
    private readonly IHttpStartServer httpStartServer;
    private ObservableCollection<string> _options = new ObservableCollection<string>();

    private ObservableCollection<string> _subtitleFormats = new ObservableCollection<string>();

    private ObservableCollection<string> _maxLength = new ObservableCollection<string>();

    private ObservableCollection<string> _runtime = new ObservableCollection<string>();

    private ObservableCollection<string> _SegmentFileTimes = new ObservableCollection<string>();

    private ObservableCollection<string> _sourceLanguages = new ObservableCollection<string>();

    private string _selectedOption;
    private string _SelectedSubtitleFormat;
    private string _selectedRuntime;
    private string _SelectedMaxLength;
    private string _SelectedSegmentFileTime;
    private string _selectedSourceLanguage;
    AudioSessionDir _audioSessionDir;
    public SimpleCommand StopCommand;
    public SimpleCommand PickLocalFileCommand;
    public SimpleCommand RecodingCommand;
    public SimpleCommand SaveFileCommand;

    public string AppHost
    {
        get
        {
            // When the HTTP start server setting is off, the host is reported as an empty string
            // rather than GlobalApp.Host.
            if (!AppGlobalSettings.HttpStartServer)
            {
                return string.Empty;
            }

            return GlobalApp.Host;
        }
    }
    /// <summary>
    /// A single reusable item for the picked file. PickFileToUseAsync overwrites its Id with the
    /// chosen path each time, so the same instance becomes SelectedItem again.
    /// </summary>
    AudioDevice filePickerItem = new() { Id = FilePicker, Name = FilePicker.Translate(), IsFile = true,Description="WhisperUI_PickFileDescription".Translate() };

    const string FilePicker = "FilePicker";
    const string GotoEditor = "GotoEditor";
    /// <summary>
    /// Maps the stored language key to its display name. It is filled only by LoadAsync, and only
    /// when the WhisperSourceLanguages feature flag decodes to a non-empty dictionary.
    /// </summary>
    Dictionary<string, string> _dict_SourceLanguages;
    public SubtitleGeneratorViewModel(INavigation navigation, ICustomEvent customEvent, IHttpStartServer httpStartServer)
    {
        this.Navigation = navigation;
        this.customEvent = customEvent;
        this.httpStartServer = httpStartServer;
        UseLocalDispather = true;
        InitCommands();

    }

    /// <summary>
    /// These static hooks are supplied by the hosting window. If they are unset, AlwaysOnTop reads
    /// false and writes are ignored.
    /// </summary>
    public static Func<bool> AlwaysOnTopGetCallback;
    public static Action<bool> AlwaysOnTopSetCallback;
    public bool AlwaysOnTop
    {
        get
        {
            return AlwaysOnTopGetCallback?.Invoke() ?? false;
        }
        set
        {
            AlwaysOnTopSetCallback?.Invoke(value);
        }
    }
    public bool WhisperTaskTranslate
    {
        get
        {
            return AppGlobalSettings.WhisperTaskTranslate;
        }
        set
        {
            AppGlobalSettings.WhisperTaskTranslate = value;
        }
    }

    public ObservableCollection<string> Texts
    {
        get => _texts;
        set => Set(ref _texts, value);
    }

    public ObservableCollection<TypedTranscript> TypedTranscripts
    {
        get => _typedTranscript;
        set => Set(ref _typedTranscript, value);
    }

    public string SelectedOption
    {
        get => _selectedOption;
        set
        {
            Set(ref _selectedOption, value);
            // Null or empty selections are not persisted, so clearing the list or reloading it
            // does not wipe the stored model name.
            if (value is { } Name && Name.IsNotEmptyItems())
            {
                AppGlobalSettings.WhisperModelName = Name;
            }
        }
    }

    public ObservableCollection<string> Options
    {
        get => _options;
        set => Set(ref _options, value);
    }

    public ObservableCollection<string> SubtitleFormats
    {
        get => _subtitleFormats;
        set => Set(ref _subtitleFormats, value);
    }

    public ObservableCollection<string> MaxLength
    {
        get => _maxLength;
        set => Set(ref _maxLength, value);
    }

    public ObservableCollection<string> Runtimes
    {
        get => _runtime;
        set => Set(ref _runtime, value);
    }

    public string SelectedSubtitleFormat
    {
        get => _SelectedSubtitleFormat;
        set
        {
            Set(ref _SelectedSubtitleFormat, value);
            if (value is { } Name && Name.IsNotEmptyItems())
            {
                AppGlobalSettings.WhisperSubtitleFormat = Name;
            }
        }
    }

    public string SelectedRuntime
    {
        get => _selectedRuntime;
        set
        {
            Set(ref _selectedRuntime, value);
            if (value is { } Name && Name.IsNotEmptyItems())
            {
                AppGlobalSettings.WhisperCppMainFolder = Name;
            }
        }
    }

    public string SelectedMaxLength
    {
        get => _SelectedMaxLength; 
        set
        {
            Set(ref _SelectedMaxLength, value);
            if (value is { } Name && Name.IsNotEmptyItems())
            {
                AppGlobalSettings.WhisperSourceMaxLen = Name;
            }
        }
    }

    public ObservableCollection<string> SegmentFileTimes
    {
        get => _SegmentFileTimes;
        set => Set(ref _SegmentFileTimes, value);
    }

    public string SelectedSegmentFileTime
    {
        get => _SelectedSegmentFileTime;
        set
        {
            Set(ref _SelectedSegmentFileTime, value);
            if (value is { } Name && Name.IsNotEmptyItems())
            {
                AppGlobalSettings.ffmpeg_segment_time_file = Name;
            }
        }
    }

    public ObservableCollection<string> SourceLanguages
    {
        get => _sourceLanguages;
        set => Set(ref _sourceLanguages, value);
    }

    public string SelectedSourceLanguage
    {
        get => _selectedSourceLanguage;
        set
        {
            Set(ref _selectedSourceLanguage, value);
            // Performs a reverse lookup from display name to key. For example, with
            // {"en":"English"} and "English" selected, "en" is stored. A null, empty or unknown
            // name falls through and stores "Auto".
            if (value is string name)
            {
                if (name.IsNotEmptyItems()) {
                    if (_dict_SourceLanguages.FirstOrDefault(c => c.Value == name).Key is string k) {
                        AppGlobalSettings.WhisperSourceLanguage = k;
                        return;
                    }
                }
            }
            AppGlobalSettings.WhisperSourceLanguage = "Auto";
            
               
        }
    }

    public override async Task LoadAsync()
    {
        using (MakeBusy())
        {
            using (customEvent.StartOp("SubtitleGeneratorViewModel_LoadAsync"))
            {
                // This is awaited before the models folder is scanned, so the scan below runs only
                // after that call completes.
                await GPTCommon.GetCurrentModelGPTPathAsync();
                // Only files matching ggml-*.bin are listed, by file name. The stored model is
                // reselected if present; otherwise the first file is used, or null when the folder
                // has none.
                var files = Directory.GetFiles(AppGlobalSettings.LlamaModelsFolder, "ggml-*.bin");
                Options.Clear();
                Options.AddRange(files.Select(c => new FileInfo(c).Name));
                SelectedOption = Options.FirstOrDefault(c => c == AppGlobalSettings.WhisperModelName);
                if (SelectedOption == null)
                {
                    SelectedOption = Options.FirstOrDefault();
                }

                SubtitleFormats.Clear();
                // A non-empty feature flag replaces the built-in comma-separated format list.
                SubtitleFormats.AddRange(extensionfeatureflag.GetFeatureFlag("SubtitleFormats").IfEmptyUse("srt,ass,vtt,ssa,lrc").Split(','));
                SelectedSubtitleFormat = AppGlobalSettings.WhisperSubtitleFormat;

                // The default maximum-length list is the translated "Auto" entry followed by the
                // numbers 1 to 50.
                var items = string.Join(',', Enumerable.Range(1, 50).Select(c => c.ToString()).Prepend("Auto".Translate()));
                MaxLength.Clear();
                MaxLength.AddRange(extensionfeatureflag.GetFeatureFlag("WhisperMaxLength").IfEmptyUse(items).Split(','));

                Runtimes.Clear();
                // On the macOS build the only runtime offered is "Metal". Elsewhere the runtimes
                // are the subfolder names of the whisper.cpp resource folder.
                if (AppGlobalSettings.IsSkiaMacOSApp) {
                    Runtimes.AddRange("Metal".AsArrayEX());
                }
                else
                {
                    var folders = Directory.GetDirectories(NativeResource.whispercppFolder).Select(c => new DirectoryInfo(c).Name).ToArray();
                    Runtimes.AddRange(folders);
                }
                // An empty stored value falls back to the first list entry, which is the
                // translated "Auto" entry when no flag is set.
                SelectedMaxLength = AppGlobalSettings.WhisperSourceMaxLen.IfEmptyUse(MaxLength.FirstOrDefault());
                SelectedRuntime = AppGlobalSettings.WhisperCppMainFolder;

                SegmentFileTimes.Clear();
                SegmentFileTimes.AddRange(extensionfeatureflag.GetFeatureFlag("SegmentFileTimes").IfEmptyUse("00:00:10,00:00:20,00:00:30,00:01:00,00:02:00,00:03:00,00:05:00,00:10:00").Split(','));
                SelectedSegmentFileTime = AppGlobalSettings.ffmpeg_segment_time_file;

                var json = extensionfeatureflag.GetFeatureFlag("WhisperSourceLanguages");
                if (json is { } && json.IsNotEmptyItems())
                {
                    // The flag holds base64-encoded JSON of key to display name. If the flag is
                    // empty or decodes to no entries, the language list and dictionary are left as
                    // they were.
                    var x = json.FromBase64().FromJSONObject<Dictionary<string, string>>();
                    if (x.IsNotEmptyItems())
                    {
                        this._dict_SourceLanguages = x;
                        var savedSourceLanguage = AppGlobalSettings.WhisperSourceLanguage;
                        SourceLanguages.Clear();
                        SourceLanguages.AddRange(x.Values);
                        // The saved key is shown as its display name. A missing key yields "Auto",
                        // which the setter then looks up in reverse and stores again.
                        this.SelectedSourceLanguage = x.TryGetValue(savedSourceLanguage).IfEmptyUse("Auto");
                    }
                }
            }
        }
    }

    /// <summary>
    /// The progress bar appears once a duration is known. It stays indeterminate until Position has
    /// moved Percentage above zero.
    /// </summary>
    public bool ShouldShowProgrossBar => this.Duration != TimeSpan.Zero;
    public bool IsIndeterminate => this.Percentage == 0;

    void InitCommands()
    {
        // Does nothing without a SelectedItem. It reads the item's duration, resets Position, and
        // starts a session only when that duration is positive.
        RecodingCommand = new SimpleCommand(async (_) =>
        {
            using var op = customEvent.StartOp("SubtitleGeneratorViewModel_RecodingCommand");
            using (MakeBusy())
            {
                if (SelectedItem != null)
                {
                    Position = TimeSpan.Zero;
                    var pItem = new PlaylistItem(SelectedItem.Id);
                    Duration = await pItem.GetDurationAsync();
                    this.RaisePropertyChanged(nameof(ShouldShowProgrossBar));
                    if (Duration > TimeSpan.Zero)
                    {
                        var audioFolder = Path.GetTempPath();
                        var sessionId = Guid.NewGuid();
                        // Each session gets its own folder, whisper_sessions/<new GUID>, under the
                        // system temp path. The parent folder is created on first use.
                        var sd_unf = Path.Combine(audioFolder, "whisper_sessions");
                        if (!Directory.Exists(sd_unf))
                        {
                            Directory.CreateDirectory(sd_unf);
                        }
                        var sd = Path.Combine(sd_unf,sessionId.ToString());
                        Directory.CreateDirectory(sd);
                        _audioSessionDir = new AudioSessionDir(null, sessionId.ToString(), sd);
                        AudioSessionArrivalSetup(_audioSessionDir,
                            c =>
                            {
                                // Formats each segment as a display line, for example "[00:01:05 -
                                // 00:01:09] hello".
                                return $"[{c.StartTime.ToString(@"hh\:mm\:ss")} - {c.EndTime.ToString(@"hh\:mm\:ss")}] {c.Text}";
                            });
                        // Of the two callbacks, the first only stops the session. The second
                        // marshals to the UI thread, stops the session, and then builds and saves
                        // subtitles for SelectedItem.Id.
                        _audioSessionDir.Start(null, () =>
                        {
                            StopCommand?.Execute(null);
                        }, () =>
                        {
                            IOC.RunAtUI(async () =>
                            {
                                StopCommand?.Execute(null);
                                await AddEditorCommandButtonAsync(SelectedItem.Id);
                            });
                        }, pItem, true);
                        this.RaisePropertyChanged(nameof(IsRecording));
                    }
                }
            }
        });

        StopCommand = new SimpleCommand(async (_) =>
        {
            using (customEvent.StartOp("SubtitleGeneratorViewModel_StopCommand"))
            {
                using (MakeBusy())
                {
                    // This also runs when no session exists; in that case it only resets the field
                    // and refreshes IsRecording.
                    if (_audioSessionDir != null)
                    {
                        _audioSessionDir.Dispose();
                    }

                    _audioSessionDir = null;
                    this.RaisePropertyChanged(nameof(IsRecording));
                   
                }
            }
        });

        PickLocalFileCommand = new SimpleCommand(async (_) =>
        {
            using var op = customEvent.StartOp("SubtitleGeneratorViewModel_PickLocalFileCommand");
            using (MakeBusy())
            {
                await PickFileToUseAsync();
                // Texts is cleared after the picker closes, whether or not a file was chosen.
                Texts.Clear();
            }
        });
    }

    /// <summary>
    /// A least-squares line y = m·x + c is fitted through the points, and the x at which y equals
    /// yValue is returned. For example, points (10,20) and (20,40) give m = (2·1000 − 30·60)/(2·500
    /// − 900) = 2 and c = 0, so yValue 100 returns 50. With a single point, both numerator and
    /// denominator are zero, so the result is NaN.
    /// </summary>
    public static double PredictX(Dictionary<double, double> xyPoints, double yValue)
    {
        double sumX = 0, sumY = 0, sumXY = 0, sumX2 = 0;
        foreach (var xy in xyPoints)
        {
            double x = xy.Key, y = xy.Value;
            sumX += x;
            sumY += y;
            sumXY += x * y;
            sumX2 += x * x;
        }
        var n = (double)xyPoints.Count;

        // y = mx + c
        var m = (n * sumXY - sumX * sumY) / (n * sumX2 - sumX * sumX);
        var c = (sumY - m * sumX) / n;
        return (yValue - c) / m;
    }

    public TimeSpan Position;

    public TimeSpan Duration;

    /// <summary>
    /// Position as a share of Duration, capped at 100. For example, 30 s of 120 s gives 25.
    /// </summary>
    public double Percentage
    {
        get
        {
            if (Duration > TimeSpan.Zero)
            {
                return Math.Min((Position.TotalSeconds / Duration.TotalSeconds) * 100.0, 100);
            }

            return 0;
        }
    }

    public string ETA
    {
        get
        {
            // Empty until a duration is known and at least one progress sample exists.
            if (Duration > TimeSpan.Zero && _steps.IsNotEmptyItems())
            {
                // A stopped stopwatch means the session has finished, so the total elapsed time is
                // shown instead of an estimate.
                if (!_stopwatch.IsRunning)
                {
                    var elapsedStr = TimeSpanHumanizeExtensions.Humanize(_stopwatch.Elapsed, 1, null, Humanizer.Localisation.TimeUnit.Week, Humanizer.Localisation.TimeUnit.Second);
                    return $"{"WhisperUI_Code_TotalTimeSpent".Translate()}: {elapsedStr}";
                }


                // Predicts the elapsed time at which Position reaches Duration. For example, with
                // m = 2 and Duration 100 s the predicted finish is 50 s; at 20 s elapsed the shown
                // difference is 30 seconds, and it is negative while the finish lies ahead. A
                // single sample gives NaN and an empty result.
                var new_x = PredictX(_steps, this.Duration.TotalSeconds);
                if (!double.IsNaN(new_x))
                {
                    var timeArrive = TimeSpanHumanizeExtensions.Humanize(_stopwatch.Elapsed - TimeSpan.FromSeconds(new_x), 1, null, Humanizer.Localisation.TimeUnit.Week, Humanizer.Localisation.TimeUnit.Second);
                    return $"{"WhisperUI_Code_ExpectTimeArrival".Translate()}: {timeArrive}";
                }
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Serializes arrival handling, so each batch updates the transcript list, Position, samples
    /// and Texts together.
    /// </summary>
    public static object _locker = new();

    Stopwatch _stopwatch;

    /// <summary>
    /// Restarts the stopwatch and clears old samples before subscribing, so the ETA only reflects
    /// the current session. Each arrival is handled on the UI thread.
    /// </summary>
    private void AudioSessionArrivalSetup(AudioSessionDir dir, Func<TypedTranscript.Segment, string> callback)
    {
        _stopwatch = Stopwatch.StartNew();
        _steps.Clear();
        this.RaisePropertyChanged(nameof(ETA));

        dir.Arrived += (a, b) =>
        {
            IOC.RunAtUI(() =>
            {
                lock (_locker)
                {
                    if (b.Value is TypedTranscript e)
                    {
                        // Every transcript is kept for the final merge, even one whose segments
                        // produce no text.
                        this.TypedTranscripts.Add(e);
                        // Position advances to the latest segment end time in the batch; it stays
                        // unchanged when there are no segments.
                        this.Position = e?.Segments?.Select(c => c.EndTime).DefaultIfEmpty(this.Position).Max() ?? this.Position;
                        if (e?.Segments?.Select(c => callback?.Invoke(c) ?? c.Text).Where(c => c.IsNotEmptyItems()).ToArray() is { } newTexts)
                        {
                           
                            if (newTexts.IsNotEmptyItems())
                            {
                                this.RaisePropertyChanged(nameof(ETA));
                                this.RaisePropertyChanged(nameof(IsIndeterminate));
                                this.RaisePropertyChanged(nameof(Percentage));
                                // A sample is recorded only for batches with text. Two batches at
                                // the same elapsed second overwrite each other.
                                _steps[_stopwatch.Elapsed.TotalSeconds] = this.Position.TotalSeconds;
                                Texts.Add(string.Join(Environment.NewLine, newTexts));
                            }
                        }
                    }
                }
            });
        };
    }

    public async Task AddEditorCommandButtonAsync(string fileName)
    {
        // Forces progress to 100% when a duration is known. Stopping the stopwatch switches ETA to
        // total time spent.
        if(Duration!=TimeSpan.Zero)
        {
            Position = Duration;
            this.RaisePropertyChanged(nameof(Percentage));
        }
        _stopwatch?.Stop();
        this.RaisePropertyChanged(nameof(ETA));

        var item = new AudioDevice()
        {
            Id = GotoEditor,
            Name = GotoEditor.Translate(),
            Description = fileName,
            TypedTranscripts = this.TypedTranscripts?.ToArray()
        };
        // The transcripts are snapshotted into the item before the live list is cleared, so the
        // merge below uses the session's full set.
        TypedTranscripts.Clear();
        if (item.TypedTranscripts.IsNotEmptyItems())
        {
            // Clones the first transcript through a JSON round trip to keep its other fields. Its
            // segments are then replaced by all segments from every batch, sorted by start time.
            var p = item.TypedTranscripts!.First().ToJSONString().FromJSONObject<TypedTranscript>();
            p.Segments = item.TypedTranscripts!.SelectMany(c => c.Segments).OrderBy(c => c.StartTime).ToArray();
            var convejson = p.ToJSONString(true, true);
            FileInfo wavFile = new FileInfo(fileName);//.wav
            // The output name is the input's base name plus the configured format. For example,
            // "talk.wav" with "srt" becomes "talk.srt".
            var srtFile = System.IO.Path.GetFileNameWithoutExtension(wavFile.Name) + "." + AppGlobalSettings.WhisperSubtitleFormat;
            var filePath = await CLIToolBox.ConvertToSubtitleAsync(convejson);
            // On macOS nothing is written automatically; the dialog offers to copy the converted
            // file to a picked location or to open it.
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
               await WinUI3Helper.DisplayDialogAsync(this.GetXamlRootCallback.Invoke(), "SRTGen_TaskCompleted".Translate(), string.Empty,
                   new("SRTGen_SaveAs".Translate(), async () =>
                   {
                       using var op = customEvent.StartOp("SubtitleGeneratorViewModel_SaveAs");
                       if (filePath.IsNotEmptyItems())
                       {
                           var savePicker = new Windows.Storage.Pickers.FileSavePicker();
                           savePicker.SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.Downloads;
                           savePicker.SuggestedFileName = srtFile;
                           GlobalApp.Initialize(savePicker);
                           savePicker.FileTypeChoices.Add(AppGlobalSettings.WhisperSubtitleFormat, new List<string>() { "." + AppGlobalSettings.WhisperSubtitleFormat });
                           var file = await savePicker.PickSaveFileAsync();
                           if (file != null)
                           {
                               System.IO.File.Copy(filePath, file.Path, true);
                           }
                       }
                   }),
                   new("SRTGen_EditFile".Translate(), async () =>
                   {
                       await GlobalApp.OpenFileAsync(filePath);
                   }));
            }
            else
            {
                // Elsewhere the subtitle is written next to the input file. If conversion returned
                // no path, the merged JSON is written under the subtitle name instead.
                var parentFolder = wavFile.Directory.FullName;
                var srtFullFile = System.IO.Path.Combine(parentFolder, srtFile);
                if (filePath.IsNotEmptyItems())
                {
                    System.IO.File.Copy(filePath, srtFullFile, true);
                }
                else
                {
                    await System.IO.File.WriteAllTextAsync(srtFullFile,convejson,Encoding.UTF8);
                }

                // The editor button is added only when a notepad is available; otherwise it is
                // passed as null.
                await WinUI3Helper.DisplayDialogAsync(this.GetXamlRootCallback.Invoke(), "SAVESUCCESS".Translate(), srtFullFile,
                    new("DLUI_RevealExplorer".Translate(), async () =>
                    {
                        if (AppGlobalSettings.IsSkiaMacOSApp)
                        {
                            await GlobalApp.OpenFileAsync(srtFullFile);
                        }
                        else
                        {
                            await Windows.System.Launcher.LaunchFolderPathAsync(parentFolder);
                        }
                    }), GlobalApp.HasNotepad ? new("DLUI_EditNotePad".Translate(), async () =>
                    {
                        GlobalApp.DisplayNotePad(srtFullFile);
                    }) : null);
            }
            
        }
    }

    public AudioDevice SelectedItem
    {
        get => _item;
        // Setting the item also schedules its Update on the UI thread.
        set {
            Set(ref _item, value);
            IOC.RunAtUI(() =>
            {
                _item?.Update();
            });
        }
    }

    AudioDevice _item;

    async Task PickFileToUseAsync()
    {
        var picker = new Windows.Storage.Pickers.FileOpenPicker();
        // The "*" filter allows any file type. If the picker is cancelled, SelectedItem is left
        // unchanged.
        picker.FileTypeFilter.Add("*");
        GlobalApp.Initialize(picker);
        var file = await picker.PickSingleFileAsync();
        if (file != null)
        {
            filePickerItem.Id = file.Path;
            SelectedItem = filePickerItem;
            this.RaisePropertyChanged(nameof(IsRecording));
        }
    }
}
