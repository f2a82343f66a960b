/*
 * Drives one WinUI page that several app variants share, with AppGlobalSettings flags choosing the
 * variant: prompt-to-image generation, photo and video upscaling, face swapping, batch photo
 * colorizing or face changing, and text-to-video. Commands fill VideoPath, Photos and
 * InputMessage, and the change notifications for those paths reach the constructor's
 * PropertyChanged handler, which loads the media players. SendCommand and PreviewCommand go
 * through PromptMessage to AskAsync or AskBatchAsync. Those build a JSON body on a background task
 * and pass it to CallAPIAsync, which runs a local tool or posts to a local or cloud HTTP service.
 * ProcessConsoleMessage turns tool output into progress values, log lines and a streamed message,
 * and a result's "output" path becomes UpscaledVideoPath.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit;
using CliWrap;
using FFmpegInteropX;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.UI.Xaml;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Windows.Media.Playback;
using Windows.Storage;
using Windows.Storage.Pickers;

namespace WhisperUI;


/// <summary>
/// Besides the attribute, the constructor stores each new object in the static Instance, so
/// Instance refers to the most recently constructed view model.
/// </summary>
[Singleton]
public class StableDiffusionPageViewModel : dalnefen.Toolkit14.ViewModelBase
{
    /// <summary>
    /// Only read for MegaZoom. When set, CallAPIAsync writes the single upscaled image here as
    /// name@4 or name@16 with the input's extension, instead of into a fresh temporary folder.
    /// </summary>
    public string OutputFolderPath { get; set; }
    /// <summary>
    /// Main player loaded by SetupMediaPlayerSourceAsync. While it is null that method does
    /// nothing, so a path set before the view assigns the player loads nothing.
    /// </summary>
    public MediaPlayer VideoPlayer { get; set; }
    /// <summary>
    /// Preview player for the single FaceSwapStudio input chosen in TryAddPhotoStorageItem; Close
    /// clears it.
    /// </summary>
    public MediaPlayer InputVideoPlayer { get; set; }
    /// <summary>
    /// Result player that the UpscaledVideoPath handler loads for FaceFusion and VideoMaker; a
    /// non-video result clears it.
    /// </summary>
    public MediaPlayer OutputVideoPlayer { get; set; }

    /// <summary>
    /// Chat history. AddMessageItem leaves it untouched for the video upscaler and FaceFusion, and
    /// for ImagineIt it sets the single Message property instead.
    /// </summary>
    public ObservableCollection<MessageItem> Messages = new ObservableCollection<MessageItem>();
    /// <summary>
    /// Log lines for the video upscaler, FaceFusion and VideoMaker, plus the per-image lines from
    /// AskBatchAsync; LogsAddedCallback runs after each add.
    /// </summary>
    public ObservableCollection<string> Logs = new ObservableCollection<string>();
    /// <summary>
    /// Input file paths. By app they are upscale sources, face sources or batch images, and the
    /// CanDrop properties and command predicates test whether the collection is empty.
    /// </summary>
    public ObservableCollection<string> Photos = new ObservableCollection<string>();
    /// <summary>
    /// AskBatchAsync appends one path here for each processed image whose output file exists,
    /// whether it was moved to the save location or left in place.
    /// </summary>
    public ObservableCollection<string> OutputPhotos = new ObservableCollection<string>();
    public INavigation Navigation { get; }

    public IWindowAccessor WindowAccessor { get; }

    /// <summary>
    /// Assigned in the constructor, so code that holds no reference can reach the latest instance.
    /// </summary>
    public static StableDiffusionPageViewModel Instance;

    public SimpleCommand ExampleCommand;


    private bool chatInited = false;

    /// <summary>
    /// Format for the StartTime and EndTime fields sent to the tools, giving hours, minutes,
    /// seconds and milliseconds. For example, 1 h 2 min 3.5 s becomes 01:02:03.500; whole days have
    /// no place in the format.
    /// </summary>
    public const string TIMESPANFORMAT = "hh\\:mm\\:ss\\.fff";

    /// <summary>
    /// Supplies the frame player's position when UseVideoFramePlayer is true. SetTimeCommand calls
    /// it directly in that mode, so the view has to set it there.
    /// </summary>
    public Func<TimeSpan> PositionCallback;
    /// <summary>
    /// Invoked by Close after the paths and times are reset, so the view can clear its own state.
    /// </summary>
    public Action ResetCallback;
    /// <summary>
    /// Raised on the UI thread after each line added to Logs, for example to scroll the log view.
    /// </summary>
    public Action LogsAddedCallback;

    /// <summary>
    /// Ensures the playback-session handlers are attached once, on the first successful load; later
    /// loads only swap the player's source.
    /// </summary>
    private bool _initEvents;
    /// <summary>
    /// Start of the trimmed range the main player shows, or null when the whole file plays. Player
    /// positions and StartTimeTS/EndTimeTS are relative to the trimmed item, so PreviewCommand and
    /// the request bodies add this value back.
    /// </summary>
    private TimeSpan? _cutStart;
    private TimeSpan? _cutEnd;
    /// <summary>
    /// Source behind the main player. The duration handler reads its current video stream for width
    /// and height, so the handler always reports the file loaded last.
    /// </summary>
    private FFmpegMediaSource mss;
    /// <summary>
    /// Written by both the input and output player setups, so it holds whichever of the two was
    /// loaded last.
    /// </summary>
    private FFmpegMediaSource mssout;

    public XamlCommand<string> ResetCommand;
    public XamlCommand<string> PreviewCommand;
    public XamlCommand<string> SendCommand;
    public XamlCommand<string> SaveCommand;
    public XamlCommand<string> OpenCommand;
    public XamlCommand<string> SetTimeCommand;
    public XamlCommand<string> CutTimeCommand;
    public XamlCommand<string> RestoreTimeCommand;
    public XamlCommand<string> UseTestPromptCommand;
    public XamlCommand<string> PickFileCommand;
    public XamlCommand<string> PickPhotosCommand;
    public SimpleCommand StopRespondingCommand;
    public XamlCommand<string> CloseCommand;

    /// <summary>
    /// Lets the view expose the prompt text box directly.
    /// </summary>
    public Func<string> GetTextCallback;
    public Action<string> SetTextCallback;
    /// <summary>
    /// Root for every dialog this class shows, including the error dialogs of the player setups.
    /// </summary>
    public Func<XamlRoot> GetXamlRootCallback;

    /// <summary>
    /// Set per run by AskAsync or AskBatchAsync. It either calls the local server's cancel endpoint
    /// for that run's sid or cancels the local token given to CallAPIAsync. SendCommand and
    /// StopRespondingCommand invoke it.
    /// </summary>
    private Action _cancelResponseCallback;
    private readonly dalnefen.Toolkit14.ICustomEvent customEvent;
    private readonly IHttpStartServer httpStartServer;
    /// <summary>
    /// Reads the result's size and format for SaveCommand and extracts a PNG frame for
    /// PreviewCommand.
    /// </summary>
    private readonly IFFmpegInteropXAbstract fFmpegInteropXAbstract;
    private readonly IMediaPlayerInstance instance;
    /// <summary>
    /// Static, so LoadAsync starts the local HTTP server at most once per process, even across
    /// instances; the flag is set only after the start call returns.
    /// </summary>
    private static bool _serverStarted;
    /// <summary>
    /// Pending pairs of prompt and target image path, filled by the "3320" input and drained one
    /// entry per run by "3321".
    /// </summary>
    private Queue<(string, string)> queueprompts = new Queue<(string, string)>();

    /// <summary>
    /// Stores the services, builds the commands and wires two handlers. A change to the upscale
    /// settings refreshes TargetVideoSize, and this object's own VideoPath and UpscaledVideoPath
    /// notifications load media. Those two are plain auto-properties, so assigning them raises
    /// nothing. Callers must raise the change themselves, and that is what starts the player work.
    /// </summary>
    public StableDiffusionPageViewModel(INavigation navigation, dalnefen.Toolkit14.ICustomEvent customEvent, IWindowAccessor windowAccessor, IHttpStartServer httpStartServer, IFFmpegInteropXAbstract fFmpegInteropXAbstract, IMediaPlayerInstance instance)
    {
        Instance = this;
        Navigation = navigation;
        this.customEvent = customEvent;
        WindowAccessor = windowAccessor;
        this.httpStartServer = httpStartServer;
        this.fFmpegInteropXAbstract = fFmpegInteropXAbstract;
        this.instance = instance;
        this.UseLocalDispather = true;
        InitCommands();

        AppGlobalSettings.PropertyChanged += (a, b) =>
        {
            // Only these two settings affect the text of TargetVideoSize, so other setting changes
            // are ignored here.
            if (b.PropertyName == "VideoUpScaleTo" || b.PropertyName == "VideoUpScaleToMode")
            {
                this.RaisePropertyChanged(nameof(TargetVideoSize));
            }
        };

        this.PropertyChanged += async (a, b) =>
        {
            // For FaceFusion and the batch face changer, a picture hides the transport controls
            // and loads nothing, because null clears the player. A video shows the controls and
            // plays. Other apps pass any path on, and an empty or missing file clears the player.
            if (b.PropertyName == nameof(VideoPath))
            {
                if (AppGlobalSettings.IsFaceFusionApp || AppGlobalSettings.IsBatchPhotoFaceChangerApp)
                {
                    if (VideoPath.IsPictureType())
                    {
                        HideVideoTransportCallback?.Invoke();
                    }
                    else
                    {
                        DisplayVideoTransportCallback?.Invoke();
                    }
                    await SetupMediaPlayerSourceAsync(VideoPath.IsVideoType() ? VideoPath : null);
                }
                else
                {
                    await SetupMediaPlayerSourceAsync(VideoPath);
                }
            }

            // UpscaledVideoPath is the result of a run, or null after Close.
            if (b.PropertyName == nameof(UpscaledVideoPath))
            {
                if (AppGlobalSettings.IsFaceFusionApp || AppGlobalSettings.IsVideoMakerApp)
                {
                    // FaceFusion and VideoMaker show the result in the output player. An image
                    // result gives null there, which hides that player.
                    await SetupOutputMediaPlayerSourceAsync(UpscaledVideoPath.IsVideoType() ? UpscaledVideoPath : null);
                }
                else if (UpscaledVideoPath.IsNotEmptyItems() && File.Exists(UpscaledVideoPath))
                {
                    await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(), "SRTGen_TaskCompleted".Translate(), new FileInfo(UpscaledVideoPath).Name,
                        new WinUI3Helper.DialogButtonAction("IXREVIK_Code_OpenFile".Translate(), Callback: async () =>
                        {
                            await GlobalApp.OpenFileAsync(UpscaledVideoPath);
                        }),
                        new WinUI3Helper.DialogButtonAction("WhisperUI_Save".Translate(), Callback: async () =>
                        {
                            SaveCommand?.Execute(null);
                        }), null);
                }
                else
                {
                    await SetupMediaPlayerSourceAsync(UpscaledVideoPath);
                }
            }
        };
    }

    /// <summary>
    /// View hooks that show or hide the transport bars; the input and output player setups call
    /// them after a load succeeds or fails.
    /// </summary>
    public Action DisplayInputVideoTransportCallback { get; set; }
    public Action HideInputVideoTransportCallback { get; set; }
    public Action DisplayOutputVideoTransportCallback { get; set; }
    public Action HideOutputVideoTransportCallback { get; set; }

    public Action DisplayVideoTransportCallback { get; set; }
    public Action HideVideoTransportCallback { get; set; }
    public string SuggestFile { get; set; }
    /// <summary>
    /// Filled from the decoded stream on duration change, or from media info on the macOS Skia
    /// upscaler. These are plain properties, so each writer raises VideoSize and TargetVideoSize as
    /// well.
    /// </summary>
    public int VideoWidth { get; set; }
    /// <summary>
    /// Becomes true when a positive natural duration is reported, meaning a playable video is
    /// loaded; Close sets it back to false.
    /// </summary>
    public bool IsVideoTarget { get; set; }
    public int VideoHeight { get; set; }

    /// <summary>
    /// Shows the loaded size, for example "[1920X1080]", and an empty string until both dimensions
    /// are positive.
    /// </summary>
    public string VideoSize
    {
        get
        {
            if (VideoHeight > 0 && VideoWidth > 0)
            {
                return $"[{VideoWidth}X{VideoHeight}]";
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// An explicit VideoUpScaleTo setting is shown as given. Otherwise the source size times four
    /// is shown: a 640x360 video gives "[2560X1440]". Before a size is known, the result is empty.
    /// </summary>
    public string TargetVideoSize
    {
        get
        {
            if (AppGlobalSettings.VideoUpScaleTo.IsNotEmptyItems())
            {
                return AppGlobalSettings.VideoUpScaleTo;
            }

            if (VideoHeight > 0 && VideoWidth > 0)
            {
                return $"[{VideoWidth * 4}X{VideoHeight * 4}]";
            }
            return string.Empty;
        }
    }
    public MessageItem Message { get; set; }

    public string VideoPath { get; set; }

    public string UpscaledVideoPath { get; set; }
    public string SnapshotVideoPath { get; set; }

    // Image upscaler options (restored by ImageUpscalerPage from ImageUpscaler.sg).
    public string SelectedScale { get; set; }
    public bool IsFp16 { get; set; }
    public string TileSize { get; set; }
    /// <summary>
    /// The video upscaler accepts a drop only while no video is set, and every other app only while
    /// Photos is empty.
    /// </summary>
    public bool CanDrop
    {
        get
        {
            if (AppGlobalSettings.IsAIVideoUpscalerApp)
            {
                return VideoPath.IsEmptyItems();
            }

            return Photos.IsEmptyItems();
        }
    }


    /// <summary>
    /// True only for the video upscaler on the macOS Skia build, where SetTimeCommand asks the view
    /// for the position instead of using Position.
    /// </summary>
    public bool UseVideoFramePlayer
    {
        get
        {
            if (AppGlobalSettings.IsAIVideoUpscalerApp && AppGlobalSettings.IsSkiaMacOSApp)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// The batch colorizer accepts a drop while Photos is empty, and the other apps while VideoPath
    /// is empty.
    /// </summary>
    public bool CanDropVideo
    {
        get
        {
            if (AppGlobalSettings.IsBatchPhotoColorizerApp)
            {
                return Photos.IsEmptyItems();
            }

            return VideoPath.IsEmptyItems();
        }
    }

    public bool CanDropPhotos
    {
        get
        {
            return Photos.IsEmptyItems();
        }
    }

    string myVar;
    /// <summary>
    /// Prompt text. Set raises the change, which some commands list as a dependency.
    /// </summary>
    public string InputMessage
    {
        get => myVar;
        set => Set(ref myVar, value);
    }

    string myVa2r;
    public string InputMessageNegative
    {
        get => myVa2r;
        set => Set(ref myVa2r, value);
    }

    /// <summary>
    /// Maps the stored mode to an index: "Cloud" is 1 and every other stored value is 0; writing 1
    /// stores "Cloud" and any other value stores "Local".
    /// </summary>
    public int GenerationModeIndex
    {
        get => AppGlobalSettings.ImagineItImageGenerationMode == "Cloud" ? 1 : 0;
        set
        {
            AppGlobalSettings.ImagineItImageGenerationMode = value == 1 ? "Cloud" : "Local";
            this.RaisePropertyChanged(nameof(GenerationModeIndex));
        }
    }

    /// <summary>
    /// Passed unchanged as CutVideo in the upscaler and face-swap request bodies.
    /// </summary>
    bool _cutVideo;
    public bool CutVideo
    {
        get => _cutVideo;
        set => Set(ref _cutVideo, value);
    }

    TimeSpan starttimed;
    /// <summary>
    /// Start of the selection, relative to the player's current item. After a trim it counts from
    /// the trim start, and the request bodies add _cutStart back.
    /// </summary>
    public TimeSpan StartTimeTS
    {
        get => starttimed;
        set => Set(ref starttimed, value);
    }
    TimeSpan endtimed;
    /// <summary>
    /// End of the selection. The duration handler resets it to the item's length on each load, so
    /// after a trim it equals the trimmed length.
    /// </summary>
    public TimeSpan EndTimeTS
    {
        get => endtimed;
        set => Set(ref endtimed, value);
    }
    /// <summary>
    /// Updated by the session's PositionChanged handler without a change notification, and read by
    /// SetTimeCommand and PreviewCommand.
    /// </summary>
    public TimeSpan Position { get; set; }
    public TimeSpan Duration { get; set; }
    /// <summary>
    /// Builds the commands. Each XamlCommand receives the property names it depends on and one
    /// predicate that decides whether it can run. The handlers open a customEvent.StartOp scope,
    /// and most also hold a MakeBusy scope or reset IsBusy in a finally block.
    /// </summary>
    void InitCommands()
    {
        this.ExampleCommand = new SimpleCommand(async (param) =>
        {
            using var __ = customEvent.StartOp(nameof(StableDiffusionPageViewModel) + "_" + nameof(ExampleCommand));
            using var _ = MakeBusy();

            // The selector is told which app it serves, so it can offer matching examples.
            ListItemSelectorControl selector = new ListItemSelectorControl();
            selector.IsVideoMaker = AppGlobalSettings.IsVideoMakerApp;
            selector.IsStableDiffusion = AppGlobalSettings.IsStableDiffusionApp;
            await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(), "VoiceMaker_Examples".Translate(), selector,
                new WinUI3Helper.DialogButtonAction("SelectMultiple".Translate(), Callback: () =>
                {
                    // Only a non-empty selection replaces the prompt; cancelling or selecting
                    // nothing leaves InputMessage as it was.
                    if (selector.SelectText.IsNotEmptyItems())
                    {
                        this.InputMessage = selector.SelectText;
                        this.RaisePropertyChanged(nameof(InputMessage));
                    }
                }), null, new WinUI3Helper.DialogButtonAction("DLUI_Cancel".Translate(), Callback: () =>
                {

                }));
        });

        // Loads bundled sample inputs for the active app. PhotoMaker gets sample positive and
        // negative prompts plus a face photo, StableDiffusion a sample prompt, PixelPioneer a
        // photo, and the video upscaler a clip. Among the face and colorizer apps, only the first
        // matching flag in the else-if chain is served. Most samples are added only if their file
        // exists.
        this.UseTestPromptCommand = new XamlCommand<string>(async _ =>
        {
            using var _2 = MakeBusy();
            if (AppGlobalSettings.IsPhotoMakerAIApp)
            {
                this.InputMessage = "PhotoMaker_PromptPlaceholderText".Translate();
                this.InputMessageNegative = "PhotoMaker_NegativePromptPlaceholderText".Translate();

                if (File.Exists(NativeResource.Photomaker_scarlett_png))
                {
                    var file = await StorageFile.GetFileFromPathAsync(NativeResource.Photomaker_scarlett_png);
                    await TryAddStorageItem(file);
                }
            }

            if (AppGlobalSettings.IsStableDiffusionApp)
            {
                InputMessage = "StableDiffusion_PromptTest".Translate();
            }

            if (AppGlobalSettings.IsPixelPioneerApp)
            {
                if (File.Exists(NativeResource.Photomaker_scarlett_png))
                {
                    var file = await StorageFile.GetFileFromPathAsync(NativeResource.Photomaker_scarlett_png);
                    await TryAddStorageItem(file);
                }
            }

            if (AppGlobalSettings.IsAIVideoUpscalerApp)
            {
                if (File.Exists(NativeResource.Photomaker_onepiece_mp4))
                {
                    var file = await StorageFile.GetFileFromPathAsync(NativeResource.Photomaker_onepiece_mp4);
                    await TryAddStorageItem(file);
                }
            }

            if (AppGlobalSettings.IsBatchPhotoColorizerApp)
            {
                // Clearing first makes the sample replace any photos already chosen instead of
                // joining them.
                Photos.Clear();
                var file = await StorageFile.GetFileFromPathAsync(NativeResource.FaceFusion_demo_mp4);
                await TryAddPhotoStorageItem(file);
            }
            else if (AppGlobalSettings.IsBatchPhotoFaceChangerApp)
            {
                if (File.Exists(NativeResource.FaceFusion_demo_jpg))
                {
                    var file = await StorageFile.GetFileFromPathAsync(NativeResource.FaceFusion_demo_jpg);
                    await TryAddPhotoStorageItem(file);
                }

                if (File.Exists(NativeResource.FaceFusion_demo_mp4))
                {
                    var file = await StorageFile.GetFileFromPathAsync(NativeResource.FaceFusion_demo_mp4);
                    await TryAddStorageItem(file);
                }
            }
            else if (AppGlobalSettings.IsFaceFusionApp)
            {
                if (File.Exists(NativeResource.FaceFusion_demo_jpg))
                {
                    var file = await StorageFile.GetFileFromPathAsync(NativeResource.FaceFusion_demo_jpg);
                    await TryAddPhotoStorageItem(file);
                }

                if (File.Exists(NativeResource.FaceFusion_demo_mp4))
                {
                    var file = await StorageFile.GetFileFromPathAsync(NativeResource.FaceFusion_demo_mp4);
                    await TryAddStorageItem(file);
                }
            }

        });

        // Picks one file of any type and hands it to TryAddStorageItem, which decides by app
        // whether it becomes VideoPath or joins Photos.
        this.PickFileCommand = new XamlCommand<string>(async _ =>
        {
            using var _2 = MakeBusy();
            var picker = new FileOpenPicker();
            picker.FileTypeFilter.Add("*");
            GlobalApp.Initialize(picker);
            var file = await picker.PickSingleFileAsync();
            // The picker returns null when the user cancels, so nothing is added then.
            if (file != null && GlobalApp.IsAvailable(file))
            {
                TryAddStorageItem(file);
            }
        });

        // Each picked file goes through TryAddPhotoStorageItem in order. In FaceSwapStudio every
        // add replaces the previous one, so only the last pick remains.
        this.PickPhotosCommand = new XamlCommand<string>(async _ =>
        {
            using var _2 = MakeBusy();
            var picker = new FileOpenPicker();
            picker.FileTypeFilter.Add("*");
            GlobalApp.Initialize(picker);
            var result = await picker.PickMultipleFilesAsync();
            if (result.IsNotEmptyItems())
            {
                foreach (var file in result)
                {
                    if (file != null && GlobalApp.IsAvailable(file))
                    {
                        await TryAddPhotoStorageItem(file);
                    }
                }
            }
        });

        this.CloseCommand = new XamlCommand<string>(async _ =>
        {
            Close();
        }, this, new[] { nameof(Photos), nameof(VideoPath), nameof(UpscaledVideoPath) }, new Func<object, bool>[]
        {
            _ =>
            {
                // The batch face changer can close when a target, a result or a face photo is
                // present.
                if (AppGlobalSettings.IsBatchPhotoFaceChangerApp)
                {
                    return this.VideoPath.IsNotEmptyItems() || this.UpscaledVideoPath.IsNotEmptyItems() || this.Photos.IsNotEmptyItems();
                }

                // The video upscaler and FaceFusion look only at the input video and the result
                // path.
                if (AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp)
                {
                    return this.VideoPath.IsNotEmptyItems() || this.UpscaledVideoPath.IsNotEmptyItems();
                }

                // Other apps can close only when photos are loaded.
                if (this.Photos.IsNotEmptyItems())
                {
                    return true;
                }

                return false;
            }
        });

        // For the video apps the current inputs are cleared first; then LoadAsync gets a new
        // SessionID and readiness. The finally block clears IsBusy even if closing throws.
        this.ResetCommand = new XamlCommand<string>(async _ =>
        {
            using var __ = customEvent.StartOp(nameof(StableDiffusionPageViewModel) + "_" + nameof(ResetCommand));
            try
            {
                if (AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp || AppGlobalSettings.IsVideoMakerApp)
                {
                    this.CloseCommand.Execute(null);
                }

                await LoadAsync();
            }
            finally
            {
                this.IsBusy = false;
            }
        });

        // Stops the progress bar and runs the current run's cancel hook. If no run has started
        // yet, the hook is null and only IsBusy is reset.
        StopRespondingCommand = new SimpleCommand(async (_) =>
        {
            using var __ = customEvent.StartOp(nameof(StableDiffusionPageViewModel) + "_" + nameof(StopRespondingCommand));
            try
            {
                this.RelativeProgress?.Cancel();
                this._cancelResponseCallback?.Invoke();
            }
            finally
            {
                this.IsBusy = false;
            }
        });

        // Dispatches by app. VideoMaker renders a clip directly. Prompt apps send InputMessage
        // through PromptMessage. Upscalers and face apps send without a prompt, and pressing again
        // while a run is active cancels it. IsBusy is cleared in the finally block on every path.
        SendCommand = new XamlCommand<string>(async (_) =>
        {
            using var __ = customEvent.StartOp(nameof(StableDiffusionPageViewModel) + "_" + nameof(SendCommand));
            try
            {
                // VideoMaker does not stream a response: it awaits the whole render and publishes
                // the result on the UI thread, where the handler shows it in the output player.
                if(AppGlobalSettings.IsVideoMakerApp)
                {
                    var resultPath = await TryCreateVideoAsync();

                    if (resultPath.IsNotEmptyItems())
                    {
                        this.UpscaledVideoPath = resultPath;
                        IOC.RunAtUI(() =>
                        {
                            this.RaisePropertyChanged(nameof(UpscaledVideoPath));

                        });
                    }

                    return;
                }

                // For PhotoMaker, pressing send while a run is active acts as stop and sends
                // nothing.
                if (AppGlobalSettings.IsPhotoMakerAIApp)
                {
                    if (this.IsResponding)
                    {
                        StopRespondingCommand?.Execute(_);
                        return;
                    }
                }
                string modelpath;

                // The prompt path runs only for a non-empty prompt while no run is active, and the
                // model path is looked up fresh on each send.
                if (this.InputMessage.IsNotEmptyItems() && !this.IsResponding)
                {
                    modelpath = await GPTCommon.GetCurrentModelGPTPathAsync();

                    // The literal input "3320" builds a generation queue. It reads a speaker list,
                    // keeps the English locales and shuffles them, then makes a face prompt from
                    // each speaker's gender, display name and country. Each prompt is paired with
                    // a target file, and prompts whose file already exists with content are
                    // skipped. It then sends "3321" to start draining the queue.
                    if(InputMessage == "3320")
                    {
                        // Replaces each character that is invalid in a file name with an
                        // underscore; for example "a:b" becomes "a_b".
                        static string SanitizeFileName(string fileName)
                        {
                            foreach (char invalidChar in Path.GetInvalidFileNameChars())
                            {
                                fileName = fileName.Replace(invalidChar, '_');
                            }
                            return fileName;
                        }

                        var listSpeakers = File.ReadAllText(@"C:\GitHub\azuretts\voices.json").FromJSONObject<SpeakerWAV[]>().Where(c => c.Locale.StartsWith("en-")).ToList();
                        listSpeakers.Shuffle();

                        foreach (var single in listSpeakers)
                        {
                            // Takes the text after the last "(" and drops the ")", so "English
                            // (Canada)" yields "Canada"; a name without parentheses is used whole.
                            var country = single.LocaleName.Split('(').LastOrDefault().Trim(')');

                            var prompt = $"a {(single.Gender == "Female" ? "woman" : "man")} img, facial looks lke a person called: {single.DisplayName}, originate from country {country}, skin tone fit country {country} and person name {single.DisplayName}, hair color fit the country {country} and person name {single.DisplayName}";
                            var folder = @"C:\GitHub\azuretts\voices\";
                            // The file name joins the sanitized short name and the prompt's hash,
                            // so a later run recognises the same prompt's file and skips it when
                            // it has content.
                            var fi = new FileInfo(Path.Combine(folder, $"{SanitizeFileName(single.ShortName)}-{prompt.GetStringStableHashCode()}.png"));
                            if (!fi.Exists || fi.Length <= 0)
                            {
                                queueprompts.Enqueue((prompt, fi.FullName));
                            }
                        }

                        this.InputMessage = "3321";
                        this.SendCommand?.Execute(null);
                    }
                    else if (InputMessage == "3321")
                    {
                        if (queueprompts.TryDequeue(out var first))
                        {
                            var myself = this;
                            PromptMessage(first.Item1, modelpath, async (c) => {
                                if (c.IsNotEmptyItems())
                                {
                                    // The callback receives the final result text that
                                    // FinishedCallback passed to logResult, which is the JSON
                                    // returned by CallAPIAsync.
                                    var fj = c.TryFromJSONObject<JObject>();
                                    if (fj != null)
                                    {
                                        string output = fj.GetStringValue("output");
                                        if (output.IsNotEmptyItems())
                                        {
                                            var fi = new FileInfo(output);

                                            if (fi.Exists && fi.Length > 0)
                                            {
                                                File.Copy(fi.FullName, first.Item2, true);
                                            }
                                        }
                                    }
                                }

                                // The next "3321" is sent 12 seconds later on the UI thread
                                // whether or not an output was copied, so a failed item does not
                                // stop the rest of the queue.
                                Task.Run(async () =>
                                {
                                    await Task.Delay(TimeSpan.FromSeconds(12));
                                    IOC.RunAtUI(() =>
                                    {
                                        myself.InputMessage = "3321";
                                        myself.SendCommand?.Execute(null);
                                    });
                                });
                            });
                        }
                    }
                    else
                    {
                        // The original text is kept for sending; only the text shown in the box
                        // loses leading and trailing CR/LF. For PhotoMaker with PhotoMakerIsAsian
                        // set, gender "woman" and prompt "smiling", the text sent is "a Asian
                        // woman img, smiling".
                        var finalprompt = this.InputMessage;
                        this.InputMessage = this.InputMessage.Trim(new char[] { '\r', '\n' });
                        if (AppGlobalSettings.IsPhotoMakerAIApp)
                        {
                            finalprompt = $"a {(AppGlobalSettings.PhotoMakerIsAsian ? "Asian " : string.Empty)}{AppGlobalSettings.PhotoMakerGenderSelection} img, " + finalprompt;
                        }
                        PromptMessage(finalprompt, modelpath);
                    }
                }

                // Upscalers and FaceFusion work from VideoPath and Photos rather than from a
                // prompt.
                if (AppGlobalSettings.IsPixelPioneerApp || AppGlobalSettings.IsMegaZoomApp || AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp)
                {
                    // A second press during a run cancels it through the run's cancel hook and
                    // starts nothing new.
                    if (this.IsResponding)
                    {
                        this._cancelResponseCallback?.Invoke();
                        return;
                    }

                    modelpath = await GPTCommon.GetCurrentModelGPTPathAsync();
                    // A null prompt makes AskAsync take its input from VideoPath and Photos.
                    PromptMessage(null, modelpath);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }, this, new[] { nameof(InputMessage), nameof(VideoPath), nameof(Photos) }, new Func<object, bool>[]
        {
            _ =>
            {
                // Checks run in order, so the batch apps are judged only by Photos even when other
                // flags are also set.
                if (AppGlobalSettings.IsBatchPhotoColorizerApp || AppGlobalSettings.IsBatchPhotoFaceChangerApp)
                {
                    return this.Photos.IsNotEmptyItems();
                }

                // The video upscaler (unless it is MegaZoom) and FaceFusion need an input video.
                if ((AppGlobalSettings.IsAIVideoUpscalerApp && !AppGlobalSettings.IsMegaZoomApp) || AppGlobalSettings.IsFaceFusionApp)
                {
                    return this.VideoPath.IsNotEmptyItems();
                }

                // PixelPioneer and MegaZoom need at least one photo.
                if (AppGlobalSettings.IsPixelPioneerApp || AppGlobalSettings.IsMegaZoomApp)
                {
                    if (this.Photos.IsNotEmptyItems())
                    {
                        return true;
                    }
                    return false;
                }

                // The remaining apps, which are prompt-driven, need non-empty prompt text.
                if (this.InputMessage.IsNotEmptyItems())
                {
                    return true;
                }

                return false;
            }
        });

        // Copies the result to a location the user picks. The suggested name comes from the input
        // recorded in SnapshotVideoPath when there is one, otherwise from the result itself.
        SaveCommand = new XamlCommand<string>(async (a) =>
        {
            using var _ = customEvent.StartOp(nameof(StableDiffusionPageViewModel) + "_" + nameof(SaveCommand));
            var upscaledPath = this.SnapshotVideoPath;
            if (upscaledPath.IsEmptyItems())
            {
                upscaledPath = this.UpscaledVideoPath;
            }

            if (this.UpscaledVideoPath.IsNotEmptyItems() && upscaledPath.IsNotEmptyItems())
            {
                FileSavePicker savePicker = new();
                string formatstring = string.Empty;
                // The format string returned for the result, when present, is inserted between the
                // base name and the extension of the suggestion.
                var upscaleInfo = await fFmpegInteropXAbstract.GetWidthHeightAsync(this.UpscaledVideoPath);

                if (upscaleInfo.formatstring.IsNotEmptyItems())
                {
                    formatstring = upscaleInfo.formatstring;
                }

                var name = Path.GetFileNameWithoutExtension(upscaledPath);

                if (name.IsNotEmptyItems())
                {
                    // The suggestion is the base name, then the format string, then the result's
                    // extension. An input "holiday.mp4" with an ".mkv" result and format string X
                    // gives "holidayXmkv" with the dot, that is "holidayX.mkv".
                    savePicker.SuggestedFileName = name + formatstring + Path.GetExtension(this.UpscaledVideoPath);
                }

                GlobalApp.Initialize(savePicker);
                var extesionName = Path.GetExtension(this.UpscaledVideoPath);
                // The only save type offered is the result's own extension; for example ".mp4"
                // appears under the label "mp4".
                savePicker.FileTypeChoices.Add(extesionName.Trim('.'), [extesionName]);
                var outputFile = await savePicker.PickSaveFileAsync();

                if (outputFile != null)
                {
                    // Copying overwrites an existing file at the chosen path, and a cancelled
                    // picker returns null, in which case nothing is copied.
                    File.Copy(this.UpscaledVideoPath, outputFile.Path, true);
                }
            }
        }, this, new[] { nameof(UpscaledVideoPath) }, new Func<object, bool>[]
        {
            _ =>
            {
                return this.UpscaledVideoPath.IsNotEmptyItems();
            }
        });

        // Opens the result only when SnapshotVideoPath is also set, which AskAsync and
        // AskBatchAsync do before each request.
        OpenCommand = new XamlCommand<string>(async (a) =>
        {
            using var __ = customEvent.StartOp(nameof(StableDiffusionPageViewModel) + "_" + nameof(OpenCommand));
            using var _ = MakeBusy();
            if (this.UpscaledVideoPath.IsNotEmptyItems() && this.SnapshotVideoPath.IsNotEmptyItems())
            {
                await GlobalApp.OpenFileAsync(this.UpscaledVideoPath);
            }
        }, this, new[] { nameof(UpscaledVideoPath) }, new Func<object, bool>[]
        {
            _ =>
            {
                return (AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp) && this.UpscaledVideoPath.IsNotEmptyItems();
            }
        });

        // The parameter must be "Start" or "End"; any other value changes nothing. The frame
        // player on macOS reports its position through PositionCallback, while other builds use
        // the tracked Position.
        SetTimeCommand = new XamlCommand<string>(async (time) =>
        {
            using var __ = customEvent.StartOp(nameof(StableDiffusionPageViewModel) + "_" + nameof(SetTimeCommand));
            if(this.UseVideoFramePlayer)
            {
                if (time == "Start")
                {
                    this.StartTimeTS = PositionCallback();
                }

                if (time == "End")
                {
                    this.EndTimeTS = PositionCallback(); 
                }
            }
            else
            {
                if (time == "Start")
                {
                    this.StartTimeTS = this.Position;
                }

                if (time == "End")
                {
                    this.EndTimeTS = this.Position;
                }
            }
        }, this, new[] { nameof(VideoPath) }, new Func<object, bool>[]
        {
            _ =>
            {
                return (AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp) && this.VideoPath.IsNotEmptyItems();
            }
        });

        // Previews processing on one frame. It extracts the frame the player shows as a PNG and
        // sends the PNG's path as the prompt, and for FaceFusion AskAsync uses that path in place
        // of the video.
        PreviewCommand = new XamlCommand<string>(async (time) =>
        {
            using var __ = customEvent.StartOp(nameof(StableDiffusionPageViewModel) + "_" + nameof(PreviewCommand));
            // The player's position is relative to the trimmed item, so the trim start is added:
            // with a cut starting at 10 s and the player at 3 s, the frame at 13 s is extracted.
            var pngFile = await this.fFmpegInteropXAbstract.ExtractVideoFrameAsPngFileAsync((this._cutStart ?? TimeSpan.Zero) + Position, this.VideoPath);

            if (pngFile.IsNotEmptyItems())
            {
                var modelpath = await GPTCommon.GetCurrentModelGPTPathAsync();
                PromptMessage(pngFile, modelpath);
            }
        }, this, new[] { nameof(VideoPath) }, new Func<object, bool>[]
        {
            _ =>
            {
                return (AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp) && this.VideoPath.IsNotEmptyItems() && this.VideoPath.IsVideoType();
            }
        });

        // Reloads the main player trimmed to the selected range. The duration handler then resets
        // StartTimeTS to zero and EndTimeTS to the trimmed length.
        CutTimeCommand = new XamlCommand<string>(async (time) =>
        {
            using var __ = customEvent.StartOp(nameof(StableDiffusionPageViewModel) + "_" + nameof(CutTimeCommand));
            // With a start of 10 s and an end of 25 s, the player plays a 15 s item that begins at
            // 10 s in the file, and _cutStart becomes 10 s.
            await SetupMediaPlayerSourceAsync(this.VideoPath, this.StartTimeTS, this.EndTimeTS);
        }, this, new[] { nameof(VideoPath) }, new Func<object, bool>[]
        {
            _ =>
            {
                return (AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp) && this.VideoPath.IsNotEmptyItems();
            }
        });

        // Reloading without a range clears _cutStart, so later times count from the start of the
        // file again.
        RestoreTimeCommand = new XamlCommand<string>(async (time) =>
        {
            using var __ = customEvent.StartOp(nameof(StableDiffusionPageViewModel) + "_" + nameof(RestoreTimeCommand));
            await SetupMediaPlayerSourceAsync(this.VideoPath);
        }, this, new[] { nameof(VideoPath) }, new Func<object, bool>[]
        {
            _ =>
            {
                return (AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp) && this.VideoPath.IsNotEmptyItems();
            }
        });
    }

    /// <summary>
    /// Loads a path into the main player, optionally trimmed to a range, and records that range for
    /// the later time offsets. An empty or missing path clears the player's source.
    /// </summary>
    private async Task SetupMediaPlayerSourceAsync(string path, TimeSpan? start = null, TimeSpan? end = null)
    {
        if (VideoPlayer != null)
        {
            if (path.IsNotEmptyItems() && File.Exists(path))
            {
                try
                {
                    this._cutStart = start;
                    this._cutEnd = end;
                    this.mss = await FFmpegInteropX.FFmpegMediaSource.CreateFromUriAsync(path);
                    MediaPlaybackItem playbackItem = null;

                    // A trim needs both bounds. The item starts at start and lasts end minus
                    // start; if either bound is null, the whole file plays.
                    if (start != null && end != null)
                    {
                        playbackItem = mss.CreateMediaPlaybackItem(start.Value, end.Value - start.Value);
                    }
                    else
                    {
                        playbackItem = mss.CreateMediaPlaybackItem();
                    }

                    // Handlers are attached on the first successful load only. They read the mss
                    // field and this object's state, so they keep serving later sources.
                    if (!_initEvents)
                    {
                        _initEvents = true;

                        // On each new duration, Duration is stored, the size is read from the
                        // current stream, and the selection is reset to cover the whole item. The
                        // property changes are raised on the UI thread because the event may
                        // arrive on another thread.
                        VideoPlayer.PlaybackSession.NaturalDurationChanged += (a, b) =>
                        {
                            if (a?.NaturalDuration is TimeSpan ts)
                            {
                                this.Duration = ts;

                                if (mss.CurrentVideoStream != null)
                                {
                                    VideoWidth = mss.CurrentVideoStream.PixelWidth;
                                    VideoHeight = mss.CurrentVideoStream.PixelHeight;

                                    IOC.RunAtUI(() =>
                                    {
                                        this.RaisePropertyChanged(nameof(VideoWidth));
                                        this.RaisePropertyChanged(nameof(VideoHeight));
                                        this.RaisePropertyChanged(nameof(VideoSize));
                                        this.RaisePropertyChanged(nameof(TargetVideoSize));

                                    });
                                }

                                IOC.RunAtUI(() =>
                                {
                                    // Only a positive duration marks the item as a video target; a
                                    // zero length leaves IsVideoTarget unchanged.
                                    if (ts > TimeSpan.Zero)
                                    {
                                        this.IsVideoTarget = true;
                                        this.RaisePropertyChanged(nameof(IsVideoTarget));
                                    }
                                    this.StartTimeTS = TimeSpan.Zero;
                                    this.EndTimeTS = ts;
                                });
                            }
                        };
                        // Keeps Position current for SetTimeCommand and PreviewCommand without
                        // raising a change on every tick.
                        VideoPlayer.PlaybackSession.PositionChanged += (a, b) =>
                        {
                            if (a?.Position is TimeSpan ts)
                            {
                                this.Position = ts;
                            }
                        };
                    }
                    // Assigning the source starts the loading that fires the duration event above.
                    VideoPlayer.Source = playbackItem;
                    // The macOS Skia video upscaler reads duration and size from media info,
                    // because the session events above do not supply them there.
                    if (AppGlobalSettings.IsSkiaMacOSApp)
                    {
                        if (AppGlobalSettings.IsAIVideoUpscalerApp)
                        {
                            var mi = await CLIToolBox.OpenMediaInfoFileAsync(path);
                            this.Duration = mi.GetDuration();
                            var size = mi.GetWidthHeight();
                            this.VideoWidth = size.width;
                            this.VideoHeight = size.height;
                            IOC.RunAtUI(() =>
                            {
                                this.RaisePropertyChanged(nameof(VideoWidth));
                                this.RaisePropertyChanged(nameof(VideoHeight));
                                this.RaisePropertyChanged(nameof(VideoSize));
                                this.RaisePropertyChanged(nameof(TargetVideoSize));
                            });
                            IOC.RunAtUI(() =>
                            {
                                this.StartTimeTS = TimeSpan.Zero;
                                this.EndTimeTS = this.Duration;
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Load errors are recorded and shown with their stack trace instead of being
                    // thrown to the command.
                    this.customEvent.TrackError(ex);

                    await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(), ex.Message, ex.StackTrace, null);
                }
            }
            else
            {
                // An empty or missing path clears the player rather than leaving the previous
                // media on screen.
                VideoPlayer.Source = null;
            }
        }
    }

    /// <summary>
    /// Loads the FaceSwapStudio input into the input player and shows its transport bar on success.
    /// On failure, or for an empty or missing path, the bar is hidden.
    /// </summary>
    private async Task SetupInputMediaPlayerSourceAsync(string path)
    {
        if (InputVideoPlayer != null)
        {
            if (path.IsNotEmptyItems() && File.Exists(path))
            {
                try
                {
                    this.mssout = await FFmpegInteropX.FFmpegMediaSource.CreateFromUriAsync(path);
                    MediaPlaybackItem playbackItem = null;

                    playbackItem = mssout.CreateMediaPlaybackItem();

                    InputVideoPlayer.Source = playbackItem;
                    this.DisplayInputVideoTransportCallback?.Invoke();
                }
                catch (Exception ex)
                {
                    this.customEvent.TrackError(ex);
                    await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(), ex.Message, ex.StackTrace, null);
                    this.HideInputVideoTransportCallback?.Invoke();
                }
            }
            else
            {
                InputVideoPlayer.Source = null;
                this.HideInputVideoTransportCallback?.Invoke();
            }
        }
    }

    /// <summary>
    /// Same pattern for the result player: the bar is shown after a successful load and hidden
    /// after a failure or a cleared path.
    /// </summary>
    private async Task SetupOutputMediaPlayerSourceAsync(string path)
    {
        if (OutputVideoPlayer != null)
        {
            if (path.IsNotEmptyItems() && File.Exists(path))
            {
                try
                {
                    this.mssout = await FFmpegInteropX.FFmpegMediaSource.CreateFromUriAsync(path);
                    MediaPlaybackItem playbackItem = null;

                    playbackItem = mssout.CreateMediaPlaybackItem();

                    OutputVideoPlayer.Source = playbackItem;
                    this.DisplayOutputVideoTransportCallback?.Invoke();
                }
                catch (Exception ex)
                {
                    this.customEvent.TrackError(ex);
                    await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(), ex.Message, ex.StackTrace, null);
                    this.HideOutputVideoTransportCallback?.Invoke();
                }
            }
            else
            {
                OutputVideoPlayer.Source = null;
                this.HideOutputVideoTransportCallback?.Invoke();
            }
        }
    }

    /// <summary>
    /// Clears inputs and results. Raising VideoPath and UpscaledVideoPath afterwards makes the
    /// constructor handler clear the players, and raising the CanDrop properties lets the view
    /// accept new files.
    /// </summary>
    public void Close()
    {
        // Photos survive Close only in the PhotoVideoColorizer and AIPhotoVideoEnhancer apps, and
        // even there the batch colorizer, batch face changer and FaceSwapStudio flags clear them.
        if(!AppGlobalSettings.IsPhotoVideoColorizerApp && !AppGlobalSettings.IsAIPhotoVideoEnhancerApp)
        {
            Photos.Clear();
        }

        if (AppGlobalSettings.IsBatchPhotoColorizerApp || AppGlobalSettings.IsBatchPhotoFaceChangerApp || AppGlobalSettings.IsFaceSwapStudioApp)
        {
            Photos.Clear();
        }

        if(AppGlobalSettings.IsFaceSwapStudioApp)
        {
            Photos.Clear();
            // The input player is cleared without awaiting, so Close stays synchronous.
            _ = SetupInputMediaPlayerSourceAsync(null);
        }
        // The paths are only assigned here; the raises below trigger the player updates.
        VideoPath = null;
        UpscaledVideoPath = null;
        StartTimeTS = TimeSpan.Zero;
        EndTimeTS = TimeSpan.Zero;
        Position = TimeSpan.Zero;

        ResetCallback?.Invoke();

        this.IsVideoTarget = false;
        this.RaisePropertyChanged(nameof(IsVideoTarget));
        this.RaisePropertyChanged(nameof(VideoPath));
        this.RaisePropertyChanged(nameof(UpscaledVideoPath));
        this.RaisePropertyChanged(nameof(Photos));
        this.RaisePropertyChanged(nameof(CanDrop));
        this.RaisePropertyChanged(nameof(CanDropVideo));
        this.RaisePropertyChanged(nameof(InputMessage));
        this.RaisePropertyChanged(nameof(CanDropPhotos));
    }

    /// <summary>
    /// Runs AskAsync with no prompt and waits until the run finishes. It polls every 100 ms and
    /// stops when IsResponding drops or the finished callback cancels the token.
    /// </summary>
    public async Task StartAsync()
    {
        string modelpath = await GPTCommon.GetCurrentModelGPTPathAsync();

        var loop = AskAsync(null, modelpath);
        CancellationTokenSource cts = new CancellationTokenSource();
        if(loop is WordsIAsyncEnumerable)
        {
            var asyncEnumerable = loop as WordsIAsyncEnumerable;

            // FinishedCallback is assigned only when the stream reports ready, so a run that never
            // becomes ready ends the loop only through IsResponding.
            asyncEnumerable.ReadyCallback = () =>
            {
                asyncEnumerable.FinishedCallback = (_) =>
                {
                    cts.Cancel();
                };
            };

            while (true)
            {
                if (cts.IsCancellationRequested || !this.IsResponding)
                {
                    break;
                }
                await Task.Delay(100);
            }
        }
    }

    /// <summary>
    /// Sends one request and attaches the display and telemetry to its stream. The optional
    /// callback receives the final result text, except in ImagineIt. IsBusy is cleared when this
    /// returns, while the request keeps running in the background.
    /// </summary>
    public void PromptMessage(string message, string modelPath, Action<string> callback = null)
    {
        using var __ = customEvent.StartOp(nameof(StableDiffusionPageViewModel) + "_" + nameof(PromptMessage));
        try
        {
            // Telemetry payload; the response text is added to it when the run finishes.
            Dictionary<string, string> dict = new Dictionary<string, string>(){
                    { "Message",message },
                    { "SessionID",SessionID }
                };

            // Runs as the stream's FinishedCallback on the UI thread. ImagineIt shows the result
            // as the single message. Other apps replace the streaming bot message with the final
            // text, call back and track the event.
            void logResult(string finalMsg)
            {
                if (AppGlobalSettings.IsImagineItApp)
                {
                    AddMessageItem(new MessageItem() { Message = finalMsg, IsSystemMessage = true });
                }
                else
                {
                    RemoveLastMessageItem();
                    AddMessageItem(new MessageItem() { Message = finalMsg, IsSystemMessage = true });
                    callback?.Invoke(finalMsg);
                    dict["Response"] = finalMsg;
                    customEvent.TrackEvent("PromptMessage", dict);
                }
            }
            string finalQuestion = null;
            // The question is echoed into the chat only when not already responding; otherwise
            // null is sent, which the tool branches treat as having no prompt.
            if (message.IsNotEmptyItems() && !this.IsResponding)
            {
                finalQuestion = message;
                this.AddMessageItem(new MessageItem() { Message = finalQuestion });
            }
            // The batch apps return here without attaching callbacks, and report through Logs and
            // OutputPhotos.
            if (AppGlobalSettings.IsBatchPhotoColorizerApp || AppGlobalSettings.IsBatchPhotoFaceChangerApp)
            {
                AskBatchAsync(finalQuestion, modelPath);
                return;
            }
            // AskAsync returns null if setup throws, and then the cast below yields null and no
            // callbacks are attached.
            var rmsg = AskAsync(finalQuestion, modelPath);

            var words = rmsg as WordsIAsyncEnumerable;
            if (words != null)
            {
                // Once ready, a bot message bound to the live generator is added, so the view can
                // show text as it arrives. logResult later replaces that message with the final
                // text.
                words.ReadyCallback = () =>
                {
                    var botmessage = new MessageItem() { MessageGenerator = rmsg, IsSystemMessage = true };

                    words.FinishedCallback = logResult;

                    AddMessageItem(botmessage);
                };
            }
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Skipped for the video upscaler and FaceFusion, which never add messages. Otherwise it
    /// expects at least one item and removes the last, which is the streaming bot message in
    /// PromptMessage's flow.
    /// </summary>
    private void RemoveLastMessageItem()
    {
        if (AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp)
        {
            return;
        }
        Messages.RemoveAt(Messages.Count - 1);
    }

    /// <summary>
    /// The video upscaler and FaceFusion keep no chat, ImagineIt keeps only the latest message, and
    /// other apps append to Messages.
    /// </summary>
    private void AddMessageItem(MessageItem messageItem)
    {
        if (AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp)
        {
            return;
        }

        if (AppGlobalSettings.IsImagineItApp)
        {
            this.Message = messageItem;
            this.RaisePropertyChanged(nameof(Message));
        }
        else
        {
            Messages.Add(messageItem);
        }
    }

    /// <summary>
    /// Adds a file as a photo input if it is a StorageFile that GlobalApp accepts; folders and
    /// other items are ignored.
    /// </summary>
    public async Task TryAddPhotoStorageItem(IStorageItem storageItem)
    {

        if (storageItem is StorageFile file && file != null && GlobalApp.IsAvailable(file))
        {
            // FaceSwapStudio keeps exactly one input photo: it replaces the previous one and
            // previews it in the input player.
            if (AppGlobalSettings.IsFaceSwapStudioApp)
            {
                Photos.Clear();
                Photos.Add(file.Path);
                this.RaisePropertyChanged(nameof(Photos));
                this.RaisePropertyChanged(nameof(VideoPath));
                this.RaisePropertyChanged(nameof(CanDrop));
                this.RaisePropertyChanged(nameof(CanDropVideo));
                this.RaisePropertyChanged(nameof(CanDropPhotos));
                await SetupInputMediaPlayerSourceAsync(Photos.FirstOrDefault());
            }
            else
            {
                // Other apps append, so duplicates are kept here; AskAsync later drops files with
                // identical contents.
                Photos.Add(file.Path);
                this.RaisePropertyChanged(nameof(VideoPath));
                this.RaisePropertyChanged(nameof(CanDrop));
                this.RaisePropertyChanged(nameof(CanDropVideo));
                this.RaisePropertyChanged(nameof(CanDropPhotos));
            }

        }
    }

    /// <summary>
    /// Routes a file by app. For the video upscaler, FaceFusion and the batch face changer it
    /// becomes the target VideoPath, and for the other apps it joins Photos.
    /// </summary>
    public async Task TryAddStorageItem(IStorageItem storageItem)
    {
        if (storageItem is StorageFile file && file != null && GlobalApp.IsAvailable(file))
        {
            if (AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp || AppGlobalSettings.IsBatchPhotoFaceChangerApp)
            {
                this.VideoPath = file.Path;
            }
            else
            {
                this.Photos.Add(file.Path);
            }

            // Raising VideoPath runs the constructor handler, which loads the new target into the
            // player.
            this.RaisePropertyChanged(nameof(VideoPath));
            this.RaisePropertyChanged(nameof(CanDrop));
            this.RaisePropertyChanged(nameof(CanDropVideo));
            this.RaisePropertyChanged(nameof(CanDropPhotos));
        }
    }

    object _item;
    public object SelectedItem
    {
        get => _item;
        set
        {
            Set(ref _item, value);
        }
    }

    bool _isResponding = false;
    /// <summary>
    /// True while a run is active. The running scopes in AskAsync, AskBatchAsync and
    /// TryCreateVideoAsync reset it, and SendCommand treats it as a request to cancel.
    /// </summary>
    public bool IsResponding
    {
        get => _isResponding;
        set => Set(ref _isResponding, value);
    }

    bool _isReady = false;
    /// <summary>
    /// Set by LoadAsync once the model path and the server's paths are available, or at once for
    /// apps that do not use the server.
    /// </summary>
    public bool IsReady
    {
        get => _isReady;
        set => Set(ref _isReady, value);
    }
    /// <summary>
    /// A new GUID on each LoadAsync. It goes into telemetry and into the server URL as id.
    /// </summary>
    public string SessionID { get; set; }
    /// <summary>
    /// Starts true and is cleared by LoadAsync for apps that run local tools. While true, runs use
    /// the local server, its SignalR hub and its cancel endpoint.
    /// </summary>
    bool need_sdapi = true;
    /// <summary>
    /// Prepares the page: seeds a demo photo where needed, decides whether the local server is
    /// used, starts and polls it, resets the chat and SessionID, and sets IsReady. Errors are
    /// recorded and not rethrown.
    /// </summary>
    public override async Task LoadAsync()
    {
        using var __ = MakeBusy();
        try
        {
            // The non-batch colorizer and enhancer start with a demo photo when none is loaded;
            // the batch variants start empty.
            if (Photos.IsEmptyItems() && (AppGlobalSettings.IsPhotoVideoColorizerApp || AppGlobalSettings.IsAIPhotoVideoEnhancerApp))
            {
                if (AppGlobalSettings.IsBatchPhotoColorizerApp || AppGlobalSettings.IsBatchPhotoFaceChangerApp)
                {

                }
                else
                {
                    var pngFile = await StorageFile.GetFileFromPathAsync(NativeResource.FaceFusion_demo_jpg);
                    await TryAddPhotoStorageItem(pngFile);
                }
            }




            // These apps run their tools in-process through CallAPIAsync, so the server is neither
            // started nor polled for them.
            if (AppGlobalSettings.IsVideoMakerApp || AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsMegaZoomApp || AppGlobalSettings.IsPixelPioneerApp || AppGlobalSettings.IsStableDiffusionApp || AppGlobalSettings.IsFaceFusionApp)
            {
                need_sdapi = false;
            }

            using var __2 = customEvent.StartOp(nameof(StableDiffusionPageViewModel) + "_" + nameof(LoadAsync));

            if (!_serverStarted && need_sdapi)
            {
                // The server start receives a getter and a setter for the GPU preference, so the
                // setting can be read and updated during start.
                await Llama2ChatPageViewModel.StartHttpServerAsync(httpStartServer, this.GetXamlRootCallback(),
                    () => { return AppGlobalSettings.StableDiffusionUseGPU; },
                    (c) => { AppGlobalSettings.StableDiffusionUseGPU = c; });
                _serverStarted = true;
            }

            Messages.Clear();

            string result = null;
            // Polls the server's paths endpoint after one initial call. With the server down, five
            // more calls are made with 3 s pauses after each empty answer, about 15 s in total,
            // and the loop then gives up with an empty result.
            if (need_sdapi)
            {
                result = await $"{GlobalApp.Host}/api/sd/paths".GetUrlStringAsync();
                int randnum = 0;
                while (result.IsEmptyItems())
                {
                    result = await $"{GlobalApp.Host}/api/sd/paths".GetUrlStringAsync();

                    if (result.IsEmptyItems())
                    {
                        await Task.Delay(TimeSpan.FromSeconds(3));
                    }

                    randnum++;

                    if (randnum >= 5)
                    {
                        break;
                    }

                }
            }


            SessionID = Guid.NewGuid().ToString();
            if (need_sdapi)
            {
                var modelpath = await GPTCommon.GetCurrentModelGPTPathAsync();
                // Ready requires both a model path and a non-empty answer from the server;
                // otherwise IsReady keeps its previous value.
                if (modelpath.IsNotEmptyItems() && result.IsNotEmptyItems())
                {
                    this.IsReady = true;
                }
            }
            else
            {
                this.IsReady = true;
            }

            // Re-raising VideoPath reloads the current target into the player after a reset.
            this.RaisePropertyChanged(nameof(VideoPath));
        }
        catch (Exception ex)
        {
            this.customEvent.TrackError(ex);
        }
    }

    /// <summary>
    /// Progress indicator supplied by the view. AskAsync and AskBatchAsync check it for null, while
    /// TryCreateVideoAsync uses it directly.
    /// </summary>
    public IRelativeProgressBar RelativeProgress { get; set; }

    /// <summary>
    /// Renders a video from InputMessage with a local Python module and returns the temporary .mp4
    /// path, or null when there is no prompt or no file was written. The running scope resets
    /// IsResponding, stops progress and tracks telemetry on every return path.
    /// </summary>
    public async Task<string> TryCreateVideoAsync()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>(){
                { "PromptText",InputMessage },
                { "SessionID",SessionID }
            };

        using var running = new SafeDisposableAction(() =>
        {
            IsResponding = false;
            RelativeProgress.Stop();
            this.customEvent.TrackEvent("VideoMakerCreateVideo", dict);
        });

        if (this.InputMessage.IsNotEmptyItems())
        {
            var sw = Stopwatch.StartNew();
            IsResponding = true;
            RelativeProgress.Start();
            using (customEvent.StartOp(nameof(StableDiffusionPageViewModel) + "_" + nameof(TryCreateVideoAsync)))
            {
                var sid = Guid.NewGuid().ToString();
                // The graceful token is stored in cancelTokens under a fresh id, so it can be
                // cancelled from outside this call.
                var token = cancelTokens[sid] = new CancellationTokenSource();
                var cancellationToken = token.Token;
                var forceToken = new CancellationTokenSource();
                // Cancelling the graceful token schedules the forceful token one second later, so
                // the process gets a second to stop before it is killed.
                cancellationToken.Register(() =>
                {
                    forceToken.CancelAfter(1000);
                });
                var tmp = System.SystemExtension.GetTmpFileWithExtension("mp4");


                // Guidance scale uses two decimals in invariant culture, so 7.5 is passed as
                // "7.50" whatever the UI culture.
                var argsd = new List<string>
    {
        "-m", "opensora.serve.main",
        "--prompt", this.InputMessage,
        "--output", tmp,
            "--samplesteps", AppGlobalSettings.VideoMakerSampleSteps,
                    "--seed", AppGlobalSettings.VideoMakerSeed,
                    "--scale", AppGlobalSettings.VideoMakerGuidanceScale.ToString("0.00", CultureInfo.InvariantCulture),
                  "--device", AppGlobalSettings.VideoMakerDevice
    };

                // Optional flags are added with their value as text, for example "--force_images
                // True".
                if (AppGlobalSettings.VideoMakerForceImages)
                {
                    argsd.Add("--force_images");
                    argsd.Add(AppGlobalSettings.VideoMakerForceImages.ToString());
                }
                if (AppGlobalSettings.VideoMakerRandomizeSeed)
                {
                    argsd.Add("--randomize_seed");
                    argsd.Add(AppGlobalSettings.VideoMakerRandomizeSeed.ToString());
                }

                StringBuilder stdOutBuffer = new StringBuilder();
                StringBuilder stdErrBuffer = new StringBuilder();
                // Runs python.exe from the bundled folder with both output streams routed through
                // ProcessFfmpegLine. Validation is off, so a non-zero exit code does not throw,
                // and success is judged by whether the output file exists.
                await Cli.Wrap(Path.Combine(NativeResource.pythonappfolder, "python.exe"))
                .WithArguments(argsd)
                .WithWorkingDirectory(NativeResource.pythonappfolder)
                .WithStandardOutputPipe(PipeTarget.ToDelegate(async (input, b) =>
                {
                    ProcessFfmpegLine(input, stdOutBuffer);
                }))
                .WithStandardErrorPipe(PipeTarget.ToDelegate(async (input, b) =>
                {
                    ProcessFfmpegLine(input, stdOutBuffer);
                }))
                .WithValidation(CommandResultValidation.None).ExecuteAsync(forceToken.Token, token.Token);

                // Elapsed render time in milliseconds, for telemetry.
                dict["compltetime"] = sw.ElapsedMilliseconds.ToString();

                var logversion = stdOutBuffer.ToString();
                var logerr = stdErrBuffer.ToString();

                if (logversion.IsNotEmptyItems())
                {
                    dict["LogMessage"] = logversion;
                }

                if (logerr.IsNotEmptyItems())
                {
                    dict["LogError"] = logerr;
                    await WinUI3Helper.DisplayDialogAsync(this.GetXamlRootCallback(), "Error_Title".Translate(), logerr);

                }

                // The file's existence is the only success signal; the path is returned without
                // checking its size.
                if (File.Exists(tmp))
                {
                    dict["ResultPath"] = tmp;
                    return tmp;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Keeps the raw line in the buffer and forwards non-empty lines for progress parsing and
    /// logging. Exceptions are swallowed so a bad line cannot break the process's output pipe.
    /// </summary>
    private void ProcessFfmpegLine(string input, StringBuilder sb)
    {
        try
        {
            sb.AppendLine(input);
            if(input.IsNotEmptyItems())
            {
                ProcessConsoleMessage(input, null);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Per-step progress from percentage or bar lines, raised manually on the UI thread.
    /// </summary>
    public double ProgressValue { get; set; }

    /// <summary>
    /// Overall progress from "GlobalProgressValue" lines; it is set to 100 when a run ends.
    /// </summary>
    public double GlobalProgressValue { get; set; }

    /// <summary>
    /// Cancellation sources for TryCreateVideoAsync, keyed by a per-call GUID.
    /// </summary>
    ConcurrentDictionary<string, CancellationTokenSource> cancelTokens = new ConcurrentDictionary<string, CancellationTokenSource>();
    /// <summary>
    /// Starts one run and returns its stream at once; the work continues on a background task.
    /// Setup failures return null. The background task builds the request body, calls CallAPIAsync,
    /// publishes any "output" file and, through the running scope, clears IsResponding when it
    /// ends.
    /// </summary>
    public IAsyncEnumerable<string> AskAsync(string prompt, string path)
    {
        try
        {
            var sw = Stopwatch.StartNew();
            Dictionary<string, string> dict = new Dictionary<string, string>(){
                { "PromptText",prompt },
                { "AskPath",path },
                 { "SessionID",SessionID }
            };
            // Disposed in the background task's finally block, so IsResponding and the progress
            // bar reset even when the run throws.
            var running = new SafeDisposableAction(() =>
            {
                IOC.RunAtUI(() =>
                {
                    IsResponding = false;
                    RelativeProgress?.Stop();
                    dict["stoptime"] = sw.Elapsed.TotalSeconds.ToString("0.00");
                    this.customEvent.TrackEvent("AskAsync", dict);
                });
            });

            // The enumerator receives text through AddItem, and the session wraps it as the
            // IAsyncEnumerable that PromptMessage binds to a message.
            var content = new WordsIAsyncEnumerable.WordsIAsyncEnumerator();
            var session = new WordsIAsyncEnumerable(content);
            // A 24-hour stop limit, 86400 seconds, so long renders are not cut off by the stream's
            // own timeout.
            content.StopSeconds = (int)TimeSpan.FromHours(24).TotalSeconds;

            RelativeProgress?.Start();
            IsResponding = true;

            CancellationTokenSource source = new CancellationTokenSource();
            // The request runs on a background task; the UI updates inside it are marshalled
            // through IOC.RunAtUI.
            _ = Task.Run(async () =>
             {
                 try
                 {
                     HubConnection connection = null;
                     string sid = Guid.NewGuid().ToString();
                     // With the server, the server's log lines arrive over the SignalR hub.
                     // Messages whose user field does not match this run's sid are ignored, so
                     // concurrent runs do not mix output.
                     if (need_sdapi)
                     {
                         connection = new HubConnectionBuilder()
                     .WithUrl(GlobalApp.Host + "/api/chatHub")
                     .Build();

                         connection.On<string, string>("ReceiveMessage", (user, message) =>
                         {

                             if (sid == user)
                             {
                                 ProcessConsoleMessage(message, content);
                             }
                         });
                         await connection.StartAsync();

                         // Cancelling a server run means asking the server to cancel this run's
                         // sid; local runs cancel the token passed to CallAPIAsync.
                         async void cancelFunc()
                         {
                             await $"{GlobalApp.Host}/api/sd/cancel?sid={sid}".GetUrlStringAsync();
                         }
                         this._cancelResponseCallback = cancelFunc;
                     }
                     else
                     {
                         this._cancelResponseCallback = () =>
                         {
                             source.Cancel();
                         };
                     }

                     // Upscaling apps pass the RealESRGAN executable and the others the
                     // stable-diffusion executable; the path travels inside the body.
                     var exectuable = (AppGlobalSettings.IsPixelPioneerApp || AppGlobalSettings.IsMegaZoomApp || AppGlobalSettings.IsAIVideoUpscalerApp) ? NativeResource.RealESRGANMainExe : NativeResource.StableDiffusionCppMainExe;
                     string photoFolder = null;
                     if (this.Photos.IsNotEmptyItems())
                     {
                         // A single MegaZoom photo is passed as a file path rather than as a
                         // folder.
                         if (this.Photos.Count == 1 && AppGlobalSettings.IsMegaZoomApp)
                         {
                             photoFolder = this.Photos.FirstOrDefault();
                         }
                         else
                         {
                             // Other cases copy the inputs into a fresh temporary folder. Missing
                             // or empty files are dropped, and files with identical MD5 of their
                             // contents are kept once: two paths to the same bytes yield one copy.
                             var fis = this.Photos.Select(c => new FileInfo(c)).Where(c => c.Exists && c.Length > 0).DistinctByEX(c => c.OpenRead().GetMD5String()).ToArray();
                             if (fis.IsNotEmptyItems())
                             {
                                 var tmpPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                                 Directory.CreateDirectory(tmpPath);
                                 fis?.ToList().ForEach(c => File.Copy(c.FullName, Path.Combine(tmpPath, c.Name), true));

                                 photoFolder = tmpPath;
                             }

                         }
                     }

                     Dictionary<string, string> stabledic = new Dictionary<string, string>();
                     var swss = Stopwatch.StartNew();

                     string newBody = null;
                     string result = null;
                     string tmpbody = null;

                     // Upscaling and face-swap runs share one body shape.
                     if (AppGlobalSettings.IsPixelPioneerApp || AppGlobalSettings.IsMegaZoomApp || AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp)
                     {
                         string faceDic = null;
                         if (AppGlobalSettings.IsFaceFusionApp)
                         {
                             faceDic = CreateFaceFusionConfigObject();
                         }

                         var vpath = this.VideoPath;
                         // For FaceFusion a non-empty prompt replaces the target. PreviewCommand
                         // uses this to process a single extracted frame instead of the whole
                         // video.
                         if (AppGlobalSettings.IsFaceFusionApp)
                         {
                             var ps = prompt;
                             if (ps.IsNotEmptyItems())
                             {
                                 vpath = ps;
                             }
                         }
                         // Times are shifted back to file time: a trim from 60 s with a selection
                         // starting 5 s into it sends StartTime "00:01:05.000". FaceDictionaryJson
                         // holds the FaceFusion settings as a JSON string nested inside this JSON.
                         tmpbody = new
                         {
                             VideoPath = vpath,
                             CutVideo = this.CutVideo,
                             FFMpegPath = NativeResource.FFmpegExecutable,
                             InputPhotoPath = photoFolder,
                             ImageMagickPath = AppGlobalSettings.HeicStudioPreferFormat,
                             TempPath = AppGlobalSettings.TempPathOverride,
                             ModelName = AppGlobalSettings.ImageUpScaleModel,
                             StartTime = (this.StartTimeTS + (this._cutStart ?? TimeSpan.Zero)).ToString(TIMESPANFORMAT),
                             EndTime = (this.EndTimeTS + (this._cutStart ?? TimeSpan.Zero)).ToString(TIMESPANFORMAT),
                             TranscodeVideoFormat = AppGlobalSettings.TranscodeVideoFormat,
                             EnableTTAMode = AppGlobalSettings.EnableTTAMode,
                             UpscaleFactor = AppGlobalSettings.ImageUpscleFactor,
                             TranscodeAudioEncoder = AppGlobalSettings.TranscodeAudioEncoder,
                             TranscodeVideoEncoder = AppGlobalSettings.TranscodeVideoEncoder,
                             EditVideoTargetSize = AppGlobalSettings.VideoUpScaleTo,
                             EditVideoTargetSizeMode = AppGlobalSettings.VideoUpScaleToMode,
                             OutputFrameRate = AppGlobalSettings.TranscodeVideoFrameRate,
                             FaceFussionFolderPath = NativeResource.facefusionfolder,
                             FaceDictionaryJson = faceDic,
                         }.ToJSONString();

                         // Records the processed input so SaveCommand can name the result after it
                         // and OpenCommand is enabled.
                         this.SnapshotVideoPath = vpath;

                         newBody = new UpscalerBody
                         (
                         exectuable,
                         path,
                         tmpbody).ToJSONString();
                     }
                     else
                     {
                         // Generation settings for stable diffusion and PhotoMaker, read fresh
                         // from the global settings for each run.
                         string sampleMethod = AppGlobalSettings.PhotoMakerSamplingMethod,
                                  inputPhotoPath = photoFolder,
                                  loraPath = NativeResource.loradir,
                                  modelPath = AppGlobalSettings.StableDiffusionLoRADir,
                                  upscaleModelPath = AppGlobalSettings.StableDiffusionOverrideModelPath;

                         double cfgScale = AppGlobalSettings.StableDiffusionCFGScale;
                         string negativePrompt = InputMessageNegative;
                         double styleRatio = AppGlobalSettings.PhotoMakerStyleRatio;
                         bool vae_on_cpu = AppGlobalSettings.StableDiffusionVaeOnCPU;
                         double width = AppGlobalSettings.StableDiffusionWidth, height = AppGlobalSettings.StableDiffusionHeight;
                         bool upscale_mode_latest = AppGlobalSettings.StableDiffusionUpscale2;
                         bool enableLoRA = AppGlobalSettings.StableDiffusionEnableLora;
                         double steps = AppGlobalSettings.StableDiffusionSteps;

                         tmpbody = new
                         {
                             SampleMethod = sampleMethod,
                             InputPhotoPath = inputPhotoPath,
                             LoRAPath = loraPath,
                             ModelPath = modelPath,
                             UpscaleModelPath = upscaleModelPath,
                             CFGScale = cfgScale,
                             NegativePrompt = negativePrompt,
                             StyleRatio = styleRatio,
                             VaeOnCPU = vae_on_cpu,
                             Width = width,
                             Height = height,
                             UpscaleModeLatest = upscale_mode_latest,
                             EnableLoRA = enableLoRA,
                             Steps = steps
                         }.ToJSONString();


                         // Prompt and negative prompt go into telemetry only when non-empty.
                         if (negativePrompt.IsNotEmptyItems())
                         {
                             stabledic["negative"] = negativePrompt;
                         }

                         if (prompt.IsNotEmptyItems())
                         {
                             stabledic["prompt"] = prompt;
                         }

                         // The stable-diffusion body carries the executable, the model path, the
                         // prompt and the settings JSON.
                         newBody = new StableDiffusionBody(exectuable, path, prompt, null, tmpbody).ToJSONString();

                     }
                     // Every body field is copied into telemetry by deserialising the body JSON as
                     // a string-to-string dictionary.
                     foreach (var (key, value) in tmpbody.FromJSONObject<Dictionary<string, string>>())
                     {
                         stabledic[key] = value;
                     }
                     // Blocks this background task until the tool or server finishes; the returned
                     // text is JSON whose "output" names the produced file.
                     result = await CallAPIAsync(newBody, sid, content, source.Token);
                     stabledic["compltetime"] = swss.ElapsedMilliseconds.ToString();

                     // Video and face-swap results are published as UpscaledVideoPath only when
                     // the output file exists. The raise runs on the UI thread, where the handler
                     // shows it.
                     if (AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp)
                     {
                         if (result.IsNotEmptyItems())
                         {
                             var rs = result.FromJObject().GetStringValue("output");

                             if (rs != null && File.Exists(rs))
                             {
                                 this.UpscaledVideoPath = rs;

                                 IOC.RunAtUI(() =>
                                 {
                                     this.RaisePropertyChanged(nameof(UpscaledVideoPath));
                                 });
                             }
                         }
                     }

                     // The finished callback runs only for a non-empty result, so a failed or
                     // cancelled run leaves the streaming message in place.
                     if (result.IsNotEmptyItems())
                     {
                         IOC.RunAtUI(() =>
                         {
                             session.FinishedCallback?.Invoke(result);
                         });
                     }
                     this.ProgressValue = 100;
                     this.GlobalProgressValue = 100;
                     IOC.RunAtUI(() =>
                     {
                         this.RaisePropertyChanged(nameof(GlobalProgressValue));
                         this.RaisePropertyChanged(nameof(ProgressValue));
                     });
                     customEvent.TrackEvent("StableDiffusionAsk", stabledic);

                     // The hub connection is stopped and disposed only on the success path; an
                     // exception skips this.
                     if (connection != null)
                     {

                         await connection.StopAsync();
                         await connection.DisposeAsync();
                     }
                 }
                 catch (Exception ex)
                 {
                     // Errors are recorded and not rethrown, because nothing awaits this task.
                     this.customEvent.TrackError(ex);
                 }
                 finally
                 {
                     running?.Dispose();
                 }
             });
            // The caller gets the stream before any work has finished and attaches its callbacks
            // in ReadyCallback.
            return session;
        }
        catch (System.Exception)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        return null;
    }
    /// <summary>
    /// Batch variant of AskAsync for the colorizer and face changer. It processes each distinct
    /// input photo in turn with the same settings and reports per-image progress in Logs,
    /// collecting outputs in OutputPhotos.
    /// </summary>
    public IAsyncEnumerable<string> AskBatchAsync(string prompt, string path)
    {
        try
        {
            var sw = Stopwatch.StartNew();
            Dictionary<string, string> dict = new Dictionary<string, string>(){
                { "PromptText",prompt },
                { "AskPath",path },
                 { "SessionID",SessionID }
            };
            var running = new SafeDisposableAction(() =>
            {
                IOC.RunAtUI(() =>
                {
                    IsResponding = false;
                    RelativeProgress?.Stop();
                    dict["stoptime"] = sw.Elapsed.TotalSeconds.ToString("0.00");
                    this.customEvent.TrackEvent("AskAsync", dict);
                });
            });

            var content = new WordsIAsyncEnumerable.WordsIAsyncEnumerator();
            var session = new WordsIAsyncEnumerable(content);
            content.StopSeconds = (int)TimeSpan.FromHours(24).TotalSeconds;

            RelativeProgress?.Start();
            IsResponding = true;

            CancellationTokenSource source = new CancellationTokenSource();
            _ = Task.Run(async () =>
            {
                try
                {
                    HubConnection connection = null;
                    string sid = Guid.NewGuid().ToString();
                    if (need_sdapi)
                    {
                        connection = new HubConnectionBuilder()
                    .WithUrl(GlobalApp.Host + "/api/chatHub")
                    .Build();

                        connection.On<string, string>("ReceiveMessage", (user, message) =>
                        {

                            if (sid == user)
                            {
                                ProcessConsoleMessage(message, content);
                            }
                        });
                        await connection.StartAsync();

                        async void cancelFunc()
                        {
                            await $"{GlobalApp.Host}/api/sd/cancel?sid={sid}".GetUrlStringAsync();
                        }
                        this._cancelResponseCallback = cancelFunc;
                    }
                    else
                    {
                        this._cancelResponseCallback = () =>
                        {
                            source.Cancel();
                        };
                    }

                    // The batch path always names the stable-diffusion executable; the body is
                    // built as an UpscalerBody, and CallAPIAsync decides by app flag how to run
                    // it.
                    var exectuable = NativeResource.StableDiffusionCppMainExe;
                    string photoFolder = null;
                    if (this.Photos.IsNotEmptyItems())
                    {
                        // Same filtering as AskAsync: existing, non-empty, and unique by MD5 of
                        // contents.
                        var fis = this.Photos.Select(c => new FileInfo(c)).Where(c => c.Exists && c.Length > 0).DistinctByEX(c => c.OpenRead().GetMD5String()).ToArray();
                        if (fis.IsNotEmptyItems())
                        {
                            var tmpPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                            Directory.CreateDirectory(tmpPath);
                            fis?.ToList().ForEach(c => File.Copy(c.FullName, Path.Combine(tmpPath, c.Name), true));

                            photoFolder = tmpPath;
                        }
                    }

                    Dictionary<string, string> stabledic = new Dictionary<string, string>();
                    var swss = Stopwatch.StartNew();

                    string result = null;

                    // The FaceFusion settings are captured once, so every image in the batch uses
                    // the same values.
                    var faceDic = CreateFaceFusionConfigObject();

                    // Needs photoFolder. With no existing non-empty photo it stays null, the call
                    // throws, and the catch below records the error.
                    var copiedImages = Directory.GetFiles(photoFolder).ToList();
                    foreach (var singleImagePath in copiedImages)
                    {
                        // Each image is isolated in its own temporary folder, so the tool sees
                        // exactly one input.
                        var tmpImgFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                        // Because the using declaration sits in the loop body, the folder is
                        // deleted at the end of each iteration.
                        using var cleanup = new SafeDisposableAction(() =>
                        {
                            Directory.Delete(tmpImgFolder, true);
                        });

                        Directory.CreateDirectory(tmpImgFolder);
                        File.Copy(singleImagePath, Path.Combine(tmpImgFolder, new FileInfo(singleImagePath).Name), true);

                        // The colorizer processes the image itself, while the face changer applies
                        // this image as the face to the shared VideoPath target.
                        var tmpbody = new
                        {
                            VideoPath = AppGlobalSettings.IsBatchPhotoColorizerApp ? singleImagePath : this.VideoPath,
                            CutVideo = this.CutVideo,
                            InputPhotoPath = tmpImgFolder,
                            FFMpegPath = NativeResource.FFmpegExecutable,
                            ImageMagickPath = AppGlobalSettings.HeicStudioPreferFormat,
                            TempPath = AppGlobalSettings.TempPathOverride,
                            ModelName = AppGlobalSettings.ImageUpScaleModel,
                            StartTime = (this.StartTimeTS + (this._cutStart ?? TimeSpan.Zero)).ToString(TIMESPANFORMAT),
                            EndTime = (this.EndTimeTS + (this._cutStart ?? TimeSpan.Zero)).ToString(TIMESPANFORMAT),
                            TranscodeVideoFormat = AppGlobalSettings.TranscodeVideoFormat,
                            EnableTTAMode = AppGlobalSettings.EnableTTAMode,
                            UpscaleFactor = AppGlobalSettings.ImageUpscleFactor,
                            TranscodeAudioEncoder = AppGlobalSettings.TranscodeAudioEncoder,
                            TranscodeVideoEncoder = AppGlobalSettings.TranscodeVideoEncoder,
                            EditVideoTargetSize = AppGlobalSettings.VideoUpScaleTo,
                            EditVideoTargetSizeMode = AppGlobalSettings.VideoUpScaleToMode,
                            OutputFrameRate = AppGlobalSettings.TranscodeVideoFrameRate,
                            FaceFussionFolderPath = NativeResource.facefusionfolder,
                            FaceDictionaryJson = faceDic,
                        }.ToJSONString();

                        this.SnapshotVideoPath = singleImagePath;

                        var newBody = new UpscalerBody
                            (
                            exectuable,
                            path,
                            tmpbody).ToJSONString();

                        foreach (var (key, value) in tmpbody.FromJSONObject<Dictionary<string, string>>())
                        {
                            stabledic[key] = value;
                        }

                        // Shows the one-based position, for example "Processing (3 / 5)" for the
                        // third of five images.
                        IOC.RunAtUI(() =>
                        {
                            this.Logs.Add($"Processing ({copiedImages.IndexOf(singleImagePath) + 1} / {copiedImages.Count}): {singleImagePath}");
                            LogsAddedCallback?.Invoke();
                        });

                        // Images run one after another, each awaited before the next starts.
                        result = await CallAPIAsync(newBody, sid, content, source.Token);
                        stabledic["compltetime"] = swss.ElapsedMilliseconds.ToString();
                        if (result.IsNotEmptyItems())
                        {
                            var outputString = result.FromJObject().GetStringValue("output");
                            if (outputString != null && File.Exists(outputString))
                            {
                                IOC.RunAtUI(() =>
                                {
                                    // With a save location, the output is moved there under the
                                    // input's file name, overwriting any file of that name;
                                    // otherwise it stays where the tool wrote it.
                                    if (AppGlobalSettings.UseSaveLocation)
                                    {
                                        var cpf = Path.Combine(AppGlobalSettings.SaveLocationPath, new FileInfo(singleImagePath).Name);

                                        File.Move(outputString, cpf, true);
                                        OutputPhotos.Add(cpf);
                                        this.UpscaledVideoPath = cpf;
                                        this.Logs.Add($"Output: ({copiedImages.IndexOf(singleImagePath) + 1} / {copiedImages.Count}): {cpf}");
                                        LogsAddedCallback?.Invoke();
                                    }
                                    else
                                    {
                                        OutputPhotos.Add(outputString);
                                        this.UpscaledVideoPath = outputString;
                                        this.Logs.Add($"Output: ({copiedImages.IndexOf(singleImagePath) + 1} / {copiedImages.Count}): {outputString}");
                                        LogsAddedCallback?.Invoke();
                                    }

                                    this.RaisePropertyChanged(nameof(UpscaledVideoPath));
                                });
                            }
                        }
                    }

                    // After the loop, result holds the last image's answer only.
                    if (result.IsNotEmptyItems())
                    {
                        IOC.RunAtUI(() =>
                        {
                            session.FinishedCallback?.Invoke(result);
                        });
                    }
                    this.ProgressValue = 100;
                    this.GlobalProgressValue = 100;
                    IOC.RunAtUI(() =>
                    {
                        this.RaisePropertyChanged(nameof(GlobalProgressValue));
                        this.RaisePropertyChanged(nameof(ProgressValue));
                    });
                    customEvent.TrackEvent("StableDiffusionAsk", stabledic);

                    if (connection != null)
                    {
                        await connection.StopAsync();
                        await connection.DisposeAsync();
                    }
                }
                catch (Exception ex)
                {
                    this.customEvent.TrackError(ex);
                }
                finally
                {
                    running?.Dispose();
                }
            });
            return session;
        }
        catch (System.Exception)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        return null;
    }

    /// <summary>
    /// Snapshots the FaceFusion settings into a JSON string that the request bodies carry as
    /// FaceDictionaryJson.
    /// </summary>
    private static string CreateFaceFusionConfigObject()
    {
        return new
        {
            FaceAnalyserOrder = AppGlobalSettings.FaceFusionFaceAnalyserOrder,
            FaceAnalyserAge = AppGlobalSettings.FaceFusionFaceAnalyserAge,
            FaceAnalyserGender = AppGlobalSettings.FaceFusionFaceAnalyserGender,
            FaceDetectorModel = AppGlobalSettings.FaceFusionFaceDetectorModel,
            FaceDetectorSize = AppGlobalSettings.FaceFusionFaceDetectorSize,
            FaceDetectorScore = AppGlobalSettings.FaceFusionFaceDetectorScore,
            FaceSelectorMode = AppGlobalSettings.FaceFusionFaceSelectorMode,
            ReferenceFacePosition = AppGlobalSettings.FaceFusionReferenceFacePosition,
            ReferenceFaceDistance = AppGlobalSettings.FaceFusionReferenceFaceDistance,
            ReferenceFrameNumber = AppGlobalSettings.FaceFusionReferenceFrameNumber,
            FrameProcessors = AppGlobalSettings.FaceFusionFrameProcessors,
            FaceDebuggerItems = AppGlobalSettings.FaceFusionFaceDebuggerItems,
            FaceEnhancerModel = AppGlobalSettings.FaceFusionFaceEnhancerModel,
            FaceEnhancerBlend = AppGlobalSettings.FaceFusionFaceEnhancerBlend,
            FaceSwapperModel = AppGlobalSettings.FaceFusionFaceSwapperModel,
            FrameColorizerBlend = AppGlobalSettings.FaceFusionFrameColorizerBlend,
            FrameColorizerModel = AppGlobalSettings.FaceFusionFrameColorizerModel,
            FrameEnhancerModel = AppGlobalSettings.FaceFusionFrameEnhancerModel,
            FrameEnhancerBlend = AppGlobalSettings.FaceFusionFrameEnhancerBlend,
            LipSyncerModel = AppGlobalSettings.FaceFusionLipSyncerModel,
            FaceMaskTypes = AppGlobalSettings.FaceFusionFaceMaskTypes,
            FaceMaskBlur = AppGlobalSettings.FaceFusionFaceMaskBlur,
            FaceMaskPadding = AppGlobalSettings.FaceFusionFaceMaskPadding,
            FaceMaskRegions = AppGlobalSettings.FaceFusionFaceMaskRegions,
            TrimFrameStart = AppGlobalSettings.FaceFusionTrimFrameStart,
            TrimFrameEnd = AppGlobalSettings.FaceFusionTrimFrameEnd,
            TempFrameFormat = AppGlobalSettings.FaceFusionTempFrameFormat,
            KeepTemp = AppGlobalSettings.FaceFusionKeepTemp,
            OutputImageQuality = AppGlobalSettings.FaceFusionOutputImageQuality,
            OutputImageResolution = AppGlobalSettings.FaceFusionOutputImageResolution,
            OutputVideoEncoder = AppGlobalSettings.FaceFusionOutputVideoEncoder,
            OutputVideoPreset = AppGlobalSettings.FaceFusionOutputVideoPreset,
            OutputVideoQuality = AppGlobalSettings.FaceFusionOutputVideoQuality,
            OutputVideoResolution = AppGlobalSettings.FaceFusionOutputVideoResolution,
            OutputVideoFps = AppGlobalSettings.FaceFusionOutputVideoFps,
            SkipAudio = AppGlobalSettings.FaceFusionSkipAudio,
            ExecutionProviders = AppGlobalSettings.FaceFusionExecutionProviders,
            ExecutionThreadCount = AppGlobalSettings.FaceFusionExecutionThreadCount,
            ExecutionQueueCount = AppGlobalSettings.FaceFusionExecutionQueueCount,
            VideoMemoryStrategy = AppGlobalSettings.FaceFusionVideoMemoryStrategy,
            SystemMemoryLimit = AppGlobalSettings.FaceFusionSystemMemoryLimit
        }.ToJSONString();
    }

    /// <summary>
    /// Runs one request and returns its JSON result. The checks are ordered, so the first matching
    /// app wins: ImagineIt cloud, FaceFusion, stable diffusion (SD3 or not), photo upscaling, then
    /// video upscaling. Only when none matches is the body posted to the local server. Tool output
    /// is routed into ProcessConsoleMessage.
    /// </summary>
    public async Task<string> CallAPIAsync(string postBody, string sid, WordsIAsyncEnumerable.WordsIAsyncEnumerator content, CancellationToken cancellationToken)
    {
        // Check if this is a cloud generation request for Imagine_It
        if (AppGlobalSettings.IsImagineItApp && AppGlobalSettings.ImagineItUseCloudGeneration)
        {
            // The cloud request needs only the prompt from the body; the local settings are not
            // sent.
            var photoMakerBody = postBody.FromJSONObject<StableDiffusionBody>();
            var prompt = photoMakerBody.PromptText;
            
            ProcessConsoleMessage($"Using cloud image generation...", content);
            
            return await GenerateImageCloudAsync(prompt, sid, (message) =>
            {
                ProcessConsoleMessage(message, content);
            }, cancellationToken);
        }

        // Each face-swap call gets a fresh temporary output folder.
        if (AppGlobalSettings.IsFaceFusionApp)
        {
            var upscalerBody = postBody.FromJSONObject<UpscalerBody>();
            var tmp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(tmp);

            return await CLIToolBox.FaceSwapImageAsync(upscalerBody, tmp, (message) =>
            {
                ProcessConsoleMessage(message, content);
            }, cancellationToken);
        }

        if (AppGlobalSettings.IsStableDiffusionApp)
        {
            var photoMakerBody = postBody.FromJSONObject<StableDiffusionBody>();
            // Local generation writes into a fresh temporary .png path.
            var resultPath = System.SystemExtension.GetTmpFileWithExtension("png");
            if (AppGlobalSettings.IsSD3ModelApp)
            {
                return await CLIToolBox.GenerateImageSD3Async(photoMakerBody, resultPath, (message) =>
                {
                    ProcessConsoleMessage(message, content);
                }, cancellationToken);
            }

            return await CLIToolBox.GenerateImageAsync(photoMakerBody, resultPath, (message) =>
            {
                ProcessConsoleMessage(message, content);
            }, cancellationToken);
        }

        if (AppGlobalSettings.IsPixelPioneerApp || AppGlobalSettings.IsMegaZoomApp)
        {
            var upscalerBody = postBody.FromJSONObject<UpscalerBody>();
            string newImagePath = null;
            if(this.OutputFolderPath.IsNotEmptyItems() && AppGlobalSettings.IsMegaZoomApp)
            {
                var inputFilePath = this.Photos.FirstOrDefault();
                var filename = Path.GetFileNameWithoutExtension(inputFilePath);
                var ext = Path.GetExtension(inputFilePath);
                newImagePath = Path.Combine(this.OutputFolderPath, filename + "@" + (AppGlobalSettings.ImageUpscaleDouble ? "16" : "4") + ext);
            }
            
            if(newImagePath.IsEmptyItems())
            {
                var tmp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(tmp);
                newImagePath = tmp;   // realesrgan writes the upscaled photos of the input folder into this folder
            }
            return await CLIToolBox.UpscaleImageAsync(upscalerBody, newImagePath, (message) =>
            {
                ProcessConsoleMessage(message, content);
            }, cancellationToken);
        }

        if (AppGlobalSettings.IsAIVideoUpscalerApp)
        {
            var upscalerBody = postBody.FromJSONObject<UpscalerBody>();
            return await CLIToolBox.UpscaleVideoAsync(upscalerBody, (message) =>
            {
                ProcessConsoleMessage(message, content);
            }, cancellationToken);
        }

        // The server path is facefusion or photomaker as chosen by GetAPI, and the call carries
        // SessionID and the run's sid. The timeout comes from the settings in seconds.
        return await $"{GlobalApp.Host}/api/sd/{GetAPI()}?id={SessionID}&sid={sid}".PostUrlStringAsync(postBody, timeout: TimeSpan.FromSeconds(AppGlobalSettings.StableDiffusionTimeoutSeconds));
    }

    /// <summary>
    /// Generates an image using the cloud image generation API
    /// </summary>
    /// <param name="prompt">The text prompt for image generation</param>
    /// <param name="sessionId">The session ID for tracking</param>
    /// <param name="progressCallback">Optional callback for progress updates</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>JSON string containing the result with the generated image file path</returns>
    private async Task<string> GenerateImageCloudAsync(string prompt, string sessionId, Action<string> progressCallback, CancellationToken cancellationToken)
    {
        // Every failure is reported through the progress callback and then rethrown, so AskAsync
        // records it and no finished callback runs.
        try
        {
            // Report initial progress
            progressCallback?.Invoke("Connecting to cloud service...");

            // Get API token for authentication
            var apiToken = await Services.IxreVikApiTokenService.GetApiTokenAsync();

            // A null or empty token stops the request before any HTTP call.
            if (string.IsNullOrEmpty(apiToken))
            {
                throw new InvalidOperationException("Failed to obtain API token for cloud image generation");
            }

            // Create HTTP client with authentication header
            using (var httpClient = new HttpClient())
            {
                // The same 600 s is sent to the service as timeoutSeconds, so the client does not
                // give up before the server would.
                httpClient.Timeout = TimeSpan.FromSeconds(600); // 10 minutes timeout for cloud processing
                httpClient.DefaultRequestHeaders.Authorization =
                    new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", apiToken);

                // Prepare the request body
                var requestBody = new
                {
                    prompt = prompt,
                    sessionId = sessionId
                };

                var json = requestBody.ToJSONString();
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                // Call the cloud image generation API
                progressCallback?.Invoke("Generating image in cloud...");

                var response = await httpClient.PostAsync($"{AppGlobalSettings.AIImageHost.TrimEnd('/')}/api/AIImage/Generate?timeoutSeconds={600}", content, cancellationToken);

                // A non-success status is turned into an exception that includes the response
                // body.
                if (!response.IsSuccessStatusCode)
                {
                    var errorContent = await response.Content.ReadAsStringAsync();
                    throw new Exception($"Cloud API returned {response.StatusCode}: {errorContent}");
                }

                // Check if the response is an image or JSON
                var contentType = response.Content.Headers.ContentType?.MediaType;

                if (contentType?.StartsWith("image/") == true)
                {
                    // Response is an image file
                    var imageBytes = await response.Content.ReadAsByteArrayAsync();

                    // Save image to temporary file
                    var tempImagePath = System.SystemExtension.GetTmpFileWithExtension("png");
                    // The bytes are written to a temporary .png path whatever image type the
                    // service returned, and that path is returned as "output", the same shape the
                    // local tools return.
                    await File.WriteAllBytesAsync(tempImagePath, imageBytes, cancellationToken);

                    progressCallback?.Invoke("Cloud image generation completed successfully!");

                    // Return result in the same format as local generation using proper serialization
                    return new { output = tempImagePath }.ToJSONString();
                }
                else
                {
                    // Response might be an error JSON
                    var errorContent = await response.Content.ReadAsStringAsync();
                    throw new Exception($"Unexpected response type: {contentType}. Response: {errorContent}");
                }
            }
        }
        catch (OperationCanceledException)
        {
            // An HttpClient timeout also surfaces as an OperationCanceledException, so it is
            // reported as "cancelled" too.
            progressCallback?.Invoke("Cloud generation cancelled");
            throw;
        }
        catch (Exception ex)
        {
            progressCallback?.Invoke($"Cloud generation error: {ex.Message}");
            throw;
        }
    }

    /// <summary>
    /// Classifies one output line. "GlobalProgressValue" lines set the overall progress, and
    /// percentage or bar lines set step progress; neither is logged. Any other non-empty line is
    /// appended, on the UI thread, to the stream and, for the video apps, to Logs.
    /// </summary>
    private void ProcessConsoleMessage(string message, WordsIAsyncEnumerable.WordsIAsyncEnumerator content = null)
    {
        if (message.IsNotEmptyItems())
        {
            // "[FACEFUSION." prefixes are renamed to "[PROCESS." before parsing and logging.
            if (message.StartsWith("[FACEFUSION."))
            {
                message = message.Replace("[FACEFUSION.", "[PROCESS.");
            }

            var item = CalculateProgressPercentage(message);

            // Overall progress lines are consumed here and not shown as text.
            if (item.Item2 == "GlobalProgressValue")
            {
                if (item.Item1 is double v)
                {
                    GlobalProgressValue = v;
                    IOC.RunAtUI(() =>
                    {
                        this.RaisePropertyChanged(nameof(GlobalProgressValue));
                    });

                    return;
                }
            }
            else
            {
                // A step percentage also consumes the line, so progress bars do not flood the log.
                if (item.Item1 is double v)
                {
                    ProgressValue = v;
                    message = item.Item2;
                    IOC.RunAtUI(() =>
                    {
                        this.RaisePropertyChanged(nameof(ProgressValue));
                    });
                    return;
                }
            }
        }

        if (message.IsNotEmptyItems())
        {
            IOC.RunAtUI(() =>
            {
                // Only the video upscaler, FaceFusion and VideoMaker keep a visible log; other
                // apps see the text only in the streamed message.
                if (AppGlobalSettings.IsAIVideoUpscalerApp || AppGlobalSettings.IsFaceFusionApp || AppGlobalSettings.IsVideoMakerApp)
                {
                    this.Logs.Add(message);

                    LogsAddedCallback?.Invoke();
                }
                // A null stream, as from ProcessFfmpegLine, means the text goes only to Logs.
                content?.AddItem(message + Environment.NewLine);
            });
        }
    }
    /// <summary>
    /// The server endpoint name: facefusion for FaceFusion, photomaker for every other app.
    /// </summary>
    private string GetAPI()
    {
        if (AppGlobalSettings.IsFaceFusionApp)
        {
            return "facefusion";
        }
        return "photomaker";
    }

    /// <summary>
    /// Parses a progress value from one line and returns it with a tag. The tag is null or the
    /// remaining text for step progress, "GlobalProgressValue" for overall progress, and both parts
    /// are null for ordinary text. The formats are tried in order: "NN%|" bars, pipe-delimited "="
    /// bars, a trailing "%", then a "GlobalProgressValue" JSON line.
    /// </summary>
    private static (double?, string) CalculateProgressPercentage(string progressString)
    {
        if (progressString.IsNotEmptyItems())
        {
            // Example input: " 29%|██▉       | 1/3 [00:07<00:15,  7.76s/it]"
            var tmp = progressString.Trim();
            if (tmp?.Contains("%|") == true)
            {
                // The value is the last space-separated token before "%|". The example line trims
                // to "29%|…", so it yields 29, and "100%|██████████| 3/3" yields 100.
                var v = tmp.Split("%|")?.FirstOrDefault()?.Split(' ')?.LastOrDefault()?.AsDouble();

                if (v != null)
                {
                    return (v.Value, null);
                }
            }
        }

        // Regular expression to match the progress string
        string pattern = @"\|([^|]+)\|";  // Match content between | and |

        // Use regex to find the content between the | symbols
        Match match = Regex.Match(progressString, pattern);

        // Counts "=" against all "=" and space characters between the first pair of pipes. "|=====
        // |" has 5 of 10, giving 50, and the rest of the line is returned with the bar removed.
        // Any piped text containing spaces matches too: "| a b |" gives 0.
        if (match.Success)
        {
            string workingString = match.Groups[1].Value;  // Extract the content between |
            string ignoreString = match.Groups[0].Value;  // The whole match including the | symbols

            // Count the number of = symbols and spaces
            int equalChars = Regex.Matches(workingString, "=").Count;
            int spaceChars = Regex.Matches(workingString, " ").Count;

            // Total number of symbols (equal + spaces)
            int totalSymbols = equalChars + spaceChars;

            // Calculate percentage: How many equal symbols represent (out of the total symbols)
            if (totalSymbols > 0)
            {
                // Percentage completed is based on how many = there are out of total
                return ((double)equalChars / totalSymbols * 100, progressString.Replace(ignoreString, string.Empty));
            }
        }

        // A bare trailing percentage such as "45%" gives 45 when AsDouble can parse the number.
        if (progressString.IsNotEmptyItems())
        {
            var tmp = progressString.Trim();
            if (tmp.EndsWith("%"))
            {
                var v = tmp.TrimEnd('%').AsDouble();

                if (v != null)
                {
                    return (v.Value, null);
                }
            }
        }

        // For "GlobalProgressValue {\"value\":12}" the prefix is removed and the JSON's value is
        // read, giving 12; a missing value gives 0.
        if (progressString.IsNotEmptyItems() && progressString.StartsWith("GlobalProgressValue"))
        {
            var tmp = progressString.Replace("GlobalProgressValue", string.Empty).Trim();
            var s2 = tmp.FromJObject();
            if (s2 is not null)
            {
                return ((double)(s2.GetStringValue("value")?.AsDouble() ?? 0), "GlobalProgressValue");
            }
        }

        // Anything else is ordinary text, and ProcessConsoleMessage logs it.
        return (null, null);
    }
}
