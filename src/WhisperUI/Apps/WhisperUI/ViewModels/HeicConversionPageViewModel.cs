/*
 * Drives a page where the user picks files, sees them listed, and converts them one by one
 * according to whichever product flags AppGlobalSettings has set. Picking appends HeicFileItem
 * entries that share one CancellationTokenSource. The generate command then walks SelectedItem in
 * order and, for each item, either opens it as HEIC and moves the result, or builds an FFmpeg
 * argument list for audio extraction, video transcoding or image conversion and runs that
 * executable. Lines the process prints pass through ProcessFfmpegLine, which fills the item's
 * Duration and Position to drive its progress. Success is judged by whether the output file
 * exists, and each command reports counts, settings and output through an op started on the
 * injected customEvent.
 */
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using CliWrap;
using Microsoft.UI.Xaml;
using System.Collections.ObjectModel;
using System.Text;
using Windows.Storage.Pickers;

namespace WhisperUI.Apps.WhisperUI
{
    /// <summary>
    /// Represents a view model and view business logic implementation for the conversion page.
    /// Registered as a singleton.
    /// </summary>
    [Singleton]
    public class HeicConversionPageViewModel : ViewModelBase
    {
        /// <summary> Simple commands: By convention should match properties in the view page. </summary>
        public SimpleCommand OpenFileCommand, CloseCommand, GenerateNowCommand, PickFileCommand;

        /// <summary> Provides access to an XamlRoot </summary>
        public Func<XamlRoot?>? GetXamlRootCallback;
        /// <summary>
        /// Starts a named op for each command; key/value pairs such as file counts, chosen settings
        /// and captured output are attached to the op through AddUpdate while it is open.
        /// </summary>
        private readonly ICustomEvent customEvent;

        /// <summary> Navigation handler (enables navigation to new pages) </summary>
        public INavigation Navigation { get; }

        /// <summary>
        /// Backing list for SelectedItem; it starts empty, so CanDrop is true until the first pick
        /// adds files.
        /// </summary>
        private ObservableCollection<HeicFileItem> _item = [];

        public HeicConversionPageViewModel(
            INavigation navigation,
            ICustomEvent customEvent)
        {
            Navigation = navigation;
            this.customEvent = customEvent;
            this.UseLocalDispather = true;
            InitCommands();
        }

        /// <summary>
        /// Stays null until PickFileCommand adds at least one file. Each FFmpeg run replaces it
        /// with a source linked to the previous value, so cancelling the source created at pick
        /// time also cancels every run started from it.
        /// </summary>
        public CancellationTokenSource CancellationToken { get; set; }

        /// <summary>
        /// The four flag properties below re-read AppGlobalSettings on every get; no value is
        /// cached here.
        /// </summary>
        public bool IsHeicStudioApp
        {
            get
            {
                return AppGlobalSettings.IsHeicStudioApp;
            }
        }
        /// <summary>
        /// Also true for the image conversion app, but GenerateNowCommand reads
        /// AppGlobalSettings.IsAacStudioApp directly, so this wider check only affects whatever
        /// binds to this property.
        /// </summary>
        public bool IsAacStudioApp
        {
            get
            {
                return AppGlobalSettings.IsAacStudioApp || AppGlobalSettings.IsImageConversionStudioApp;
            }
        }

        public bool IsImageConversionStudioApp
        {
            get
            {
                return AppGlobalSettings.IsImageConversionStudioApp;
            }
        }
        public bool IsHevcStudioApp
        {
            get
            {
                return AppGlobalSettings.IsHevcStudioApp || AppGlobalSettings.IsAIFormatConverterApp;

            }
        }
        /// <summary>
        /// Builds all four commands once, from the constructor; each command's lambda captures this
        /// view model and reads settings at the moment it runs.
        /// </summary>
        private void InitCommands()
        {
            // Lets the user choose several files of any type and appends them to SelectedItem
            // without clearing entries that are already there.
            this.PickFileCommand = new SimpleCommand(async _ =>
            {
                using (var op = customEvent.StartOp($"{nameof(HeicConversionPageViewModel)}_{nameof(PickFileCommand)}"))
                {
                    using (this.MakeBusy())
                    {
                        var picker = new FileOpenPicker
                        {
                            FileTypeFilter = { "*" }
                        };
                        GlobalApp.Initialize(picker);

                        var item = await picker.PickMultipleFilesAsync();
                        // A dismissed picker gives no files. The token source is then left
                        // unchanged, but CanDrop is still raised below.
                        if (item.IsNotEmptyItems())
                        {
                            op.AddUpdate("filecount", item.Count().ToString());
                            // One new source is shared by every item from this pick, so cancelling
                            // it stops the whole batch. Items from earlier picks keep the source
                            // they were created with.
                            this.CancellationToken = new CancellationTokenSource();
                            foreach (var i in item)
                            {
                                this.SelectedItem.Add(new HeicFileItem() { Path = i.Path, CancellationToken = this.CancellationToken });
                            }
                        }
                        this.RaisePropertyChanged(nameof(CanDrop));
                    }
                }
            });

            // Records how many files were listed, then empties the list, which makes CanDrop true
            // again.
            this.CloseCommand = new SimpleCommand(async _ =>
            {
                using (var op = customEvent.StartOp($"{nameof(HeicConversionPageViewModel)}_{nameof(CloseCommand)}"))
                {
                    op.AddUpdate("filecount", this.SelectedItem.Count().ToString());
                    this.SelectedItem.Clear();
                    this.RaisePropertyChanged(nameof(CanDrop));
                }
            });

            // Processes items strictly one after another. The four product branches are separate
            // if blocks, not else-if, so every branch whose flag is set runs on the same item in
            // the order shown.
            this.GenerateNowCommand = new SimpleCommand(async _ =>
            {
                using (this.MakeBusy())
                {
                    using (var op = customEvent.StartOp($"{nameof(HeicConversionPageViewModel)}_{nameof(GenerateNowCommand)}"))
                    {
                        int file_count = 0;

                        foreach (var item in SelectedItem)
                        {
                            // The try is inside the loop, so an exception on one file is recorded
                            // and the loop moves on to the next file.
                            try
                            {
                                if (AppGlobalSettings.IsHeicStudioApp)
                                {
                                    // The HEIC path works only through the item: the result is
                                    // used only if NewPath is non-empty after this call.
                                    await item.OpenHeicFileAsync();
                                    if (item.NewPath.IsNotEmptyItems())
                                    {
                                        // When SaveFolder is null the converted file stays at
                                        // NewPath, wherever OpenHeicFileAsync left it.
                                        string des = this.SaveFolder;
                                        if (des.IsNotEmptyItems())
                                        {
                                            // The name combines the source title with the result's
                                            // extension. For example, source C:\in\IMG_1.heic,
                                            // result C:\tmp\x.jpg and save folder D:\out give
                                            // D:\out\IMG_1.jpg. Passing true to File.Move
                                            // overwrites any file already there.
                                            string title = Path.GetFileNameWithoutExtension(item.Path);
                                            string ext = Path.GetExtension(item.NewPath);
                                            string fullOutput = Path.Combine(des, $"{title}{ext}");
                                            File.Move(item.NewPath, fullOutput, true);
                                            item.NewPath = fullOutput;
                                            item.RaisePropertyChanged(nameof(item.HasFile));
                                        }


                                    }
                                }
                                // Reads the raw setting, so only the AAC app flag, and not the
                                // image conversion flag, enters audio extraction.
                                if (AppGlobalSettings.IsAacStudioApp)
                                {
                                    string? outputFormat = AppGlobalSettings.YtDlpPostProcessingAudioFormat;
                                    if (outputFormat is not null && outputFormat.IsNotEmptyItems())
                                    {
                                        string fullNewFileTitleName = null;
                                        string? audioFormat = null;
                                        // "alac" is special-cased: the file gets the .m4a
                                        // extension and the codec is forced to alac. Any other
                                        // format becomes the extension alone, and FFmpeg picks the
                                        // encoder from it.
                                        if (outputFormat == "alac")
                                        {
                                            outputFormat = ".m4a";
                                            audioFormat = "alac";
                                        }
                                        // Marks the item busy until the run and result handling
                                        // finish; Finished is raised first so bound views refresh
                                        // at the start.
                                        using (item.MakeBusy())
                                        {

                                            item.RaisePropertyChanged(nameof(item.Finished));
                                            // With no save folder, output goes next to the input
                                            // file.
                                            var des = this.SaveFolder.IfEmptyUse(new FileInfo(item.Path).Directory.FullName);
                                            var newFileTitleName = Path.GetFileNameWithoutExtension(item.Path) + "." + outputFormat.Trim('.');
                                            fullNewFileTitleName = Path.Combine(des, newFileTitleName);

                                            // Never overwrites: if song.mp3 exists the loop tries
                                            // song.1.mp3, then song.2.mp3, and so on until a free
                                            // name is found.
                                            int duplicateNumber = 1;
                                            while (File.Exists(fullNewFileTitleName))
                                            {
                                                newFileTitleName = $"{Path.GetFileNameWithoutExtension(item.Path)}.{duplicateNumber++}.{outputFormat.Trim('.')}";
                                                fullNewFileTitleName = Path.Combine(des, newFileTitleName);
                                            }

                                            // These collect every line from each pipe so the full
                                            // text can be added to the item's Logs after the
                                            // process exits.
                                            var stdOutBuffer = new StringBuilder();
                                            var stdErrBuffer = new StringBuilder();

                                            List<string> terminalInputLine = new List<string>();

                                            // Arguments are built as a list, one value per entry,
                                            // so paths with spaces need no quoting.
                                            terminalInputLine.Add("-i");
                                            terminalInputLine.Add(item.Path);

                                            // Selects one audio stream of the first input by its
                                            // zero-based index; for example, a track setting of
                                            // "1" yields 0:a:1, the second audio stream.
                                            if (AppGlobalSettings.YtDlpPostProcessingAudioTrack.IsNotEmptyItems())
                                            {
                                                terminalInputLine.Add("-map");
                                                terminalInputLine.Add($"0:a:{AppGlobalSettings.YtDlpPostProcessingAudioTrack}");
                                            }

                                            // -vn drops any video stream, leaving an audio-only
                                            // output.
                                            terminalInputLine.Add("-vn");

                                            if (audioFormat.IsNotEmptyItems())
                                            {
                                                terminalInputLine.Add("-acodec");
                                                terminalInputLine.Add(audioFormat);
                                            }

                                            // -ac 1 downmixes to a single channel.
                                            if (AppGlobalSettings.ConvertToMono)
                                            {
                                                terminalInputLine.Add("-ac");
                                                terminalInputLine.Add("1");
                                            }

                                            // Sampling rate (-ar) and bitrate (-ab) are passed
                                            // through as typed; nothing here validates them.
                                            if (AppGlobalSettings.AudioSamplingRate.IsNotEmptyItems())
                                            {
                                                terminalInputLine.Add("-ar");
                                                terminalInputLine.Add(AppGlobalSettings.AudioSamplingRate);
                                            }

                                            if (AppGlobalSettings.AudioBitRate.IsNotEmptyItems())
                                            {
                                                terminalInputLine.Add("-ab");
                                                terminalInputLine.Add(AppGlobalSettings.AudioBitRate);
                                            }

                                            // The output path is added last because FFmpeg treats
                                            // the final bare argument as the output file.
                                            terminalInputLine.Add(fullNewFileTitleName);

                                            // Linking to the current source means cancelling the
                                            // pick-time batch source also cancels this run.
                                            CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken.Token);
                                            this.CancellationToken = cts;

                                            // The item's token comes from the pick-time source.
                                            // Once it is cancelled, the graceful token cancels at
                                            // once and this forceful token one second later, which
                                            // gives the process a moment to stop before it is
                                            // killed.
                                            var forceToken = new CancellationTokenSource();
                                            var taSk = item.CancellationToken.Token;
                                            taSk.Register(() =>
                                            {
                                                // force cancel one second after the item was cancelled
                                                forceToken.CancelAfter(1000); // 1 second
                                            });

                                            // CliWrap's ExecuteAsync overload takes the forceful
                                            // token first and the graceful token second. With
                                            // validation off, a non-zero exit code does not throw;
                                            // the result is judged only by the file check below.
                                            await Cli.Wrap(NativeResource.FFmpegExecutable)
                                                    .WithArguments(terminalInputLine)
                                                    .WithStandardOutputPipe(PipeTarget.ToDelegate(async (input, b) =>
                                                    {
                                                        // Both pipes go through the same parser because
                                                        // FFmpeg writes its Duration and time= progress
                                                        // lines to standard error, not to standard output.
                                                        ProcessFfmpegLine(input, stdOutBuffer, item);
                                                    }))
                                            .WithStandardErrorPipe(PipeTarget.ToDelegate(
                                                async (input, b) =>
                                                {
                                                    ProcessFfmpegLine(input, stdErrBuffer, item);
                                                }))
                                                    .WithValidation(CommandResultValidation.None)
                                                    .ExecuteAsync(forceToken.Token, cts.Token);

                                            var stdOut = stdOutBuffer.ToString();
                                            var stdErr = stdErrBuffer.ToString();

                                            // If no file appeared, Finished and NewPath keep their
                                            // previous values; the captured text is still logged
                                            // below.
                                            if (File.Exists(fullNewFileTitleName))
                                            {
                                                item.Finished = true;
                                                item.NewPath = fullNewFileTitleName;
                                                item.RaisePropertyChanged(nameof(item.HasFile));
                                                item.RaisePropertyChanged(nameof(item.Finished));
                                            }
                                            if (stdOut.IsNotEmptyItems())
                                            {
                                                item.Logs.Add(stdOut);
                                            }
                                            if (stdErr.IsNotEmptyItems())
                                            {
                                                item.Logs.Add(stdErr);
                                            }
                                        }
                                    }
                                }
                                // Same naming, duplicate avoidance and busy handling as the audio
                                // branch, but with no codec special case; the container comes from
                                // TranscodeVideoFormat.
                                if (IsHevcStudioApp) // the HEVC studio and the AI format converter transcode alike
                                {
                                    string? outputFormat = AppGlobalSettings.TranscodeVideoFormat;
                                    if (outputFormat is not null && outputFormat.IsNotEmptyItems())
                                    {
                                        string fullNewFileTitleName = null;
                                        using (item.MakeBusy())
                                        {

                                            item.RaisePropertyChanged(nameof(item.Finished));
                                            var des = this.SaveFolder.IfEmptyUse(new FileInfo(item.Path).Directory.FullName);
                                            var newFileTitleName = Path.GetFileNameWithoutExtension(item.Path) + "." + outputFormat.Trim('.');
                                            fullNewFileTitleName = Path.Combine(des, newFileTitleName);

                                            int duplicateNumber = 1;
                                            while (File.Exists(fullNewFileTitleName))
                                            {
                                                newFileTitleName = $"{Path.GetFileNameWithoutExtension(item.Path)}.{duplicateNumber++}.{outputFormat.Trim('.')}";
                                                fullNewFileTitleName = Path.Combine(des, newFileTitleName);
                                            }

                                            op.AddUpdate($"fullNewFileTitleName_{file_count}", item.Path);


                                            List<string> terminalInputLine = new List<string>();

                                            terminalInputLine.Add("-i");
                                            terminalInputLine.Add(item.Path);
                                            op.AddUpdate($"intputfile_{file_count}", item.Path);

                                            // Each encoder, preset and frame-rate setting is
                                            // optional and is added only when non-empty; every
                                            // value added is also recorded on the op.
                                            if (AppGlobalSettings.TranscodeVideoEncoder.IsNotEmptyItems())
                                            {
                                                terminalInputLine.Add("-c:v");
                                                terminalInputLine.Add(AppGlobalSettings.TranscodeVideoEncoder);
                                                op.AddUpdate("TranscodeVideoEncoder", AppGlobalSettings.TranscodeVideoEncoder);

                                            }
                                            if (AppGlobalSettings.TranscodePreset.IsNotEmptyItems())
                                            {
                                                terminalInputLine.Add("-preset");
                                                terminalInputLine.Add(AppGlobalSettings.TranscodePreset);
                                                op.AddUpdate("TranscodePreset", AppGlobalSettings.TranscodePreset);
                                            }
                                            if (AppGlobalSettings.TranscodeAudioEncoder.IsNotEmptyItems())
                                            {
                                                terminalInputLine.Add("-c:a");
                                                terminalInputLine.Add(AppGlobalSettings.TranscodeAudioEncoder);
                                                op.AddUpdate("TranscodeAudioEncoder", AppGlobalSettings.TranscodeAudioEncoder);
                                            }

                                            if (AppGlobalSettings.TranscodeVideoFrameRate.IsNotEmptyItems())
                                            {
                                                terminalInputLine.Add("-r");
                                                terminalInputLine.Add(AppGlobalSettings.TranscodeVideoFrameRate);
                                                op.AddUpdate("TranscodeVideoFrameRate", AppGlobalSettings.TranscodeVideoFrameRate);
                                            }

                                            // The resolution is expected as "W:H". With
                                            // "1920:1080", widthratio gives scale=1920:-1 and
                                            // heightratio gives scale=-1:1080, where -1 lets
                                            // FFmpeg keep the aspect ratio; ignoreratio gives
                                            // scale=1920:1080 and may stretch the image.
                                            var resolution = AppGlobalSettings.VideoResolution;
                                            var upScale = AppGlobalSettings.VideoUpScaleToMode;

                                            if (resolution.IsNotEmptyItems())
                                            {

                                                terminalInputLine.Add("-vf");
                                                if (upScale == "widthratio")
                                                {
                                                    terminalInputLine.Add("scale=" + resolution.Split(":").First() + ":-1");
                                                }
                                                if (upScale == "heightratio")
                                                {
                                                    terminalInputLine.Add("scale=-1:" + resolution.Split(":").Last());
                                                }
                                                if (upScale == "ignoreratio")
                                                {
                                                    terminalInputLine.Add("scale=" + resolution);
                                                }
                                            }

                                            // Free-form extra arguments are split by the chosen
                                            // splitter. "Comma" turns "-crf,23" into "-crf" and
                                            // "23"; "NewLine" takes one argument per line; any
                                            // other value splits on spaces. They come after the
                                            // filters and before the output path.
                                            if (AppGlobalSettings.TranscodeExtra.IsNotEmptyItems())
                                            {
                                                if (AppGlobalSettings.TranscodeExtraSplitter == "Comma")
                                                {
                                                    terminalInputLine.AddRange(AppGlobalSettings.TranscodeExtra.Split(','));
                                                }
                                                else if (AppGlobalSettings.TranscodeExtraSplitter == "NewLine")
                                                {
                                                    var stream = AppGlobalSettings.TranscodeExtra.GenerateStreamFromString();
                                                    var textReader = new System.IO.StreamReader(stream);
                                                    // Reading stops at the first empty line, so anything
                                                    // after a blank line is ignored.
                                                    while (textReader.ReadLine() is string temp && temp.IsNotEmptyItems())
                                                    {
                                                        terminalInputLine.Add(temp);
                                                    }
                                                }
                                                else
                                                {
                                                    terminalInputLine.AddRange(AppGlobalSettings.TranscodeExtra.Split(' '));
                                                }
                                                op.AddUpdate(nameof(AppGlobalSettings.TranscodeExtraSplitter), AppGlobalSettings.TranscodeExtraSplitter);
                                                op.AddUpdate(nameof(AppGlobalSettings.TranscodeExtra), AppGlobalSettings.TranscodeExtra);
                                            }

                                            terminalInputLine.Add(fullNewFileTitleName);


                                            // Same chaining as the audio branch. The run below is
                                            // passed only this linked token, so there is no
                                            // separate one-second forceful stage here.
                                            CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken.Token);
                                            this.CancellationToken = cts;

                                            // The helper returns the output and error text itself,
                                            // so the per-line callback passes no buffer and only
                                            // updates progress.
                                            var received = await CLIToolBox.ExecuteCLIAsync(terminalInputLine.ToArray(), NativeResource.FFmpegExecutable,
                                            new Action<string>((string? input) =>
                                            {
                                                ProcessFfmpegLine(input, null, item);
                                            }),
                                                CancellationToken.Token);

                                            // Item1 is treated as the output text and Item2 as the
                                            // error text; each is logged and recorded only when
                                            // non-empty.
                                            var received_message = received.Item1.ToString();
                                            var received_error = received.Item2.ToString();


                                            if (File.Exists(fullNewFileTitleName))
                                            {
                                                item.Finished = true;
                                                item.NewPath = fullNewFileTitleName;
                                                item.RaisePropertyChanged(nameof(item.HasFile));
                                                item.RaisePropertyChanged(nameof(item.Finished));
                                            }
                                            if (received_message.IsNotEmptyItems())
                                            {
                                                item.Logs.Add(received_message);
                                                op.AddUpdate($"message_{file_count}", received_message);
                                            }
                                            if (received_error.IsNotEmptyItems())
                                            {
                                                op.AddUpdate($"error_{file_count}", received_error);
                                                item.Logs.Add(received_error);
                                            }
                                        }
                                    }
                                }
                                // Image conversion reuses the FFmpeg runner, with the target
                                // extension taken from ImageConversionStudioPreferFormat.
                                if (AppGlobalSettings.IsImageConversionStudioApp)
                                {
                                    string? outputFormat = AppGlobalSettings.ImageConversionStudioPreferFormat;
                                    if (outputFormat is not null && outputFormat.IsNotEmptyItems())
                                    {
                                        string newFileTitleName = null;
                                        string fullNewFileTitleName;
                                        using (item.MakeBusy())
                                        {

                                            item.RaisePropertyChanged(nameof(item.Finished));
                                            var des = this.SaveFolder.IfEmptyUse(new FileInfo(item.Path).Directory.FullName);
                                            newFileTitleName = Path.GetFileNameWithoutExtension(item.Path) + "." + outputFormat.Trim('.');
                                            fullNewFileTitleName = Path.Combine(des, newFileTitleName);

                                            int duplicateNumber = 1;
                                            while (File.Exists(fullNewFileTitleName))
                                            {
                                                newFileTitleName = $"{Path.GetFileNameWithoutExtension(item.Path)}.{duplicateNumber++}.{outputFormat.Trim('.')}";
                                                fullNewFileTitleName = Path.Combine(des, newFileTitleName);
                                            }

                                            op.AddUpdate($"fullNewFileTitleName_{file_count}", item.Path);


                                            List<string> terminalInputLine = new List<string>();

                                            terminalInputLine.Add("-i");
                                            terminalInputLine.Add(item.Path);

                                            string? quality = AppGlobalSettings.FaceFusionOutputImageQuality;
                                            // A quality of 100, or a value that does not parse,
                                            // adds no -q:v, so FFmpeg's default applies.
                                            if (quality is not null && quality.IsNotEmptyItems() && int.TryParse(quality, out int res) && res != 100)
                                            {
                                                // Maps 0–100 onto FFmpeg's 31–2 scale, where lower
                                                // means better. For example, 80 gives 31 − 23.2 =
                                                // 7.8, which rounds to 8; 0 gives 31; 120 gives
                                                // −3.8, which rounds to −4 and is clamped to 2.
                                                int ffmpegQuality = (int)Math.Round(31.0 - (res / 100.0) * 29.0);
                                                ffmpegQuality = Math.Max(2, Math.Min(31, ffmpegQuality));
                                                terminalInputLine.Add("-q:v");
                                                terminalInputLine.Add(ffmpegQuality.ToString());
                                            }

                                            string? imageResolution = AppGlobalSettings.FaceFusionOutputImageResolution;
                                            // "None", in any letter case, means keep the original
                                            // size; any other value is used as the scale filter
                                            // text as it stands.
                                            if (imageResolution is not null && imageResolution.IsNotEmptyItems() && !(imageResolution.IsEqualToInsensitive("None")))
                                            {
                                                terminalInputLine.Add("-vf");
                                                terminalInputLine.Add("scale=" + imageResolution);
                                            }

                                          
                                            op.AddUpdate($"intputfile_{file_count}", item.Path);

                                            // The same extra-argument splitting as the video
                                            // branch, reading the transcode settings rather than
                                            // image-specific ones.
                                            if (AppGlobalSettings.TranscodeExtra.IsNotEmptyItems())
                                            {
                                                if (AppGlobalSettings.TranscodeExtraSplitter == "Comma")
                                                {
                                                    terminalInputLine.AddRange(AppGlobalSettings.TranscodeExtra.Split(','));
                                                }
                                                else if (AppGlobalSettings.TranscodeExtraSplitter == "NewLine")
                                                {
                                                    var stream = AppGlobalSettings.TranscodeExtra.GenerateStreamFromString();
                                                    var textReader = new System.IO.StreamReader(stream);
                                                    while (textReader.ReadLine() is string temp && temp.IsNotEmptyItems())
                                                    {
                                                        terminalInputLine.Add(temp);
                                                    }
                                                }
                                                else
                                                {
                                                    terminalInputLine.AddRange(AppGlobalSettings.TranscodeExtra.Split(' '));
                                                }
                                                op.AddUpdate(nameof(AppGlobalSettings.TranscodeExtraSplitter), AppGlobalSettings.TranscodeExtraSplitter);
                                                op.AddUpdate(nameof(AppGlobalSettings.TranscodeExtra), AppGlobalSettings.TranscodeExtra);
                                            }

                                            terminalInputLine.Add(fullNewFileTitleName);

                                            CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken.Token);
                                            this.CancellationToken = cts;

                                            var received = await CLIToolBox.ExecuteCLIAsync(terminalInputLine.ToArray(), NativeResource.FFmpegExecutable,
                                            new Action<string>((string? input) =>
                                            {
                                                ProcessFfmpegLine(input, null, item);
                                            }),
                                                CancellationToken.Token);

                                            var received_message = received.Item1.ToString();
                                            var received_error = received.Item2.ToString();


                                            if (File.Exists(fullNewFileTitleName))
                                            {
                                                item.Finished = true;
                                                item.NewPath = fullNewFileTitleName;
                                                item.RaisePropertyChanged(nameof(item.HasFile));
                                                item.RaisePropertyChanged(nameof(item.Finished));
                                            }
                                            if (received_message.IsNotEmptyItems())
                                            {
                                                item.Logs.Add(received_message);
                                                op.AddUpdate($"message_{file_count}", received_message);
                                            }
                                            if (received_error.IsNotEmptyItems())
                                            {
                                                op.AddUpdate($"error_{file_count}", received_error);
                                                item.Logs.Add(received_error);
                                            }
                                        }
                                    }
                                }

                                // Raised after every branch, even when no branch ran, so bound
                                // views always refresh the item's log, path, file state and size.
                                item.RaisePropertyChanged(nameof(item.Logs));
                                item.RaisePropertyChanged(nameof(item.NewPath));
                                item.RaisePropertyChanged(nameof(item.HasFile));
                                item.RaisePropertyChanged(nameof(item.ToSize));


                            }
                            catch (Exception ex)
                            {
                                // Records the failure message on the op and reports the exception,
                                // then continues with the next item.
                                op.AddUpdate($"exception_{file_count}", ex.Message);
                                ex.TrackError();
                            }

                        }
                    }
                }
            });


            this.OpenFileCommand = new SimpleCommand(async (object? file) =>
            {
                using (this.MakeBusy())
                {

                }
            });


        }

        /// <summary>
        /// Parses one line of FFmpeg output to feed the item's progress. When a buffer is given,
        /// the raw line is appended first.
        /// </summary>
        private static void ProcessFfmpegLine(string input, StringBuilder? sb, HeicFileItem item)
        {
            try
            {
                if (sb != null)
                {
                    sb.AppendLine(input);
                }


                if (input.IsNotEmptyItems())
                {
                    if (input.Contains("DURATION") || input.Contains("Duration"))
                    {
                        if (input.Contains(":"))
                        {
                            // A line such as "  Duration: 00:03:25.46, start: 0.000000" becomes
                            // "00:03:25.46, start…" after the label and colon are removed, then
                            // "00:03:25" after cutting at the first dot, which parses to 3 min 25
                            // s. An upper-case "DURATION : 00:03:25.460000000" tag line reduces
                            // the same way.
                            if (TimeSpan.TryParse(input.Replace("DURATION", string.Empty).Replace("Duration", string.Empty).Trim().Trim(':').Trim().Split('.').FirstOrDefault(), out var value))
                            {
                                if (value > TimeSpan.Zero)
                                {
                                    // Only the first positive duration is kept, so later tag lines
                                    // for other streams do not overwrite it.
                                    if (item.Duration == default(TimeSpan))
                                    {
                                        item.Duration = value;
                                        item.RaisePropertyChanged(nameof(item.ProgressValue));
                                    }
                                }
                            }
                        }
                    }
                    if (input.Contains("time="))
                    {
                        // Takes the space-separated token holding "time=", so "time=00:01:02.50"
                        // becomes 62 s with the fraction dropped. If a space follows "time=", the
                        // token is just "time=", parsing fails and Position stays as it was.
                        var t = input.Split(' ').FirstOrDefault(c => c.Contains("time="));
                        if (t is not null)
                        {
                            var s = t.Replace("time=", string.Empty).Trim().Split('.').FirstOrDefault();
                            if (s is not null && TimeSpan.TryParse(s, out var value))
                            {
                                // Zero or unparsable times, such as N/A, leave Position unchanged.
                                if (value > TimeSpan.Zero)
                                {
                                    item.Position = value;
                                    item.RaisePropertyChanged(nameof(item.ProgressValue));
                                }
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// True only while no files are listed.
        /// </summary>
        public bool CanDrop
        {
            get
            {
                return SelectedItem.IsEmptyItems();
            }
        }
        /// <summary>
        /// Returns the configured save path only when that option is on and the directory currently
        /// exists. Otherwise, on the macOS build it tries the Downloads folder, and if that also
        /// fails it returns null, so the conversion branches write next to the input and the HEIC
        /// branch leaves its output in place.
        /// </summary>
        public string? SaveFolder
        {
            get
            {
                if (AppGlobalSettings.UseSaveLocation)
                {
                    string? path = AppGlobalSettings.SaveLocationPath;
                    if (path is not null && path != null && path.IsNotEmptyItems() && Directory.Exists(path))
                    {
                        return path;
                    }
                }

                if (AppGlobalSettings.IsSkiaMacOSApp && AppGlobalSettings.TryGetDownloadsFolder(out string desired))
                    return desired;

                return null;
            }

        }
        /// <summary>
        /// The same instance is handed out on each get, so adds and clears from the commands change
        /// the bound list directly.
        /// </summary>
        public ObservableCollection<HeicFileItem> SelectedItem
        {
            get
            {
                return _item;
            }
            set
            {
                this.Set(ref _item, value);
            }
        }

        /// <summary> Execute tasks when the page has been navigated to, the properties have been set and busy is false </summary>
        #pragma warning disable RS0030 // Do not use banned APIs
        public override async Task LoadAsync()
        #pragma warning restore RS0030 // Do not use banned APIs
        {
            using (this.MakeBusy())
            {
                using (customEvent.StartOp($"{nameof(HeicConversionPageViewModel)}_{nameof(LoadAsync)}"))
                {

                }
            }
        }
    }



}
