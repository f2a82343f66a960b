/*
 * A view model that loads media details for a local file or a URL and exposes them for display,
 * JSON viewing and JSON saving. The file pickers and the open command feed a path into
 * CLIToolBox.OpenMediaInfoFileAsync, whose result becomes SelectedItem. In chat-video mode
 * PickFileCommand stores the path in ReferenceAudioPath and runs PlaybackCommand, which fills the
 * Subtitles, MediaStreams and MediaInfoTracks collections from local probing or remote extraction.
 * RunAsync later turns the subtitle or track chosen through the view-supplied callbacks into an
 * SRT path in SrtFile, transcribing an audio track when needed.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using H.NotifyIcon.Core;
using Microsoft.Windows.AppLifecycle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Windows.Storage;
using Windows.System;
using static WhisperUI.DictationPageViewModel;
using WinUIEx;
using ComputeSharp;
using System.Drawing;
using System.Runtime;
using FFmpegInteropX;
using MonoTorrent.Client;
using MonoTorrent;
using Metadata = Microsoft.ML.OnnxRuntime.Tensors.TensorElementType;
using Microsoft.Win32.SafeHandles;
using Microsoft.Win32;
using LLama;
using LLama.Common;
using LLama.Sampling;


namespace WhisperUI;
/// <summary>
/// One remote stream link shown to the user: Source is the first link of a stream that is not
/// video-only, and Name joins its extension and format id.
/// </summary>
public class MediaInfoStreamTrack
{
    public string Source { get; set; }
    public string Name { get; set; }
}

/// <summary>
/// A track found inside the probed file. Index counts only tracks of the same kind, and RunAsync
/// passes it to the PCM or SRT conversion to select that track in Source.
/// </summary>
public class MediaInfoInternalTrack
{
    public string Name { get; set; }

    public string Source { get; set; }

    public bool IsAudioTrack { get; set; }
    public bool IsSubtitleTrack { get; set; }
    public int Index { get; set; }
    public JObject JSON { get; set; }
}
#region CaptionTrack
/// <summary>
/// A caption file listed in the extracted info. Only entries whose ext is "vtt" become instances,
/// with Url and Name taken from the entry.
/// </summary>
public class MediaInfoCaptionTrack
{
    public string Url { get; set; }
    public bool IsAutomatic { get; set; }
    public string Name { get; set; }
}
#endregion

#region StreamContainer
/// <summary>
/// Deserialized from the text that the extractinfo endpoint returns. PlaybackCommand reads only
/// Streams from it.
/// </summary>
public class VideoStreamContainer
{
    public string Title { get; set; }
    public string VideoId { get; set; }
    public string Description { get; set; }
    public bool IsLive { get; set; }
    public string ImageUrl { get; set; }
    public string ChannelId { get; set; }
    public ulong Likes { get; set; }
    public ulong Dislikes { get; set; }
    public ulong ViewCount { get; set; }
    public string PublishAt { get; set; }
    public string[] Tags { get; set; }
    public string[] Catagory { get; set; }
    public VideoStream[] Streams { get; set; }
}

public class VideoStream
{
    public string FormatId { get; set; }
    public long Size { get; set; }
    public string[] Links { get; set; }
    public string Extension { get; set; }
    public string Resolution { get; set; }
    public bool IsAudioOnly { get; set; }
    public bool IsVideoOnly { get; set; }
}
#endregion
public class MediaInfoPageViewModel : ViewModelBase
{
    /// <summary>
    /// All commands are created in InitCommands, so they stay null until the constructor has run.
    /// </summary>
    public MediaInfoPageViewModel(INavigation navigation,ICustomEvent customEvent)
    {
        this.Navigation = navigation;
        this.customEvent = customEvent;
        UseLocalDispather = true;
        InitCommands();
    }

    private void InitCommands()
    {
        // The parameter may be a StorageFile; anything else, including null, opens a file picker
        // instead.
        PickFileCommand = new(async (storageFile) =>
        {
            // The busy scope is disposed only when the lambda finishes, so the busy state covers
            // every awaited step.
            using var _ = this.MakeBusy();

            if(storageFile is not StorageFile file)
            {

                var fop = new Windows.Storage.Pickers.FileOpenPicker()
                {
                    ViewMode = Windows.Storage.Pickers.PickerViewMode.Thumbnail,
                    SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.PicturesLibrary
                };
                fop.FileTypeFilter.Add("*");

                // The picker is passed to GlobalApp.Initialize before it is shown, in the same
                // order SaveCommand uses.
                GlobalApp.Initialize(fop);
                file = await fop.PickSingleFileAsync();
            }

            // file is null when the picker is cancelled, and then nothing changes.
            if (file != null && GlobalApp.IsAvailable(file))
            {
                // In chat-video mode PlaybackCommand loads the media info itself from
                // ReferenceAudioPath; other modes only load the info.
                if (AppGlobalSettings.IsChatVideoApp)
                {
                    ReferenceAudioPath = file.Path;
                    PlaybackCommand?.Execute(null);
                }
                else
                {
                    SelectedItem = await CLIToolBox.OpenMediaInfoFileAsync(file.Path);
                }
            }

        });

        // Clearing SelectedItem also makes DisplayInfo read false, because its getter needs
        // serialized Info from SelectedItem.
        CloseCommand = new(async _ =>
        {
            SelectedItem = null;
            ReferenceAudioPath = String.Empty;
        });
        InfoCommand = new(async _ =>
        {
           
            // The same two-flag serialization is used by SaveCommand and DisplayInfo, so all three
            // show the same text.
            var txt = SelectedItem?.Info?.ToJSONString(true, true);
            if(txt is not null)
            {
                GlobalApp.DisplayNotePad(txt);
            }
        });
        SaveCommand = new(async _ =>
        {


            // Nothing is saved when there is no item or no Info; the picker is never shown in that
            // case.
            var txt = SelectedItem?.Info?.ToJSONString(true, true);
            if(txt is not null)
            {
                var fop = new Windows.Storage.Pickers.FileSavePicker()
                {
                    SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.Downloads
                };
                // The suggested name is the item's file name without its extension, and the only
                // type choice offered is ".json".
                fop.SuggestedFileName = Path.GetFileNameWithoutExtension(SelectedItem!.Path) ??  "" ;
                GlobalApp.Initialize(fop);
                fop.FileTypeChoices.Add(AppGlobalSettings.HeicStudioPreferFormat,new List<string>(){ ".json"});
                var file = await fop.PickSaveFileAsync();
                if(file is not null)
                {
                    // WriteAllText replaces any existing content of the chosen file.
                    File.WriteAllText(file.Path,txt);
                }
            }
        });
        // Only StorageFile parameters are handled, and chat-video track handling is not run here.
        OpenFileCommand = new( async (file) =>
        {
            using var _ = this.MakeBusy();

            if ( file is StorageFile storageFile)
            {
                SelectedItem = await CLIToolBox.OpenMediaInfoFileAsync(storageFile.Path);


            }

        });
        // Loads ReferenceAudioPath and, in chat-video mode, tries a subtitle-only SRT first, then
        // remote caption or stream extraction, then lists the embedded audio and subtitle tracks.
        PlaybackCommand = new(async (file) =>
        {
            using var _ = this.MakeBusy();

            // The operation collects named updates as the steps run, including any error, and is
            // closed when the lambda ends.
            using var op = customEvent.StartOp($"{nameof(MediaInfoPageViewModel)}_{nameof(PlaybackCommand)}");
            try
            {
                // An empty ReferenceAudioPath makes the command do nothing beyond the busy and
                // operation scopes.
                if (ReferenceAudioPath.IsNotEmptyItems())
                {
                    op.AddUpdate("ReferenceAudioPath", ReferenceAudioPath);

                    SelectedItem = await CLIToolBox.OpenMediaInfoFileAsync(ReferenceAudioPath);

                    if (AppGlobalSettings.IsChatVideoApp)
                    {
                        // The collections are cleared before they are refilled, so repeated
                        // playback of chat-video items starts from empty lists.
                        MediaInfoTracks.Clear();
                        MediaStreams.Clear();
                        Subtitles.Clear();
                        // TrySetupSrtFileAsync loads SelectedItem again for the same path. On
                        // success the early return skips extraction, the track list and the change
                        // notifications at the end.
                        if (await TrySetupSrtFileAsync(ReferenceAudioPath))
                        {

                            op.AddUpdate("setup1", true.ToString());
                            return;
                        }

                        // Remote extraction runs only when the path is not an existing file and
                        // the probed info lacks sections or a positive duration. For example, a
                        // URL that probes with a 90-second duration skips extraction.
                        bool requestUrl = !FileExists(ReferenceAudioPath);

                        if (requestUrl)
                        {
                            if (SelectedItem?.Sections is not null && SelectedItem.GetDuration() > TimeSpan.Zero)
                                requestUrl = false;
                        }

                        if (requestUrl)
                        {
                            var extractor = XamarinExtension.CreateRawVideoInfoExtractor();



                            // The extractor returns the info as a JSON string, which is parsed
                            // below and later posted unchanged to the extractinfo endpoint.
                            var info = await extractor.GetInfoAutoAsync(ReferenceAudioPath, IncludeText: true);


                            if (info.IsNotEmptyItems())
                            {
                                var model = info.FromJObject();

                                this.Title = model?.GetStringValue("title");
                                op.AddUpdate("title", Title);

                                this.RaisePropertyChanged(nameof(Title));

                                if (Debugger.IsAttached && !AppGlobalSettings.IsSkiaMacOSApp)
                                {
                                    File.WriteAllText("D:/tmp/info.json", info);
                                }

                                // ThumbnailUrl is always assigned, but its change is raised only
                                // when it is non-empty.
                                ThumbnailUrl = model?.GetStringValue("thumbnail");
                                if (ThumbnailUrl.IsNotEmptyItems())
                                {
                                    op.AddUpdate("ThumbnailUrl", ThumbnailUrl);
                                    this.RaisePropertyChanged(nameof(ThumbnailUrl));
                                }

                                var subtitles = model?.GetJObjectValueByPath("subtitles");
                                if (subtitles is not null)
                                {
                                    // Each property of "subtitles" holds a sequence of entries;
                                    // all JSON objects in them are flattened, and only entries
                                    // with ext "vtt" are kept. A property with a "vtt" entry and
                                    // an "srt" entry adds one caption.
                                    var subCaps = subtitles.Properties().SelectMany(c => c.Value.OfType<JObject>().Select(t => (url: (string)t["url"], ext: (string)t["ext"], name: (string)t["name"]))).Where(c => c.ext == "vtt").ToArray();

                                    op.AddUpdate("subCaps", subCaps.Length.ToString());

                                    Subtitles.AddRangeEX(subCaps.Select(c => new MediaInfoCaptionTrack()
                                    {
                                        Name = c.name,
                                        Url = c.url
                                    }));
                                }

                                var autoSubtitles = model?.GetJObjectValueByPath("automatic_captions");
                                if (autoSubtitles is not null)
                                {
                                    // Automatic captions are filtered the same way, and entries
                                    // whose protocol equals "m3u8_native", ignoring case, are also
                                    // dropped. A missing protocol becomes empty, so such entries
                                    // are kept.
                                    var autoCaps = autoSubtitles.Properties().SelectMany(c => c.Value.OfType<JObject>().Select(t => (url: (string)t["url"], ext: (string)t["ext"], name: (string)t["name"], protocol: (string)t["protocol"] ?? string.Empty))).Where(c => !c.protocol.IsEqualToInsensitive("m3u8_native")).Where(c => c.ext == "vtt").ToArray();

                                    op.AddUpdate("autoCaps", autoCaps.Length.ToString());

                                    Subtitles.AddRangeEX(autoCaps.Select(c => new MediaInfoCaptionTrack()
                                    {
                                        Name = c.name,
                                        Url = c.url
                                    }));
                                }

                                this.RaisePropertyChanged(nameof(Subtitles));

                                // When neither source produced a "vtt" caption, the raw info is
                                // posted to the extractor's server and the returned streams are
                                // listed instead.
                                if (Subtitles.IsEmptyItems())
                                {
                                    var serverUrl = extractor.ServerUrl;
                                    var uri = $"{serverUrl}/youtube/extractinfo";
                                    var ytDLPInfo = await Extension.PostUrlStringAsync(uri, info);
                                    if (ytDLPInfo.IsNotEmptyItems())
                                    {
                                        op.AddUpdate("extractinfo_begin", uri);
                                        var ytInfo = JsonConvert.DeserializeObject<VideoStreamContainer>(ytDLPInfo);

                                        op.AddUpdate("extractinfo_end", uri);
                                        // Streams may be null, and then audioStreams is null too;
                                        // only streams not flagged video-only are kept.
                                        var audioStreams = ytInfo.Streams?.Where(c => !c.IsVideoOnly)?.ToArray();
                                        if (audioStreams.IsNotEmptyItems())
                                        {

                                            op.AddUpdate("extractinfo_audios", audioStreams.Length.ToString());
                                            MediaStreams.AddRangeEX(audioStreams.Select(c => new MediaInfoStreamTrack()
                                            {
                                                Source = c.Links?.FirstOrDefault(),
                                                Name = c.Extension + " " + c.FormatId
                                            }));
                                        }
                                    }
                                }

                                op.AddUpdate("Subtitles_update", "updated");
                            }
                        }
                    }

                    // This block runs in every mode whenever the loaded item has sections and a
                    // positive duration, including items that remote extraction handled above.
                    if (SelectedItem?.Sections is not null && SelectedItem.GetDuration() > TimeSpan.Zero)
                    {
                        if(SelectedItem.AudioTracks.Any() || SelectedItem.SubtitleTracks.Any())
                        {
                            var tracks = new List<MediaInfoInternalTrack>();

                            op.AddUpdate(nameof(SelectedItem.AudioTracks),SelectedItem.AudioTracks.Count.ToString());
                            // Audio and subtitle tracks use separate counters. With two audio
                            // tracks and one subtitle, the names are "0 lang codec" and "1 lang
                            // codec" for audio and "0 lang codec" for the subtitle.
                            uint i = 0;
                            foreach (JObject track in SelectedItem.AudioTracks)
                            {
                                var lang = track.GetStringValueByPath("tags.language");
                                var codec = track.GetStringValueByPath("codec_name");

                                // The post-increment gives the current value to this track and
                                // advances the counter for the next one.
                                var index = i++;

                                tracks.Add(new()
                                {
                                    IsAudioTrack = true,
                                    JSON = track,
                                    Name = $"{index} {lang} {codec}",
                                    Index = (int)index,
                                    Source = ReferenceAudioPath
                                });
                            }

                            var j = 0;
                            op.AddUpdate(nameof(SelectedItem.SubtitleTracks), SelectedItem.SubtitleTracks.Count.ToString());
                            foreach (JObject track in SelectedItem.SubtitleTracks)
                            {
                                var lang = track.GetStringValueByPath("tags.language");
                                var codec = track.GetStringValueByPath("codec_name");

                                var index = j++;

                                tracks.Add(new()
                                {
                                    IsSubtitleTrack = true,
                                    JSON = track,
                                    Index = (int)index,
                                    Name = $"{index} {lang} {codec}",
                                    Source = ReferenceAudioPath
                                });
                            }

                           
                            MediaInfoTracks.AddRangeEX(tracks);
                        }

                    }

                    this.RaisePropertyChanged(nameof(MediaInfoTracks));
                    this.RaisePropertyChanged(nameof(MediaStreams));
                }
            }
            catch (Exception ex)
            {
                // Exceptions are recorded on the operation and swallowed, so the change
                // notifications above are skipped when a step throws.
                op.AddUpdate("error",ex.Message);
                op.AddUpdate("error_trace", ex.StackTrace);
            }


                                                                   
        });
    }

    /// <summary>
    /// Any exception from File.Exists is treated as the file not existing, and a URL also yields
    /// false.
    /// </summary>
    public bool FileExists(string filePath)
    {
        try
        {
            if (File.Exists(filePath))
                return true;
        }
        catch(Exception)
        {

        }

        return false;
    }


    /// <summary>
    /// Produces SrtFile from the view's selections, trying the subtitle callback first and then the
    /// selected track. An SrtFile already set makes the method do nothing.
    /// </summary>
    public async Task RunAsync(Action<DictationPageViewModel> callback)
    {
        if (SrtFile.IsEmptyItems())
        {
            var subFile = SelectedSubtitle?.Invoke();

            if (subFile is not null && subFile.IsNotEmptyItems() && subFile.IsNotEmptyItems())
            {
                // A subtitle path that converts to SRT ends the method, so the track selection is
                // never consulted.
                if (await TrySetupSrtFileAsync(subFile))
                {
                    return;
                }
            }
        }


        if (SrtFile.IsEmptyItems())
        {
            var track = SelectedMediaInfoTrack?.Invoke();

            if (track is not null)
            {
                // An audio track is extracted to a temporary wav file, using Index as the track
                // selector, and then transcribed.
                if (track.IsAudioTrack)
                {
                    var tmpFile = SystemExtension.GetTmpFileWithExtension("wav");
                    var tmpWav = await CLIToolBox.ConverToPCMAsync(track.Source, tmpFile, audioTrack: track.Index.ToString());
                    if (tmpWav.IsNotEmptyItems())
                    {

                        // The dictation view model is resolved from the container and handed to
                        // the callback before transcription starts.
                        var dlg = IOC.Container.GetInstance<DictationPageViewModel>();
                        callback?.Invoke(dlg);
                        var file = await dlg.TranscriptAsync(tmpWav);
                        if (file.IsNotEmptyItems())
                        {
                            this.SrtFile = file;
                        }
                    }
                }

                // A subtitle track is converted straight to a temporary SRT file without
                // transcription.
                if (track.IsSubtitleTrack)
                {
                    var tmpFile = SystemExtension.GetTmpFileWithExtension("srt");
                    var tmpWav = await CLIToolBox.ConverToSrtAsync(track.Source, tmpFile, track.Index.ToString());
                    if (tmpWav.IsNotEmptyItems())
                    {
                        this.SrtFile = tmpWav;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces SelectedItem as a side effect. It returns true only in chat-video mode when the
    /// file has sections, no audio tracks and at least one subtitle track, and the conversion
    /// yields a non-empty path.
    /// </summary>
    async Task<bool> TrySetupSrtFileAsync(string selectedSubtitle)
    {
        SelectedItem = await CLIToolBox.OpenMediaInfoFileAsync(selectedSubtitle);
        if (AppGlobalSettings.IsChatVideoApp)
        {
            if (SelectedItem?.Sections is not null && SelectedItem.AudioTracks.IsEmptyItems() && SelectedItem.SubtitleTracks.IsNotEmptyItems())
            {
                var srt = await CLIToolBox.ConvertToSrtAsync(selectedSubtitle);

                if (srt.IsNotEmptyItems())
                {
                    this.SrtFile = srt;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Supplied by the view and read only by RunAsync; a null callback or a null result skips the
    /// subtitle step.
    /// </summary>
    public System.Func<string> SelectedSubtitle { get; set; }
    public string Title { get; set; }
    public string ThumbnailUrl { get; set; }
    public ObservableCollection<MediaInfoCaptionTrack> Subtitles { get; } = new();
    public ObservableCollection<MediaInfoInternalTrack> MediaInfoTracks { get; } = new();

    public ObservableCollection<MediaInfoStreamTrack> MediaStreams { get; } = new();

    /// <summary>
    /// Supplied by the view for RunAsync; a null callback or a null result means no track is
    /// converted.
    /// </summary>
    public System.Func<MediaInfoInternalTrack> SelectedMediaInfoTrack { get; set; }

    public string SrtFile { get; set; }


    public INavigation Navigation { get; }



    public SimpleCommand OpenFileCommand;
    public SimpleCommand SaveCommand;
    public SimpleCommand CloseCommand;
    public SimpleCommand InfoCommand;
    public SimpleCommand PickFileCommand;
    public SimpleCommand PlaybackCommand;
    string _itemReferenceAudio;
    /// <summary>
    /// Stored through the base Set helper with its property name, in the same way as SelectedItem.
    /// </summary>
    public string ReferenceAudioPath
    {
        get
        {
            return _itemReferenceAudio;
        }
        set
        {
            Set(nameof(ReferenceAudioPath), ref _itemReferenceAudio, value);
        }
    }

    MediaInfoFileItem _item;
    public MediaInfoFileItem SelectedItem
    {
        get
        {
            return _item;
        }
        set
        {
            Set(nameof(SelectedItem), ref _item, value);
        }
    }

    readonly ICustomEvent customEvent;
    public Func<Microsoft.UI.Xaml.XamlRoot> GetXamlRootCallback;


    bool displayInfo = false;
    /// <summary>
    /// Reads true only when the flag is set and SelectedItem has Info that serializes to non-empty
    /// text. The text is serialized again on each read.
    /// </summary>
    public bool DisplayInfo
    {
        get
        {
            var info = SelectedItem?.Info?.ToJSONString(true, true);

            return displayInfo && info.IsNotEmptyItems(); ;
        }
        set
        {
            displayInfo = value;
        }
    }

    /// <summary>
    /// Static callbacks shared by every instance. Without a getter AlwaysOnTop reads false, and
    /// without a setter assignments have no effect.
    /// </summary>
    public static Func<bool> AlwaysOnTopGetCallback;
    public static Action<bool> AlwaysOnTopSetCallback;
    public bool AlwaysOnTop
    {
        get
        {
            return AlwaysOnTopGetCallback?.Invoke() == true;
        }
        set
        {
            AlwaysOnTopSetCallback?.Invoke(value);
        }
    }
    /// <summary>
    /// Only opens a busy scope and an operation scope, and both are closed at once.
    /// </summary>
    public override async Task LoadAsync()
    {
        using var _ = this.MakeBusy();
        using var op = customEvent.StartOp($"{nameof(MediaInfoPageViewModel)}_{nameof(LoadAsync)}");

    }

}
