/*
 * Lists the .wav voice samples in a voice-clone folder as selectable items, stores the selected
 * sample's path in a global setting, and lets the user re-voice a chosen audio file with that
 * sample. The pick command converts the chosen file to a temporary WAV, hands it to AskAsync, and
 * AskAsync runs a command-line voice-clone tool with the selected sample as the reference. The
 * tool's JSON reply names a generated file, which the user can then save a copy of. LoadAsync
 * rebuilds Messages from disk, gives each item delete and play handlers, and restores the
 * selection saved in the global setting.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Pickers;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ComputeSharp.WinUI;
using ComputeSharp;
using Azure.AI.OpenAI;
using Whisper.net;
using CliWrap;

namespace WhisperUI
{
    public class TTSVoicePageViewModel : ViewModelBase
    {
        /// <summary>
        /// Each constructor call sets this, so it refers to the most recently created view model.
        /// </summary>
        public static TTSVoicePageViewModel Instance;
        public SimpleCommand ClearSelectionCommand;
        public SimpleCommand SendCommand;
        public SimpleCommand PickFileCloneCommand;
        public SimpleCommand CreateVoiceCloneCommand;

        public Func<string> GetTextCallback;
        public Action<string> SetTextCallback;

        string myVar = null;
        public Func<XamlRoot> GetXamlRootCallback;

        public INavigation Navigation { get; }
        public IWindowAccessor WindowAccessor { get; }

        readonly ICustomEvent customEvent;
        readonly IMediaPlayerInstance mediaPlayerInstance;

        public ObservableCollection<TTSVoiceCloneViewModel> Messages = new();

        public ObservableCollection<object> Templates = new();

        public TTSVoicePageViewModel(INavigation navigation, ICustomEvent customEvent, IWindowAccessor windowAccessor,IMediaPlayerInstance mediaPlayerInstance)
        {
            Instance = this;
            this.Navigation = navigation;
            this.customEvent = customEvent;
            this.WindowAccessor = windowAccessor;
            this.mediaPlayerInstance = mediaPlayerInstance;
            UseLocalDispather = true;
            InitCommands();
        }
        public string SuggestFile { get; set; }
        private void InitCommands()
        {
            this.PickFileCloneCommand = new SimpleCommand(async (_) =>
            {
                using var _bysy = MakeBusy();
                using var op = customEvent.StartOp("TTSVoicePageViewModel_PickFileCloneCommand");
                // Nothing happens without a selection, because AskAsync reads SelectedItem.Path as
                // the reference voice sample.
                if (SelectedItem is { })
                {

                    var picker = new Windows.Storage.Pickers.FileOpenPicker();
                    picker.ViewMode = PickerViewMode.Thumbnail;
                    picker.SuggestedStartLocation = PickerLocationId.MusicLibrary;
                    picker.FileTypeFilter.Add("*");
                    GlobalApp.Initialize(picker);
                    var file = await picker.PickSingleFileAsync();
                    if (file is { })
                    {
                        var wavfile = await TryConvertToWavAsync(file.Path);
                        var convert = await AskAsync(wavfile);
                        // AskAsync returns null when the tool fails or returns nothing, and in
                        // that case no save dialog appears.
                        if (convert.IsNotEmptyItems())
                        {
                            // The tool's JSON reply is read only for its path property, which
                            // points at the generated audio file.
                            var path = convert.FromJSONObject(new { path = string.Empty }).path;

                            var picker2 = new FileSavePicker
                            {
                                SuggestedStartLocation = PickerLocationId.MusicLibrary,
                                SuggestedFileName = new FileInfo(path).Name
                            };
                            GlobalApp.Initialize(picker2);

                            picker2.FileTypeChoices.Add("wav", new List<string>() { ".wav" });


                            var output = await picker2.PickSaveFileAsync();
                            if (output is { })
                            {


                                // The generated file is copied byte for byte to the chosen
                                // location, and the original stays where the tool wrote it.
                                await File.WriteAllBytesAsync(output.Path, await File.ReadAllBytesAsync(path));

                            }
                        }


                    }
                }

            });
            this.ClearSelectionCommand = new SimpleCommand(async (_) =>
            {
                using var op = customEvent.StartOp("TTSVoicePageViewModel_ClearSelectionCommand");
                SelectedItem = null;
            });
            this.CreateVoiceCloneCommand = new SimpleCommand(async (_) =>
            {
                using var op = customEvent.StartOp("TTSVoicePageViewModel_CreateVoiceCloneCommand");
                var picker = new TTSCreateVoiceControl();
                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(),"LocoTTS_UploadAudioSample".Translate(),picker,new WinUI3Helper.DialogButtonAction("LocoTTS_CreateClone".Translate(), async () =>
                {
                    await picker.VM.TryCreateVoiceAsync();

                    await LoadAsync();

                }));
            });
            this.SendCommand = new SimpleCommand(async (_) =>
            {
                using var op = customEvent.StartOp("TTSVoicePageViewModel_SendCommand");

            });
        }
        TTSVoiceCloneViewModel _item = null;
        public TTSVoiceCloneViewModel SelectedItem {
            get
            {
                return _item;
            }
            set
            {
                // The change notification is raised first, and then the global setting is synced
                // to the new value.
                Set(ref _item, value);
                string wavFile = value?.Path;

                // The path is stored only when it is non-empty and the file still exists; any
                // other case, including a null selection, empties the setting.
                if (wavFile.IsNotEmptyItems() && File.Exists(wavFile))
                {                   
                    AppGlobalSettings.TTSVoiceCloningFilePath = wavFile;                 
                }
                else
                {
                    AppGlobalSettings.TTSVoiceCloningFilePath =string.Empty;
                }

            }
        }
        bool _isResponding = false;
        public bool IsResponding
        {
            get { return _isResponding; }
            set { Set(ref _isResponding, value); }
        }

        bool _isReady = false;
        public bool IsReady
        {
            get { return _isReady; }
            set { Set(ref _isReady, value); }
        }
        public string SessionID { get; set; }
        public override async Task LoadAsync()
        {
            using var _bysy = MakeBusy();
            using var op = customEvent.StartOp("TTSVoicePageViewModel_LoadAsync");
            // Each load gets a fresh session id.
            SessionID = Guid.NewGuid().ToString();
            IsReady = true;
            // When no voice-clone folder is configured, Messages is left unchanged.
            if (FileSystemService.TTSProjectsFolderVoiceClone.IsNotEmptyItems())
            {
                List<TTSVoiceCloneViewModel> newMsgs = new List<TTSVoiceCloneViewModel>();
               
                // Only .wav files directly in the folder are listed, and subfolders are not
                // searched.
                foreach (var item in Directory.GetFiles(FileSystemService.TTSProjectsFolderVoiceClone,"*.wav"))
                {
                    try
                    {

                        FileInfo file = new FileInfo(item);
                        var name = System.IO.Path.GetFileNameWithoutExtension(item);

                        TTSVoiceCloneViewModel itemvv = new ScorpioPlayer.ViewModels.TTSVoiceCloneViewModel()
                        {
                            Name=name,
                            Folder=file.Directory.FullName,
                            Path=file.FullName,
                            
                        };
                        // Deleting asks for confirmation first; on confirm the file is removed
                        // from disk and the item is dropped from Messages.
                        itemvv.DeleteClicked += async (a, b) =>
                        {
                            await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(),"TTS_VoiceCloneDeleteTitle".Translate(),"TTS_VoiceCloneDeleteDescription".Translate(),new WinUI3Helper.DialogButtonAction("CONFIRM_REMOVE_Confirm".Translate(),() =>
                            {
                                 File.Delete(item);
                                if (Messages.Contains(itemvv))
                                {
                                    Messages.Remove(itemvv);
                                }
                            }
                           ));
                         
                   
                        };
                        // Clicking an item plays its sample file through the shared media player.
                        itemvv.Clicked += (a, b) =>
                        {

                            mediaPlayerInstance.Play(item);

                        };
                        // Items are gathered in a separate list, and an item that throws while
                        // being built is skipped. Messages is replaced only after the whole scan
                        // finishes.
                        newMsgs.Add(itemvv);
                    }
                    catch (Exception ex)
                    {

                    }
                }
              
                Messages.Clear();
                Messages.AddRangeEX(newMsgs);
                // This reselects the sample whose path matches the saved setting. Assigning
                // SelectedItem writes that same path back, or clears it if the file is gone.
                var first=Messages.FirstOrDefault(c=>c.Path== AppGlobalSettings.TTSVoiceCloningFilePath);
                if (first is { })
                {
                    SelectedItem = first;
                }
            }
        }

        public async Task<string> AskAsync(string prompt)
        {
            // The flag is raised on the calling thread, and the finally block lowers it on the UI
            // thread whether the call succeeds or fails.
            IsResponding = true;
            var cts = new CancellationTokenSource();
            try
            {
                var sid= Guid.NewGuid().ToString();

                await NativeResource.Extract7zipFilesAsync();
                // The segments folder comes from the chat TTS page's selected item. If that page
                // or its selection is missing, this stays null and is passed on as null; otherwise
                // the segments subfolder of that item's folder is used.
                var segment_folder = ChatTTSPageViewModel.Instance?.SelectedItem?.Folder;
                if (segment_folder.IsNotEmptyItems())
                {
                    segment_folder=Path.Combine(segment_folder, "segments");
                }


                // The first argument is the converted input file and the second is the selected
                // reference sample. The models folder, a fresh id and the voice, language, CPU and
                // token settings follow, and the output goes to a new temporary WAV path.
                var file = await CLIToolBox.VoiceCloneAsync(new VoiceClone(
                        prompt
                    , SelectedItem.Path
                    , segment_folder
                    , FileSystemService.TTSProjectsFolderModels, false, sid, AppGlobalSettings.TTSVoiceModelName, AppGlobalSettings.TTSVoiceSpokenLanguage, AppGlobalSettings.TTSForceCPU, AppGlobalSettings.TTSAccessToken, false)
                    , SystemExtension.GetTmpFileWithExtension("wav"));

                if (file.IsNotEmptyItems())
                {

                    // The tool's output is parsed as JSON and serialized again before it is
                    // returned to the pick command.
                    return file.FromJSONObject<JObject>().ToJSONString(true, true);

                }


            }
            catch (Exception ex)
            {
                // Errors are reported here, and the method then falls through to return null.
                customEvent.TrackError(ex);

            }
            finally
            {
                IOC.RunAtUI(() =>
                {
                    IsResponding = false;
                });

            }

            return null;
        }

        public async Task<string> TryConvertToWavAsync(string path)
        {         
            // Each call gets a new temporary WAV path, so earlier conversions are not overwritten.
            var tempWavFile2 = SystemExtension.GetTmpFileWithExtension("wav");
            var file2 = await CLIToolBox.ConverToPCMAsync(path, tempWavFile2);

            // When the conversion tool produced nothing, null is returned and callers must handle
            // it.
            if (file2.IsNotEmptyItems())
            {
               return file2;
            }

            return null;
        }
    }
}
