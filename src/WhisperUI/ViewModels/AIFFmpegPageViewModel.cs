/*
 * Drives a chat-style page. The user picks a media file, describes a conversion in words, gets an
 * FFmpeg command back from IAIFFmpegService, and can then run or save that command. Picking a file
 * fills ReferenceAudioPath and SelectedItem. Generation needs both a path and a prompt, and it
 * sends SelectedItem's media info as JSON along with them. Execution and saving are gated on
 * GeneratedCommand, and each outcome is appended to ChatMessages followed by a call to
 * ScrollToBottomCallback, so the chat also serves as the status log. The commands are lambdas
 * built once in InitCommands and share all state through the bound properties below.
 */
using dalnefen.Toolkit14;
using System.Collections.ObjectModel;
using WhisperUI.Services;
using Windows.Storage;
using Windows.Storage.Pickers;

namespace WhisperUI;

public class AIFFmpegPageViewModel : ViewModelBase
{
    /// <summary>
    /// Opens tracked operations through StartOp; the returned scope collects key/value pairs via
    /// AddUpdate and is used by ExecuteCommandCommand and LoadAsync.
    /// </summary>
    private readonly ICustomEvent customEvent;
    /// <summary>
    /// Turns path, media JSON and prompt into a command, runs it with progress and status
    /// callbacks, and holds the conversation history that ClearConversationCommand wipes.
    /// </summary>
    private readonly IAIFFmpegService ffmpegService;

    public AIFFmpegPageViewModel(INavigation navigation, ICustomEvent customEvent, IAIFFmpegService ffmpegService)
    {
        Navigation = navigation;
        this.customEvent = customEvent;
        this.ffmpegService = ffmpegService;
        UseLocalDispather = false;
        
        IsConverting = false;
        IsCommandGenerated = false;
        // Created in the constructor rather than lazily, so every command body can append to it
        // without a null check.
        ChatMessages = new ObservableCollection<FFmpegChatMessage>();

        // The command fields stay null until this call, so they can only be bound after
        // construction.
        InitCommands();
    }

    public INavigation Navigation { get; }

    /// <summary>
    /// Public fields rather than properties; each one is assigned exactly once in InitCommands.
    /// </summary>
    public SimpleCommand PickFileCommand;
    public SimpleCommand GenerateCommandCommand;
    public SimpleCommand ExecuteCommandCommand;
    public SimpleCommand CloseCommand;
    public SimpleCommand InfoCommand;
    public SimpleCommand SaveCommand;
    public SimpleCommand UsePresetCommand;
    public SimpleCommand ClearConversationCommand;

    // Callback to get XamlRoot from page
    public Func<Microsoft.UI.Xaml.XamlRoot>? GetXamlRootCallback;
    
    // Callback to scroll chat to bottom
    public Action? ScrollToBottomCallback;

    void InitCommands()
    {
        // A StorageFile passed as the parameter is used directly; any other parameter, including
        // null, falls back to the open-file picker.
        PickFileCommand = new SimpleCommand(async (storageFile) =>
        {
            using var d = MakeBusy();
            
            if (storageFile is not StorageFile f)
            {
                var picker = new FileOpenPicker
                {
                    ViewMode = PickerViewMode.Thumbnail,
                    SuggestedStartLocation = PickerLocationId.VideosLibrary
                };
                // The "*" filter allows any file type; whether the file is usable media is decided
                // by the media-info probe below.
                picker.FileTypeFilter.Add("*");
                // The picker is handed to GlobalApp.Initialize before PickSingleFileAsync is
                // called; keep that order when changing the picker setup.
                GlobalApp.Initialize(picker);
                f = await picker.PickSingleFileAsync();
            }

            // f is null when the picker is cancelled, and then nothing on the page changes.
            if (f != null && GlobalApp.IsAvailable(f))
            {
                // The path is stored even if analysis fails, so the path check in
                // GenerateCommandCommand can still pass; the missing media info is caught again
                // inside that command.
                ReferenceAudioPath = f.Path;
                SelectedItem = await CLIToolBox.OpenMediaInfoFileAsync(f.Path);
                
                // Add system message when media could not be analyzed
                if (SelectedItem?.Info is null)
                {
                    var msg = new FFmpegChatMessage
                    {
                        Header = "Media Analysis Failed",
                        Content = $"Could not analyze media file. FFprobe may not be available.\n\nFFprobe path: {NativeResource.FfprobeExecutable}\nExists: {File.Exists(NativeResource.FfprobeExecutable)}",
                        Icon = "\uE783",
                        IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Red),
                        ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.OrangeRed),
                        Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                        Role = "system"
                    };
                    
                    ChatMessages.Add(msg);
                    ScrollToBottomCallback?.Invoke();
                }
                
                // Any command made for the previous file is dropped, so Execute and Save cannot
                // run it against the newly picked one.
                GeneratedCommand = string.Empty;
                IsCommandGenerated = false;
            }
        });
        
        GenerateCommandCommand = new SimpleCommand(async _ =>
        {
            // Checked before MakeBusy, so an empty path or prompt returns without touching busy
            // state or the chat.
            if (ReferenceAudioPath.IsEmptyItems() || UserPrompt.IsEmptyItems())
                return;

            using var d = MakeBusy();
            
            // Add user message to chat
            var userMessage = new FFmpegChatMessage
            {
                Header = "You",
                Content = UserPrompt,
                Icon = "\uE77B",
                IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.DodgerBlue),
                ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.White),
                Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                Role = "user"
            };
            // The user's message is posted before the try, so it stays in the chat even when
            // generation fails or the media info is missing.
            ChatMessages.Add(userMessage);
            
            ScrollToBottomCallback?.Invoke();
            
            try
            {
                // Media info is serialised to JSON and sent to the service as context; it is null
                // when no file was analysed, which the check below turns into a system message.
                var mediaInfo = SelectedItem?.Info?.ToJSONString(true, true);
                
                if (mediaInfo.IsEmptyItems())
                {
                    var errorMessage = new FFmpegChatMessage
                    {
                        Header = "No Media Info",
                        Content = "Cannot generate command - media file was not analyzed successfully. Please try selecting the file again.",
                        Icon = "\uE783",
                        IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Red),
                        ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.OrangeRed),
                        Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                        Role = "system"
                    };
                    ChatMessages.Add(errorMessage);
                    ScrollToBottomCallback?.Invoke();
                    return;
                }
                
                // On success the returned text becomes GeneratedCommand, which is the value that
                // Execute and Save read.
                var result = await ffmpegService.GenerateFFmpegCommandAsync(ReferenceAudioPath, mediaInfo, UserPrompt);
                GeneratedCommand = result;
                IsCommandGenerated = true;
                
                // Add AI response to chat
                var aiMessage = new FFmpegChatMessage
                {
                    Header = "Generated FFmpeg Command",
                    Content = result,
                    Icon = "\uE756",
                    IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Green),
                    ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.LightGreen),
                    Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                    FontFamily = "Consolas",
                    FontSize = 13,
                    Role = "assistant"
                };
                ChatMessages.Add(aiMessage);
                
                // Cleared only on success; on both error paths the prompt stays in place, so the
                // user can retry without retyping.
                UserPrompt = string.Empty; // Clear input after successful generation
                
                ScrollToBottomCallback?.Invoke();
            }
            catch (Exception ex)
            {
                ex.TrackError();
                // After a failure GeneratedCommand holds this error text, while IsCommandGenerated
                // is false.
                GeneratedCommand = $"Error: {ex.Message}";
                IsCommandGenerated = false;
                
                // Add error message to chat
                var errorMessage = new FFmpegChatMessage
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
        });
        
        ExecuteCommandCommand = new SimpleCommand(async _ =>
        {
            // Gated only on GeneratedCommand being non-empty, not on IsCommandGenerated.
            if (GeneratedCommand.IsEmptyItems())
                return;

            using var d = MakeBusy();
            // This tracked scope lives until the lambda ends. It receives the command, exit code,
            // success flag, output path and any error as updates, and it is disposed before the
            // busy scope d.
            using var c = customEvent.StartOp("AIFFmpegPageViewModel_ExecuteCommandCommand");

            IsConverting = true;
            ShowProgress = true;
            // Progress restarts at 0 for each run; the service callback overwrites it while
            // running, and success forces it to 100.
            ConversionProgress = 0;
            
            // Add execution message
            var executionMessage = new FFmpegChatMessage
            {
                Header = "Executing",
                Content = "Converting media file...",
                Icon = "\uE768",
                IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Orange),
                ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.White),
                Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                Role = null
            };
            // This placeholder is removed again on both the normal and the exception path, so it
            // shows only while FFmpeg is working.
            ChatMessages.Add(executionMessage);
            
            ScrollToBottomCallback?.Invoke();

            try
            {
                c.AddUpdate("command_to_execute", GeneratedCommand);
                
                // 使用AIFFmpegService执行命令
                var mediaInfo = SelectedItem?.Info?.ToJSONString(true, true);
                // The two callbacks write straight into ConversionProgress and ConversionStatus as
                // the service reports them; mediaInfo is passed as is, even when it is null.
                var (exitCode, outputPath) = await ffmpegService.ExecuteFFmpegCommandAsync(
                    GeneratedCommand, 
                    mediaInfo, 
                    progress => ConversionProgress = progress,
                    status => ConversionStatus = status
                );
                
                // Remove execution message
                ChatMessages.Remove(executionMessage);
                // Progress is hidden as soon as the await returns, before the exit code is
                // examined.
                ShowProgress = false;
                
                // 验证执行结果
                c.AddUpdate("exit_code", exitCode.ToString());
                
                // Exit code 0 is the only success case. For example, exit code 1 takes the else
                // branch, posts "Exit code: 1", and leaves OutputFilePath unchanged.
                if (exitCode == 0)
                {
                    // OutputFilePath is set only on success, and the tracking update for it is
                    // added only when the path is non-empty.
                    OutputFilePath = outputPath;
                    ConversionProgress = 100;
                    ConversionStatus = "Conversion completed successfully!";
                    
                    c.AddUpdate("success", "true");
                    
                    if (!string.IsNullOrEmpty(OutputFilePath)) 
                    {
                        c.AddUpdate("output_file_path", OutputFilePath);
                    }
                    
                    // Add success message with output path
                    var successMessage = new FFmpegChatMessage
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
                    
                    // Add failure message
                    var failMessage = new FFmpegChatMessage
                    {
                        Header = "Conversion Failed",
                        Content = $"Exit code: {exitCode}. Check FFmpeg log for details.",
                        Icon = "\uE783",
                        IconColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Red),
                        ContentColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.OrangeRed),
                        Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                        Role = "system"
                    };
                    ChatMessages.Add(failMessage);
                    
                    ScrollToBottomCallback?.Invoke();
                }
            }
            catch (Exception ex)
            {
                // Remove execution message if exists
                if (ChatMessages.Contains(executionMessage))
                    ChatMessages.Remove(executionMessage);
                    
                // On an exception the status shows the message, and both the message and the stack
                // trace are recorded on the tracked operation before TrackError is called.
                ConversionStatus = $"Error: {ex.Message}";
                c.AddUpdate("error", ex.Message);
                c.AddUpdate("error_trace", ex.StackTrace);
                ex.TrackError();
                
                // Add error message
                var errorMessage = new FFmpegChatMessage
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
                // The finally block resets the running flags whatever the outcome, so a thrown
                // exception cannot leave the page in the converting state.
                IsConverting = false;
                ShowProgress = false;
            }
        });
        
        // Resets the file, prompt and command state but keeps ChatMessages, ConversionProgress,
        // ShowProgress and the service's conversation history as they are.
        CloseCommand = new SimpleCommand(async _ =>
        {
            SelectedItem = null;
            ReferenceAudioPath = string.Empty;
            UserPrompt = string.Empty;
            GeneratedCommand = string.Empty;
            IsCommandGenerated = false;
            IsConverting = false;
            ConversionStatus = string.Empty;
            OutputFilePath = string.Empty;
        });
        
        InfoCommand = new SimpleCommand(async _ =>
        {
            // The notepad opens only when the selected item has media info; otherwise the command
            // does nothing.
            var e = SelectedItem?.Info?.ToJSONString(true, true);
            
            if (e != null) 
            {
                GlobalApp.DisplayNotePad(e);
            }
        });
        
        SaveCommand = new SimpleCommand(async _ =>
        {
            // Same gate as execution: any non-empty GeneratedCommand can be saved.
            if (!GeneratedCommand.IsNotEmptyItems())
                return;
            
            var fp = new FileSavePicker
            {
                SuggestedStartLocation = PickerLocationId.Downloads,
                SuggestedFileName = "ffmpeg_command"
            };
            
            GlobalApp.Initialize(fp);
            // The chosen extension changes only the file name; the same command text is written
            // for all three choices.
            fp.FileTypeChoices.Add("Text File", new List<string> { ".txt" });
            fp.FileTypeChoices.Add("Batch File", new List<string> { ".bat" });
            fp.FileTypeChoices.Add("Shell Script", new List<string> { ".sh" });
            
            var f = await fp.PickSaveFileAsync();
            
            if (f != null)
            {
                // WriteAllText replaces whatever the chosen file already contained.
                File.WriteAllText(f.Path, GeneratedCommand);
            }
        });
        
        UsePresetCommand = new SimpleCommand(async preset =>
        {
            // Non-string parameters are ignored, and the prompt is left untouched.
            if (preset is string p)
            {
                // Maps a preset key to prompt text; for example, "Resize720p" sets UserPrompt to
                // "Resize video to 720p resolution". An unknown key keeps the current prompt, and
                // generation still has to be started separately.
                UserPrompt = p switch
                {
                    "ExtractAudio" => "Extract audio only and save as MP3",
                    "ConvertMP4" => "Convert to MP4 with H.264 codec",
                    "Resize720p" => "Resize video to 720p resolution",
                    "Resize1080p" => "Resize video to 1080p resolution",
                    "CompressVideo" => "Compress video to reduce file size while maintaining quality",
                    "ExtractFrame" => "Extract first frame as JPG image",
                    "RemoveAudio" => "Remove audio track from video",
                    "SpeedUp2x" => "Speed up video by 2x",
                    "SlowDown0.5x" => "Slow down video to 0.5x speed",
                    _ => UserPrompt
                };
            }
        });
        
        // Wipes the visible chat and the service-side history together, so the next generation
        // starts without earlier turns; the selected file and its path stay.
        ClearConversationCommand = new SimpleCommand(async _ =>
        {
            ChatMessages.Clear();
            GeneratedCommand = string.Empty;
            IsCommandGenerated = false;
            UserPrompt = string.Empty;
            
            // Clear conversation history in the service
            ffmpegService.ConversationHelper.ClearHistory();
        });
    }

    #region Properties
    
    /// <summary>
    /// Full path of the picked file; set by PickFileCommand, cleared by CloseCommand, and sent to
    /// the service on generation.
    /// </summary>
    string _itemReferenceAudio = string.Empty;
    public string ReferenceAudioPath
    {
        get => _itemReferenceAudio;
        set => Set(nameof(ReferenceAudioPath), ref _itemReferenceAudio, value);
    }

    /// <summary>
    /// Result of CLIToolBox.OpenMediaInfoFileAsync. Generation, execution and InfoCommand all
    /// serialise its Info, and it can be non-null while its Info is null.
    /// </summary>
    MediaInfoFileItem? _item;
    public MediaInfoFileItem? SelectedItem
    {
        get => _item;
        set => Set(nameof(SelectedItem), ref _item, value);
    }

    string _userPrompt = string.Empty;
    public string UserPrompt
    {
        get => _userPrompt;
        set => Set(nameof(UserPrompt), ref _userPrompt, value);
    }

    /// <summary>
    /// The single source read by Execute and Save; it is cleared when a new file is picked, on
    /// close and when the conversation is cleared.
    /// </summary>
    string _generatedCommand = string.Empty;
    public string GeneratedCommand
    {
        get => _generatedCommand;
        set => Set(nameof(GeneratedCommand), ref _generatedCommand, value);
    }

    /// <summary>
    /// Becomes true only after a successful generation; it is reset by picking, closing, clearing,
    /// loading and generation errors.
    /// </summary>
    bool _isCommandGenerated;
    public bool IsCommandGenerated
    {
        get => _isCommandGenerated;
        set => Set(nameof(IsCommandGenerated), ref _isCommandGenerated, value);
    }

    bool _isConverting;
    public bool IsConverting
    {
        get => _isConverting;
        set => Set(nameof(IsConverting), ref _isConverting, value);
    }

    string _conversionStatus = string.Empty;
    public string ConversionStatus
    {
        get => _conversionStatus;
        set => Set(nameof(ConversionStatus), ref _conversionStatus, value);
    }

    string _outputFilePath = string.Empty;
    public string OutputFilePath
    {
        get => _outputFilePath;
        set => Set(nameof(OutputFilePath), ref _outputFilePath, value);
    }

    /// <summary>
    /// Starts at 0 for each run and is set to 100 on success; in between it holds whatever the
    /// service's progress callback last reported.
    /// </summary>
    double _conversionProgress = 0;
    public double ConversionProgress
    {
        get => _conversionProgress;
        set => Set(nameof(ConversionProgress), ref _conversionProgress, value);
    }

    bool _showProgress = false;
    public bool ShowProgress
    {
        get => _showProgress;
        set => Set(nameof(ShowProgress), ref _showProgress, value);
    }

    ObservableCollection<FFmpegChatMessage> _chatMessages;
    public ObservableCollection<FFmpegChatMessage> ChatMessages
    {
        get => _chatMessages;
        set => Set(nameof(ChatMessages), ref _chatMessages, value);
    }
    #endregion

    /// <summary>
    /// Constant false; no code in this class changes it.
    /// </summary>
    public bool DisplayInfo => false;

    /// <summary>
    /// Each page load resets the two flags inside a busy scope and a tracked operation;
    /// GeneratedCommand, the chat and the selected file are left as they were.
    /// </summary>
    public override async Task LoadAsync()
    {
        using var d = MakeBusy();
        using var c = customEvent.StartOp("AIFFmpegPageViewModel_LoadAsync");

        IsConverting = false;
        IsCommandGenerated = false;
    }
}
