/*
 * Lists voice speakers for a page and keeps the chosen one in global settings. LoadAsync builds
 * the list in one of two ways: if ParentFastTTSItem is set, it makes one entry per sample path of
 * that speaker; otherwise it reads voices.json from the current model folder and turns each entry
 * into a SpeakerWAV with sample mp3 files found beside the voice. Either way the entries replace
 * Messages, clicking one plays its sample through the shared media player, and the entry matching
 * the saved setting is selected again. Setting SelectedItem writes the voice key and sample path
 * back to AppGlobalSettings, which is how the choice survives a reload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;

namespace WhisperUI;

public class FasterSpeakerPageViewModel : ViewModelBase
{
    public SpeakerWAV ParentFastTTSItem { get; set; }

    /// <summary>
    /// Each new view model overwrites this, so it refers to the most recently constructed one.
    /// </summary>
    public static FasterSpeakerPageViewModel Instance = null;

    public FasterSpeakerPageViewModel(INavigation navigation, ICustomEvent customEvent,IWindowAccessor windowAccessor,IMediaPlayerInstance mediaPlayerInstance)
    {
        Instance = this;
        Navigation = navigation;
        this.customEvent = customEvent;
        WindowAccessor = windowAccessor;
        this.mediaPlayerInstance = mediaPlayerInstance;
        this.UseLocalDispather = true;
        InitCommands();
    }

    private void InitCommands()
    {
        // Setting SelectedItem to null goes through its setter, which resets both saved settings
        // to empty strings.
        ClearSelectionCommand = new SimpleCommand(async _ =>
        {
            using (customEvent.StartOp(nameof(TTSSpeakerPageViewModel) + "_" + nameof(ClearSelectionCommand)))
            {
                SelectedItem = null;
            }
        });
        SendCommand = new SimpleCommand(async _ =>
        {
            using (customEvent.StartOp(nameof(TTSSpeakerPageViewModel) + "_" + nameof(SendCommand)))
            {
                
            }
        });
    }

    public INavigation Navigation { get; }

    public IWindowAccessor WindowAccessor { get; }

    public string SuggestFile { get; set; }

    /// <summary>
    /// Filled only by LoadAsync, which clears it first so a reload replaces the list rather than
    /// appending to it.
    /// </summary>
    public ObservableCollection<TTSVoiceCloneViewModel> Messages = new ObservableCollection<TTSVoiceCloneViewModel>();

    public ObservableCollection<object> Templates = new ObservableCollection<object>()
    {
     
    };

    public SimpleCommand ClearSelectionCommand;

    public SimpleCommand SendCommand;

    public Func<string> GetTextCallback;
    
    public Action<string> SetTextCallback;

    private string myVar;
    public Func<global::Microsoft.UI.Xaml.XamlRoot> GetXamlRootCallback;
    private Action _cancelResponseCallback;
    private readonly ICustomEvent customEvent;
    private readonly IMediaPlayerInstance mediaPlayerInstance;

    private TTSVoiceCloneViewModel _item;
    public TTSVoiceCloneViewModel SelectedItem
    {
        get
        {
            return this._item;
        }
        set
        {
            // The key is saved only when the speaker's RuntimeObj is a FastTTSItem, which
            // LoadAsync sets for voices read from voices.json; any other value stores an empty
            // key.
            base.Set<TTSVoiceCloneViewModel>("SelectedItem", ref this._item, value);
            var item = value?.SpeakerWAV?.RuntimeObj as FastTTSItem;
            if (item != null)
            {
                AppGlobalSettings.TTSFastTTSItem = item.key;
            }
            else
            {
                AppGlobalSettings.TTSFastTTSItem = string.Empty;
            }
            var file = value?.Path;
            // A path is kept only if the file still exists on disk; otherwise an empty string is
            // saved.
            if (file != null && file.IsNotEmptyItems() && File.Exists(file))
            {
                AppGlobalSettings.TTSFastTTSItemSpeakerFilePath = file;
            }
            else
            {
                AppGlobalSettings.TTSFastTTSItemSpeakerFilePath = string.Empty;
            }
            // Only the key property is announced, although the sample path setting may have
            // changed too.
            AppGlobalSettings.RaisePropertyChanged(nameof(AppGlobalSettings.TTSFastTTSItem));
        }
    }
    
    private bool _isResponding;
    public bool IsResponding
    {
        get
        {
            return this._isResponding;
        }
        set
        {
            base.Set<bool>("IsResponding", ref this._isResponding, value);
        }
    }

    private bool _isReady;
    public bool IsReady
    {
        get
        {
            return _isReady;
        }
        set
        {
            base.Set(nameof(IsReady), ref this._isReady, value);
        }
    }

    public Action SelectedItemChangedCallback { get; set; }

    public string SessionID { get; set; }
    
    public IMediaPlayerInstance MediaPlayerInstance { get => mediaPlayerInstance; }

    public override async Task LoadAsync()
    {
        using (MakeBusy())
        {
            using (customEvent.StartOp(nameof(TTSSpeakerPageViewModel) + "_" +nameof(LoadAsync)))
            {
                // Each load gets a fresh session id.
                SessionID = Guid.NewGuid().ToString();
                IsReady = true;

                // A parent speaker was handed in, so its sample files become the list and
                // voices.json is not read.
                if (ParentFastTTSItem != null)
                {
                    var pathSpeackers = new List<TTSVoiceCloneViewModel>();
                    foreach (var item in ParentFastTTSItem.Paths)
                    {
                        // Building a FileInfo can throw for a malformed path; such an entry is
                        // dropped and the rest are still listed.
                        try
                        {
                            var sp = new ViewModels.TTSVoiceCloneViewModel()
                            {
                                Name = new FileInfo(item).Name,
                                Folder = ParentFastTTSItem.Name,
                                Path = item,
                                SpeakerWAV = ParentFastTTSItem
                            };
                            // Each handler captures its own loop item, so every entry plays its
                            // own file.
                            sp.Clicked += (a, b) =>
                            {
                                this.MediaPlayerInstance.Play(item);
                            };
                            pathSpeackers.Add(sp);
                        }
                        catch (Exception ex) { }
                    }

                    Messages.Clear();
                    Messages.AddRangeEX(pathSpeackers);
                    // Restores the earlier choice by sample path; both branches return, skipping
                    // the voices.json load below.
                    var speaker = Messages.FirstOrDefault(c => c?.Path == AppGlobalSettings.TTSFastTTSItemSpeakerFilePath);
                    if (speaker != null)
                    {
                        SelectedItem = speaker;
                        var cb = SelectedItemChangedCallback;
                        if (cb == null) return;
                        cb();
                        return;
                    }
                    return;
                }
                // Read and parse failures here are not caught and leave LoadAsync with the
                // exception after IsReady is already true.
                var models = await GPTCommon.GetCurrentModelGPTPathAsync();
                var json = File.ReadAllText(System.IO.Path.Combine(models, "voices.json")).FromJObject();
                // Each property value of the JSON object is turned back into text and parsed as
                // one FastTTSItem.
                var items = json.Properties().Select(c => c.Value.ToString().FromJSONObject<FastTTSItem>()).ToArray().Select(c => 
                {
                    // Gender, Status, VoiceType and WordsPerMinute are fixed strings, the same for
                    // every voice. Locale joins family and region with a hyphen, so family "en"
                    // and region "US" give "en-US".
                    var speaker = new SpeakerWAV()
                    {
                        Name = c.key,
                        DisplayName = c.name,
                        LocaleName = $"{c.language.name_english} {c.language.name_native} ({c.language.country_english})",
                        LocalName = c.name,
                        Locale = c.language.family + "-" + c.language.region,
                        Gender = "Unknow",
                        ShortName = c.name,
                        Status = "GA",
                        VoiceType = "Neural",
                        WordsPerMinute = "147",
                        RuntimeObj = c
                    };
                    if (c.FileName.IsNotEmptyItems())
                    {
                        // The samples folder sits next to the voice file: a FileName of
                        // "x/y/voice" under the models folder gives models/x/y/samples.
                        var samplePath = System.IO.Path.Combine(new FileInfo(System.IO.Path.Combine(models, c.FileName)).Directory.FullName, "samples");
                        if (Directory.Exists(samplePath))
                        {                           
                            var files = Directory.GetFiles(samplePath, "*.mp3");
                            // Exactly one mp3 sets Path; two or more set Paths and leave Path
                            // unset; none leaves both unset.
                            if(files.Length == 1)
                            {
                                speaker.Path = files.FirstOrDefault();
                            }
                            if (files.Length > 1)
                            {
                                speaker.Paths = files;
                            }
                        }
                    }
                    return speaker;
                }).ToArray();

                var speackers = new List<TTSVoiceCloneViewModel>();
                foreach (var item in items)
                {
                    try
                    {
                        // For voices with several samples, Path is unset here, so clicking such an
                        // entry passes that unset Path to Play.
                        var sp = new ViewModels.TTSVoiceCloneViewModel()
                        {
                            Name = item.DisplayName,
                            Folder = item.Name,
                            Path = item.Path,
                            SpeakerWAV = item
                        };
                        sp.Clicked += (a, b) =>
                        {
                            this.MediaPlayerInstance.Play(item.Path);
                        };
                        speackers.Add(sp);
                    }
                    catch (Exception ex) { }
                }
                Messages.Clear();
                Messages.AddRangeEX(speackers);
                // Restores the earlier choice by voice key rather than by file path.
                var speaker2 = Messages.FirstOrDefault(c => (c?.SpeakerWAV?.RuntimeObj as FastTTSItem)?.key == AppGlobalSettings.TTSFastTTSItem);
                if (speaker2 != null)
                {
                    SelectedItem = speaker2;
                    // The callback is copied to a local before the null check, so a later change
                    // to the property cannot slip in between.
                    var cb = SelectedItemChangedCallback;
                    if (cb == null) return;
                    cb();
                }
            }
        }
    }
}
