/*
 * A voice-cloning page view model: the user picks an original and a reference audio file,
 * generates a cloned voice, then plays back or exports the result. GenerateNowCommand first passes
 * GuardAsync, which requires an existing original file. TryCreateVoiceAsync then cuts the
 * reference to the StartTime–EndTime window, TryConvertToWavAsync converts the original, and
 * AskAsync runs the clone through CLIToolBox and returns a temporary wav path. When
 * UseRemoteServer is set, which follows IsSkiaMacOSApp, file contents travel as base64 and the
 * result file holds base64 text that is decoded into a new wav. The three path properties are the
 * state that the picking, generating, playback and export commands share.
 */
using System.Collections.ObjectModel;
using System.IO;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Markup;
using Newtonsoft.Json.Linq;
using Windows.Media.Editing;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinUIEx;
using static System.WindowsRuntimeSystemExtensions;

namespace WhisperUI.Apps.ChatGPT
{
    public class VoiceClonePageViewModel : ViewModelBase
    {
        /// <summary>
        /// Overwritten by each construction, so it refers to the newest instance.
        /// </summary>
        public static VoiceClonePageViewModel Instance;
        /// <summary>
        /// GenerateNowCommand calls Start and Stop on this without a null check, so it has to be
        /// assigned before generation runs.
        /// </summary>
        public IRelativeProgressBar RelativeProgress
        {
            get;set;
        }
        public INavigation Navigation
        {
            get;
        }
        public IWindowAccessor WindowAccessor
        {
            get;
        }

        public SimpleCommand PickLocalFileCommand;
        public SimpleCommand ExportCommand;
        public SimpleCommand PlaybackCommand;
        public SimpleCommand GenerateNowCommand;
        public SimpleCommand SendCommand;
        public Func<string> GetTextCallback;
        public Action<string> SetTextCallback;

        private string myVar;
        private readonly ICustomEvent customEvent;


        /// <summary>
        /// With these defaults, the reference is cut to its first twenty seconds: 00:00:00 to
        /// 00:00:20 is passed to ConverToPCMAsync.
        /// </summary>
        public string StartTime { get; set; } = "00:00:00";
        public string EndTime { get; set; } = "00:00:20";

        public ObservableCollection<object> Templates = new ObservableCollection<object>();
        /// <summary>
        /// GuardAsync invokes this without a null check to show its dialog, so it must be set
        /// before Export or GenerateNow runs.
        /// </summary>
        public Func<XamlRoot> GetXamlRootCallback;
        private readonly IMediaPlayerInstance mediaPlayerInstance;

        public VoiceClonePageViewModel(INavigation navigation, ICustomEvent customEvent, IWindowAccessor windowAccessor, IMediaPlayerInstance mediaPlayerInstance)
        {
            Instance = this;
            Navigation = navigation;
            this.customEvent = customEvent;
            WindowAccessor = windowAccessor;
            this.mediaPlayerInstance = mediaPlayerInstance;
            UseLocalDispather = true;

            InitCommands();
        }




        public string SuggestFile { get; set; }


        /// <summary>
        /// Accepts any file type through the "*" filter and returns the chosen full path, or null
        /// if the picker is cancelled; it starts in Downloads on the iOS build and in the Videos
        /// library otherwise.
        /// </summary>
        private async Task<string> PickFileToUseAsync()
        {
            var picker = new FileOpenPicker
            {
                ViewMode = PickerViewMode.Thumbnail,
            };
            picker.SuggestedStartLocation = AppGlobalSettings.IsIOSApp ? PickerLocationId.Downloads : PickerLocationId.VideosLibrary;
            picker.FileTypeFilter.Add("*");
            GlobalApp.Initialize(picker); //init for win32 
            var file = await picker.PickSingleFileAsync();
            if (file != null)
            {
                return file.Path;
            }
            return null;
        }

        private void InitCommands()
        {
            PlaybackCommand = new SimpleCommand(async (param) =>
            {
                using var op = customEvent.StartOp("VoiceClonePageViewModel_PlaybackCommand");
                using var loading = MakeBusy();

                // Each check is separate, and the parameter selects which path opens; an unknown
                // parameter or an empty path opens nothing.
                if (param?.ToString() == "Original" && OriginalAudioPath.IsNotEmptyItems())
                {
                    await GlobalApp.OpenFileAsync(OriginalAudioPath);
                }
                if (param?.ToString() == "Reference" && ReferenceAudioPath.IsNotEmptyItems())
                {
                    await GlobalApp.OpenFileAsync(ReferenceAudioPath);
                }
                if (param?.ToString() == "Output" && OutputReferenceAudioPath.IsNotEmptyItems())
                {
                    await GlobalApp.OpenFileAsync(OutputReferenceAudioPath);
                }
            });
            ExportCommand = new SimpleCommand(async (param) =>
            {
                using var op = customEvent.StartOp("VoiceClonePageViewModel_ExportCommand");
                // Export is gated on the original file existing, even though only the output path
                // is copied.
                if (await GuardAsync())
                {
                    using var loading = MakeBusy();
                    if (UseRemoteServer && OutputReferenceAudioPath.IsNotEmptyItems())
                    {
                        // On the remote path the output is copied under its own file name into
                        // TTSRootFolder, overwriting any file already there, with no picker shown.
                        File.Copy(this.OutputReferenceAudioPath, Path.Combine(FileSystemService.TTSRootFolder,Path.GetFileName(this.OutputReferenceAudioPath)), true);
                    }
                    else if (OutputReferenceAudioPath.IsNotEmptyItems())
                    {
                        //save file picker
                        var picker = new FileSavePicker
                        {
                            SuggestedStartLocation = PickerLocationId.MusicLibrary,
                            // Default file name if the user does not type one.
                            SuggestedFileName = new FileInfo(this.OutputReferenceAudioPath).Name,
                        };
                        GlobalApp.Initialize(picker); //init for win32 

                        picker.FileTypeChoices.Add("wav", new List<string>() { ".wav" });
                        var file = await picker.PickSaveFileAsync();
                        if (file != null)
                        {
                            // The whole output file is read into memory and then written to the
                            // chosen location.
                            await File.WriteAllBytesAsync(file.Path, File.ReadAllBytes(this.OutputReferenceAudioPath));
                        }
                    }
                }
            });
            PickLocalFileCommand = new SimpleCommand(async (param) =>
            {
                using var op = customEvent.StartOp("VoiceClonePageViewModel_PickLocalFileCommand");
                using var loading = MakeBusy();
                var path = await PickFileToUseAsync();
                if (path.IsNotEmptyItems())
                {
                    // Only "Original" and "Reference" store the path; any other parameter discards
                    // the picked file.
                    if (param?.ToString() == "Original")
                    {
                        OriginalAudioPath = path;
                    }
                    else if (param?.ToString() == "Reference")
                    {
                        ReferenceAudioPath = path;
                    }

                }
            });

            GenerateNowCommand = new SimpleCommand(async _ =>
            {
                using var op = customEvent.StartOp("VoiceClonePageViewModel_GenerateNowCommand");
                using var loading = MakeBusy();
                if (await GuardAsync())
                {

                    try
                    {
                        // This is null when no reference is chosen, when either time is empty or
                        // when the cut fails; in that case null goes on to AskAsync as the
                        // reference.
                        var reference = await TryCreateVoiceAsync();
                        // These values are captured here, before generation, so the tracked event
                        // reports the inputs and not later changes.
                        var dict = new Dictionary<string, string>()
                                {
                                    { "OriginalAudioPath", OriginalAudioPath  },
                            { "ReferenceAudioPath", ReferenceAudioPath  },
                                    { "SessionID", SessionID },
                                };
                        // Disposed when the try block exits, whether normally or by an exception,
                        // so progress is stopped and the event tracked before the catch logs any
                        // error.
                        using var reset = new SafeDisposableAction(() =>
                        {
                            IsResponding = false;
                            RelativeProgress.Stop();
                            customEvent.TrackEvent("VoiceMakerCreateVoice", dict);
                        });
                        
                            RelativeProgress.Start();
                            var converted = await TryConvertToWavAsync(OriginalAudioPath);
                            var voiceFile = await AskAsync(converted, reference);
                        if (voiceFile.IsNotEmptyItems())
                        {
                            if (UseRemoteServer) //decode
                            {
                                // In remote mode the file AskAsync returns holds base64 text, so
                                // it is decoded into a fresh temporary wav, which replaces
                                // voiceFile.
                                var arr = File.ReadAllText(voiceFile).FromBase64ToBytes();
                                var targetFile = SystemExtension.GetTmpFileWithExtension("wav");
                                File.WriteAllBytes(targetFile, arr);
                                voiceFile = targetFile;
                            }
                          
                                // The output is replaced only when the file really exists, so a
                                // run that writes nothing keeps the previous output.
                                if (voiceFile.IsNotEmptyItems() && File.Exists(voiceFile))
                                {
                                    OutputReferenceAudioPath = voiceFile;
                                }
                            
                        }
                      
                        
                    }
                    catch (Exception ex)
                    {
                        customEvent.TrackError(ex);
                    }
                    
                }
            });
            SendCommand = new SimpleCommand(async _ =>
            {
                using var op = customEvent.StartOp("VoiceClonePageViewModel_SendCommand");
            });
        }

        /// <summary>
        /// Returns false after showing a translated dialog when the original path is empty or
        /// points to no file; callers then skip their work.
        /// </summary>
        private async Task<bool> GuardAsync()
        {
            if (OriginalAudioPath.IsEmptyItems() || !File.Exists(OriginalAudioPath))
            {

                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(), "LocoTTS_AudioSource".Translate(), "LocoTTS_AudioSourceDesc".Translate());
                return false;
            }
            return true;
        }



        /// <summary>
        /// Backing field for OriginalAudioPath.
        /// </summary>
        private string _item;
        private string _itemReferenceAudio;
        private string _itemOutputReferenceAudioPath;
        private bool _isResponding;
        private bool _isReady;

        public string OriginalAudioPath
        {
            get => _item;
            set => Set(() => OriginalAudioPath, ref _item, value);
        }
        public string ReferenceAudioPath
        {
            get => _itemReferenceAudio;
            set => Set(() => ReferenceAudioPath, ref _itemReferenceAudio, value);
        }

        public string OutputReferenceAudioPath
        {
            get => _itemOutputReferenceAudioPath;
            set => Set(() => OutputReferenceAudioPath, ref _itemOutputReferenceAudioPath, value);
        }

        public bool IsResponding
        {
            get => _isResponding;
            set => Set(() => IsResponding, ref _isResponding, value);
        }

        public bool IsReady
        {
            get => _isReady;
            set => Set(() => IsReady, ref _isReady, value);
        }

        public string SessionID { get; set; }

        /// <summary>
        /// Produces a wav holding only the StartTime–EndTime span of the reference; it returns null
        /// when the reference or either time is empty, or when the conversion returns an empty
        /// result, and the op is started only when the inputs are present.
        /// </summary>
        public async Task<string> TryCreateVoiceAsync()
        {
            if (ReferenceAudioPath.IsNotEmptyItems() && StartTime.IsNotEmptyItems() && EndTime.IsNotEmptyItems())
            {
                using var op = customEvent.StartOp("VoiceClonePageViewModel_TryCreateVoiceAsync");

                var str = Guid.NewGuid().ToString();
                var saveTo = SystemExtension.GetTmpFileWithExtension("wav");
                var result = await CLIToolBox.ConverToPCMAsync(ReferenceAudioPath, saveTo, StartTime, EndTime);
                if (result.IsNotEmptyItems())
                {
                    return result;
                }
            }
            return null;
        }
        public override async Task LoadAsync()
        {
            using var loading = MakeBusy();
            using var op = customEvent.StartOp("VoiceClonePageViewModel_LoadAsync");
            SessionID = Guid.NewGuid().ToString();
            IsReady = true;
        }


        /// <summary>
        /// Each call uses a new sid, separate from SessionID. Locally the bundled 7-zip resources
        /// are extracted first and file paths are passed; remotely both inputs are sent as base64
        /// of their bytes. The output path is returned whether or not the tool wrote to it, and
        /// GenerateNowCommand checks the file before using it.
        /// </summary>
        public async Task<string> AskAsync(string convertedOriginalVoice, string reference)
        {
            var sid = Guid.NewGuid().ToString();
            if (UseRemoteServer is false) //local
            {
                await NativeResource.Extract7zipFilesAsync();
            }
            var upscaledWithAudio = SystemExtension.GetTmpFileWithExtension("wav");
            await CLIToolBox.VoiceCloneAsync(new(
                UseRemoteServer ?  File.ReadAllBytes(convertedOriginalVoice).ToBase64() : convertedOriginalVoice,
                UseRemoteServer ?  File.ReadAllBytes(reference).ToBase64() : reference,
                project: null,
                home: FileSystemService.TTSProjectsFolderModels,
                force: false,
                sid: sid,
                model: AppGlobalSettings.TTSVoiceModelName,
                lang: AppGlobalSettings.TTSVoiceSpokenLanguage,
                forceCpu: AppGlobalSettings.TTSForceCPU,
                token:AppGlobalSettings.TTSAccessToken,remote:UseRemoteServer), upscaledWithAudio);
            
            return upscaledWithAudio;
        }

        /// <summary>
        /// Converts any input to a temporary wav through ConverToPCMAsync with no time window, and
        /// returns null when the tool gives an empty result.
        /// </summary>
        public async Task<string> TryConvertToWavAsync(string path)
        {
            var saveTo = SystemExtension.GetTmpFileWithExtension("wav");
            var result = await CLIToolBox.ConverToPCMAsync(path, saveTo);
            if (result.IsNotEmptyItems())
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Remote mode is tied to the Skia macOS build and changes how AskAsync passes data and how
        /// GenerateNowCommand and ExportCommand handle the result.
        /// </summary>
        bool UseRemoteServer => AppGlobalSettings.IsSkiaMacOSApp;
    }

   

}
