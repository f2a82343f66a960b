/*
 * A view model for a page that turns a prompt and a description into a generated wav file by
 * running a Python program, then plays or exports that file. The constructor builds every command
 * through InitCommands. GenerateNowCommand checks the inputs with GuardAsync and then calls
 * TryCreateVoiceAsync. If it is invoked again while IsResponding is set, it cancels the run
 * instead. TryCreateVoiceAsync, the commands and LoadAsync share cancelTokens, _cache,
 * OutputReferenceAudioPath and the SessionID that LoadAsync creates for tracking.
 */
using dalnefen.Toolkit14;
using CliWrap;
using Whisper.net.Wave;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using DORTAREL.Toolkit.Std;
using Microsoft.Windows.System;
using MonoTorrent;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.System;
using WinUIEx;

namespace WhisperUI;

public class VoiceMakerPageViewModel : ViewModelBase
{
    /// <summary>
    /// Set in the constructor, so it always refers to the most recently constructed view model.
    /// </summary>
    public static VoiceMakerPageViewModel Instance = null!;

    #region 命令  

    public INavigation Navigation { get; }
    public IWindowAccessor WindowAccessor { get; }
    public ObservableCollection<object> Templates = [];

    #endregion  
    public SimpleCommand ExampleCommand = null!;
    public SimpleCommand ExportCommand = null!;
    public SimpleCommand PlaybackCommand = null!;
    public SimpleCommand GenerateNowCommand = null!;
    public SimpleCommand SendCommand = null!;
    public Func<string> GetTextCallback = null!;
    public Action<string> SetTextCallback = null!;
    string myVar = null!;
    /// <summary>
    /// Must be assigned by the view before any command that shows a dialog runs, because
    /// ExampleCommand, GuardAsync and TryCreateVoiceAsync call it without a null check.
    /// </summary>
    public Func<XamlRoot> GetXamlRootCallback = null!;
    Action _cancelResponseCallback = null!;
    readonly ICustomEvent customEvent;
    readonly IMediaPlayerInstance mediaPlayerInstance;
    #region 组件计时器2

    /// <summary>
    /// Holds one cancellation source per generation run, keyed by a new GUID, so that
    /// GenerateNowCommand can cancel all running generations at once.
    /// </summary>
    ConcurrentDictionary<string, CancellationTokenSource> cancelTokens = new();
    #endregion

    #region 缓存

    /// <summary>
    /// Maps the combined stable hashes of the prompt and description to the path of the wav
    /// produced for them, for as long as this view model lives.
    /// </summary>
    Dictionary<string, string> _cache = new();
    #endregion
    public VoiceMakerPageViewModel(INavigation navigation, ICustomEvent customEvent, IWindowAccessor windowAccessor, IMediaPlayerInstance mediaPlayerInstance)
    {
        Instance = this;
        Navigation = navigation;
        this.customEvent = customEvent;

        WindowAccessor = windowAccessor;
        this.mediaPlayerInstance = mediaPlayerInstance;
        UseLocalDispather = true;
        InitCommands();
    }

    /// <summary>
    /// These are plain auto-properties with no change notification, so code that assigns them must
    /// call RaisePropertyChanged itself, as ExampleCommand does.
    /// </summary>
    public string PromptText { get; set; }
    public string Description { get; set; }

    /// <summary>
    /// Must be assigned before a generation starts or is cancelled, since both paths call it
    /// directly.
    /// </summary>
    public IRelativeProgressBar RelativeProgress { get; set; }

    /// <summary>
    /// Returns the path of the chosen file, or null when the user dismisses the picker; the "*"
    /// filter allows any file type.
    /// </summary>
    async Task<string> PickFileToUseAsync()
    {
        FileOpenPicker picker = new FileOpenPicker
        {
            ViewMode = PickerViewMode.Thumbnail,
            SuggestedStartLocation = PickerLocationId.VideosLibrary
        }; GlobalApp.Initialize(picker);
        picker.FileTypeFilter.Add("*");
        var file = await picker.PickSingleFileAsync();
        if (file != null) return file.Path;
        else return null;
    }

    void InitCommands()
    {
        // A parameter of "Prompt" sends the chosen example to PromptText; any other value,
        // including null, sends it to Description. An empty selection changes nothing.
        ExampleCommand = new SimpleCommand(async param =>
        {
            using var operation = customEvent.StartOp($"{nameof(VoiceMakerPageViewModel)}_{nameof(ExampleCommand)}");
            using var _ = MakeBusy();
            ListItemSelectorControl selectControl = new();
            selectControl.IsPrompt = param?.ToString() == "Prompt";
            await WinUI3Helper.DisplayDialogAsync(this.GetXamlRootCallback(), "VoiceMaker_Examples".Translate(), selectControl,
                  new WinUI3Helper.DialogButtonAction("SelectMultiple".Translate(),
                      () =>
                      {
                          if (selectControl.SelectText.IsNotEmptyItems())
                          {

                              if (selectControl.IsPrompt)
                              {
                                  PromptText = selectControl.SelectText;
                                  RaisePropertyChanged(nameof(PromptText));
                                  // Returning here stops a prompt selection from also overwriting
                                  // Description.
                                  return;
                              }
                              Description = selectControl.SelectText;
                              RaisePropertyChanged(nameof(Description));
                          }
                      }),
                  null, new WinUI3Helper.DialogButtonAction("DLUI_Cancel".Translate(), () => { }));
            return;
        });

        // Does something only when the parameter is "Output" and a generated file exists. On Skia
        // macOS the file plays inside the app; elsewhere it is handed to the system's default
        // application.
        PlaybackCommand = new SimpleCommand(async param =>
        {
            using var operation = customEvent.StartOp($"{nameof(VoiceMakerPageViewModel)}_{nameof(PlaybackCommand)}");
            using var _ = MakeBusy();
            if (param?.ToString() == "Output" && OutputReferenceAudioPath.IsNotEmptyItems())
            {
                if (AppGlobalSettings.IsSkiaMacOSApp)
                {
                    await mediaPlayerInstance.PlayAsync(OutputReferenceAudioPath);
                    return;
                }
                await GlobalApp.OpenFileAsync(OutputReferenceAudioPath);
            }
            return;
        });

        ExportCommand = new SimpleCommand(async param =>
        {
            using var operation = customEvent.StartOp($"{nameof(VoiceMakerPageViewModel)}_{nameof(ExportCommand)}");
            // Export requires both inputs to be filled in, even though it only copies the file
            // that already exists.
            if (!await GuardAsync()) return;
            using var _ = MakeBusy();
            if (OutputReferenceAudioPath.IsNotEmptyItems())
            {
                var picker = new FileSavePicker { SuggestedFileName = new FileInfo(OutputReferenceAudioPath).Name };
                GlobalApp.Initialize(picker);
                picker.FileTypeChoices.Add("wav", new List<string> { ".wav" });
                var file = await picker.PickSaveFileAsync();
                if (file != null)
                {
                    // Reads the whole file into memory and overwrites the chosen destination.
                    System.IO.File.WriteAllBytes(file.Path, System.IO.File.ReadAllBytes(OutputReferenceAudioPath));
                }
            }
        });

        GenerateNowCommand = new SimpleCommand(async _ =>
        {
            using var operation = customEvent.StartOp($"{nameof(VoiceMakerPageViewModel)}_{nameof(GenerateNowCommand)}");
            // Invoking the command while a run is active acts as cancel: it stops the progress
            // bar, cancels and clears every registered token source, and returns without starting
            // a new run.
            if (IsResponding)
            {
                RelativeProgress.Cancel();
                foreach (var cancelTokenSource in cancelTokens)
                {
                    cancelTokenSource.Value.Cancel();
                }
                cancelTokens.Clear();
                return;
            }
            using var busy = MakeBusy();
            if (!await GuardAsync()) return;
            try
            {
                   // Only a non-empty path is played and stored. Any exception is passed to
                   // TrackError and does not propagate.
                   var result = await TryCreateVoiceAsync();
                    if(result.IsNotEmptyItems())
                    {
                        mediaPlayerInstance.Play(result);
                        OutputReferenceAudioPath = result;
                    }
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
            }
        });

        SendCommand = new SimpleCommand(async _ =>
        {
            using var operation = customEvent.StartOp($"{nameof(VoiceMakerPageViewModel)}_{nameof(SendCommand)}");
        });
    }

    /// <summary>
    /// Checks the prompt before the description and stops at the first empty one, so a single call
    /// shows at most one dialog.
    /// </summary>
    private async Task<bool> GuardAsync()
    {
        if (PromptText.IsEmptyItems())
        {
            await WinUI3Helper.DisplayDialogAsync(this.GetXamlRootCallback(), "VoiceMaker_Prompt".Translate(), "VoiceMaker_PromptDesc".Translate());
            return false;
        }
        if (Description.IsEmptyItems())
        {
            await WinUI3Helper.DisplayDialogAsync(this.GetXamlRootCallback(), "VoiceMaker_Description".Translate(), "VoiceMaker_DescriptionDesc".Translate());
            return false;
        }
        return true;
    }

    #region 组件字段

    public string OriginalAudioPath
    {
        get => _item;
        set => Set(nameof(OriginalAudioPath), ref _item, value);
    }
    public string OutputReferenceAudioPath
    {
        get => _itemOutputReferenceAudioPath;
        set => Set(nameof(OutputReferenceAudioPath), ref _itemOutputReferenceAudioPath, value);
    }

    public bool IsResponding
    {
        get => _isResponding;
        set => Set(nameof(IsResponding), ref _isResponding, value);
    }
    public bool IsReady
    {
        get => _isReady;
        set => Set(nameof(IsReady), ref _isReady, value);
    }

    string _item;
    string _itemOutputReferenceAudioPath;
    bool _isResponding;
    bool _isReady;

    #endregion

    public string SessionID { get; set; }

    /// <summary>
    /// Returns the path of the generated wav, or null when either input is empty or the process
    /// produced no file.
    /// </summary>
    public async Task<string> TryCreateVoiceAsync()
    {
        Dictionary<string, string> dict = new()
        {
            { nameof(PromptText), PromptText },
            { nameof(Description), Description },
            { nameof(SessionID), SessionID },
        };
        // Disposed on every exit, including cache hits and empty input. It clears IsResponding,
        // stops the progress bar and sends the tracking event with whatever entries dict has
        // gathered by then.
        using var running = new SafeDisposableAction(() =>
        {
            IsResponding = false;
            RelativeProgress.Stop();
            customEvent.TrackEvent("VoiceMakerCreateVoice", dict);
        });
        if (this.PromptText.IsNotEmptyItems() && this.Description.IsNotEmptyItems())
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            // The same prompt and description give the same key, so a repeat request returns the
            // earlier path without running the process again.
            string cacheKey = $"{PromptText.GetStringStableHashCode()}{Description.GetStringStableHashCode()}";
            var story = _cache.GetStringValueByKey(cacheKey);
            if (story.IsNotEmptyItems())
            {
                return story;
            }
            IsResponding = true;
            RelativeProgress.Start();
            using var operation = customEvent.StartOp($"{nameof(VoiceMakerPageViewModel)}_{nameof(TryCreateVoiceAsync)}");
            string cancelKey = Guid.NewGuid().ToString();
            // Registers a new source under a GUID so the cancel branch of GenerateNowCommand can
            // reach this run.
            var cancelToken = (cancelTokens[cancelKey] = new()).Token;
            List<string> parameters = new();
            // On Windows, python.exe runs the main.py script. On Skia macOS a "main" executable
            // runs directly, so the script argument is left out.
            if (!AppGlobalSettings.IsSkiaMacOSApp) parameters.Add("main.py");
            parameters.Add("--prompt");
            parameters.Add(PromptText);
            operation.AddUpdate("prompt", PromptText);
            parameters.Add("--description");
            parameters.Add(Description);
            operation.AddUpdate("description", Description);
            parameters.Add("--output");
            // The output goes to a new temporary wav; whether that file exists afterwards is the
            // only test of success.
            var tmp = SystemExtension.GetTmpFileWithExtension("wav");
            parameters.Add(tmp);
            string pythonExePath = Path.Combine(NativeResource.pythonappfolder, AppGlobalSettings.IsSkiaMacOSApp ? "main" : "python.exe");
            // Runs in the Python app folder with an empty output callback and returns a (log,
            // error) pair.
            var res = await CLIToolBox.ExecuteCLIAsync([.. parameters], pythonExePath, (msg) =>
            {
            }, cancelToken, NativeResource.pythonappfolder);
            // These extra entries reach tracking only through the disposable action above.
            dict["compltetime"] = stopwatch.ElapsedMilliseconds.ToString();
            var (log, error) = res;
            if (log.IsNotEmptyItems())
            {
                dict["LogMessage"] = log;
            }
            if (error.IsNotEmptyItems())
            {
                dict["LogError"] = error;
                // Any error text is shown in a dialog, but success still depends only on the
                // output file, so a run that reports errors can still return a path.
                await WinUI3Helper.DisplayDialogAsync(this.GetXamlRootCallback(), "Error_Title".Translate(), error);
            }
            if (System.IO.File.Exists(tmp))
            {
                dict["ResultPath"] = tmp;
                // A result is cached only after its file exists, so failed runs are retried next
                // time.
                _cache[cacheKey] = tmp;
                return tmp;
            }
            return null;
        }
        return null;
    }
    public override async Task LoadAsync()
    {
        using var _ = MakeBusy();
        using var operation = customEvent.StartOp($"{nameof(VoiceMakerPageViewModel)}_{nameof(LoadAsync)}");
        // Each load starts a new session ID, which TryCreateVoiceAsync includes in its tracking
        // data.
        SessionID = Guid.NewGuid().ToString();
        IsReady = true;
    }
}
