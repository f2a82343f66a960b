/*
 * Runs two kinds of background work for the UI. HeicFileItem is a bindable item that asks the
 * local host's HEIF endpoints for a file's info and a converted copy, then exposes source and
 * result sizes, formats and progress, plus commands to open, delete, cancel or show logs.
 * YtDlpDownloader runs the yt-dlp executable in two passes. CheckDownloadAsync probes the URL with
 * --skip-download and reads the written info JSON to fill the parameter's Info and PlaylistID.
 * NewDownloadAsync then builds the real argument list from the settings and that PlaylistID, and
 * parses each stdout line into a YtDlpItemViewModel's progress, file name and playlist state,
 * while stderr goes to DisplayErrorMessageAsync.
 */
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using CliWrap;
using Humanizer;
using Humanizer.Bytes;

namespace WhisperUI;

/// <summary>
/// Each studio flag is read from the global settings on every access, so bindings reflect whichever
/// app mode is active when the view queries them.
/// </summary>
public class HeicFileItem : ViewModelBase
{
    public bool IsHeicStudioApp => AppGlobalSettings.IsHeicStudioApp;
    public bool IsAacStudioApp => AppGlobalSettings.IsAacStudioApp;
    public bool IsImageConversionStudioApp => AppGlobalSettings.IsImageConversionStudioApp;
    public bool IsHevcStudioApp => AppGlobalSettings.IsHevcStudioApp;
    /// <summary>
    /// True in either the HEVC or the AAC mode; the HEIC and image conversion modes are not
    /// included.
    /// </summary>
    public bool IsConversionStudioApp => AppGlobalSettings.IsHevcStudioApp || AppGlobalSettings.IsAacStudioApp;
    public bool Finished { get; set; }
    /// <summary>
    /// HasFile is derived from NewPath, so a change notification for it must be raised whenever
    /// NewPath changes, as DeleteCommand and OpenHeicFileAsync do.
    /// </summary>
    public bool HasFile => NewPath.IsNotEmptyItems();

    /// <summary>
    /// Set once at creation; CancelCommand only signals it, and a null source is skipped by the
    /// null-conditional call.
    /// </summary>
    public CancellationTokenSource CancellationToken { get; init; }

    /// <summary>
    /// All four commands are built here. CancelCommand's lambda reads DeleteCommand when it runs
    /// rather than when it is created, so assigning DeleteCommand after it still works.
    /// </summary>
    public HeicFileItem()
    {
        PlayCommand =new XamlCommand<string>(async _ =>
        {
            if (NewPath.IsNotEmptyItems())
            {
                await GlobalApp.OpenFileAsync(NewPath);
            }
        });
        // The predicate makes this usable only while the item is busy. Cancelling also removes any
        // produced output through DeleteCommand.
        CancelCommand = new XamlCommand<string>(c =>
        {
            CancellationToken?.Cancel();
            DeleteCommand?.Execute(c);
        }, this, nameof(IsBusy), c => IsBusy);
        // Removes the converted output both on disk and from the item. Nothing happens when
        // NewPath is empty, and a path whose file is already gone is simply cleared.
        DeleteCommand = new XamlCommand<string>(_ =>
        {
            if (NewPath.IsNotEmptyItems())
            {
                if (File.Exists(NewPath))
                {
                    File.Delete(NewPath);
                }
                NewPath = string.Empty;
                RaisePropertyChanged(nameof(NewPath));
                RaisePropertyChanged(nameof(HasFile));
            }
        });
        // Opens every non-empty log entry in its own notepad window, in list order.
        LogCommand = new XamlCommand<string>(async _ =>
        {
            if (Logs.IsNotEmptyItems())
            {
                foreach (var item in Logs)
                {
                    if (item.IsNotEmptyItems())
                    {
                        GlobalApp.DisplayNotePad(item);
                    }
                }
            }
        }, this, nameof(Logs), c => Logs.IsNotEmptyItems());
    }

    public TimeSpan Duration { get; set; }
    public TimeSpan Position { get; set; }

    /// <summary>
    /// Percentage of Position over Duration, e.g. 30 s of 120 s gives 25. It returns 0 until both
    /// values are positive, which also prevents a division by a zero duration. The value is
    /// computed on read, so views only see a new value when a change notification is raised for it.
    /// </summary>
    public double ProgressValue
    {
        get
        {
            if (Duration>TimeSpan.Zero && Position>TimeSpan.Zero)
            {
                return Position.TotalSeconds / Duration.TotalSeconds * 100;
            }
            return 0;
        }
    }

    /// <summary>
    /// Source extension in upper case with a leading dot, e.g. photo.heic gives .HEIC. GetExtension
    /// includes the dot, which is trimmed and re-added so the form is fixed. The result is empty
    /// when Path or its extension is empty.
    /// </summary>
    public string FromFormat
    {
        get
        {
            if (Path.IsNotEmptyItems())
            {
                var ext=System.IO.Path.GetExtension(Path)?.Trim('.');
                if (ext.IsNotEmptyItems())
                {
                    return $".{ext.ToUpperInvariant()}";
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// The file is read on each access. A missing or zero-length file yields an empty string rather
    /// than 0 bytes. The #.## format drops trailing zeros, so 1536 bytes show as 1.5 KB.
    /// </summary>
    public string FromSize
    {
        get
        {
            if (Path.IsNotEmptyItems())
            {
                var fi = new FileInfo(Path);
                if (fi.Exists && fi.Length > 0)
                {
                    return ByteSize.FromBytes(fi.Length).Humanize("#.##");
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Same rules as FromSize, applied to the converted output at NewPath.
    /// </summary>
    public string ToSize
    {
        get
        {
            if (NewPath.IsNotEmptyItems())
            {
                var fi = new FileInfo(NewPath);
                if (fi.Exists && fi.Length > 0)
                {
                    return ByteSize.FromBytes(fi.Length).Humanize("#.##");
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// The target format label comes from the first matching app mode, checked in the order AAC,
    /// HEIC, image conversion, HEVC; the result is empty when none applies. In AAC mode an empty
    /// audio-format setting falls through to the later checks.
    /// </summary>
    public string ToFormat
    {
        get
        {
            if (AppGlobalSettings.IsAacStudioApp)
            {
                var ext= AppGlobalSettings.YtDlpPostProcessingAudioFormat;
                if (ext.IsNotEmptyItems())
                {
                    string codec = null;
                    // The alac setting is mapped to the m4a extension, with ALAC named as the
                    // codec in brackets.
                    if (ext == "alac")
                    {
                        ext = ".m4a";
                        codec = "alac";
                    }
                    if (codec.IsNotEmptyItems())
                    {
                        return $".{ext.ToUpperInvariant()} ({codec.ToUpperInvariant()})";
                    }
                    else
                    {
                        return $".{ext.ToUpperInvariant()}";
                    }
                }
            }
            if (AppGlobalSettings.IsHeicStudioApp)
            {
                return $".{AppGlobalSettings.HeicStudioPreferFormat.ToUpperInvariant()}";
            }
            if (AppGlobalSettings.IsImageConversionStudioApp)
            {
                return $".{AppGlobalSettings.ImageConversionStudioPreferFormat.ToUpperInvariant()}";
            }
            if (AppGlobalSettings.IsHevcStudioApp)
            {
                return $".{AppGlobalSettings.TranscodeVideoFormat.ToUpperInvariant()}";
            }
            return string.Empty;
        }
    }

    public string Path { get; set; }
    public string NewPath { get; set; }
    public string Info { get; set; }
    public string Folder { get; set; }

    /// <summary>
    /// Has no setter, so the list instance never changes; LogCommand is available only while it has
    /// entries.
    /// </summary>
    public List<string> Logs { get; } = new List<string>();

    public XamlCommand<string> PlayCommand;
    public XamlCommand<string> DeleteCommand;
    public XamlCommand<string> CancelCommand;
    public XamlCommand<string> LogCommand;

    /// <summary>
    /// The item is marked busy for the whole call, and the scope ends when the handle is disposed
    /// on exit, including on failure. Each step runs only while its result is still missing, so
    /// calling again after a partial success repeats just the missing part. The source path is
    /// escaped so that spaces and special characters survive the query string.
    /// </summary>
    public async Task OpenHeicFileAsync()
    {
        using var _=MakeBusy();
        if (Info.IsEmptyItems())
        {
            var text = await (GlobalApp.Host + "/api/heif/info?path=" + Uri.EscapeDataString(this.Path)).GetUrlStringAsync();
            if (text.IsNotEmptyItems())
            {
                Info = text;
                RaisePropertyChanged(nameof(Info));
            }
        }
        // The endpoint's plain-text reply is taken as the converted file's path. The requested
        // extension comes from the HEIC format preference.
        if (NewPath.IsEmptyItems())
        {
            var newPath = await $"{GlobalApp.Host}/api/heif/convert?path={Uri.EscapeDataString(this.Path)}&ext={AppGlobalSettings.HeicStudioPreferFormat}".GetUrlStringAsync();
            if (newPath.IsNotEmptyItems())
            {
                NewPath = newPath;
                RaisePropertyChanged(nameof(NewPath));
                RaisePropertyChanged(nameof(HasFile));
            }
        }
    }
} 

/// <summary>
/// Holds no fields; each call builds its own buffers, argument list and yt-dlp process.
/// </summary>
public class YtDlpDownloader : IYtDlpDownloader
{
    /// <summary>
    /// Probe pass that writes only the info JSON and downloads no media. It reads the JSON back to
    /// set parameter.Info and, for playlists, parameter.PlaylistID. Any exception is caught, so a
    /// caller such as NewDownloadAsync continues afterwards; only stderr output reaches the user.
    /// </summary>
    public async Task CheckDownloadAsync(YtDlpParam parameter)
    {
        var log = IOC.Container.GetInstance<ICustomEvent>();
        Dictionary<string, string> dics = new Dictionary<string, string>();
        try
        {
            var downloadLocation = await AppGlobalSettings.GetDownloadLocationAsync();
            var stdOutBuffer = new StringBuilder();
            var stdErrBuffer = new StringBuilder();
            var sessionId = Guid.NewGuid().ToString().GetStringStableHashCode().ToString();
            List<string> arguments = new List<string>();
            // The output template below, together with restricted file names, keeps the reported
            // info file name free of spaces. The stdout handler relies on that when it takes the
            // last space-separated token.
            arguments.Add("--write-info-json");
            arguments.Add("--skip-download");
            arguments.Add("--windows-filenames");
            arguments.Add("--restrict-filenames");
            if (AppGlobalSettings.AutheticationEnabled && !AppGlobalSettings.AutheticationUserName.IsEmptyItems() && !AppGlobalSettings.AutheticationPassword.IsEmptyItems())
            {
                arguments.Add("-u");
                arguments.Add(AppGlobalSettings.AutheticationUserName);
                arguments.Add("-p");
                arguments.Add(AppGlobalSettings.AutheticationPassword);
            }
            // In the YouTubeNext mode only the single video is probed, even when the URL also
            // names a playlist; otherwise the probe is limited to the first playlist entry.
            if (AppGlobalSettings.IsYouTubeNextApp)
            {
                arguments.Add("--no-playlist");
            }
            else
            {
                arguments.Add("--playlist-items");
                arguments.Add("1");
            }
            arguments.Add("-o");
            arguments.Add("[%(id)s].%(ext)s");
            // The -- marker ends option parsing, so a URL that begins with a dash is still read as
            // the URL.
            arguments.Add("--");
            arguments.Add(parameter.Url);
            try
            {
                // The process runs in the download folder, so the relative file name yt-dlp prints
                // resolves against downloadLocation. Validation is off, so a non-zero exit code
                // does not throw; errors are judged from stderr instead.
                var cmd = Cli.Wrap(NativeResource.yt_dlp)
                    .WithArguments(arguments)
                    .WithWorkingDirectory(downloadLocation)
                    .WithStandardOutputPipe(PipeTarget.ToDelegate(async input =>
                    {
                        stdOutBuffer.AppendLine(input);
                        // Matches lines such as [info] Writing video metadata as JSON to:
                        // [abc].info.json, whose last space-separated token is the file name.
                        if (input.IsNotEmptyItems() && input.StartsWith("[info]") && input.EndsWith(".info.json"))
                        {
                            var filePath = input.Split(' ').LastOrDefault();
                            if (filePath is { } && filePath.EndsWith(".json"))
                            {
                                // The file may not be on disk yet when the line arrives, so it is
                                // polled up to 10 times, one second apart, before giving up. The
                                // JSON is deleted once read, so the probe leaves no file in the
                                // folder.
                                for (int i = 0; i < 10; i++)
                                {
                                    if (filePath.IsNotEmptyItems() && downloadLocation.IsNotEmptyItems())
                                    {
                                        var path = Path.Combine(downloadLocation, filePath);
                                        if (path is { } && File.Exists(path))
                                        {
                                            var json = File.ReadAllText(path).FromJObject();
                                            File.Delete(path);
                                            var displayType = json.GetStringValue("_type");
                                            var id = json.GetStringValue("id");
                                            // Info is kept only when the JSON has an id.
                                            // PlaylistID additionally needs _type to equal
                                            // playlist, compared case-insensitively.
                                            if (id.IsNotEmptyItems())
                                            {
                                                parameter.Info = json;
                                            }
                                            if (displayType.IsNotEmptyItems() &&
                                               displayType.IsEqualToInsensitive("playlist") && id.IsNotEmptyItems())
                                            {
                                                parameter.PlaylistID = id;
                                            }
                                            break;
                                        }
                                    }
                                    await Task.Delay(1000);
                                }
                            }
                        }
                    }, parameter.Encoding ?? Console.OutputEncoding))
                    .WithStandardErrorPipe(PipeTarget.ToStringBuilder(stdErrBuffer, parameter.Encoding ?? Console.OutputEncoding))
                    .WithValidation(CommandResultValidation.None);
                // CliWrap takes the forceful token first and the graceful one second. Cancelling
                // the caller's token asks yt-dlp to stop, and one second later forceToken kills
                // the process if it is still running.
                if (parameter.Token is { } _token)
                {
                    var forceToken = new CancellationTokenSource();
                    _token.Register(() =>
                    {
                        forceToken.CancelAfter(TimeSpan.FromSeconds(1));
                    });
                    await cmd.ExecuteAsync(forceToken.Token, _token);
                }
                else
                {
                    await cmd.ExecuteAsync();
                }
            }
            catch (TaskCanceledException) { }
            catch (OperationCanceledException) { }
            // Cancellation also reaches this point with whatever output was captured so far, so
            // partial stderr is still shown.
            var stdOut = stdOutBuffer.ToString();
            var stdErr = stdErrBuffer.ToString();            
            // Any stderr text, warnings included, is passed on; DisplayErrorMessageAsync drops
            // output that holds only warnings.
            if (stdErr.IsNotEmptyItems() && stdErr.IsNotEmptyItems())
            {
                await DisplayErrorMessageAsync(parameter, stdErr, arguments);
            }
        }
        catch (Exception)
        {
          
        }
        finally
        {
            // The event is tracked whether the probe succeeded, failed or was cancelled.
            log.TrackEvent("CheckDownload", dics);
        }
    }

    /// <summary>
    /// The probe always runs first, so parameter.PlaylistID and Info are set before the arguments
    /// are built. When DisplayConsole is set, nothing runs beyond the probe. Exceptions other than
    /// cancellation reach the caller after the event is tracked.
    /// </summary>
    public async Task NewDownloadAsync(YtDlpParam parameter)
    {
        await this.CheckDownloadAsync(parameter);
        var log = IOC.Container.GetInstance<ICustomEvent>();
        Dictionary<string, string> dics = new Dictionary<string, string>();
        try
        {
            var downloadLocation = await AppGlobalSettings.GetDownloadLocationAsync();
            if (!parameter.DisplayConsole)
            {
               
                var stdOutBuffer = new StringBuilder();
                var stdErrBuffer = new StringBuilder();
                var sessionId = Guid.NewGuid().ToString().GetStringStableHashCode().ToString();
                // Cancellation of this download is driven by the item's own token source;
                // parameter.Token is used only by the probe pass. The item reaches the caller
                // through parameter.Callback once a destination file is reported.
                var item = new YtDlpItemViewModel
                {
                    SessionID = sessionId,
                    Folder = downloadLocation,
                    CancellationToken = new CancellationTokenSource(),
                    Source=parameter.Source
                };                
                List<string> arguments = new List<string>();
                // Writing the info JSON is optional here; the playlist-name lookup further down
                // reads such files from the folder.
                if (parameter.WriteInfoJSON)
                {
                    arguments.Add("--write-info-json");
                }
                arguments.Add("--windows-filenames");
                arguments.Add("--restrict-filenames");
                if (AppGlobalSettings.YtDlpWriteSubs) { arguments.Add("--write-subs"); }
                if (AppGlobalSettings.YtDlpWriteAutoSubs) { arguments.Add("--write-auto-subs"); }
                if (AppGlobalSettings.YtDlpSubFormat.IsNotEmptyItems())
                {
                    arguments.Add("--sub-format"); arguments.Add(AppGlobalSettings.YtDlpSubFormat);
                }
                if (AppGlobalSettings.YtDlpSubLangs.IsNotEmptyItems())
                {
                    arguments.Add("--sub-langs"); arguments.Add(AppGlobalSettings.YtDlpSubLangs);
                }
                if (AppGlobalSettings.YtDlpConvertSubs.IsNotEmptyItems())
                {
                    arguments.Add("--convert-subs"); arguments.Add(AppGlobalSettings.YtDlpConvertSubs);
                } 
                // With a debugger attached, only playlist items 1 and 2 are fetched.
                if (Debugger.IsAttached)//测试
                {
                    arguments.Add("--playlist-items");
                    arguments.Add("1,2");
                }
                // In the yt-dlp mode the preferred format selector is passed as it is. The music
                // mode asks for the best format with no video stream and falls back to the worst
                // format that contains audio.
                if (AppGlobalSettings.IsYtDlpApp && AppGlobalSettings.YtDlpPreferFormat.IsNotEmptyItems())
                {
                    arguments.Add("-f");
                    arguments.Add(AppGlobalSettings.YtDlpPreferFormat); //bestvideo+bestaudio
                }
                if (AppGlobalSettings.IsYtDlpMusicApp)
                {
                    arguments.Add("-f");
                    arguments.Add("best*[vcodec=none] / worstaudio*"); 
                }
                if (AppGlobalSettings.AutheticationEnabled && !AppGlobalSettings.AutheticationUserName.IsEmptyItems() && !AppGlobalSettings.AutheticationPassword.IsEmptyItems())
                {
                    arguments.Add("-u");
                    arguments.Add(AppGlobalSettings.AutheticationUserName);
                    arguments.Add("-p");
                    arguments.Add(AppGlobalSettings.AutheticationPassword);
                }
                // Only the first non-empty setting among resolution, height and codec becomes the
                // -S sort key. For example, a height of 720 gives -S height:720 only when no
                // resolution is set.
                if (AppGlobalSettings.IsYtDlpApp)
                {
                    if (AppGlobalSettings.YtDlpPreferResolution.IsNotEmptyItems())
                    {
                        arguments.Add("-S");
                        arguments.Add($"res:{AppGlobalSettings.YtDlpPreferResolution}");
                    }
                    else if (AppGlobalSettings.YtDlpPreferHeight.IsNotEmptyItems())
                    {
                        arguments.Add("-S");
                        arguments.Add($"height:{AppGlobalSettings.YtDlpPreferHeight}");
                    }
                    else if (AppGlobalSettings.YtDlpPreferCodec.IsNotEmptyItems())
                    {
                        arguments.Add("-S");
                        arguments.Add($"codec:{AppGlobalSettings.YtDlpPreferCodec}");
                    }
                }
                // A probed playlist is written into a subfolder named after its id, with the index
                // as a prefix, e.g. PL123/3 - abc.mp4. Single videos keep the [id].ext name also
                // used by the probe.
                if (parameter.PlaylistID.IsNotEmptyItems())
                {
                    item.PlaylistID = parameter.PlaylistID;
                    arguments.Add("-o");
                    arguments.Add("%(playlist_id)s/%(playlist_index)s - %(id)s.%(ext)s");
                }
                else
                {
                    arguments.Add("-o");
                    arguments.Add("[%(id)s].%(ext)s");
                }
                arguments.Add("--");
                arguments.Add(parameter.Url);
                try
                {
                    // Cancelling the item's token requests a graceful stop; forceToken fires one
                    // second later and kills the process if it is still running.
                    var forceToken = new CancellationTokenSource();
                    item.CancellationToken.Token.Register(() =>
                    {
                        forceToken.CancelAfter(1000);
                    });
                    await Cli.Wrap(NativeResource.yt_dlp)
                    .WithArguments(arguments)
                    .WithWorkingDirectory(downloadLocation)
                    .WithStandardOutputPipe(PipeTarget.ToDelegate(async input =>
                    {
                        // Each stdout line is checked against several prefixes in turn. An
                        // exception while parsing one line is caught here, so a malformed line
                        // cannot stop the pipe.
                        try
                        {
                            stdOutBuffer.AppendLine(input);                                             
                            if (input.IsNotEmptyItems())
                            {
                                // Takes the playlist id from a line like [youtube:tab] Downloading
                                // playlist PLabc; the lookbehind keeps only the word characters
                                // and dashes after the phrase.
                                if (input.StartsWith("[youtube:tab]"))
                                {
                                    var regexstr = "(?<=Downloading playlist )[\\w-]+";
                                    var match = Regex.Match(input, regexstr);
                                    if (match.Success&& match.Value.IsNotEmptyItems())
                                    {
                                        item.PlaylistID = match.Value;
                                        item.RaisePropertyChanged(nameof(item.PlaylistID));
                                    }
                                }
                                // The first info JSON reported becomes InfoFile, and any later
                                // ones, such as one per playlist entry, go to InfoFiles.
                                if (input.StartsWith("[info]")  && input.IsNotEmptyItems() && input.StartsWith("[info]") && input.EndsWith(".info.json"))
                                {
                                    var filePath = input.Split(' ').LastOrDefault();
                                    if (filePath is { } && filePath.EndsWith(".json"))
                                    {
                                        if (item.InfoFile.IsNotEmptyItems())
                                        {
                                            item.InfoFiles.Add(filePath);
                                        }
                                        else
                                        {
                                            item.InfoFile = filePath;
                                        }
                                        item.RaisePropertyChanged(nameof(item.InfoFile));
                                    }
                                }
                           
                                if (input.StartsWith("[download]"))
                                {
                                    // Reads playlist progress from lines such as [download]
                                    // Downloading item 3 of 12, which gives index 3, total 12 and
                                    // the tag 3/12. Both numbers must be positive.
                                    var regexPattern = @"\b(\d+)\s+of\s+(\d+)\b";
                                    var match1 = Regex.Match(input, regexPattern);
                                    if (match1.Success)
                                    {
                                        var current = match1.Groups[1].Value;
                                        var total = match1.Groups[2].Value;
                                        if (current.IsNotEmptyItems() && total.IsNotEmptyItems())
                                        {
                                            if (current.AsDouble() is { } currentIndex  && total .AsDouble() is { } totalCount)
                                            {
                                                if (currentIndex>0 && totalCount>0)
                                                {
                                                    item.PlaylistCurrentIndex=(int)currentIndex;
                                                    item.PlaylistTotalCount = (int)totalCount;
                                                    item.RaisePropertyChanged(nameof(item.PlaylistCurrentIndex));
                                                    item.RaisePropertyChanged(nameof(item.PlaylistTotalCount));
                                                    item.Tags["PlaylistStatus"] = $"{item.PlaylistCurrentIndex}/{item.PlaylistTotalCount}";
                                                    item.RaisePropertyChanged(nameof(item.TagValues));
                                                    // The playlist title is looked up only while
                                                    // PlaylistName is empty. The first file in the
                                                    // folder whose name contains [PlaylistID] is read as
                                                    // JSON, and its title becomes PlaylistName.
                                                    if (item.PlaylistID.IsNotEmptyItems()&&item.PlaylistName.IsEmptyItems())
                                                    {
                                                        var playlistInfo = Directory.GetFiles(item.Folder, "*[" + item.PlaylistID + "]*").FirstOrDefault();
                                                        if (playlistInfo.IsNotEmptyItems())
                                                        {
                                                            var json = File.ReadAllText(playlistInfo).FromJObject();
                                                            var playlistTitle = json.GetStringValue("title");
                                                            if (playlistTitle.IsNotEmptyItems())
                                                            {
                                                                item.PlaylistName = playlistTitle;
                                                                item.RaisePropertyChanged(nameof(item.DisplayName));
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Only the first Destination line sets FileName and fires the
                                    // callback, so later playlist entries neither rename the item
                                    // nor call back again.
                                    if (input.StartsWith("[download] Destination: ") && item.FileName.IsEmptyItems())
                                    {
                                        var destinationFileName = input.Replace("[download] Destination:", string.Empty).Trim();
                                        item.FileName = destinationFileName;
                                        parameter.Callback?.Invoke(item);
                                    }
                                    else if (input.StartsWith("[download]"))
                                    {
                                        //[download]  36.9% of    9.91MiB at    1.75MiB/s ETA 00:03 (frag 40/109)
                                        if (input.Contains(" ETA "))
                                        {
                                            item.Status = input;
                                            var bytesPerSecondsstr = input.Split(' ').FirstOrDefault(c => c.EndsWith("/s"));
                                            if (bytesPerSecondsstr is { })
                                            {
                                                bytesPerSecondsstr=bytesPerSecondsstr.Replace("/s",string.Empty).Replace("KiB","KB").Replace("MiB", "MB").Replace("GiB", "GB");
                                                if (bytesPerSecondsstr is { } && bytesPerSecondsstr.IsNotEmptyItems() &&ByteSize.TryParse(bytesPerSecondsstr,out var _bytesPerSeconds))
                                                {
                                                    item.BytesPerSeconds=_bytesPerSeconds.Bytes;
                                                }
                                            }
                                            var percent = input.Split(' ').FirstOrDefault(c => c.EndsWith("%"));
                                            if (percent is { })
                                            {
                                                var _percent=percent.Replace("%",string.Empty);
                                                if (_percent is { } && _percent.AsDouble() is { } __percent)
                                                {
                                                    // A percentage outside 0 to 100 is ignored; 36.9%
                                                    // sets ProgressValue to 36.9.
                                                    if (__percent >= 0 && __percent <= 100)
                                                    {
                                                        item.ProgressValue = __percent;   
                                                        item.RaisePropertyChanged(nameof(item.ProgressValue));
                                                    }
                                                }
                                            }
                                            item.RaisePropertyChanged(nameof(item.Status));
                                        }
                                        else if (input.Contains("100%"))
                                        {
                                            // The closing 100% line carries no ETA, so it is
                                            // handled here: the item is marked finished and its
                                            // speed is reset.
                                            item.ProgressValue = 100;
                                            item.BytesPerSeconds = 0;
                                            item.Finished = true;
                                            item.Status = input;
                                            item.RaisePropertyChanged(nameof(item.ProgressValue));
                                            item.RaisePropertyChanged(nameof(item.Status));
                                        }
                                    }
                                }
                                // After the formats are merged, the merged file named in quotes on
                                // the Merger line replaces FileName, because the Destination name
                                // was only one of the parts.
                                if (input.StartsWith("[Merger]"))
                                {
                                    var regexPattern = "\"([^\"]+)\"";
                                    var match1 = Regex.Match(input, regexPattern);
                                    if (match1.Success)
                                    {
                                        var quotedText = match1.Groups[1].Value;
                                        if (quotedText.IsNotEmptyItems())
                                        {
                                            item.FileName = quotedText;
                                            item.RaisePropertyChanged(nameof(item.HasFile));
                                            item.RaisePropertyChanged(nameof(item.FileName));
                                            item.RaisePropertyChanged(nameof(item.DisplayName));
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }, parameter.Encoding ?? Console.OutputEncoding))
                    .WithStandardErrorPipe(PipeTarget.ToDelegate(async (input) =>
                    {
                        // Stderr lines are only collected here; they are checked after the process
                        // exits.
                        stdErrBuffer.AppendLine(input);
                    }, parameter.Encoding ?? Console.OutputEncoding))
                    .WithValidation(CommandResultValidation.None)
                    .ExecuteAsync(forceToken.Token,item.CancellationToken.Token);

                    // Reached after any normal exit, including a non-zero exit code. The full
                    // output is stored on the item, and any stderr is shown.
                    item.Message = stdOutBuffer.ToString();
                    item.Error = stdErrBuffer.ToString();
                    if (item.Error.IsNotEmptyItems())
                    {
                        await DisplayErrorMessageAsync(parameter, item.Error, arguments);
                    }
                    // The speed is cleared and completion bindings are refreshed; Finished itself
                    // is set only if a 100% line was seen.
                    item.BytesPerSeconds = 0;
                    item.RaisePropertyChanged(nameof(item.Finished));
                    item.RaisePropertyChanged(nameof(item.HasFile));
                    item.RaisePropertyChanged(nameof(item.DisplayMessage));
                }
                catch (TaskCanceledException) 
                {
                    // Cancellation marks the item instead of throwing, and it skips the error
                    // dialog and the final refresh above.
                    item.Cancelled = true;
                    item.RaisePropertyChanged(nameof(item.Cancelled));
                }
                catch (OperationCanceledException) 
                {
                    item.Cancelled = true;
                    item.RaisePropertyChanged(nameof(item.Cancelled));
                }                
            }
        }
        finally
        {
            // The event is tracked whether the download finished, was cancelled or threw.
            log.TrackEvent("NewDownload", dics);
        }
    }

    /// <summary>The error output without yt-dlp's warnings (a WARNING line and its indented continuation lines).</summary>
    internal static string WithoutWarnings(string error) => string.Join(Environment.NewLine, error.Split('\n').Select(c => c.TrimEnd('\r')).Where(c => !string.IsNullOrWhiteSpace(c) && !c.StartsWith("WARNING") && !char.IsWhiteSpace(c[0])));

    /// <summary>
    /// Output that starts with a warning is first stripped of its warning blocks, and no dialog is
    /// shown if nothing remains. Output that starts with any other line is shown whole, warnings
    /// included.
    /// </summary>
    public static async Task DisplayErrorMessageAsync(YtDlpParam parameter,string error, List<string> arguments)
    {
        if (error.IsNotEmptyItems() && error.StartsWith("WARNING"))
        {
            error = WithoutWarnings(error);
            if (error.IsEmptyItems())
            {
                return;
            }
        }
        var sb = new StringBuilder();
        sb.AppendLine(error);
        sb.AppendLine();
        // The value after -p is replaced with ***, so the password never appears in the dialog;
        // for example, -u name -p secret is shown as -u name -p ***. The dialog shows the error, a
        // blank line, then the space-joined arguments.
        var displayArguments = arguments.Select((c, i) => i > 0 && arguments[i - 1] == "-p" ? "***" : c);
        sb.AppendLine(string.Join(' ', displayArguments));
        await WinUI3Helper.DisplayDialogAsync(parameter.Source, "Error_Title".Translate(), sb.ToString());
    }
}
