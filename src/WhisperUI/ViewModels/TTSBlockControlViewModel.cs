/*
 * Turns the selected TTSMessageBlock's text into a wav file and exposes commands to play it, stop
 * playback, save a copy or forward other command strings to the block. LoadAsync needs
 * SelectedItem to be set already: it uses the item directly and hooks GenerateAsync into the block
 * as its RequestGenerateAsync. AskAsync is the shared core. It builds a Speak request and derives
 * a cached file name from it. It reuses a non-empty cached wav, or synthesizes through
 * FasterTTSPageViewModel or CLIToolBox.VoiceSpeakAsync, and returns JSON carrying a path.
 * GenerateAsync and PlayCommand parse that path back out. IsResponding blocks new requests while
 * one runs.
 */
using dalnefen.Toolkit14;
using System.Collections.ObjectModel;
using Microsoft.UI.Xaml;
using System.Diagnostics;
namespace WhisperUI;

public class TTSBlockControlViewModel:ViewModelBase{

    public ObservableCollection<object> Messages = new();

    public INavigation Navigation { get; }
    public IWindowAccessor WindowAccessor { get; }
    /// <summary>
    /// Set in the constructor, so it refers to the most recently constructed instance; earlier
    /// instances are replaced.
    /// </summary>
    public static TTSBlockControlViewModel Instance = null;

    public TTSBlockControlViewModel(INavigation navigation,ICustomEvent customEvent, IWindowAccessor windowAccessor,IMediaPlayerInstance mediaPlayerInstance)
    {
        Instance = this;
        Navigation = navigation;
        this.customEvent = customEvent;
        WindowAccessor = windowAccessor;
        this.mediaPlayerInstance = mediaPlayerInstance;
        UseLocalDispather = true;
        // The command fields stay null until this call, so they are only usable once construction
        // finishes.
        InitCommands();
    }

    
    /// <summary>
    /// Used only as the suggested file name in the download save picker; when empty the picker gets
    /// no suggestion.
    /// </summary>
    public string SuggestFile { get; set; }

    /// <summary>
    /// Proxies SelectedItem.Message. The getter yields an empty string when there is no item or no
    /// message. The setter writes only non-empty values, so assigning an empty string leaves the
    /// message unchanged.
    /// </summary>
    public string InputMessage
    {
        get
        {
            return SelectedItem?.Message??string.Empty;
        }
        set
        {
            if(value.IsNotEmptyItems())
            {
                SelectedItem.Message = value;
            }
        }
    }

    /// <summary>
    /// Produces audio without playing it. The item is updated only when media info reports a
    /// positive duration for the returned path.
    /// </summary>
    async Task GenerateAsync()
    {
        using var __=MakeBusy();
        if (!string.IsNullOrEmpty(InputMessage) && !IsResponding)
        {
            var result=await AskAsync(InputMessage,false);
            if (result.IsNotEmptyItems())
            {
                // Reads the result as an object with a single path property. A missing or empty
                // path stops here without touching the item.
                var path = result?.FromJSONObject(new {path = string.Empty })?.path;
                if(path.IsNotEmptyItems())
                {
                    
                    var duration = (await CLIToolBox.OpenMediaInfoFileAsync(path))?.GetDuration();
                    // The duration is nullable, and the comparison is false for null, so an
                    // unreadable file leaves ActiveFileName and Duration as they were.
                    if (duration>TimeSpan.Zero)
                    {
                        SelectedItem.ActiveFileName = path;
                        SelectedItem.Duration = duration.Value;
                        SelectedItem.RaisePropertyChanged(nameof(SelectedItem.Duration));
                        SelectedItem.RaisePropertyChanged(nameof(SelectedItem.ActiveFileName));
                    }

                }
            }
        }
    }


    private TTSMessageBlock _item;
    private readonly ICustomEvent customEvent;
    private bool _isResponding;
    private bool _isReady;
    private readonly IMediaPlayerInstance mediaPlayerInstance;
    public XamlCommand<string> PlayCommand;
    public XamlCommand<string> PauseCommand;
    public SimpleCommand SendCommand;
    public SimpleCommand StopRespondingCommand;
    string myVar;

    void InitCommands()
    {
        // Pausing is done by stopping the shared media player.
        PauseCommand = new XamlCommand<string>(async _ =>
        {
             customEvent.TrackEvent("PauseCommand");
            using var __ = this.MakeBusy();
            this.mediaPlayerInstance.Stop();
        });

        // Repeats GenerateAsync's request and path parsing but hands the path to the player. The
        // player's callback supplies the duration written to the item.
        PlayCommand = new XamlCommand<string>(async _ =>
        {
            customEvent.TrackEvent("PlayCommand");
            using var __ = this.MakeBusy();
            if (!string.IsNullOrEmpty(InputMessage) && !IsResponding)
            {
                var result = await AskAsync(InputMessage, false);
                if (result.IsNotEmptyItems())
                {
                    var path = result?.FromJSONObject(new { path = string.Empty })?.path;
                    if (path.IsNotEmptyItems())
                    {
                        this.mediaPlayerInstance.Play(path, duration =>
                        {
                            SelectedItem.ActiveFileName=path;
                            SelectedItem.Duration= duration;
                            SelectedItem.RaisePropertyChanged(nameof(SelectedItem.Duration));
                            SelectedItem.RaisePropertyChanged(nameof(SelectedItem.ActiveFileName));

                        });

                    }
                }
            }
        });

        // The parameter's string form picks the action: "DownloadCommand" saves the current wav,
        // and any other string is passed to SelectedItem.RaiseMessage.
        SendCommand = new SimpleCommand(async cmd =>
        {
            using var _ = this.customEvent.StartOp("ChatTTSPageViewModel_SendCommand");
            var cmdString = cmd.ToString();
            if (cmdString == "DownloadCommand")
            {
                // Saving is offered only after a file has been generated for the item.
                if (this.SelectedItem.ActiveFileName.IsNotEmptyItems())
                {
                    var savePicker = new Windows.Storage.Pickers.FileSavePicker
                    {
                        SuggestedStartLocation =
                        Windows.Storage.Pickers.PickerLocationId.MusicLibrary
                    };
                    if (SuggestFile.IsNotEmptyItems())
                    {
                        savePicker.SuggestedFileName = SuggestFile;
                    }
                    // Initialize the file picker with the window handle (HWND).
                    GlobalApp.Initialize(savePicker);
                    // Dropdown of file types the user can save the file as
                    savePicker.FileTypeChoices.Add("wav", new List<string>() { ".wav" });
                    // Show the file picker.
                    var file = await savePicker.PickSaveFileAsync();
                    // User selected a file
                    if (file != null)
                    {
                        // Reads the whole generated file into memory and writes it to the chosen
                        // path, replacing any existing file there.
                        await File.WriteAllBytesAsync(file.Path, File.ReadAllBytes(this.SelectedItem.ActiveFileName));

                    }
                }
            }
            else
            {
                this.SelectedItem.RaiseMessage(cmdString);
            }
            
        });

        // Invokes the cancel callback when one has been set; with none, the command does nothing.
        StopRespondingCommand = new SimpleCommand(async _ =>
        {
            using var __ = customEvent.StartOp("ChatTTSPageViewModel_StopRespondingCommand");
            _cancelResponseCallback?.Invoke();
        });

    }

    public Func<XamlRoot> GetXamlRootCallback;
    private Action _cancelResponseCallback;

    public TTSMessageBlock SelectedItem
    {
        get => _item;
        set => Set(nameof(SelectedItem), ref _item, value);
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

    public string SessionID { get; set; }
    bool chatInited = false;
    /// <summary>
    /// Each load creates a new SessionID, which is passed into every later Speak request. The
    /// raised notifications refresh bindings to the item's message, duration and file.
    /// </summary>
    public override async Task LoadAsync()
    {

        using var _ = MakeBusy();

        using var __ = customEvent.StartOp("TTSBlockControlViewModel_LoadAsync");
        SessionID = Guid.NewGuid().ToString();
        SelectedItem.RequestGenerateAsync = GenerateAsync;
        RaisePropertyChanged("InputMessage");
              
        SelectedItem.RaisePropertyChanged("Duration");
        SelectedItem.RaisePropertyChanged("ActiveFileName");

    }

    public IRelativeProgressBar RelativeProgress { get; set; }

    /// <summary>
    /// Returns JSON holding the wav path, or null on failure or when no audio is produced. The
    /// check flag is forwarded to Speak, and in the faster mode a check without a cached file
    /// returns null before synthesis.
    /// </summary>
    public async Task<string> AskAsync(string prompt,bool check)
    {
        
        Dictionary<string, string> dict = new Dictionary<string, string> { { "Prompt", prompt }, { "Check", check.ToString() } };
        var sw = Stopwatch.StartNew();

        try
        {
            var cts = new CancellationTokenSource();
           
                // Disposed when the try block is left, by return or exception, so IsResponding is
                // cleared, progress stops and the timing dictionary is tracked on every exit path.
                using var __ = new SafeDisposableAction(() =>
                {
                    IsResponding = false;
                    this.RelativeProgress.Stop();
                    customEvent.TrackEvent("TTSAskAsync", dict);
                });

                IsResponding = true;
                this.RelativeProgress.Start();
                using var _ = customEvent.StartOp("TTSBlockControlViewModel_AskAsync");
                customEvent.TrackEvent("", dict);
                var sid = Guid.NewGuid().ToString();

                string clone = null;
                string voiceModelName = AppGlobalSettings.TTSVoiceModelName;
                string inputPrompt = prompt;
                bool alreadyJSON = false;
                
                // Faster mode clears the voice model name and wraps the prompt as JSON {"text":
                // ...}. alreadyJSON tells TryCreateVoiceAsync that the prompt is already JSON. The
                // clone value becomes a model file path rather than a voice sample.
                if (AppGlobalSettings.IsFasterSpeechStudioApp)
                {
                    voiceModelName = string.Empty;
                   inputPrompt=Newtonsoft.Json.JsonConvert.SerializeObject(new {text =prompt}, Newtonsoft.Json.Formatting.None);
                   alreadyJSON = true;
                    
                    string modelPath = null;
                    if (AppGlobalSettings.TTSFastTTSItem.IsNotEmptyItems())
                    {

                        var modelFolder = await GPTCommon.GetCurrentModelGPTPathAsync();
                        
                        // voices.json is an object whose property values each deserialize to a
                        // FastTTSItem. The entry whose key equals TTSFastTTSItem is chosen.
                        var voicesItem = File.ReadAllText(Path.Combine(modelFolder, "voices.json")).FromJObject().Properties().Select(c => c.Value.ToString().FromJSONObject<FastTTSItem>()).ToArray();

                        var item = voicesItem.FirstOrDefault(c => c.key == AppGlobalSettings.TTSFastTTSItem);

                        #region 说话人ID

                        // For multi-speaker models the speaker id comes from the last
                        // underscore-separated part of the speaker file name. For example,
                        // "narrator_3.wav" gives 3; "narrator.wav" gives "narrator", which fails
                        // to parse, so the id stays 0.
                        if (item != null && item.num_speakers > 1 && item.speaker_id_map != null && item.speaker_id_map.Count > 0)
                        {
                            int speakerId = 0;

                            var speakerName = Path.GetFileNameWithoutExtension(AppGlobalSettings.TTSFastTTSItemSpeakerFilePath ?? string.Empty).Split('_').LastOrDefault();

                            if (speakerName.IsNotEmptyItems() && int.TryParse(speakerName, out int result))
                            {
                                speakerId = result;
                            }

                            inputPrompt = Newtonsoft.Json.JsonConvert.SerializeObject(new { text = prompt, speaker_id = speakerId }, Newtonsoft.Json.Formatting.None);
                            alreadyJSON = true;
                        }

                        #endregion

                        // The model path is kept only if the file exists. Otherwise clone ends up
                        // null, since File.Exists(null) is false.
                        var localPath = item != null ? Path.Combine(modelFolder, item.FileName) : null;

                        if (File.Exists(localPath))
                        {
                            modelPath = localPath;
                        }
                    }

                    clone = modelPath;

                }
                else
                {
                    // Outside faster mode an existing voice-cloning file is used, and otherwise
                    // the bundled ttssamplebella sample.
                    var voice = AppGlobalSettings.TTSVoiceCloningFilePath;
                    if (voice != null && voice.IsNotEmptyItems() && File.Exists(voice))
                    {
                        clone = voice;
                    }
                    if (clone.IsEmptyItems())
                    {
                        clone = NativeResource.ttssamplebella;
                    }
                }
                

                // Timing entries are seconds since the method started, recorded around 7-Zip
                // extraction and before speaking.
                dict["Before7zip"] = sw.Elapsed.TotalSeconds.ToString();
                await NativeResource.Extract7zipFilesAsync();
                dict["After7zip"] = sw.Elapsed.TotalSeconds.ToString();
                // Output goes into a "segments" subfolder of the chat TTS page's selected project.
                // Without a project, the temp folder's "ttsapi" directory is used.
                var projectFolder = ChatTTSPageViewModel.Instance?.SelectedItem?.Folder;
                if (projectFolder.IsNotEmptyItems())
                {
                    projectFolder = Path.Combine(projectFolder, "segments");
                }
                dict["projectFolder"] = projectFolder;
                dict["BeforeSpeak"] = sw.Elapsed.TotalSeconds.ToString();

                var spk = new Speak(inputPrompt, sid,SessionID, false, clone, voiceModelName
                    , AppGlobalSettings.TTSVoiceEmotion,
                    AppGlobalSettings.TTSVoiceSpeed,
                    FileSystemService.TTSProjectsFolderModels,
                    projectFolder, check, AppGlobalSettings.TTSVoiceSpokenLanguage, AppGlobalSettings.TTSForceCPU, AppGlobalSettings.TTSAccessToken);
                

                var folder = projectFolder.IfEmptyUse(Path.Combine(Path.GetTempPath(), "ttsapi"));
                // The cache key is a stable hash of text, clone, model, emotion and speed, so
                // identical inputs reuse the same wav. Language, CPU forcing and access token are
                // not part of the key.
                string fileName = $"{$"{spk.text}{spk.clone}{spk.model}{spk.emotion}{spk.speed}".GetStringStableHashCode()}.wav";
                var wavFileInfo = new FileInfo(Path.Combine(folder, fileName));

                if (!Directory.Exists(wavFileInfo.Directory.FullName))
                {
                    Directory.CreateDirectory(wavFileInfo.Directory.FullName);
                }

                // A cached non-empty file is returned at once unless spk.force is set.
                if (wavFileInfo.Exists && wavFileInfo.Length > 0 && !spk.force)
                {
                    return new SpeakResult(wavFileInfo.FullName, string.Empty).ToJSONString(true, true);
                }
                if (AppGlobalSettings.IsFasterSpeechStudioApp)
                {
                    if (check)
                    {
                        return null;
                    }

                    // Synthesis is delegated to the container's FasterTTSPageViewModel. Its output
                    // is copied over the cache path so later identical requests hit the cache.
                    var vm = IOC.Container.GetInstance<FasterTTSPageViewModel>();

                    vm.PromptText = inputPrompt;
                    vm.ModelPath = clone;

                    var wavPath = await vm.TryCreateVoiceAsync(alreadyJSON);

                    if (wavPath.IsNotEmptyItems())
                    {
                        File.Copy(wavPath, wavFileInfo.FullName, true);
                        return new SpeakResult(wavFileInfo.FullName, string.Empty).ToJSONString(true, true);
                    }

                }
                else
                {                    
                    // 使用端点服务
                    var result = await CLIToolBox.VoiceSpeakAsync(spk, wavFileInfo.FullName);

                    // The endpoint's JSON is re-serialized through JObject before returning, and
                    // the raw result is also kept in the tracked dictionary.
                    if (result.IsNotEmptyItems())
                    {
                        dict["SpeakResult"] = result;

                        return result.FromJSONObject<Newtonsoft.Json.Linq.JObject>().ToJSONString(true, true);
                    }
                }

            
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed, so callers receive null. Under an attached
            // debugger, execution also breaks here.
            dict["After7zip"] = ex.Message;
            customEvent.TrackError(ex);
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }
        // Reached when neither branch produced a path, or after an exception.
        return default;
    }

    
}
