/*
 * Turns prompt text into a WAV file by running the external executable at
 * NativeResource.piperPathExe, and lets the user pick examples, generate, play back and export the
 * result. InitCommands builds the page commands. GenerateNowCommand checks inputs with GuardAsync
 * and calls TryCreateVoiceAsync, which runs the executable, watches a fresh temp folder for the
 * written .wav and returns its path. Generated paths go into a static cache keyed by hashes of
 * prompt, voice and model. Each run registers a CancellationTokenSource in cancelTokens, so
 * pressing GenerateNow again while IsResponding cancels all running generations.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml.Controls;
using Newtonsoft.Json;
using SCORPIOXINC.Toolkit;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;
using Windows.Media.Devices;

namespace WhisperUI
{
	public class FasterTTSPageViewModel : ViewModelBase
	{
        /// <summary>
        /// Static, so it points at whichever instance was constructed last.
        /// </summary>
        public  static FasterTTSPageViewModel Instance;

        public SimpleCommand ExampleCommand;
        public SimpleCommand ExportCommand;
        public SimpleCommand PlaybackCommand;
        public SimpleCommand GenerateNowCommand;
        public SimpleCommand SendCommand;
        public Func<string> GetTextCallback;
        public Action<string> SetTextCallback;
        string myVar;
        /// <summary>
        /// Supplied by the view; every dialog shown by the commands and by GuardAsync calls it, so
        /// it must be set before those commands run.
        /// </summary>
        public Func<Microsoft.UI.Xaml.XamlRoot> GetXamlRootCallback;
        /// <summary>
        /// Example voice chosen in ExampleCommand; when set, its file in the current model folder
        /// replaces the "./" + Description path, unless ModelPath is set.
        /// </summary>
        private FastTTSItem? fastTTSItem;
        private Action _cancelResponseCallback;
        private readonly ICustomEvent customEvent;
        private readonly IMediaPlayerInstance mediaPlayerInstance;

        private string? _item;
        private string? _itemOutputReferenceAudioPath;
        private bool _isResponding;
        private bool _isReady;
        public INavigation Navigation { get; }
        public IWindowAccessor WindowAccessor { get; }
        /// <summary>
        /// Voice file name; it is also used to build the fallback model path "./" + Description in
        /// TryCreateVoiceAsync.
        /// </summary>
        public string Description { get; set; } = "en_GB-alan-medium.onnx";

        public ObservableCollection<object> Templates = new ObservableCollection<object>();
        /// <summary>
        /// One token source per generation, keyed by a new GUID; entries are only removed when
        /// GenerateNowCommand cancels and clears the map.
        /// </summary>
        private ConcurrentDictionary<string, CancellationTokenSource> cancelTokens = new ConcurrentDictionary<string, CancellationTokenSource>();

        public FasterTTSPageViewModel(INavigation navigation, ICustomEvent customEvent,IWindowAccessor windowAccessor,IMediaPlayerInstance mediaPlayerInstance)
        {
			Instance = this;
            Navigation = navigation;
            this.customEvent = customEvent;
            WindowAccessor = windowAccessor;
            this.mediaPlayerInstance = mediaPlayerInstance;
            UseLocalDispather = true;
            InitCommands();
        }

        public  string PromptText { get; set; }
        public IRelativeProgressBar RelativeProgress { get; set; }

        private void InitCommands()
        {
            ExampleCommand = new SimpleCommand(async (param) =>
            {
                using var op = customEvent.StartOp("FasterTTSPageViewModel_ExampleCommand");
                using var __ = MakeBusy();

                var selector = new ListItemSelectorControl();
                // The command parameter "Prompt" switches the selector to example prompts; any
                // other value picks example voices.
                selector.IsPrompt = param?.ToString() == "Prompt";

                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(), "VoiceMaker_Examples".Translate(), selector, new(
                    "SelectMultiple".Translate(), async () =>
                    {
                        if (selector.SelectText.IsNotEmptyItems())
                        {
                            if (selector.IsPrompt)
                            {
                                PromptText = selector.SelectText;
                                RaisePropertyChanged(nameof(PromptText));
                            }
                            else if (selector.SelectItem != null)
                            {
                                // A chosen voice is taken only if its file exists in the current
                                // model folder; otherwise the selection is dropped without a
                                // message.
                                if (File.Exists(Path.Combine(await GPTCommon.GetCurrentModelGPTPathAsync(), selector.SelectItem.FileName)))
                                {
                                    fastTTSItem = selector.SelectItem;
                                    Description = selector.SelectItem.key;
                                    RaisePropertyChanged(nameof(Description));
                                }
                            }
                        }
                    },null),null,
                    new("DLUI_Cancel".Translate(), () => { })
                    );
            });

            PlaybackCommand = new SimpleCommand(async (param) =>
            {
                using var op = customEvent.StartOp("FasterTTSPageViewModel_PlaybackCommand");
                using var __ = MakeBusy();

                // Acts only for the "Output" parameter and only after an output file has been
                // generated.
                if (param?.ToString() == "Output"
                  && OutputReferenceAudioPath.IsNotEmptyItems())
                    await GlobalApp.OpenFileAsync(OutputReferenceAudioPath);
            });

            ExportCommand = new SimpleCommand(async (param) =>
            {
                using var op = customEvent.StartOp("FasterTTSPageViewModel_ExportCommand");

                // Inputs are checked before MakeBusy, so the busy state is not held while a
                // validation dialog is open.
                if (await GuardAsync())
                {
                    using var __ = MakeBusy();

                    if (OutputReferenceAudioPath.IsNotEmptyItems())
                    {
                        var filePicker = new Windows.Storage.Pickers.FileSavePicker
                        {
                            SuggestedFileName = Path.GetFileNameWithoutExtension(OutputReferenceAudioPath)
                        };
                        GlobalApp.Initialize(filePicker);
                        filePicker.FileTypeChoices.Add("wav", new List<string>() { ".wav" });

                        if (await filePicker.PickSaveFileAsync() is Windows.Storage.StorageFile file)
                        {
                            // Copies the whole generated WAV into the picked file; if the picker
                            // is dismissed, nothing is written.
                            File.WriteAllBytes(file.Path, File.ReadAllBytes(OutputReferenceAudioPath));
                        }
                    }
                }
            });

            GenerateNowCommand = new SimpleCommand(async (_) =>
            {
                using var op = customEvent.StartOp("FasterTTSPageViewModel_GenerateNowCommand");

                // While a generation runs, the same command cancels instead: it stops the progress
                // bar, cancels every registered token and empties the map.
                if (IsResponding)
                {
                    RelativeProgress.Cancel();

                    foreach (var item in cancelTokens)
                    {
                        item.Value.Cancel();
                    }
                    cancelTokens.Clear();
                }
                else
                {
                    using var __ = MakeBusy();

                    if (await GuardAsync())
                    {
                        try
                        {
                            // False means the prompt is plain text, and TryCreateVoiceAsync wraps
                            // it as JSON.
                            var file = await TryCreateVoiceAsync(false);
                            if (file.IsNotEmptyItems())
                            {
                                mediaPlayerInstance.Play(file);
                                // Playback starts before the path is stored, so PlaybackCommand
                                // and ExportCommand see the new file only after this line.
                                OutputReferenceAudioPath = file;
                            }
                        }
                        catch (Exception ex)
                        {
                            customEvent.TrackError(ex);
                        }
                    }
                }
            });

            SendCommand = new SimpleCommand(async (_) =>
            {
                // Only opens a telemetry operation; it has no other effect.
                using var op = customEvent.StartOp("FasterTTSPageViewModel_SendCommand");
            });
        }

        /// <summary>
        /// Returns false after showing a dialog for the first missing input, checking the prompt
        /// before the voice; returns true only when both are non-empty.
        /// </summary>
        private async Task<bool> GuardAsync()
        {
            if (PromptText.IsEmptyItems())
            {
                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(), "VoiceMaker_Prompt".Translate(), "VoiceMaker_PromptDesc".Translate());
                return false;
            }

            if (Description.IsEmptyItems())
            {
                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(), "VoiceMaker_Description".Translate(), "VoiceMaker_DescriptionDesc".Translate());
                return false;
            }

            return true;
        }

        public string? OriginalAudioPath
        {
	        get => _item;
	        // The backing field is named _item even though it holds the original audio path.
	        set => Set(nameof(OriginalAudioPath), ref _item, value);
        }
        public  string? OutputReferenceAudioPath
        {
            get => _itemOutputReferenceAudioPath;
            set => Set(nameof(OutputReferenceAudioPath), ref _itemOutputReferenceAudioPath, value);
        }
        public  bool IsResponding
        {
            get => _isResponding;
            set => Set(nameof(IsResponding), ref _isResponding, value);
        }
        public bool IsReady
        {
            get => _isReady;
            set => Set(nameof(IsReady), ref _isReady, value);
        }
        public string? SessionID { get; set; }
        public string ModelPath { get; set; }

        /// <summary>
        /// Static, so generated paths are shared by every instance for the life of the process.
        /// </summary>
        static Dictionary<string, string> _cache = new Dictionary<string, string>();
        /// <summary>
        /// Returns the path of a non-empty generated WAV, or null when prompt or voice is empty or
        /// no file appears during polling.
        /// </summary>
        public async Task<string?> TryCreateVoiceAsync(bool alreadyJSON)
        {
            var dict = new Dictionary<string, string>
            {
                [nameof(PromptText)] = PromptText,
                [nameof(Description)] = Description,
                [nameof(SessionID)] = SessionID,
            };
            // Disposed in the finally block on every exit, including a cache hit and a null
            // result; it clears IsResponding, stops progress and sends dict as telemetry.
            var running = new SafeDisposableAction(() =>
            {
                IsResponding = false;
                RelativeProgress?.Stop();
                customEvent.TrackEvent("FastTTSCreateVoice", dict);
            });

            try
            {
                if (PromptText.IsNotEmptyItems()
                && Description.IsNotEmptyItems())
                {
                    var sw = Stopwatch.StartNew();
                    // Concatenates three stable hashes; for example, prompt "12", voice "34" and
                    // model "56" give the key "123456", so a change to any of them misses the
                    // cache.
                    string cacheKey = $"{PromptText.GetStringStableHashCode()}{Description.GetStringStableHashCode()}{ModelPath.GetStringStableHashCode()}";
                    var cacheFile = _cache.GetStringValueByKey(cacheKey);
                    if (cacheFile.IsNotEmptyItems())
                    {
                        // A cache hit returns before IsResponding is set or the executable runs.
                        return cacheFile;
                    }
                    IsResponding = true;
                    RelativeProgress?.Start();
                    using var op = customEvent.StartOp("FasterTTSPageViewModel_TryCreateVoiceAsync");

                    string currentGuidKey = Guid.NewGuid().ToString();
                    // Registered before the run so a second GenerateNow press can cancel it
                    // through cancelTokens.
                    var cancelToken = cancelTokens[currentGuidKey] = new CancellationTokenSource();
                    var token = cancelToken.Token;

                    string? changedPath = null;
                    // A new empty folder per run means the watcher sees only files written by this
                    // run.
                    string tempFolderPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                    Directory.CreateDirectory(tempFolderPath);

                    Console.WriteLine("Temporary folder created at: " + tempFolderPath);
                    using var watcher = new FileSystemWatcher();
                    watcher.Path = tempFolderPath;

                    watcher.NotifyFilter = NotifyFilters.LastAccess
                                             | NotifyFilters.LastWrite
                                             | NotifyFilters.FileName
                                             | NotifyFilters.DirectoryName;
                    watcher.Filter = "*.wav";
                    // Only Changed events are handled; the last reported path wins.
                    watcher.Changed += (a, b) => { changedPath = b.FullPath; };

                    watcher.EnableRaisingEvents = true;

                    // Model path precedence is ModelPath, then the selected example voice file,
                    // then "./" + Description.
                    string path = "./" + Description;
                    if (fastTTSItem != null){
                        path = Path.Combine(await GPTCommon.GetCurrentModelGPTPathAsync(), fastTTSItem.FileName);
                    }
                    List<string> arguments = new List<string>();
                    arguments.Add("--model");
                    if (ModelPath.IsNotEmptyItems()){
                        arguments.Add(ModelPath);
                    }
                    else {
                        arguments.Add(path);
                    }
                    // The resulting argument list looks like: --model <model> --json-input
                    // --output_dir <tempFolder>.
                    arguments.Add("--json-input");
                    arguments.Add("--output_dir");
                    arguments.Add(tempFolderPath);
                    string? dir = NativeResource.piperPathExeDir;
                        // With alreadyJSON true the prompt is passed unchanged; otherwise Hello
                        // becomes {"text":"Hello"}.
                        await CLIToolBox.ExecuteCLIAsync(arguments.ToArray(), NativeResource.piperPathExe, null, token, dir, (alreadyJSON ? PromptText : JsonConvert.SerializeObject(new { text = PromptText }, Formatting.None)), null);
                        // Records the time from the stopwatch start to the end of the process
                        // call, for telemetry.
                        dict["compltetime"] = sw.ElapsedMilliseconds.ToString();
                        // Polls up to 100 times at 100 ms, about 10 seconds after the call
                        // returns, waiting until the watched file exists and is non-empty.
                        for (int i = 0; i < 100; i++)
                        {
                            if (changedPath.IsNotEmptyItems()
                                && File.Exists(changedPath)
                                && new FileInfo(changedPath).Length > 0)
                            {
                                dict["ResultPath"] = changedPath;
                                // Only a confirmed non-empty file is cached, so failed runs are
                                // retried next time.
                                _cache[cacheKey] = changedPath;
                                return changedPath;
                            }

                            await Task.Delay(100);
                        }
                }
                // Reached when inputs are empty or polling found no usable file.
                return null;
            }
            finally
            {
                running.Dispose();
            }
        }

        public override async Task LoadAsync()
        {
            using var __ = MakeBusy();
            using var op = customEvent.StartOp("FasterTTSPageViewModel_LoadAsync");

            // A new session ID on each load; it is included in every FastTTSCreateVoice telemetry
            // event.
            SessionID = Guid.NewGuid().ToString();
            
            IsReady = true;
        }
    }
}
