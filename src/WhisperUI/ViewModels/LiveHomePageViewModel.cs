/*
 * Drives a live transcription page around one streaming server object that LoadAsync creates once
 * and the recording commands then start and dispose. LoadAsync also fills the model, runtime and
 * source-language lists from disk and a feature flag, and restores each saved choice. The
 * selection setters write the user's picks back into AppGlobalSettings. IsRecording follows the
 * server's running state, and each change is raised on the UI thread. A floating ImmerseWindow is
 * shown or hidden by a toggle command, and the first recording opens it through the main window.
 */
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using Microsoft.Graphics.Display;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinUIEx;
using static System.Net.Mime.MediaTypeNames;

namespace WhisperUI
{
    [Singleton]
    public partial
    class LiveHomePageViewModel: ViewModelBase
    {


        Dictionary<double, double> _steps = [];

        /// <summary>
        /// InitCommands runs here so every command field is set before a view can bind to it;
        /// UseLocalDispather is switched on before the commands are built.
        /// </summary>
        public LiveHomePageViewModel(INavigation navigation, ICustomEvent customEvent, IHttpStartServer httpStartServer)
        {

            Navigation = navigation;
            this.customEvent = customEvent;
            this.httpStartServer = httpStartServer;
            UseLocalDispather = true;
            InitCommands();

        }

        public Func<XamlRoot> GetXamlRootCallback;

        public System.TimeSpan Position;
        public System.TimeSpan Duration;




        /// <summary>
        /// Returns an empty string while the HTTP start server setting is off, so nothing
        /// host-related shows in that case.
        /// </summary>
        public string AppHost
        {
            get
            {
                if (!AppGlobalSettings.HttpStartServer)
                    return string.Empty;
                return GlobalApp.Host;
            }
        }



        /// <summary>
        /// Position and Duration are plain fields, so nothing here raises change notification when
        /// they are written. Example: Position 30 s and Duration 120 s give 25; a Position past
        /// Duration is capped at 100; a zero Duration returns 0 instead of dividing by zero.
        /// </summary>
        public double Percentage
        {
            get
            {
                if (Duration > TimeSpan.Zero)
                    return Math.Min((Position.TotalSeconds / Duration.TotalSeconds) * 100, 100);
                else
                    return 0;
            }
        }

        public bool ShouldShowProgrossBar
        {
            get { return Duration != TimeSpan.Zero; }
        }

        /// <summary>
        /// True whenever Percentage is exactly 0, which covers both a zero Duration and a Position
        /// still at the start.
        /// </summary>
        public bool IsIndeterminate { get { return Percentage == 0; } }


        private ImmerseWindow? _immerseWindow;

        /// <summary>
        /// Makes only the first recording run open the floating window and wait before the server
        /// starts.
        /// </summary>
        bool _inited;
        public SimpleCommand FloatCommand;

        public SimpleCommand ShowHideWindowCommand;

        void InitCommands()
        {
            // Passes this view model to the main window's own toggle command; nothing happens if
            // the window is not a MainWindow or has no such command.
            FloatCommand = new(_ =>
            {

                (GlobalApp.Window as MainWindow)?.ShowHideWindowCommand?.Execute(this);


            });

            // Acts as a toggle. When the floating window is missing or not visible, it is created
            // again only if it is null or closed, then activated, shown and put back at its stored
            // position. Otherwise it is only hidden, so the same instance is reused on the next
            // show.
            ShowHideWindowCommand = new(async a =>
            {

                if (_immerseWindow?.Visible != true)
                {

                    if (_immerseWindow == null || _immerseWindow.IsClosed)
                    {
                        _immerseWindow = new ImmerseWindow { Title = string.Empty, };
                        // A restore request from the floating window runs this toggle again, so a
                        // visible window gets hidden.
                        _immerseWindow.RequestRestore += (a, b) =>
                        {
                            ShowHideWindowCommand?.Execute(null);
                        };
                    }

                    _immerseWindow.Activate();
                    _immerseWindow.AppWindow.Show();
                    _immerseWindow.RestorePosition();

                }
                else
                {
                    _immerseWindow?.AppWindow?.Hide();
                }
            });


            // The one-second delay uses ConfigureAwait(false), so the rest of this command may run
            // off the UI thread. GetOutputFile is a lambda, so the server reads
            // OutputReferenceAudioPath when it calls it and sees any folder picked later. Any
            // exception disposes the server and is passed to TrackError.
            RecodingCommand = new(async _ =>
            {
                try
                {
                    using var tik = customEvent.StartOp($"{nameof(LiveHomePageViewModel)}_{nameof(RecodingCommand)}");

                    if (!_inited)
                    {
                        _inited = true;
                        FloatCommand?.Execute(null);
                        await Task.Delay(1000).ConfigureAwait(false);
                    }
                    mini.GetOutputFile = () =>
                    {
                        return OutputReferenceAudioPath;
                    };
                    await mini.StartServerAsync();
                }
                catch (Exception ex)
                {
                    mini?.Dispose();
                    customEvent.TrackError(ex);
                }
            });

            StopCommand = new(_ =>
            {
                // Raises IsRecording straight after Dispose, alongside any change the server
                // reports through IsRunningChanged.
                using var tik = customEvent.StartOp($"{nameof(LiveHomePageViewModel)}_{nameof(StopCommand)}");
                mini.Dispose();
                RaisePropertyChanged(nameof(IsRecording));
            });

            // The page stays busy for the whole time the picker is open.
            PickLocalFileCommand = new(async _ =>
            {
                using var tik = customEvent.StartOp($"{nameof(LiveHomePageViewModel)}_{nameof(PickLocalFileCommand)}");
                using var _busy = MakeBusy();
                await PickFileToUseAsync();
            });
        }

        WhisperUI.HttpStartServers.StreamWhisperHttpStartServerMini mini;

        public SimpleCommand StopCommand;
        
        public SimpleCommand PickLocalFileCommand;

        public SimpleCommand RecodingCommand;

        public SimpleCommand SaveFileCommand;

        public INavigation Navigation { get; }


        /// <summary>
        /// False until LoadAsync has created the server object.
        /// </summary>
        public bool IsRecording
        {
            get
            {
                return mini != null && mini.IsRunning();
            }
        }

        Stopwatch _stopwatch = new();

        string _itemOutputReferenceAudioPath;
        public string OutputReferenceAudioPath
        {
            get
            {
                return _itemOutputReferenceAudioPath;
            }
            set
            {
                Set(ref _itemOutputReferenceAudioPath, value);
            }
        }

        /// <summary>
        /// These static callbacks are supplied from outside. With no getter AlwaysOnTop reads
        /// false, and with no setter a write does nothing.
        /// </summary>
        public static Func<bool> AlwaysOnTopGetCallback;

        public static Action<bool> AlwaysOnTopSetCallback;

        public bool AlwaysOnTop
        {
            get { return AlwaysOnTopGetCallback?.Invoke() ?? false; }
            set { AlwaysOnTopSetCallback?.Invoke(value); }
        }

        /// <summary>
        /// This and the next three properties read and write AppGlobalSettings directly and raise
        /// no change notification of their own.
        /// </summary>
        public bool WhisperTaskTranslate
        {
            get { return AppGlobalSettings.WhisperTaskTranslate; }
            set { AppGlobalSettings.WhisperTaskTranslate = value; }
        }

        public bool FloatWindowIsTransparent
        {
            get { return AppGlobalSettings.FloatWindowIsTransparent; }
            set { AppGlobalSettings.FloatWindowIsTransparent = value; }
        }

        public bool FloatWindowIsResize
        {
            get { return AppGlobalSettings.FloatWindowIsResize; }
            set { AppGlobalSettings.FloatWindowIsResize = value; }
        }

        public bool FloatWindowAlwaysOnTop
        {
            get { return AppGlobalSettings.FloatWindowAlwaysOnTop; }
            set { AppGlobalSettings.FloatWindowAlwaysOnTop = value; }
        }



        ObservableCollection<string> _texts = [];

        public ObservableCollection<string> Texts
        {
            get
            {
                return _texts;
            }
            set
            {
                Set(ref _texts, value);
            }
        }



        string _selectedOption;
        /// <summary>
        /// Only non-empty values are saved. Only the file-name part goes into WhisperModelName, and
        /// a null or empty value leaves the saved model as it was.
        /// </summary>
        public string SelectedOption
        {
            get
            {
                return _selectedOption;
            }
            set
            {
                Set(ref _selectedOption, value);
                if (value != null)
                {
                    var text = value;
                    if (text.IsNotEmpty())
                    {
                        AppGlobalSettings.WhisperModelName = new FileInfo(text).Name;
                    }
                }
            }
        }

        ObservableCollection<string> _options = [];
        public ObservableCollection<string> Options
        {
            get
            {
                return _options;
            }
            set
            {
                Set(ref _options, value);
            }
        }



        ObservableCollection<string> _runtime = [];
        public ObservableCollection<string> Runtimes
        {
            get
            {
                return _runtime;
            }
            set
            {
                Set(ref _runtime, value);
            }
        }



        string _selectedRuntime;
        /// <summary>
        /// A non-empty runtime folder name is saved as it stands; null or empty leaves the setting
        /// unchanged.
        /// </summary>
        public string SelectedRuntime
        {
            get
            {
                return _selectedRuntime;
            }
            set
            {
                Set(ref _selectedRuntime, value);
                if (value != null)
                {
                    var text = value;
                    if (text.IsNotEmpty())
                    {
                        AppGlobalSettings.WhisperCppMainFolder = text;
                    }
                }
            }
        }

        string _selectedSourceLanguage;

        Dictionary<string, string> _dict_SourceLanguages;

        ObservableCollection<string> _sourceLanguages = [];
        public ObservableCollection<string> SourceLanguages
        {
            get
            {
                return _sourceLanguages;
            }
            set
            {
                Set(ref _sourceLanguages, value);
            }
        }

        /// <summary>
        /// The setting stores the key, not the shown text, found by a reverse lookup in
        /// _dict_SourceLanguages, which LoadAsync fills. Example: with {"en":"English"}, choosing
        /// "English" saves "en". A null or empty value, or text with no matching entry, saves
        /// "Auto".
        /// </summary>
        public string SelectedSourceLanguage
        {
            get
            {
                return _selectedSourceLanguage;
            }
            set
            {
                Set(ref _selectedSourceLanguage, value);
                if (value != null)
                {
                    var text = value;
                    if (text.IsNotEmpty())
                    {
                        var model = _dict_SourceLanguages.FirstOrDefault(c => c.Value == text).Key;
                        if (model != null)
                        {
                            AppGlobalSettings.WhisperSourceLanguage = model;
                            return;
                        }
                    }
                }
                AppGlobalSettings.WhisperSourceLanguage = "Auto";
            }
        }

        readonly ICustomEvent customEvent;
        readonly IHttpStartServer httpStartServer;

        /// <summary>
        /// The server is created and subscribed only on the first call. Later calls rebuild the
        /// lists without adding a second IsRunningChanged handler.
        /// </summary>
        public override async Task LoadAsync()
        {
            using var _busy = MakeBusy();
            using var tik = customEvent.StartOp($"{nameof(LiveHomePageViewModel)}_{nameof(LoadAsync)}");
            if (mini == null)
            {
                mini = new WhisperUI.HttpStartServers.StreamWhisperHttpStartServerMini();
                mini.IsRunningChanged += (a, b) =>
                {
                    IOC.RunAtUI(() =>
                    {
                        RaisePropertyChanged(nameof(IsRecording));
                    });
                };
            }

            // These are the file paths inside the models folder; the list stays as it was when the
            // folder has no files.
            var folders = Directory.GetFiles(NativeResource.WhisperModelsFolder);
            if (folders.IsNotEmptyItems())
            {
                Options.Clear();
                Options.AddRange(folders.Select(c => new FileInfo(c).Name));
                // Restores the saved model by name, or falls back to the smallest file by byte
                // length. Example: with files of 75 MB and 142 MB and no match, the 75 MB one is
                // chosen.
                SelectedOption = Options.FirstOrDefault(c => c == AppGlobalSettings.WhisperModelName);
                if (SelectedOption == null)
                {
                    SelectedOption = folders.Select(c => new FileInfo(c)).OrderBy(c => c.Length).Select(c => c.Name).FirstOrDefault();
                }
            }
            Runtimes.Clear();
            // A macOS Skia build offers only "Metal"; other builds list the subfolder names of the
            // whisper.cpp folder.
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                Runtimes.AddRange("Metal".AsArrayEX());
            }
            else
            {
                var dirs = Directory.GetDirectories(NativeResource.whispercppFolder).Select(c => new DirectoryInfo(c).Name).ToArray();
                Runtimes.AddRange(dirs);
            }
            // The saved runtime is selected even if it is not in Runtimes; the setter writes the
            // same value back.
            SelectedRuntime = AppGlobalSettings.WhisperCppMainFolder;
            {
                // The language table comes from a feature flag holding Base64-encoded JSON that
                // maps keys to display names. With no flag or an empty table, the list and the
                // lookup dictionary stay as they were.
                var json = extensionfeatureflag.GetFeatureFlag("WhisperSourceLanguages");
                if (json != null && json.IsNotEmpty())
                {
                    var dict = json.FromBase64().FromJSONObject<Dictionary<string, string>>();
                    if (dict.IsNotEmptyItems())
                    {
                        _dict_SourceLanguages = dict;
                        var savedSourceLanguage = AppGlobalSettings.WhisperSourceLanguage;
                        SourceLanguages.Clear();
                        SourceLanguages.AddRange(dict.Values);
                        // The saved key is turned into its display name; a missing key gives
                        // "Auto", which the setter saves as "Auto" unless some entry shows that
                        // text.
                        SelectedSourceLanguage = dict.TryGetValue(savedSourceLanguage).IfEmptyUse("Auto");
                    }
                }
            }
        }




        /// <summary>
        /// This shows a folder picker starting in the Music library, and the chosen folder's path
        /// becomes OutputReferenceAudioPath. GlobalApp.Initialize is given the picker before it is
        /// shown. Cancelling leaves the current path unchanged.
        /// </summary>
        async Task PickFileToUseAsync()
        {
            var folderPicker = new FolderPicker
            {
                SuggestedStartLocation = PickerLocationId.MusicLibrary
            };

            GlobalApp.Initialize(folderPicker);

            var newFile = await folderPicker.PickSingleFolderAsync();
            if (newFile != null)
            {
                OutputReferenceAudioPath = newFile.Path;
            }
        }


        const string FilePicker = nameof(FilePicker);

        public static object _locker = new object();
    }
}
