/*
 * View model for the text-to-speech speaker picker page. On load it parses the bundled speaker
 * list from JSON, pairs each entry with a bundled wav file whose name starts with the entry's
 * ShortName, and fills Messages with one item per paired speaker; clicking an item plays that wav
 * through the shared media player. Assigning SelectedItem stores the chosen wav path in the global
 * voice-cloning setting, and each load reselects the item whose path equals that stored setting.
 * The constructor publishes itself through the static Instance field and builds the commands.
 */
using System.Collections.ObjectModel;
using Microsoft.UI.Xaml;
using dalnefen.Toolkit14;

namespace WhisperUI;

public class
    TTSSpeakerPageViewModel : ViewModelBase
{
    public static TTSSpeakerPageViewModel Instance;

    public TTSSpeakerPageViewModel(INavigation navigation,
        ICustomEvent customEvent,
        IWindowAccessor windowAccessor,
        IMediaPlayerInstance mediaPlayerInstance) : base()
    {
        // The static field is overwritten by every construction, so it always refers to the most
        // recently created view model.
        Instance = this;
        this.Navigation = navigation;
        this.customEvent = customEvent;
        this.WindowAccessor = windowAccessor;
        this.mediaPlayerInstance = mediaPlayerInstance;
        UseLocalDispather = true;
        InitCommands();
    }

    private void InitCommands()
    {
        SimpleCommand clearSelectionCommand = new SimpleCommand(async t =>
        {
            using var _ = customEvent.StartOp(nameof(TTSSpeakerPageViewModel) + "_" + nameof(ClearSelectionCommand));
            SelectedItem = null;
        });
        this.ClearSelectionCommand = clearSelectionCommand;

        SimpleCommand sendCommand = new SimpleCommand(async t =>
        {
            using var _ = customEvent.StartOp(nameof(TTSSpeakerPageViewModel) + "_" + nameof(SendCommand));
        });
        this.SendCommand = sendCommand;
    }

    public string? SuggestFile { get; set; }

    public ObservableCollection<TTSVoiceCloneViewModel> Messages = new ObservableCollection<TTSVoiceCloneViewModel>();

    public SimpleCommand ClearSelectionCommand;
    public SimpleCommand SendCommand;

    public Func<string> GetTextCallback;
    public Action<string> SetTextCallback;

    public INavigation Navigation { get; }
    public IWindowAccessor WindowAccessor { get; }
    private string myVar;
    public Func<XamlRoot> GetXamlRootCallback;

    TTSVoiceCloneViewModel _item;
    public TTSVoiceCloneViewModel SelectedItem
    {
        get => _item;
        set
        {
            // The change is raised first, then the global path is rewritten on every assignment:
            // null, a speaker without a path, or a path whose file no longer exists all store an
            // empty string instead of the old value.
            base.Set(nameof(SelectedItem), ref _item, value);
            var file = value?.SpeakerWAV?.Path;

            if (file != null &&
                file.IsNotEmptyItems() &&
                File.Exists(file))
            {
                AppGlobalSettings.TTSVoiceCloningFilePath = file;
            }
            else
            {
                AppGlobalSettings.TTSVoiceCloningFilePath = string.Empty;
            }
        }
    }

    private Action _cancelResponseCallback;

    bool _isResponding;
    public bool IsResponding
    {
        get => _isResponding;
        set => base.Set(nameof(IsResponding), ref _isResponding, value);
    }

    private readonly
    ICustomEvent customEvent;

    private readonly
    IMediaPlayerInstance mediaPlayerInstance;

    bool _isReady;
    public bool IsReady
    {
        get => _isReady;
        set => base.Set(nameof(IsReady), ref _isReady, value);
    }

    public Action SelectedItemChangedCallback { get; set; }
    public string SessionID { get; set; }

    public IMediaPlayerInstance MediaPlayerInstance => mediaPlayerInstance;

    public ObservableCollection<object> Templates = new ObservableCollection<object>();

    /// <summary>Sample speaker wav files per language ("en", "ja", "zh"); the page fills it on load.</summary>
    public Dictionary<string, List<string>> tempWAVsMap { get; set; } = new();
    /// <summary>
    /// Each of these getters reparses the bundled JSON on every read and yields null when no
    /// speaker matches or parsing throws.
    /// </summary>
    public string tempWAV_EN1 => FirstSpeakerWAV("en-");
    public string tempWAV_JA1 => FirstSpeakerWAV("ja-");
    public string tempWAV_ZH1 => FirstSpeakerWAV("zh-");

    // first bundled speaker wav (speakers/voices.json + speakers/*.wav) whose locale starts with the prefix
    private static string FirstSpeakerWAV(string localePrefix)
    {
        try
        {
            var wavs = NativeResource.ttsspeakerswavs.Select(c => new System.IO.FileInfo(c)).ToArray();
            return (NativeResource.ttsspeakersjson.FromJSONObject<SpeakerWAV[]>() ?? [])
                .Where(c => c.ShortName.IsNotEmptyItems() && c.Locale?.StartsWith(localePrefix, StringComparison.OrdinalIgnoreCase) == true)
                .Select(c => wavs.FirstOrDefault(w => w.Name.StartsWith(c.ShortName))?.FullName)
                .FirstOrDefault(c => c != null);
        }
        catch (Exception)
        {
            return null;
        }
    }

    CommunityToolkit.Mvvm.Input.AsyncRelayCommand _loadViewCommand;
    /// <summary>
    /// The command is created on first access and then reused.
    /// </summary>
    public CommunityToolkit.Mvvm.Input.AsyncRelayCommand LoadViewCommand => _loadViewCommand ??= new(LoadAsync);

    public override async Task LoadAsync()
    {
        using (MakeBusy())
        {
            using var _ = customEvent.StartOp(nameof(TTSSpeakerPageViewModel) + "_" + nameof(LoadAsync));

            // Every load starts a new session ID.
            SessionID = Guid.NewGuid().ToString();
            IsReady = true;

            SpeakerWAV[] speakers = NativeResource.ttsspeakersjson.FromJSONObject<SpeakerWAV[]>();
            System.IO.FileInfo[] wavs = NativeResource.ttsspeakerswavs.Select(c => new System.IO.FileInfo(c)).ToArray();

            foreach (var item in speakers)
            {
                // The first wav in resource order whose name begins with the ShortName wins;
                // speakers with no such file keep a null Path.
                item.Path = wavs.FirstOrDefault(c => c.Name.StartsWith(item.ShortName))?.FullName;
            }

            // Speakers without a paired wav are dropped and never appear in the list.
            var items = speakers.Where(c => c.Path.IsNotEmptyItems()).ToArray();
            var messages = new List<TTSVoiceCloneViewModel>();

            foreach (var item in items)
            {
                try
                {
                    // Path here holds the locale name for display; the actual wav path stays on
                    // SpeakerWAV.Path, which selection and playback use.
                    var m = new TTSVoiceCloneViewModel()
                    {
                        Name = item.DisplayName,
                        Folder = item.DisplayName,
                        Path = item.LocaleName,
                        SpeakerWAV = item
                    };

                    m.Clicked += (a, b) =>
                    {
                        // The handler captures this speaker, so each item plays its own wav file.
                        MediaPlayerInstance.Play(item.Path, null);
                    };

                    messages.Add(m);
                }
                catch (Exception)
                { }
            }

            // The list is rebuilt from scratch on each load, so repeated loads do not duplicate
            // items.
            Messages.Clear();
            Messages.AddRangeEX(messages);

            // Restores the saved selection by exact path match. Setting SelectedItem writes the
            // same path back, and the callback runs only when a match exists.
            var ss = Messages.FirstOrDefault(c => c?.SpeakerWAV?.Path == AppGlobalSettings.TTSVoiceCloningFilePath);

            if (ss != null)
            {
                this.SelectedItem = ss;
                SelectedItemChangedCallback?.Invoke();
            }
        }
    }
}
