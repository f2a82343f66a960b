/*
 * Tracks one download item: a single file, or a playlist directory under Folder, plus the info
 * JSON written beside it. The item exposes commands to open, delete, cancel and show logs. A
 * PropertyChanged handler starts background post-processing: when Finished is raised it renames
 * outputs after the title and may convert video to audio with the bundled ffmpeg and write ID3
 * tags, and when InfoFile is raised it fills blank metadata from the JSON. FullPath and
 * InfoFullPath re-read the disk on every access and return only paths that exist, so the
 * background tasks poll up to ten times, one second apart, until those paths resolve. Every
 * renamed or converted output is appended to AttachedFiles so that Play and Delete can reach it.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
#nullable enable
namespace WhisperUI;

public class YtDlpItemViewModel : dalnefen.Toolkit14.ViewModelBase
{
    static string appxFolder => NativeResource.appxFolder;
    /// <summary>
    /// Recomputed on each read. ProcessSingleFileAsync runs this executable for audio conversion.
    /// </summary>
    internal static string ffmpeg => Path.Combine(appxFolder, "ytdlp", "ffmpeg.exe");
    /// <summary>
    /// The commands are assigned in the constructor. CancelCommand reads DeleteCommand only when it
    /// runs, so assigning DeleteCommand after CancelCommand still works.
    /// </summary>
    public XamlCommand<string> PlayCommand;
    public XamlCommand<string> DeleteCommand;
    public XamlCommand<string> CancelCommand;
    public XamlCommand<string> LogCommand;

    public required Microsoft.UI.Xaml.XamlRoot Source { get; init; }

    public YtDlpItemViewModel()
    {
        // The command parameter is ignored. Precedence: a podcast feed navigates to the player
        // page with ID; otherwise an existing FullPath (file or playlist directory) is opened;
        // otherwise each attached file is opened in turn.
        PlayCommand = new XamlCommand<string>(async s =>
        {
            if (IsPodcastFeed)
            {
                IOC.Container.GetInstance<INavigation>().Navigate(typeof(TPlayer.Views.YtDlpPage), ID);
                return;
            }
            if (FullPath?.IsNotEmptyItems() == true)
            {
                await GlobalApp.OpenFileAsync(FullPath);
                return;
            }
            if (AttachedFiles?.IsNotEmptyItems() == true)
            {
                foreach (var file in AttachedFiles)
                    await GlobalApp.OpenFileAsync(file);
                return;
            }
            return;
        });
        // Cancelling the shared source aborts a running ffmpeg call, because ExecuteAsync receives
        // its token. The item's files are then removed through the delete command with the same
        // parameter.
        CancelCommand = new XamlCommand<string>(c =>
        {
            CancellationToken?.Cancel();
            DeleteCommand?.Execute(c);
        });
        // Removes the info file, then FullPath (a directory recursively, or a file), then each
        // attached path, then any partial downloads. It ends by removing the item from the page
        // list. An exception in an outer step skips every later step, including the removal from
        // the list.
        DeleteCommand = new XamlCommand<string>(_ =>
        {
            try
            {
                if (InfoFullPath?.IsNotEmptyItems() == true && File.Exists(InfoFullPath))
                    File.Delete(InfoFullPath);
                if (FullPath?.IsNotEmptyItems() == true)
                {
                    if (Directory.Exists(FullPath))
                        Directory.Delete(FullPath, recursive: true);
                    if (File.Exists(FullPath) is true)
                        File.Delete(FullPath);
                }
                if (AttachedFiles?.IsNotEmptyItems() == true)
                {
                    // Each attached path has its own try, so one locked or missing file does not
                    // stop the others.
                    foreach (var file in AttachedFiles)
                    {
                        try
                        {
                            if (Directory.Exists(file))
                                Directory.Delete(file, recursive: true);
                            if (File.Exists(file))
                                File.Delete(file);
                        }
                        catch (Exception) { }
                    }
                }
                // True when PlaylistID is null or empty, meaning a single-video item.
                if (PlaylistID?.IsEmptyItems() != false)
                {
                    if (ID?.IsNotEmptyItems() == true && Folder?.IsNotEmptyItems() == true)
                    {
                        if (Directory.Exists(Folder))
                        {
                            // For ID "abc", the pattern "*abc*.part" matches names such as "Title
                            // [abc].webm.part" in Folder.
                            string[]? parts = Directory.GetFiles(Folder, $"*{ID}*.part");
                            if (parts?.IsNotEmptyItems() == true)
                            {
                                foreach (string file in parts)
                                    File.Delete(file);
                            }
                        }
                    }
                }
                IOC.Container.GetInstance<YtDlpPageViewModel>().Delete(this);
            }
            catch (Exception)
            {
            }
        });
        LogCommand = new XamlCommand<string>(async _ =>
        {
            if (Message?.IsNotEmptyItems() == true)
                GlobalApp.DisplayNotePad(Message);
            if (Error?.IsNotEmptyItems() == true)
                GlobalApp.DisplayNotePad(Error);

        });
        // Dispatches on the notified property name. Each branch starts a fire-and-forget
        // thread-pool task, so an exception inside it ends that task without reaching the caller.
        this.PropertyChanged += (a, b) =>
        {
            // Single-item branch. FullPath is non-null only once Folder/FileName exists, so the
            // loop waits up to about ten seconds for both Title and the file. If neither appears
            // in time, nothing is renamed.
            if (b.PropertyName == nameof(Finished) && Finished == true && PlaylistID?.IsEmptyItems() != false)
            {
                _ = Task.Run(async () =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        if (Title?.IsNotEmptyItems() == true && FullPath?.IsNotEmptyItems() == true)
                        {
                            string newName = GetValidFileName(Title);
                            // In music mode, renaming and conversion go through
                            // ProcessSingleFileAsync. It handles every file in Folder whose name
                            // contains the JSON id, except the info file itself.
                            if (AppGlobalSettings.IsYtDlpMusicApp is true)
                            {
                                var infoFile = InfoFullPath;
                                if (infoFile?.IsNotEmptyItems() == true && File.Exists(infoFile))
                                {
                                    var jsontext = File.ReadAllText(infoFile);
                                    if (jsontext is not null && jsontext.IsNotEmptyItems() == true)
                                    {
                                        var json = jsontext.FromJObject();
                                        await ProcessSingleFileAsync(json, infoFile, Folder);
                                    }
                                }
                            }
                            else
                            {
                                // Keeps the extension and swaps the base name for the sanitized
                                // title. Example: FileName "x [abc].mp4" with Title "A/B" becomes
                                // "A_B.mp4". Updating FileName makes FullPath resolve to the moved
                                // file. File.Move here has no overwrite, so an existing target
                                // throws and ends the task.
                                var fileExtension = Path.GetExtension(FileName);
                                var newFileName = newName + fileExtension;
                                var oldFullPath = Path.Combine(Folder, newFileName);
                                File.Move(FullPath, oldFullPath);
                                FileName = newFileName;
                                AttachedFiles.Add(oldFullPath);
                            }
                            // The info file is read and deleted before the search, so it is never
                            // among the matches. Companion files whose names contain "[id]" then
                            // get the bracketed id replaced by the title. Example: "x
                            // [abc].en.vtt" with newName "T" becomes "x T.en.vtt".
                            var oldInfoFile = InfoFullPath;
                            if (oldInfoFile?.IsNotEmptyItems() == true && File.Exists(oldInfoFile))
                            {
                                var jsontext = File.ReadAllText(oldInfoFile);
                                if (jsontext is not null && jsontext.IsNotEmptyItems() == true)
                                {
                                    File.Delete(oldInfoFile);
                                    var json = jsontext.FromJObject();
                                    var id = json.GetStringValue("id");
                                    // Only * and ? act as wildcards in Directory.GetFiles
                                    // patterns, so the brackets match literally.
                                    var previewFiles = Directory.GetFiles(Folder, $"*[{id}]*");
                                    if (previewFiles?.IsNotEmptyItems() == true)
                                    {
                                        foreach (var file in previewFiles)
                                        {
                                            var movedFile = file.Replace($"[{id}]", newName);
                                            File.Move(file, movedFile, overwrite: true);
                                            AttachedFiles.Add(movedFile);
                                        }
                                    }
                                }
                            }
                            break;
                        }
                        await Task.Delay(1_000);
                    }
                });
            }
            // Playlist branch. FullPath here is the playlist directory, so the loop waits until
            // that directory exists.
            if (b.PropertyName == nameof(Finished) && Finished == true && PlaylistID?.IsNotEmptyItems() == true)
            {
                _ = Task.Run(async () =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        if (this.FullPath?.IsNotEmptyItems() == true)
                        {
                            // The playlist-level info file found by InfoFullPath is removed first.
                            // Only the per-entry info files named in InfoFiles are then processed.
                            if (InfoFullPath?.IsNotEmptyItems() == true)
                                File.Delete(InfoFullPath);
                            string? infoFile;
                            foreach (var fileName in InfoFiles)
                            {
                                // The pattern "*name" matches files that end with the recorded
                                // entry name. Only the first match is used, and it is deleted
                                // after processing.
                                infoFile = Directory.GetFiles(FullPath, $"*{fileName}")?.FirstOrDefault();
                                if (infoFile?.IsNotEmptyItems() == true && File.Exists(infoFile))
                                {
                                    var jsontext = File.ReadAllText(infoFile);
                                    if (jsontext is not null && jsontext.IsNotEmptyItems() == true)
                                    {
                                        var json = jsontext.FromJObject();
                                        await ProcessSingleFileAsync(json, infoFile, FullPath);
                                        File.Delete(infoFile);
                                    }
                                }
                            }
                            // Podcast mode also processes every "*.meta.json" in the directory,
                            // the same way as the info files.
                            if (AppGlobalSettings.IsPodcastDLApp == true)
                            {
                                var metaFiles = Directory.GetFiles(FullPath, "*.meta.json");
                                foreach (var file in metaFiles)
                                {
                                    infoFile = file;
                                    if (infoFile?.IsNotEmptyItems() == true && File.Exists(infoFile))
                                    {
                                        var jsontext = File.ReadAllText(infoFile);
                                        if (jsontext is not null && jsontext.IsNotEmptyItems() == true)
                                        {
                                            var json = jsontext.FromJObject();
                                            await ProcessSingleFileAsync(json, infoFile, FullPath);
                                            File.Delete(infoFile);
                                        }
                                    }
                                }
                            }
                            // Example: Folder "D:\dl" with Title "My: List" moves the directory to
                            // "D:\dl\My_ List". PlaylistFolder records the new location, because
                            // FullPath first looks for Folder/PlaylistID, which no longer exists
                            // after the move.
                            if (Title?.IsNotEmptyItems() == true)
                            {
                                var name = GetValidFileName(Title);
                                this.PlaylistFolder = Path.Combine(Folder, name);
                                Directory.Move(this.FullPath, PlaylistFolder);
                            }
                            break;
                        }
                        await Task.Delay(1_000);
                    }
                });
            }
            // Fills only fields that are still blank: ImageUrl, ID, Title and the Resolution tag.
            // Each assignment raises its own notification, since the properties are plain
            // auto-properties.
            if (b.PropertyName == nameof(InfoFile))
            {
                _ = Task.Run(async () =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var infoFile = InfoFullPath;
                        if (infoFile?.IsNotEmptyItems() == true)
                        {
                            // A read or parse failure throws inside the task and ends it with no
                            // retry.
                            var json = File.ReadAllText(infoFile).FromJObject();
                            if (ImageUrl?.IsEmptyItems() != false)
                            {
                                var thumbnailUrl = TryGetThumbnailUrl(json);
                                // A playlist-level JSON may have no thumbnail. In that case the
                                // first per-entry info file inside the playlist directory is tried
                                // instead.
                                if (thumbnailUrl?.IsEmptyItems() != false && PlaylistID?.IsNotEmptyItems() == true && InfoFiles.IsNotEmptyItems() && FullPath?.IsNotEmptyItems() == true)
                                {
                                    var firstInfoFile = Directory.GetFiles(FullPath, $"*{InfoFiles.FirstOrDefault()}")?.FirstOrDefault();
                                    if (firstInfoFile?.IsNotEmptyItems() == true)
                                        thumbnailUrl = TryGetThumbnailUrl(File.ReadAllText(firstInfoFile).FromJObject());
                                }
                                if (thumbnailUrl?.IsNotEmptyItems() == true)
                                {
                                    ImageUrl = thumbnailUrl;
                                    RaisePropertyChanged(nameof(ImageUrl));
                                }
                            }
                            if (ID?.IsEmptyItems() != false)
                            {
                                var id = json.GetStringValue("id");
                                if (id?.IsNotEmptyItems() == true)
                                {
                                    ID = id;
                                    RaisePropertyChanged(nameof(ID));
                                }
                            }
                            if (Title?.IsEmptyItems() != false)
                            {
                                var title = json.GetStringValue("title");
                                if (title?.IsNotEmptyItems() == true)
                                {
                                    Title = title;
                                    // DisplayName, not Title, is raised, because DisplayName is
                                    // the value derived from Title.
                                    RaisePropertyChanged(nameof(DisplayName));
                                }
                            }
                            if (!Tags.ContainsKey("Resolution"))
                            {
                                var widthText = json.GetStringValue("width");
                                if (widthText?.IsNotEmptyItems() == true)
                                {
                                    // Width only: a JSON width of 1920 becomes the uint 1920,
                                    // which is passed to ResolutionStandard.Get. The check for a
                                    // value above zero keeps the cast away from negative numbers.
                                    var width = widthText.AsDouble();
                                    if (width.HasValue && width.Value > 0)
                                    {
                                        Tags["Resolution"] = dalnefen.Toolkit14.ResolutionStandard.Get((uint)width.Value).ToString();
                                        RaisePropertyChanged(nameof(TagValues));
                                    }
                                }
                            }
                            break;
                        }
                        await Task.Delay(1_000);
                    }
                });
            }
        };
    }

    /// <summary>
    /// Uses one parsed info JSON to post-process every file in folder whose name contains its id,
    /// skipping infoFile. Each video-type file is converted to audio when a target format is
    /// configured; every other file is moved to an "index - title" name. The outer catch swallows
    /// all errors, so one failure stops processing of the remaining files silently.
    /// </summary>
    private async Task ProcessSingleFileAsync(JObject jsontext, string infoFile, string folder)
    {
        try
        {
            var id = jsontext.GetStringValue("id");
            var title = jsontext.GetStringValue("title");
            var playlist_index = jsontext.GetStringValue("playlist_index");
            var playlist_title = jsontext.GetStringValue("playlist_title");
            var channel = jsontext.GetStringValue("channel");
            var uploader = jsontext.GetStringValue("uploader");
            var tags = jsontext.GetArrayValue<string>("tags");
            if (id?.IsNotEmptyItems() == true)
            {
                var downloadedFiles = Directory.GetFiles(folder, $"*{id}*")?.Where(c => c != infoFile)?.ToArray();
                if (downloadedFiles is not null)
                {
                    foreach (var targetFile in downloadedFiles)
                    {
                        if (targetFile?.IsNotEmptyItems() != true)
                            continue;
                        bool isVideo = dalnefen.ScorpioPlayer.Core.Extension.IsVideoType(Path.GetExtension(targetFile)) || dalnefen.ScorpioPlayer.Core.Extension.IsVideoType(Path.GetExtension(targetFile));
                        string sourceExtension = Path.GetExtension(targetFile);
                        string? ytplayerIndex = null;
                        if (PlaylistID?.IsNotEmptyItems() == true)
                            ytplayerIndex = Path.GetFileNameWithoutExtension(targetFile).Split(" - ")?.FirstOrDefault();
                        var convertToExtension = AppGlobalSettings.YtDlpPostProcessingAudioFormat;
                        if (isVideo && convertToExtension is not null && convertToExtension.IsNotEmptyItems() == true)
                        {
                            string? newFile1 = null;
                            string? fAcodec = null;
                            // The "alac" setting becomes an .m4a output with an explicit alac
                            // codec. Any other value serves only as the output extension, and
                            // ffmpeg picks the codec from it. Example: "mp3" or ".mp3" gives
                            // "Title.mp3".
                            if (convertToExtension == "alac")
                            {
                                convertToExtension = ".m4a";
                                fAcodec = "alac";
                            }
                            if (ytplayerIndex?.IsNotEmptyItems() == true)
                                newFile1 = $"{ytplayerIndex} - {GetValidFileName(title)}.{convertToExtension.Trim('.')}";
                            else
                                newFile1 = $"{GetValidFileName(title)}.{convertToExtension.Trim('.')}";
                            var newFile2 = Path.Combine(folder, newFile1);
                            // Builds the argument list: "-i input -vn" drops the video stream,
                            // then optional codec, mono ("-ac 1"), sample rate ("-ar") and bitrate
                            // ("-ab"), with the output path last. Example: mono at 44100 gives "-i
                            // in.webm -vn -ac 1 -ar 44100 out.mp3".
                            var parameters = new List<string>();
                            parameters.Add("-i");
                            parameters.Add(targetFile);
                            parameters.Add("-vn");
                            if (fAcodec?.IsNotEmptyItems() == true)
                            {
                                parameters.Add("-acodec");
                                parameters.Add(fAcodec);
                            }
                            if (AppGlobalSettings.ConvertToMono)
                            {
                                parameters.Add("-ac");
                                parameters.Add("1");
                            }
                            if (AppGlobalSettings.AudioSamplingRate?.IsNotEmptyItems() == true)
                            {
                                parameters.Add("-ar");
                                parameters.Add(AppGlobalSettings.AudioSamplingRate);
                            }
                            if (AppGlobalSettings.AudioBitRate?.IsNotEmptyItems() == true)
                            {
                                parameters.Add("-ab");
                                parameters.Add(AppGlobalSettings.AudioBitRate);
                            }
                            parameters.Add(newFile2);
                            StringBuilder sbMessage = new StringBuilder();
                            StringBuilder sbError = new StringBuilder();
                            using (MakeBusy())
                            {
                                // With validation set to None, a non-zero exit code does not
                                // throw. The result is checked by hand below. Cancellation of the
                                // token does throw, and the outer catch ends processing.
                                var convertResult = await CliWrap.Cli.Wrap(ffmpeg)
                                    .WithArguments(parameters)
                                    .WithStandardOutputPipe(CliWrap.PipeTarget.ToStringBuilder(sbMessage))
                                    .WithStandardErrorPipe(CliWrap.PipeTarget.ToStringBuilder(sbError))
                                    .WithValidation(CliWrap.CommandResultValidation.None)
                                .ExecuteAsync(CancellationToken.Token);
                                var logMessage = sbMessage.ToString();
                                var logError = sbError.ToString();
                                // The source is deleted only when ffmpeg exited with 0 and the
                                // output exists. On failure the original stays in place.
                                if (convertResult.ExitCode == 0 && File.Exists(newFile2))
                                    File.Delete(targetFile);
                                if (logMessage.IsNotEmptyItems() == true) Logs.Add(logMessage);
                                if (logError.IsNotEmptyItems() == true) Logs.Add(logError);
                                try
                                {
                                    if (File.Exists(newFile2))
                                    {
                                        // The output is recorded whenever it exists. Tags are
                                        // written only if the tagger reports they are needed.
                                        // Artist comes from uploader, else channel; album from
                                        // playlist_title, else PlaylistName; title from the JSON,
                                        // else Title; track from playlist_index, else the
                                        // file-name prefix; genres from tags; cover from ImageUrl.
                                        AttachedFiles.Add(newFile2);
                                        var file = await Windows.Storage.StorageFile.GetFileFromPathAsync(newFile2);
                                        if (file is not null && GlobalApp.IsAvailable(file))
                                        {
                                            var tagger = new TaglibID3Writer();
                                            if (await tagger.NeedWriteID3Async(file))
                                            {
                                                string? _artist = SystemExtension.IfEmptyUse(uploader, channel);
                                                string? _album = SystemExtension.IfEmptyUse(playlist_title, this.PlaylistName);
                                                await tagger.UpdateID3Async(file, this.ImageUrl, SystemExtension.IfEmptyUse(title, this.Title), _album, SystemExtension.IfEmptyUse(playlist_index, ytplayerIndex), year: null, performers: _artist is null ? null : dalnefen.Toolkit.Extension.AsIEnumerableEX(_artist)?.ToArray(), genres: tags);
                                            }
                                        }
                                    }
                                }
                                catch (Exception) { }
                            }
                        }
                        else
                        {
                            // Also used when no conversion format is set. With a null index, the
                            // interpolation gives " - Song.mp4", with a leading space and dash.
                            string newFile = $"{ytplayerIndex} - {GetValidFileName(title)}{sourceExtension}";
                            string newPath = Path.Combine(folder, newFile);
                            File.Move(targetFile, newPath);
                            AttachedFiles.Add(newPath);
                        }
                        ytplayerIndex = null;
                    }
                }
            }
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Tries sources in order: the "thumbnail" string, then the widest entry of "thumbnails", then
    /// "image.url", then "itunes.image". Each fallback has its own try, so malformed data falls
    /// through to the next. Returns null or empty when every source is blank.
    /// </summary>
    private static string? TryGetThumbnailUrl(JObject json)
    {
        string? url = json.GetStringValue("thumbnail");
        if (url?.IsEmptyItems() != false)
        {
            try
            {
                var thumbnails = json.GetValue("thumbnails")?.ToJSONString()?.FromJSONObject<YtDlpThumbnail[]>();
                if (thumbnails?.IsNotEmptyItems() == true)
                {
                    url = thumbnails?.OrderByDescending(c => c.width)?.FirstOrDefault()?.url;
                }
            }
            catch (Exception) { }
        }
        if (url?.IsEmptyItems() != false)
        {
            try
            {
                var u = json.GetValue("image")?.ToJSONString()?.FromJObject()?.GetStringValue("url");
                if (u?.IsNotEmptyItems() == true)
                {
                    url = u;
                }
            }
            catch (Exception) { }
        }
        if (url?.IsEmptyItems() != false)
        {
            try
            {
                var u = json.GetValue("itunes")?.ToJSONString()?.FromJObject()?.GetStringValue("image");
                if (u?.IsNotEmptyItems() == true)
                {
                    url = u;
                }
            }
            catch (Exception) { }
        }
        return url;
    }

    public string? PlaylistFolder { get; set; }
    public bool IsPodcastFeed { get; set; }
    public string? PlaylistID { get; set; }
    public string? PlaylistName { get; set; }
    public int PlaylistCurrentIndex { get; set; } = 0;
    public int PlaylistTotalCount { get; set; } = 0;
    public double ProgressValue { get; set; } = 0;
    /// <summary>
    /// Values are shown through TagValues, which builds a new array on each read. A
    /// RaisePropertyChanged for TagValues is needed after a change.
    /// </summary>
    public Dictionary<string, string> Tags { get; } = new();
    public string[] TagValues => Tags.Values.ToArray();
    /// <summary>
    /// Name suffixes of the per-entry info files inside the playlist directory. The Finished
    /// handler and the thumbnail fallback use them.
    /// </summary>
    public List<string> InfoFiles { get; } = new List<string>();
    public List<string> Logs { get; } = new List<string>();
    /// <summary>
    /// Appended from the background tasks. Play and Delete read it to reach renamed and converted
    /// outputs.
    /// </summary>
    public List<string> AttachedFiles { get; } = new List<string>();
    public string? ImageUrl { get; set; }
    public string? ID { get; set; }
    /// <summary>
    /// Required at construction. It is shared with the ffmpeg runs, and CancelCommand cancels it.
    /// </summary>
    public required CancellationTokenSource CancellationToken { get; init; }
    public bool HasFile => IsPodcastFeed || FullPath?.IsNotEmptyItems() is true;
    /// <summary>
    /// Recomputed from disk on every read. For a playlist it returns Folder/sanitized PlaylistID if
    /// that directory exists, else PlaylistFolder if it exists. For a single item it returns
    /// Folder/FileName if that file exists. Otherwise it returns null.
    /// </summary>
    public string? FullPath
    {
        get
        {
            if (PlaylistID?.IsNotEmptyItems() == true)
            {
                if (Folder?.IsNotEmptyItems() == true)
                {
                    var playlistDir = Path.Combine(Folder, GetValidFileName(PlaylistID));
                    if (playlistDir is not null && Directory.Exists(playlistDir))
                        return playlistDir;
                }
                if (PlaylistFolder?.IsNotEmptyItems() == true && Directory.Exists(PlaylistFolder))
                    return PlaylistFolder;
            }
            else
            {
                if (FileName?.IsNotEmptyItems() == true && Folder?.IsNotEmptyItems() == true)
                {
                    var filePath = Path.Combine(Folder, this.FileName);
                    if (filePath is not null && File.Exists(filePath))
                        return filePath;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Replaces each character the platform forbids in file names with '_'. Example on Windows:
    /// "a/b?c" becomes "a_b_c". The argument must be non-null.
    /// </summary>
    private string GetValidFileName(string fileName)
    {
        foreach (var c in Path.GetInvalidFileNameChars())
        {
            fileName = fileName.Replace(c, '_');
        }
        return fileName;
    }

    /// <summary>
    /// Existence-checked like FullPath. In podcast mode InfoFile is returned as given if it exists.
    /// A playlist searches its directory for "*PL1*.info.json", for PlaylistID "PL1"; InfoFile must
    /// be non-empty there, but its value is not used. A single item uses Folder/InfoFile.
    /// </summary>
    public string? InfoFullPath
    {
        get
        {
            if (AppGlobalSettings.IsPodcastDLApp == true && InfoFile?.IsNotEmptyItems() == true && File.Exists(InfoFile))
            {
                return InfoFile;
            }
            if (PlaylistID?.IsNotEmptyItems() == true)
            {
                if (InfoFile?.IsNotEmptyItems() == true && Folder?.IsNotEmptyItems() == true)
                {
                    var playlistDir = Path.Combine(Folder, GetValidFileName(PlaylistID));
                    if (playlistDir is not null && Directory.Exists(playlistDir))
                    {
                        var files = Directory.GetFiles(playlistDir, $"*{GetValidFileName(PlaylistID)}*.info.json");
                        var firstInfoFile = files?.FirstOrDefault();
                        if (firstInfoFile?.IsNotEmptyItems() == true && File.Exists(firstInfoFile))
                            return firstInfoFile;
                    }
                }
            }
            else
            {
                if (InfoFile?.IsNotEmptyItems() == true && Folder?.IsNotEmptyItems() == true)
                {
                    var infoFilePath = Path.Combine(Folder, this.InfoFile);
                    if (infoFilePath is not null && File.Exists(infoFilePath))
                        return infoFilePath;
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Prefers PlaylistName, then Title, then FileName, skipping empty values.
    /// </summary>
    public string? DisplayName => PlaylistName.IfEmptyUse(Title).IfEmptyUse(FileName);
    public string? DisplayMessage => Message.IfEmptyUse(Error);
    public string? Title { get; set; }
    /// <summary>
    /// Post-processing starts only when a notification for this property is raised while it is
    /// true.
    /// </summary>
    public bool Finished { get; set; }
    public bool Cancelled { get; set; }
    public double BytesPerSeconds { get; set; } = 0.0;
    public string? SessionID { get; set; }
    public string? FileName { get; set; }
    public string? Folder { get; set; }
    /// <summary>
    /// Raising a notification for this property starts the metadata fill in the constructor's
    /// handler.
    /// </summary>
    public string? InfoFile { get; set; }
    public string? Status { get; set; }
    public string? Message { get; set; }
    public string? Error { get; set; }
}
