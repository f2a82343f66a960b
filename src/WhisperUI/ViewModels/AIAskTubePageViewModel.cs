/*
 * Backs a page where the user loads a video by URL and chats about it through IAIAskTubeService.
 * Loading stores the title and a one-line summary and sets IsVideoLoaded, which gates asking. Each
 * question is added to ChatMessages, sent to the service with the current URL, and answered by an
 * assistant message. The service keeps its own conversation history, which clearing, closing and
 * exporting also act on. The command fields stay null until the constructor has run InitCommands.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using System.Collections.ObjectModel;
using System.Text;
using Windows.Storage.Pickers;
using WhisperUI.Services;

namespace WhisperUI;

public class AIAskTubePageViewModel : ViewModelBase
{
    readonly ICustomEvent customEvent;
    readonly IAIAskTubeService askTubeService;

    public SimpleCommand LoadVideoCommand;
    public SimpleCommand AskQuestionCommand;
    public SimpleCommand ClearChatCommand;
    public SimpleCommand ExportChatCommand;
    public SimpleCommand CloseCommand;
    public System.Func<XamlRoot>? GetXamlRootCallback;

    public INavigation Navigation { get; }

    private string _youtubeUrl = string.Empty;
    public string YouTubeUrl
    {
        get { return _youtubeUrl; }
        set
        {
            Set(ref _youtubeUrl, value);
        }
    }

    private string _videoTitle = string.Empty;
    public string VideoTitle
    {
        get { return _videoTitle; }
        set { Set(ref _videoTitle, value); }
    }

    private string _videoInfo = string.Empty;
    public string VideoInfo
    {
        get { return _videoInfo; }
        set { Set(ref _videoInfo, value); }
    }

    private bool _isVideoLoaded = false;
    public bool IsVideoLoaded
    {
        get { return _isVideoLoaded; }
        set { Set(ref _isVideoLoaded, value); }
    }

    /// <summary>
    /// Computed, so it never notifies on its own; the constructor's PropertyChanged handler
    /// re-raises it when YouTubeUrl or IsBusy changes.
    /// </summary>
    public bool CanLoadVideo => !YouTubeUrl.IsEmptyItems() && !IsBusy;

    private string _currentQuestion = string.Empty;
    public string CurrentQuestion
    {
        get { return _currentQuestion; }
        set
        {
            Set(ref _currentQuestion, value);
            // Raised here because a question typed or cleared changes whether asking is allowed;
            // IsVideoLoaded and IsBusy changes are re-raised by the constructor handler instead.
            RaisePropertyChanged(nameof(CanAskQuestion));
        }
    }

    public bool CanAskQuestion => !CurrentQuestion.IsEmptyItems() && IsVideoLoaded && !IsBusy;

    // 界面中用于加载的进度条
    public IRelativeProgressBar AskProgressBar { get; set; }

    private bool _isReady = false;
    public bool IsReady
    {
        get { return _isReady; }
        set { Set(ref _isReady, value); }
    }

    private ObservableCollection<AskTubeChatMessage> _chatMessages;
    public ObservableCollection<AskTubeChatMessage> ChatMessages
    {
        get { return _chatMessages; }
        set
        {
            Set(ref _chatMessages, value);
        }
    }

    /// <summary>
    /// ChatMessages changes do not notify this property, so every method that adds or clears
    /// messages raises it by hand.
    /// </summary>
    public bool HasChatMessages => ChatMessages != null && ChatMessages.Count > 0;

    private bool _isProcessing = false;
    public bool IsProcessing
    {
        get { return _isProcessing; }
        set { Set(ref _isProcessing, value); }
    }

    private string _statusMessage = string.Empty;
    public string StatusMessage
    {
        get { return _statusMessage; }
        set { Set(ref _statusMessage, value); }
    }

    public AIAskTubePageViewModel(
        INavigation navigation,
        ICustomEvent customEvent,
        IAIAskTubeService askTubeService)
    {
        this.Navigation = navigation;
        this.customEvent = customEvent;
        this.askTubeService = askTubeService;
        this.UseLocalDispather = false;

        ChatMessages = new ObservableCollection<AskTubeChatMessage>();

        // Attached before any other property is set, so the IsReady and StatusMessage assignments
        // below already pass through it.
        this.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(this.IsBusy))
            {
                RaisePropertyChanged(nameof(CanAskQuestion));
                RaisePropertyChanged(nameof(CanLoadVideo));
            }
            else if (e.PropertyName == nameof(this.YouTubeUrl))
            {
                RaisePropertyChanged(nameof(CanLoadVideo));
            }
            else if (e.PropertyName == nameof(this.IsVideoLoaded))
            {
                RaisePropertyChanged(nameof(CanAskQuestion));
            }
        };

        IsReady = true;
        UpdateStatusMessage();
        InitCommands();
    }

    void InitCommands()
    {
        // 加载视频命令
        LoadVideoCommand = new SimpleCommand(async (_) =>
        {
            // An empty URL does nothing: no busy state, no telemetry operation, no status change.
            if (YouTubeUrl.IsEmptyItems()) return;

            // Both disposables live until the lambda finishes, including the awaited load, so the
            // busy state and the telemetry operation cover the whole call.
            using var busyDispose = MakeBusy();
            using var op = customEvent.StartOp(nameof(AIAskTubePageViewModel) + "_" + nameof(LoadVideoCommand));

            IsProcessing = true;
            StatusMessage = "AIAskTube_LoadingVideo".Translate();

            try
            {
                // Only this trimmed copy is sent to the service and logged; YouTubeUrl keeps the
                // text as typed.
                string url = YouTubeUrl.Trim();
                op.AddUpdate("url", url);

                var info = await askTubeService.LoadVideoAsync(url);

                if (info != null)
                {
                    // A video without a title still loads, shown as "Unknown Title".
                    VideoTitle = info.Title ?? "Unknown Title";
                    VideoInfo = BuildVideoInfoString(info);
                    IsVideoLoaded = true;
                    UpdateStatusMessage();

                    op.AddUpdate("video_title", VideoTitle);
                    op.AddUpdate("success", "true");
                }
                else
                {
                    // A null result leaves IsVideoLoaded and the old title as they were, so an
                    // earlier video stays usable; only an exception clears IsVideoLoaded.
                    StatusMessage = "AIAskTube_LoadVideoFailed".Translate();
                    op.AddUpdate("success", "false");
                }
            }
            catch (Exception ex)
            {
                XamarinExtension.TrackError(ex);
                op.AddUpdate("error", ex.Message);
                StatusMessage = string.Format("AIAskTube_Error".Translate(), ex.Message);
                IsVideoLoaded = false;
            }
            finally
            {
                IsProcessing = false;
            }
        });

        // 提问命令
        AskQuestionCommand = new SimpleCommand(async (_) =>
        {
            if (CurrentQuestion.IsEmptyItems() || !IsVideoLoaded) return;

            using var busyDispose = MakeBusy();
            using var op = customEvent.StartOp(nameof(AIAskTubePageViewModel) + "_" + nameof(AskQuestionCommand));

            IsProcessing = true;
            StatusMessage = "AIAskTube_ProcessingQuestion".Translate();

            // The progress bar is optional; when it was never assigned, Start and Stop are
            // skipped.
            AskProgressBar?.Start();

            try
            {
                // The question is copied before CurrentQuestion is cleared, and the user message
                // is added before the await so it shows while the service works.
                string question = CurrentQuestion;
                op.AddUpdate("question", question);

                AddUserMessage(question);
                CurrentQuestion = string.Empty;

                StatusMessage = "AIAskTube_Thinking".Translate();

                // The URL goes to the service on every question, together with only the new
                // question text.
                var answer = await askTubeService.AskQuestionAsync(YouTubeUrl, question);

                AddAIMessage(answer);
                StatusMessage = "AIAskTube_ResponseReceived".Translate();
                op.AddUpdate("answer_length", answer.Length.ToString());
                op.AddUpdate("success", "true");
            }
            catch (Exception ex)
            {
                XamarinExtension.TrackError(ex);
                op.AddUpdate("error", ex.Message);
                string errorMsg = string.Format("AIAskTube_Error".Translate(), ex.Message);
                // Failures go into the chat as an assistant message as well as the status, so the
                // exchange still shows a reply.
                AddAIMessage(errorMsg);
                StatusMessage = errorMsg;
            }
            finally
            {
                IsProcessing = false;
                AskProgressBar?.Stop();
            }
        });

        // 清除对话命令
        ClearChatCommand = new SimpleCommand(async (_) =>
        {
            ChatMessages.Clear();
            RaisePropertyChanged(nameof(HasChatMessages));
            // Both the visible list and the service history are cleared, so later questions start
            // a fresh conversation.
            askTubeService.ConversationHelper.ClearHistory();
        });

        // 保存对话命令
        ExportChatCommand = new(async (_) =>
        {
            // With no messages there is nothing to export and no picker opens.
            if (ChatMessages.Count == 0) return;

            var savePicker = new FileSavePicker
            {
                SuggestedStartLocation = PickerLocationId.Downloads,
                SuggestedFileName = $"chat_{DateTime.Now:yyyyMMdd_HHmmss}"
            };
            GlobalApp.Initialize(savePicker); // It must be called first!!!
            savePicker.FileTypeChoices.Add("Text File", new List<string> { ".txt" });
            savePicker.FileTypeChoices.Add("Markdown", new List<string> { ".md" });

            // The picker returns null when the user cancels, and then nothing is written.
            var file = await savePicker.PickSaveFileAsync();
            if (file != null)
            {
                string content = BuildChatExportString();
                // Writes synchronously to the chosen path and replaces any file already there.
                File.WriteAllText(file.Path, content);
            }
        });

        // 关闭页面命令
        CloseCommand = new SimpleCommand(async (_) =>
        {
            // Resets the page's data; nothing here navigates away.
            ResetState();
        });
    }

    void AddUserMessage(string content)
    {
        // Role "user" is the value that AskTubeChatMessage.IsUserMessage tests for.
        ChatMessages.Add(new AskTubeChatMessage
        {
            Role = "user",
            Content = content,
            Timestamp = DateTime.Now
        });

        RaisePropertyChanged(nameof(HasChatMessages));
    }

    void AddAIMessage(string content)
    {
        ChatMessages.Add(new AskTubeChatMessage
        {
            Role = "assistant",
            Content = content,
            Timestamp = DateTime.Now
        });

        RaisePropertyChanged(nameof(HasChatMessages));
    }

    /// <summary>
    /// Joins the parts that are present with " • ". With Channel "Lab", Duration "12:30" and
    /// ViewCount 1234567 the result is "Lab • Duration: 12:30 • Views: 1,234,567", using the
    /// current culture's group separator. With no parts it returns an empty string.
    /// </summary>
    string BuildVideoInfoString(VideoInfo info)
    {
        var parts = new List<string>();
        if (!string.IsNullOrEmpty(info.Channel))
            parts.Add(info.Channel ?? "");
        if (!string.IsNullOrEmpty(info.Duration))
            parts.Add("Duration: " + info.Duration);
        if (info.ViewCount > 0)
            parts.Add($"Views: {info.ViewCount:N0}");

        return string.Join(" • ", parts);
    }

    string BuildChatExportString()
    {
        var sb = new StringBuilder();
        // The header time is when the export runs, not when the chat took place.
        sb.AppendLine($"# Chat Export - {DateTime.Now:yyyy-MM-dd HH:mm:ss}");

        if (IsVideoLoaded)
        {
            sb.AppendLine();
            sb.AppendLine("=== YouTube Video ===");
            sb.AppendLine($"Title: {VideoTitle}");
            sb.AppendLine($"URL: {YouTubeUrl}");
            if (!string.IsNullOrEmpty(VideoInfo))
                sb.AppendLine($"Info: {VideoInfo}");
            sb.AppendLine();
        }

        // Any failure of the service export is swallowed, so the file still holds the header and
        // the UI messages.
        try
        {
            var conversationHistory = askTubeService.ConversationHelper.ExportConversation();
            if (!string.IsNullOrEmpty(conversationHistory))
            {
                sb.AppendLine("=== Full Conversation from Service ===");
                sb.AppendLine(conversationHistory);
                sb.AppendLine();
            }
        }
        catch
        {
        }

        sb.AppendLine("=== Chat Messages (UI View) ===");
        sb.AppendLine();

        // Any role other than "user" gets the assistant label, including error messages added by
        // AskQuestionCommand.
        foreach (var message in ChatMessages)
        {
            string role = message.IsUserMessage ? "AIAskTube_You".Translate() : "AIAskTube_AIAssistant".Translate();
            sb.AppendLine($"## {role} ({message.TimestampFormatted})");
            sb.AppendLine(message.Content);
            sb.AppendLine();
        }

        return sb.ToString();
    }

    /// <summary>
    /// Clears both the UI state and the service history, then resets the status to the no-video
    /// message. HasChatMessages is not raised here.
    /// </summary>
    void ResetState()
    {
        YouTubeUrl = string.Empty;
        VideoTitle = string.Empty;
        VideoInfo = string.Empty;
        IsVideoLoaded = false;
        CurrentQuestion = string.Empty;
        ChatMessages.Clear();
        askTubeService.ConversationHelper.ClearHistory();
        UpdateStatusMessage();
    }

    void UpdateStatusMessage()
    {
        if (!IsVideoLoaded)
        {
            StatusMessage = "AIAskTube_NoVideoLoaded".Translate();
        }
        else
        {
            // The translated text is a format string whose first placeholder takes the video
            // title.
            StatusMessage = string.Format("AIAskTube_VideoLoaded".Translate(), VideoTitle);
        }
    }
}

/// <summary>
/// Metadata returned by LoadVideoAsync; only Title, Channel, Duration and ViewCount are read on
/// this page, and a ViewCount of zero or less is left out of the summary.
/// </summary>
public class VideoInfo
{
    public string? Title { get; set; }
    public string? Channel { get; set; }
    public string? Duration { get; set; }
    public long ViewCount { get; set; }
    public string? Description { get; set; }
    public string? UploadDate { get; set; }
    public List<string>? Subtitles { get; set; }
}

public class AskTubeChatMessage
{
    public string ?Role { get; set; }
    public string ?Content { get; set; }
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Exact, case-sensitive match, so "User" or a null role counts as the assistant.
    /// </summary>
    public bool IsUserMessage => Role == "user";

    /// <summary>
    /// 24-hour time without the date, such as 14:05:09, used in each heading of the export.
    /// </summary>
    public string TimestampFormatted => Timestamp.ToString("HH:mm:ss");
}
