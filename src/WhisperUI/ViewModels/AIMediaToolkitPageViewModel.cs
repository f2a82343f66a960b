/*
 * Runs the page behind an AI-assisted FFmpeg tool. The user picks a media file, the page detects
 * its type from the extension, loads probe info into SelectedItem and fills the video, audio or
 * image display fields. Next, a typed or preset prompt plus the probe JSON goes to
 * IAIFFmpegService to produce a command. That command can then be executed, with progress and
 * status fed back into bound properties, or saved to a file. Every step adds entries to
 * ChatMessages, which the view shows as a conversation. The close, clear and load paths reset the
 * shared state and the service's conversation history together.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media.Imaging;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.Diagnostics;
using WhisperUI.Services;

namespace WhisperUI
{
    public class AIMediaToolkitPageViewModel : ViewModelBase
    {
        // Media file extensions
        private static readonly string[] VideoExtensions = [".mp4", ".mkv", ".avi", ".mov", ".webm", ".wmv", ".flv", ".m4v"];
        /// <summary>
        /// DetectMediaType compares a lowercased extension against these lists in the order video,
        /// audio, image. An extension is only found if it is written here in lowercase with its
        /// leading dot.
        /// </summary>
        private static readonly string[] AudioExtensions = [".mp3", ".aac", ".wav", ".flac", ".ogg", ".m4a", ".wma", ".opus"];
        private static readonly string[] ImageExtensions = [".jpg", ".jpeg", ".png", ".gif", ".webp", ".bmp", ".tiff", ".ico"];

        #region field

        public INavigation Navigation { get; }
        private readonly ICustomEvent customEvent;
        private readonly IAIFFmpegService ffmpegService;
        /// <summary>
        /// The stopwatch measures a command-generation run. The dispatcher timer copies its elapsed
        /// time into ElapsedTimeText once a second. Both are created in InitTimer and driven only
        /// by StartTimer and StopTimer.
        /// </summary>
        private Stopwatch _elapsedTimer = null!;
        private DispatcherTimer _timerUpdateDispatcher = null!;
        public SimpleCommand PickFileCommand = null!;
        public SimpleCommand GenerateCommandCommand = null!;
        public SimpleCommand ExecuteCommandCommand = null!;
        public SimpleCommand CloseCommand = null!;
        public SimpleCommand InfoCommand = null!;
        public SimpleCommand SaveCommand = null!;
        public SimpleCommand UsePresetCommand = null!;
        public SimpleCommand ClearConversationCommand = null!;

        // XamlRoot provider for dialogs
        public Func<XamlRoot>? GetXamlRootCallback;

        // Scroll to bottom callback
        public Action? ScrollToBottomCallback;

        /// <summary>
        /// Holds the probe result for the chosen file. Its Info is serialized to JSON for command
        /// generation and execution, and it is read dynamically by the Extract methods. When it is
        /// null or has no Info, generation stops with a chat message.
        /// </summary>
        private MediaInfoFileItem? _item;
        private string _itemReferenceAudio = string.Empty;
        private string _userPrompt = string.Empty;
        private string _generatedCommand = string.Empty;
        private bool _isCommandGenerated;
        private bool _isConverting;
        private string _conversionStatus = string.Empty;
        private string _outputFilePath = string.Empty;
        private double _conversionProgress;
        private bool _showProgress;
        private string _elapsedTimeText = "00:00";
        /// <summary>
        /// Assigned only through the ChatMessages property, so that the CollectionChanged handler
        /// that keeps HasChatMessages current is attached.
        /// </summary>
        private ObservableCollection<MediaToolkitChatMessage> _chatMessages = null!;

        // Media type detection
        private MediaFileType _detectedMediaType = MediaFileType.Unknown;

        // Video info
        private string _videoResolution = string.Empty;
        private string _videoDuration = string.Empty;
        private string _videoCodec = string.Empty;
        private string _videoFramerate = string.Empty;
        private string _videoBitrate = string.Empty;
        private BitmapImage? _videoThumbnail;

        // Audio info
        private string _audioFormat = string.Empty;
        private string _audioDuration = string.Empty;
        private string _audioSampleRate = string.Empty;
        private string _audioBitrate = string.Empty;
        private string _audioChannels = string.Empty;

        // Image info
        private string _imageDimensions = string.Empty;
        private string _imageFormat = string.Empty;
        private string _imageColorDepth = string.Empty;
        private BitmapImage? _imagePreview;

        // File info
        private string _mediaFileSize = string.Empty;

        // Presets collections
        public ObservableCollection<MediaPresetItem> VideoPresets { get; } =
        [
            new() { Icon = "\uE714", Name = "Convert MP4", Description = "Convert to MP4 with H.264 codec", CommandKey = "ConvertMP4" },
            new() { Icon = "\uE799", Name = "Resize 720p", Description = "Resize video to 720p resolution", CommandKey = "Resize720p" },
            new() { Icon = "\uE8D6", Name = "Extract Audio", Description = "Extract audio track as MP3", CommandKey = "ExtractAudio" },
            new() { Icon = "\uE78A", Name = "Trim Video", Description = "Trim video segment", CommandKey = "TrimVideo" },
            new() { Icon = "\uE74B", Name = "Compress", Description = "Compress video to reduce file size", CommandKey = "CompressVideo" },
            new() { Icon = "\uE74F", Name = "Remove Audio", Description = "Remove audio track from video", CommandKey = "RemoveAudio" },
            new() { Icon = "\uE768", Name = "Speed 2x", Description = "Speed up video by 2x", CommandKey = "SpeedUp2x" },
            new() { Icon = "\uE786", Name = "Extract Frames", Description = "Extract frames as images", CommandKey = "ExtractFrames" },
        ];

        /// <summary>
        /// Shown through CurrentPresets when the detected type is audio. Each CommandKey is turned
        /// into prompt text by GetPresetDescription, not by the Description shown here.
        /// </summary>
        public ObservableCollection<MediaPresetItem> AudioPresets { get; } =
        [
            new() { Icon = "\uE8D6", Name = "Convert MP3", Description = "Convert to MP3 format", CommandKey = "ConvertMP3" },
            new() { Icon = "\uE9E9", Name = "Normalize", Description = "Normalize audio levels", CommandKey = "NormalizeAudio" },
            new() { Icon = "\uE78A", Name = "Trim Audio", Description = "Trim audio segment", CommandKey = "TrimAudio" },
            new() { Icon = "\uE995", Name = "Boost Volume", Description = "Increase audio volume", CommandKey = "BoostVolume" },
            new() { Icon = "\uE74B", Name = "Compress", Description = "Compress audio file size", CommandKey = "CompressAudio" },
            new() { Icon = "\uE8D6", Name = "Convert WAV", Description = "Convert to WAV format", CommandKey = "ConvertWAV" },
            new() { Icon = "\uE71E", Name = "Fade In/Out", Description = "Add fade in and fade out", CommandKey = "FadeInOut" },
            new() { Icon = "\uE916", Name = "Change Tempo", Description = "Change audio tempo/speed", CommandKey = "ChangeTempo" },
        ];

        /// <summary>
        /// Shown through CurrentPresets for images. Keys such as CreateVideo map to prompts that
        /// ask for output of a different media type than the input.
        /// </summary>
        public ObservableCollection<MediaPresetItem> ImagePresets { get; } =
        [
            new() { Icon = "\uE91B", Name = "Convert JPG", Description = "Convert to JPEG format", CommandKey = "ConvertJPG" },
            new() { Icon = "\uE799", Name = "Resize 50%", Description = "Resize image to 50%", CommandKey = "Resize50" },
            new() { Icon = "\uE74B", Name = "Compress", Description = "Compress image quality", CommandKey = "CompressImage" },
            new() { Icon = "\uE714", Name = "Create Video", Description = "Create video from image", CommandKey = "CreateVideo" },
            new() { Icon = "\uE7A8", Name = "Crop", Description = "Crop image", CommandKey = "CropImage" },
            new() { Icon = "\uE7AD", Name = "Rotate 90", Description = "Rotate image 90 degrees", CommandKey = "Rotate90" },
            new() { Icon = "\uE81E", Name = "Add Overlay", Description = "Add text or image overlay", CommandKey = "AddOverlay" },
            new() { Icon = "\uE786", Name = "GIF Animate", Description = "Create animated GIF", CommandKey = "GIFAnimate" },
        ];
        #endregion

        /// <summary>
        /// Wires in the services and resets the busy flags. It assigns a fresh chat collection
        /// through the property setter so the change handler is hooked up, then builds the commands
        /// and the timer. No file is selected until PickFileCommand runs.
        /// </summary>
        public AIMediaToolkitPageViewModel(INavigation navigation, ICustomEvent customEvent, IAIFFmpegService ffmpegService)
        {
            Navigation = navigation;
            this.customEvent = customEvent;
            this.ffmpegService = ffmpegService;
            // Sets a property inherited from ViewModelBase. Its meaning is defined there.
            base.UseLocalDispather = false;
            IsConverting = false;
            IsCommandGenerated = false;
            // Goes through the setter rather than the field so that ChatMessages_CollectionChanged
            // is subscribed from the start.
            ChatMessages = new ObservableCollection<MediaToolkitChatMessage>();
            InitCommands();
            InitTimer();
        }

        public string ElapsedTimeText { get => _elapsedTimeText; set => Set(ref _elapsedTimeText, value); }

        private void InitTimer()
        {
            _elapsedTimer = new Stopwatch();
            _timerUpdateDispatcher = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1)
            };
            // The tick only updates text while the stopwatch runs. A stopped stopwatch leaves the
            // last shown value in place even if the dispatcher timer is still ticking.
            _timerUpdateDispatcher.Tick += (s, e) =>
            {
                if (_elapsedTimer.IsRunning)
                {
                    var elapsed = _elapsedTimer.Elapsed;
                    // Uses only the Minutes and Seconds components of the elapsed time. For
                    // example, 95 seconds elapsed shows as "01:35".
                    ElapsedTimeText = $"{elapsed.Minutes:D2}:{elapsed.Seconds:D2}";
                }
            };
        }

        /// <summary>
        /// Resets the text first, because the first tick arrives only after one full second.
        /// Without the reset, the previous run's time would stay visible for that second.
        /// </summary>
        private void StartTimer()
        {
            ElapsedTimeText = "00:00";
            // Restart zeroes the stopwatch and starts it again, so each generation run is timed
            // from zero.
            _elapsedTimer.Restart();
            _timerUpdateDispatcher.Start();
        }

        /// <summary>
        /// Called from the finally block of generation, so the timer also stops on early return or
        /// error.
        /// </summary>
        private void StopTimer()
        {
            _elapsedTimer.Stop();
            _timerUpdateDispatcher.Stop();
        }

        private void InitCommands()
        {
            // The parameter may already be a StorageFile, for example one handed in by the view.
            // Any other value, including null, falls back to showing an open picker that accepts
            // every file type.
            PickFileCommand = new(async storageFile =>
            {
                var file = storageFile as Windows.Storage.StorageFile;
                if (file is null)
                {
                    var picker = new Windows.Storage.Pickers.FileOpenPicker
                    {
                        ViewMode = Windows.Storage.Pickers.PickerViewMode.Thumbnail,
                        SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.VideosLibrary,
                        FileTypeFilter = { "*" }
                    };
                    // The picker is passed to GlobalApp.Initialize before it is shown.
                    GlobalApp.Initialize(picker);
                    file = await picker.PickSingleFileAsync();
                }

                // A null file means the user cancelled the picker, and nothing changes. Otherwise
                // the file must also pass GlobalApp.IsAvailable before any state is touched.
                if (file is not null && GlobalApp.IsAvailable(file))
                {
                    ReferenceAudioPath = file.Path;
                    // The type must be set before ExtractMediaInfoAsync runs, because that method
                    // switches on DetectedMediaType to pick which fields to fill. Setting it also
                    // refreshes CurrentPresets.
                    DetectedMediaType = DetectMediaType(file.Path);
                    SelectedItem = await CLIToolBox.OpenMediaInfoFileAsync(file.Path);

                    // No Info means probing failed. The chat shows the ffprobe path and whether
                    // that file exists, so a missing tool can be told apart from an unreadable
                    // media file.
                    if (SelectedItem?.Info is null)
                    {
                        ChatMessages.Add(new MediaToolkitChatMessage
                        {
                            Header = "Media Analysis Failed",
                            Content = $"Could not analyze media file. FFprobe may not be available.\n\nFFprobe path: {NativeResource.FfprobeExecutable}\nExists: {File.Exists(NativeResource.FfprobeExecutable)}",
                            Icon = "\uE783",
                            IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Red),
                            ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.OrangeRed),
                            Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                            Role = "system"
                        });
                        // Every chat addition is followed by this callback so the view can scroll
                        // to the newest message. The callback is optional and skipped when unset.
                        ScrollToBottomCallback?.Invoke();
                    }
                    else
                    {
                        // Extract media info for display
                        await ExtractMediaInfoAsync(file.Path);
                    }

                    // A new file invalidates any earlier command. Clearing it here means
                    // ExecuteCommandCommand cannot run a command generated for the previous file.
                    GeneratedCommand = string.Empty;
                    IsCommandGenerated = false;
                }
            });

            // Does nothing unless both a file path and a prompt are present. The busy scope and
            // the timer cover only the service call and the chat updates.
            GenerateCommandCommand = new(async _ =>
            {
                if (!ReferenceAudioPath.IsEmptyItems() && !UserPrompt.IsEmptyItems())
                {
                    // The using block ends the busy state on every exit path, including the early
                    // return when no media info exists.
                    using (base.MakeBusy())
                    {
                        StartTimer();

                        try
                        {
                            // Add user message to chat
                            var userMessage = new MediaToolkitChatMessage
                            {
                                Header = "You",
                                Content = UserPrompt,
                                Icon = "\uE77B",
                                IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.DodgerBlue),
                                ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.White),
                                Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                                Role = "user"
                            };
                            ChatMessages.Add(userMessage);
                            ScrollToBottomCallback?.Invoke();

                            // Get media info JSON of the selected file
                            var mediaInfoJson = SelectedItem?.Info?.ToJSONString(true, true);

                            // The early return still passes through finally, so the timer stops.
                            // The user's prompt is left in place so it can be reused after the
                            // file is picked again.
                            if (mediaInfoJson.IsEmptyItems())
                            {
                                var noInfoMessage = new MediaToolkitChatMessage
                                {
                                    Header = "No Media Info",
                                    Content = "Cannot generate command - media file was not analyzed successfully. Please try selecting the file again.",
                                    Icon = "\uE783",
                                    IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Red),
                                    ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.OrangeRed),
                                    Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                                    Role = "system"
                                };
                                ChatMessages.Add(noInfoMessage);
                                ScrollToBottomCallback?.Invoke();
                                return;
                            }

                            // Generate FFmpeg command
                            var command = await ffmpegService.GenerateFFmpegCommandAsync(
                                ReferenceAudioPath, mediaInfoJson, UserPrompt);
                            // Only after the service returns is the command stored and
                            // IsCommandGenerated raised, so the execute and save paths see a
                            // complete command.
                            GeneratedCommand = command;
                            IsCommandGenerated = true;

                            // Add AI response to chat
                            var aiMessage = new MediaToolkitChatMessage
                            {
                                Header = "Generated FFmpeg Command",
                                Content = command,
                                Icon = "\uE756",
                                IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Green),
                                ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.LightGreen),
                                Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                                FontFamily = "Consolas",
                                FontSize = 13,
                                Role = "assistant"
                            };
                            ChatMessages.Add(aiMessage);
                            ScrollToBottomCallback?.Invoke();

                            // Clear user prompt after successful generation
                            UserPrompt = string.Empty;
                        }
                        catch (Exception ex)
                        {
                            XamarinExtension.TrackError(ex);
                            // On failure GeneratedCommand holds an error text rather than staying
                            // empty, and IsCommandGenerated is false. The view can show the
                            // message through the same binding.
                            GeneratedCommand = $"Error: {ex.Message}";
                            IsCommandGenerated = false;

                            var errorMessage = new MediaToolkitChatMessage
                            {
                                Header = "Error",
                                Content = $"Failed to generate command: {ex.Message}",
                                Icon = "\uE783",
                                IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Red),
                                ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.OrangeRed),
                                Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                                Role = "system"
                            };
                            ChatMessages.Add(errorMessage);
                            ScrollToBottomCallback?.Invoke();
                        }
                        finally
                        {
                            StopTimer();
                        }
                    }
                }
            });

            // Runs the current GeneratedCommand through the service. The busy scope and the
            // telemetry operation are using declarations, so both are disposed when the lambda
            // returns, after the finally block has reset IsConverting and ShowProgress.
            ExecuteCommandCommand = new(async _ =>
            {
                if (!GeneratedCommand.IsEmptyItems())
                {
                    using var ctrl = base.MakeBusy();
                    // The operation collects key/value updates: the command, its exit code,
                    // success and output path, or the error and stack trace.
                    using var op = customEvent.StartOp("AIMediaToolkitPageViewModel_ExecuteCommandCommand");

                    IsConverting = true;
                    ShowProgress = true;
                    ConversionProgress = 0;

                    // Add executing message
                    var executingMessage = new MediaToolkitChatMessage
                    {
                        Header = "Executing",
                        Content = $"Converting media file...",
                        Icon = "\uE768",
                        IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Orange),
                        ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.White),
                        Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                        Role = null
                    };
                    // This placeholder message is removed again on both the normal and the
                    // exception path, so only the final outcome stays in the chat.
                    ChatMessages.Add(executingMessage);
                    ScrollToBottomCallback?.Invoke();

                    try
                    {
                        // The command is recorded before execution starts, so a failure is logged
                        // with the command that caused it.
                        op.AddUpdate("command_to_execute", GeneratedCommand);
                        // Get media info JSON of the selected file
                        var mediaInfoJson = SelectedItem?.Info?.ToJSONString(true, true);

                        // Execute with progress updates and status messages
                        var (exitCode, outputPath) = await ffmpegService.ExecuteFFmpegCommandAsync(
                            GeneratedCommand,
                            mediaInfoJson,
                            (progress) => ConversionProgress = progress,
                            (status) => ConversionStatus = status);

                        // Remove the executing message from chat
                        ChatMessages.Remove(executingMessage);
                        // The progress bar is hidden as soon as the service returns. The finally
                        // block hides it again for the exception path.
                        ShowProgress = false;

                        op.AddUpdate("exit_code", exitCode.ToString());

                        // Only exit code 0 counts as success. Any other code, for example 1,
                        // leaves OutputFilePath unchanged and reports the code in the chat.
                        if (exitCode == 0)
                        {
                            OutputFilePath = outputPath;
                            // Forces the display to 100, since the last progress callback from the
                            // service may have reported less.
                            ConversionProgress = 100;
                            ConversionStatus = "Conversion completed successfully!";

                            op.AddUpdate("success", "true");
                            // The output path is only added to telemetry when the service returned
                            // one.
                            if (!string.IsNullOrEmpty(OutputFilePath))
                            {
                                op.AddUpdate("output_file_path", OutputFilePath);
                            }

                            // Add success message to chat
                            var successMessage = new MediaToolkitChatMessage
                            {
                                Header = "Conversion Complete",
                                Content = $"Successfully created: {Path.GetFileName(outputPath)}",
                                Icon = "\uE73E",
                                IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Green),
                                ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.LightGreen),
                                Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                                Role = "system"
                            };
                            ChatMessages.Add(successMessage);
                            ScrollToBottomCallback?.Invoke();
                        }
                        else
                        {
                            ConversionStatus = $"Conversion failed with exit code {exitCode}";

                            // Add error message to chat
                            var errorMessage = new MediaToolkitChatMessage
                            {
                                Header = "Conversion Failed",
                                Content = $"Exit code: {exitCode}. Check FFmpeg log for details.",
                                Icon = "\uE783",
                                IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Red),
                                ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.OrangeRed),
                                Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                                Role = "system"
                            };
                            ChatMessages.Add(errorMessage);
                            ScrollToBottomCallback?.Invoke();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Remove the executing message if there was an error
                        if (ChatMessages.Contains(executingMessage))
                        {
                            ChatMessages.Remove(executingMessage);
                        }

                        ConversionStatus = $"Error: {ex.Message}";
                        op.AddUpdate("error", ex.Message);
                        // The stack trace goes only to telemetry. The chat and ConversionStatus
                        // show just the exception message.
                        op.AddUpdate("error_trace", ex.StackTrace);

                        XamarinExtension.TrackError(ex);

                        var errorMessage = new MediaToolkitChatMessage
                        {
                            Header = "Execution Error",
                            Content = $"Failed to execute command: {ex.Message}",
                            Icon = "\uE783",
                            IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Red),
                            ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.OrangeRed),
                            Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                            Role = "system"
                        };
                        ChatMessages.Add(errorMessage);
                        ScrollToBottomCallback?.Invoke();
                    }
                    finally
                    {
                        IsConverting = false;
                        ShowProgress = false;
                    }
                }
            });

            // Returns the page to its empty state: the file, prompt, command, status, output path,
            // media type, display fields and chat are all reset. It also clears the service's
            // conversation history, so the next generation starts without context from this file.
            CloseCommand = new(async _ =>
            {
                SelectedItem = null;
                ReferenceAudioPath = string.Empty;
                UserPrompt = string.Empty;
                GeneratedCommand = string.Empty;
                IsCommandGenerated = false;
                IsConverting = false;
                ConversionStatus = string.Empty;
                OutputFilePath = string.Empty;
                DetectedMediaType = MediaFileType.Unknown;
                ClearMediaInfo();
                ChatMessages.Clear();
                ffmpegService.ConversationHelper.ClearHistory();
            });

            // Passes the same JSON that generation uses to GlobalApp.DisplayNotePad. Nothing
            // happens when no file has been analyzed.
            InfoCommand = new(async _ =>
            {
                // Show the media info JSON in the note pad
                var infoJson = SelectedItem?.Info?.ToJSONString(true, true);
                if (infoJson is not null)
                {
                    GlobalApp.DisplayNotePad(infoJson);
                }
            });

            // Writes the command text exactly as stored, whichever of the three file types is
            // chosen. The extension only changes the file name. Cancelling the picker leaves the
            // file system untouched.
            SaveCommand = new(async _ =>
            {
                if (GeneratedCommand.IsNotEmptyItems())
                {
                    var savePicker = new Windows.Storage.Pickers.FileSavePicker
                    {
                        SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.Downloads,
                        SuggestedFileName = "ffmpeg_command"
                    };
                    GlobalApp.Initialize(savePicker);
                    // The choices are added after GlobalApp.Initialize and before the picker is
                    // shown.
                    savePicker.FileTypeChoices.Add("Text File", [".txt"]);
                    savePicker.FileTypeChoices.Add("Batch File", [".bat"]);
                    savePicker.FileTypeChoices.Add("Shell Script", [".sh"]);

                    var file = await savePicker.PickSaveFileAsync();
                    if (file != null)
                    {
                        File.WriteAllText(file.Path, GeneratedCommand);
                    }
                }
            });

            // Accepts either a preset item from the bound collections or a raw key string. Other
            // parameter types are ignored. The prompt is only filled in, and generation still
            // needs GenerateCommandCommand.
            UsePresetCommand = new(async preset =>
            {
                if (preset is MediaPresetItem presetItem)
                {
                    UserPrompt = GetPresetDescription(presetItem.CommandKey);
                }
                else if (preset is string presetKey)
                {
                    UserPrompt = GetPresetDescription(presetKey);
                }
            });

            // Clears the chat, the command and the service's history, but keeps the selected file
            // and its media info, so a new conversation can start on the same file.
            ClearConversationCommand = new(async _ =>
            {
                ChatMessages.Clear();
                GeneratedCommand = string.Empty;
                IsCommandGenerated = false;
                UserPrompt = string.Empty;
                // Clear conversation history for context tracking
                ffmpegService.ConversationHelper.ClearHistory();
            });
        }

        /// <summary>
        /// Despite its name, this holds the path of whatever media file was picked.
        /// GenerateCommandCommand requires it to be non-empty.
        /// </summary>
        public string ReferenceAudioPath { get => _itemReferenceAudio; set => Set(ref _itemReferenceAudio, value); }

        public MediaInfoFileItem? SelectedItem { get => _item; set => Set(ref _item, value); }

        public string UserPrompt { get => _userPrompt; set => Set(ref _userPrompt, value); }

        public string GeneratedCommand
        {
            get => _generatedCommand;
            set
            {
                Set(ref _generatedCommand, value);
            }
        }

        public bool IsCommandGenerated { get => _isCommandGenerated; set => Set(ref _isCommandGenerated, value); }

        public bool IsConverting { get => _isConverting; set => Set(ref _isConverting, value); }

        public string ConversionStatus { get => _conversionStatus; set => Set(ref _conversionStatus, value); }

        public string OutputFilePath { get => _outputFilePath; set => Set(ref _outputFilePath, value); }

        /// <summary>
        /// ConversionStatus and this property are set from callbacks the service invokes during
        /// execution.
        /// </summary>
        public double ConversionProgress
        {
            get => _conversionProgress;
            set
            {
                Set(ref _conversionProgress, value);
                // ConversionProgressText is derived from the same field, so it needs its own
                // change notification each time the value is set. That notification is passed to
                // IOC.RunAtUI.
                IOC.RunAtUI(() =>
                {
                    RaisePropertyChanged(nameof(ConversionProgressText));
                });
            }
        }

        /// <summary>
        /// Formats the progress with one decimal place. For example, 42.345 becomes "42.3" and the
        /// forced final 100 becomes "100.0".
        /// </summary>
        public string ConversionProgressText => _conversionProgress.ToString("F1");

        public ObservableCollection<MediaToolkitChatMessage> ChatMessages
        {
            get => _chatMessages;
            // Moves the CollectionChanged subscription from the old collection to the new one, so
            // the view model listens to exactly one collection. Null on either side is skipped.
            set
            {
                if (_chatMessages != null)
                {
                    _chatMessages.CollectionChanged -= ChatMessages_CollectionChanged;
                }

                Set(ref _chatMessages, value);

                if (_chatMessages != null)
                {
                    _chatMessages.CollectionChanged += ChatMessages_CollectionChanged;
                }

                // Replacing the whole collection does not trigger CollectionChanged, so
                // HasChatMessages is raised here directly.
                RaisePropertyChanged(nameof(HasChatMessages));
            }
        }

        /// <summary>
        /// Every Add, Remove and Clear on the chat collection lands here, keeping HasChatMessages
        /// in step with the count.
        /// </summary>
        private void ChatMessages_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(HasChatMessages));
        }

        /// <summary>
        /// False both when the collection is null and when it is empty.
        /// </summary>
        public bool HasChatMessages => ChatMessages?.Count > 0;

        public bool ShowProgress { get => _showProgress; set => Set(ref _showProgress, value); }

        // Media type detection
        public MediaFileType DetectedMediaType
        {
            get => _detectedMediaType;
            // The Is* flags, HasMediaFile and CurrentPresets are all computed from this value, so
            // each one is raised here. A view bound to them would otherwise not refresh.
            set
            {
                Set(ref _detectedMediaType, value);
                RaisePropertyChanged(nameof(IsVideoFile));
                RaisePropertyChanged(nameof(IsAudioFile));
                RaisePropertyChanged(nameof(IsImageFile));
                RaisePropertyChanged(nameof(HasMediaFile));
                RaisePropertyChanged(nameof(CurrentPresets));
            }
        }

        public bool IsVideoFile => DetectedMediaType == MediaFileType.Video;
        public bool IsAudioFile => DetectedMediaType == MediaFileType.Audio;
        public bool IsImageFile => DetectedMediaType == MediaFileType.Image;
        /// <summary>
        /// Unknown covers both "no file selected" and "extension not in any list", so a picked file
        /// with an unlisted extension counts as having no media file.
        /// </summary>
        public bool HasMediaFile => DetectedMediaType != MediaFileType.Unknown;

        // Video info properties
        public string VideoResolution { get => _videoResolution; set => Set(ref _videoResolution, value); }
        public string VideoDuration { get => _videoDuration; set => Set(ref _videoDuration, value); }
        public string VideoCodec { get => _videoCodec; set => Set(ref _videoCodec, value); }
        public string VideoFramerate { get => _videoFramerate; set => Set(ref _videoFramerate, value); }
        public string VideoBitrate { get => _videoBitrate; set => Set(ref _videoBitrate, value); }
        public BitmapImage? VideoThumbnail { get => _videoThumbnail; set => Set(ref _videoThumbnail, value); }

        // Audio info properties
        public string AudioFormat { get => _audioFormat; set => Set(ref _audioFormat, value); }
        public string AudioDuration { get => _audioDuration; set => Set(ref _audioDuration, value); }
        public string AudioSampleRate { get => _audioSampleRate; set => Set(ref _audioSampleRate, value); }
        public string AudioBitrate { get => _audioBitrate; set => Set(ref _audioBitrate, value); }
        public string AudioChannels { get => _audioChannels; set => Set(ref _audioChannels, value); }

        // Image info properties
        public string ImageDimensions { get => _imageDimensions; set => Set(ref _imageDimensions, value); }
        public string ImageFormat { get => _imageFormat; set => Set(ref _imageFormat, value); }
        public string ImageColorDepth { get => _imageColorDepth; set => Set(ref _imageColorDepth, value); }
        public BitmapImage? ImagePreview { get => _imagePreview; set => Set(ref _imagePreview, value); }

        // File info properties
        public string MediaFileSize { get => _mediaFileSize; set => Set(ref _mediaFileSize, value); }

        // Presets
        public ObservableCollection<MediaPresetItem> CurrentPresets => DetectedMediaType switch
        {
            MediaFileType.Video => VideoPresets,
            MediaFileType.Audio => AudioPresets,
            MediaFileType.Image => ImagePresets,
            _ => VideoPresets
        };

        public bool DisplayInfo => false;

        #region Media Info Extraction Methods

        /// <summary>
        /// Only the extension is checked, not the file contents. For example, "Clip.MP4" lowercases
        /// to ".mp4" and gives Video, while a path with no extension yields an empty string and
        /// gives Unknown.
        /// </summary>
        private MediaFileType DetectMediaType(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return MediaFileType.Unknown;

            var extension = Path.GetExtension(filePath).ToLowerInvariant();

            if (VideoExtensions.Contains(extension))
                return MediaFileType.Video;
            if (AudioExtensions.Contains(extension))
                return MediaFileType.Audio;
            if (ImageExtensions.Contains(extension))
                return MediaFileType.Image;

            return MediaFileType.Unknown;
        }

        /// <summary>
        /// Returns at once when there is no path or no probe Info. The file size is filled for
        /// every type, including Unknown. Exceptions are only tracked, so a bad probe result never
        /// stops PickFileCommand.
        /// </summary>
        private async Task ExtractMediaInfoAsync(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || SelectedItem?.Info is null)
                return;

            try
            {
                // Get file size
                var fileInfo = new FileInfo(filePath);
                if (fileInfo.Exists)
                {
                    MediaFileSize = FormatFileSize(fileInfo.Length);
                }

                var info = SelectedItem.Info;

                // Unknown has no case, so apart from the size no display fields are filled.
                switch (DetectedMediaType)
                {
                    case MediaFileType.Video:
                        await ExtractVideoInfoAsync(filePath, info);
                        break;

                    case MediaFileType.Audio:
                        ExtractAudioInfo(info);
                        break;

                    case MediaFileType.Image:
                        await ExtractImageInfoAsync(filePath, info);
                        break;
                }
            }
            catch (Exception ex)
            {
                XamarinExtension.TrackError(ex);
            }
        }

        /// <summary>
        /// Reads the probe result dynamically as an object with streams and format members. It
        /// takes the first video stream and the first audio stream. Any member access that fails at
        /// run time is caught and tracked.
        /// </summary>
        private async Task ExtractVideoInfoAsync(string filePath, object info)
        {
            try
            {
                dynamic dynamicInfo = info;
                var videoStream = (dynamicInfo.streams as IEnumerable<dynamic>)?
                    .FirstOrDefault(s => s.codec_type == "video");
                var audioStream = (dynamicInfo.streams as IEnumerable<dynamic>)?
                    .FirstOrDefault(s => s.codec_type == "audio");

                if (videoStream != null)
                {
                    // Resolution
                    int width = videoStream.width ?? 0;
                    int height = videoStream.height ?? 0;
                    // Missing width or height falls back to 0, giving for example "0 x 0".
                    VideoResolution = $"{width} x {height}";

                    // Codec
                    string codecName = videoStream.codec_name?.ToString() ?? "Unknown";
                    string audioCodecName = audioStream?.codec_name?.ToString() ?? "None";
                    // Combines both codecs in upper case. For example, h264 video with aac audio
                    // gives "H264 / AAC", and a silent file gives "H264 / NONE".
                    VideoCodec = $"{codecName.ToUpperInvariant()} / {audioCodecName.ToUpperInvariant()}";

                    // Frame rate
                    string framerate = videoStream.r_frame_rate?.ToString() ?? "0/1";
                    // The probe reports frame rate as a fraction. For example, "30000/1001" gives
                    // 29.97 fps, and the "0/1" default gives "0.00 fps". A zero or unparsable
                    // denominator leaves the field unchanged.
                    if (framerate.Contains('/'))
                    {
                        var parts = framerate.Split('/');
                        if (parts.Length == 2 &&
                            double.TryParse(parts[0], out double num) &&
                            double.TryParse(parts[1], out double den) &&
                            den > 0)
                        {
                            VideoFramerate = $"{(num / den):F2} fps";
                        }
                    }

                    // Bitrate
                    long bitrate = dynamicInfo.format?.bit_rate ?? 0;
                    if (bitrate > 0)
                    {
                        VideoBitrate = FormatBitrate(bitrate);
                    }
                }

                // Duration
                double duration = dynamicInfo.format?.duration ?? 0;
                if (duration > 0)
                {
                    VideoDuration = FormatDuration(duration);
                }

                // Extract video thumbnail
                await ExtractVideoThumbnailAsync(filePath);
            }
            catch (Exception ex)
            {
                XamarinExtension.TrackError(ex);
            }
        }

        /// <summary>
        /// Asks the FFmpeg executable for one frame taken one second into the file, written as a
        /// JPEG with a unique temp-file name so runs do not collide. If the executable is missing,
        /// it returns without a thumbnail.
        /// </summary>
        private async Task ExtractVideoThumbnailAsync(string filePath)
        {
            try
            {
                string thumbnailPath = Path.Combine(Path.GetTempPath(), $"thumb_{Guid.NewGuid()}.jpg");
                string ffmpegPath = NativeResource.FFmpegExecutable;

                if (string.IsNullOrEmpty(ffmpegPath) || !File.Exists(ffmpegPath))
                    return;

                var process = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = ffmpegPath,
                        ArgumentList = { "-i", filePath, "-ss", "00:00:01", "-vframes", "1", "-q:v", "2", "-y", thumbnailPath },
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardError = true
                    }
                };

                process.Start();
                // Standard error is redirected, so it is drained before waiting. Otherwise a full
                // pipe could block ffmpeg and WaitForExitAsync would not return.
                await process.StandardError.ReadToEndAsync();
                await process.WaitForExitAsync();

                // A file shorter than one second, or a failed run, produces no image. The
                // thumbnail then keeps its previous value.
                if (File.Exists(thumbnailPath))
                {
                    VideoThumbnail = new BitmapImage(new Uri(thumbnailPath));
                }
            }
            catch (Exception ex)
            {
                XamarinExtension.TrackError(ex);
            }
        }

        /// <summary>
        /// Fills the audio fields from the first stream whose codec_type is "audio". Duration comes
        /// from the format section whether or not such a stream exists.
        /// </summary>
        private void ExtractAudioInfo(object info)
        {
            try
            {
                dynamic dynamicInfo = info;
                var audioStream = (dynamicInfo.streams as IEnumerable<dynamic>)?
                    .FirstOrDefault(s => s.codec_type == "audio");

                if (audioStream != null)
                {
                    // Format/Codec
                    string codecName = audioStream.codec_name?.ToString() ?? "Unknown";
                    AudioFormat = codecName.ToUpperInvariant();

                    // Sample rate
                    int sampleRate = audioStream.sample_rate ?? 0;
                    if (sampleRate > 0)
                    {
                        // Converts Hz to kHz with one decimal place. For example, 44100 gives
                        // "44.1 kHz" and 48000 gives "48.0 kHz".
                        AudioSampleRate = $"{sampleRate / 1000.0:F1} kHz";
                    }

                    // Bitrate
                    long bitrate = audioStream.bit_rate ?? dynamicInfo.format?.bit_rate ?? 0;
                    if (bitrate > 0)
                    {
                        AudioBitrate = FormatBitrate(bitrate);
                    }

                    // Channels
                    int channels = audioStream.channels ?? 0;
                    // Maps common channel counts to names. For example, 6 gives "5.1 Surround" and
                    // 4 gives "4 channels". A missing count becomes 0 and shows "0 channels".
                    AudioChannels = channels switch
                    {
                        1 => "Mono",
                        2 => "Stereo",
                        6 => "5.1 Surround",
                        8 => "7.1 Surround",
                        _ => $"{channels} channels"
                    };
                }

                // Duration
                double duration = dynamicInfo.format?.duration ?? 0;
                if (duration > 0)
                {
                    AudioDuration = FormatDuration(duration);
                }
            }
            catch (Exception ex)
            {
                XamarinExtension.TrackError(ex);
            }
        }

        /// <summary>
        /// The probe reports a still image as a stream of type video, so dimensions, codec and
        /// pixel format are read from the first such stream. The preview is then loaded straight
        /// from the file path.
        /// </summary>
        private async Task ExtractImageInfoAsync(string filePath, object info)
        {
            try
            {
                dynamic dynamicInfo = info;
                var imageStream = (dynamicInfo.streams as IEnumerable<dynamic>)?
                    .FirstOrDefault(s => s.codec_type == "video"); // Images are treated as video streams

                if (imageStream != null)
                {
                    // Dimensions
                    int width = imageStream.width ?? 0;
                    int height = imageStream.height ?? 0;
                    ImageDimensions = $"{width} x {height}";

                    // Format
                    string codecName = imageStream.codec_name?.ToString() ?? Path.GetExtension(filePath).TrimStart('.');
                    ImageFormat = codecName.ToUpperInvariant();

                    // Color depth
                    int bitsPerRawSample = imageStream.bits_per_raw_sample ?? 8;
                    string pixFmt = imageStream.pix_fmt?.ToString() ?? "";
                    // "rgba" is tested before "rgb" because any rgba format also contains "rgb".
                    // For example, "rgba" gives 32-bit and "rgb24" gives 24-bit, while "yuvj420p"
                    // uses bits_per_raw_sample, which defaults to 8.
                    ImageColorDepth = pixFmt.Contains("rgba") ? "32-bit" : pixFmt.Contains("rgb") ? "24-bit" : $"{bitsPerRawSample}-bit";
                }

                // Load image preview
                try
                {
                    // A failed preview load is ignored so that the already-filled info fields are
                    // kept.
                    ImagePreview = new BitmapImage(new Uri(filePath));
                }
                catch { }
            }
            catch (Exception ex)
            {
                XamarinExtension.TrackError(ex);
            }
        }

        /// <summary>
        /// Empties every display field of all three media types, plus the size, so nothing from the
        /// previous file stays visible after CloseCommand.
        /// </summary>
        private void ClearMediaInfo()
        {
            VideoResolution = string.Empty;
            VideoDuration = string.Empty;
            VideoCodec = string.Empty;
            VideoFramerate = string.Empty;
            VideoBitrate = string.Empty;
            VideoThumbnail = null;

            AudioFormat = string.Empty;
            AudioDuration = string.Empty;
            AudioSampleRate = string.Empty;
            AudioBitrate = string.Empty;
            AudioChannels = string.Empty;

            ImageDimensions = string.Empty;
            ImageFormat = string.Empty;
            ImageColorDepth = string.Empty;
            ImagePreview = null;

            MediaFileSize = string.Empty;
        }

        /// <summary>
        /// Divides by 1024 until the value drops below 1024 or the unit reaches TB. For example,
        /// 1572864 bytes becomes 1536 KB, then 1.5, giving "1.5 MB". Values under 1024 stay in
        /// bytes, as in "512.0 B".
        /// </summary>
        private static string FormatFileSize(long bytes)
        {
            string[] sizes = ["B", "KB", "MB", "GB", "TB"];
            int order = 0;
            double len = bytes;
            while (len >= 1024 && order < sizes.Length - 1)
            {
                order++;
                len /= 1024;
            }
            return $"{len:F1} {sizes[order]}";
        }

        /// <summary>
        /// Uses decimal units. For example, 2500000 gives "2.5 Mbps" and 128000 gives "128 kbps".
        /// Values just under one million round up, so 999999 shows as "1000 kbps".
        /// </summary>
        private static string FormatBitrate(long bps)
        {
            if (bps >= 1_000_000)
                return $"{bps / 1_000_000.0:F1} Mbps";
            return $"{bps / 1000.0:F0} kbps";
        }

        /// <summary>
        /// Adds an hours part only from one hour up. For example, 3725 seconds gives "01:02:05" and
        /// 125.4 seconds gives "02:05".
        /// </summary>
        private static string FormatDuration(double seconds)
        {
            var ts = TimeSpan.FromSeconds(seconds);
            if (ts.TotalHours >= 1)
                return ts.ToString(@"hh\:mm\:ss");
            return ts.ToString(@"mm\:ss");
        }

        /// <summary>
        /// Turns a preset key into the prompt text sent to the AI service. It also knows keys that
        /// none of the preset lists use, which can be reached by passing a string. An unknown key
        /// is returned unchanged and becomes the prompt itself.
        /// </summary>
        private static string GetPresetDescription(string commandKey) => commandKey switch
        {
            // Video
            "ConvertMP4" => "Convert to MP4 with H.264 codec",
            "Resize720p" => "Resize video to 720p resolution",
            "Resize1080p" => "Resize video to 1080p resolution",
            "ExtractAudio" => "Extract audio only and save as MP3",
            "TrimVideo" => "Trim the video to a specific segment",
            "CompressVideo" => "Compress video to reduce file size while maintaining quality",
            "RemoveAudio" => "Remove audio track from video",
            "SpeedUp2x" => "Speed up video by 2x",
            "SlowDown0.5x" => "Slow down video to 0.5x speed",
            "ExtractFrames" => "Extract frames from video as images",
            "ExtractFrame" => "Extract first frame as JPG image",
            // Audio
            "ConvertMP3" => "Convert to MP3 format",
            "ConvertWAV" => "Convert to WAV format",
            "NormalizeAudio" => "Normalize audio levels",
            "TrimAudio" => "Trim the audio to a specific segment",
            "BoostVolume" => "Increase audio volume by 50%",
            "CompressAudio" => "Compress audio to reduce file size",
            "FadeInOut" => "Add fade in at the beginning and fade out at the end",
            "ChangeTempo" => "Change the audio tempo/speed",
            // Image
            "ConvertJPG" => "Convert to JPEG format",
            "ConvertPNG" => "Convert to PNG format",
            "Resize50" => "Resize image to 50% of original size",
            "CompressImage" => "Compress image to reduce file size",
            "CreateVideo" => "Create a 5-second video from this image",
            "CropImage" => "Crop the image",
            "Rotate90" => "Rotate image 90 degrees clockwise",
            "AddOverlay" => "Add a text overlay to the image",
            "GIFAnimate" => "Create an animated GIF from this image",
            _ => commandKey
        };
        #endregion

        /// <summary>
        /// Runs under a busy scope and a telemetry operation. It resets the conversion and command
        /// flags and empties the chat and the service's history. SelectedItem and the display
        /// fields are left as they are.
        /// </summary>
        public override async Task LoadAsync()
        {
            using var ctrl = base.MakeBusy();
            using var op = customEvent.StartOp("AIMediaToolkitPageViewModel_LoadAsync");

            IsConverting = false;
            IsCommandGenerated = false;
            // Clearing the existing collection rather than replacing it keeps the
            // CollectionChanged subscription, and HasChatMessages still updates through the
            // handler.
            ChatMessages.Clear();
            // Initialize conversation history for context tracking
            ffmpegService.ConversationHelper.ClearHistory();
        }
    }
}
