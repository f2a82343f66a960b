/*
 * Drives a document question-and-answer window: it tracks which files are attached, sends each
 * question together with every attached file path to the injected service, and shows the exchange
 * as chat messages. Picking files adds them to DocumentFiles, skipping paths already present, and
 * each file change refreshes the status text and the computed flags that the view binds to. Asking
 * a question adds the user's message and a temporary processing message, awaits the service, then
 * swaps the placeholder for the answer, or for an error message if the call throws. Clearing,
 * closing and exporting act both on the local chat list and on the conversation history that the
 * service keeps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using dalnefen.Toolkit14;
using WhisperUI.Services;
using Windows.Storage;
using Windows.Storage.Pickers;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Navigation;

namespace WhisperUI;

/// <summary>
/// Base class for document-based Q&A view models (PDF and Epub)
/// </summary>
public abstract class DocumentQnAViewModelBase<TFileItem, TChatMessage, TService> : ViewModelBase
    where TFileItem : DocumentFileItemBase, new()
    where TChatMessage : DocumentChatMessageBase, new()
    where TService : IDocumentQnAService
{
    protected readonly ICustomEvent customEvent;
    /// <summary>
    /// Answers questions and also holds the conversation history, which ClearChatCommand and
    /// ResetState wipe and BuildChatExportString reads.
    /// </summary>
    protected readonly TService documentQnAService;

    protected DocumentQnAViewModelBase(INavigation navigation, ICustomEvent customEvent, TService documentQnAService)
    {
        Navigation = navigation;
        this.customEvent = customEvent;
        this.documentQnAService = documentQnAService;
        UseLocalDispather = false;

        // Both collections must exist before the handlers below are attached and before
        // UpdateStatusMessage runs, because that method reads DocumentFiles.Count.
        ChatMessages = new ObservableCollection<TChatMessage>();
        DocumentFiles = new ObservableCollection<TFileItem>();
        // IsDocumentLoaded and CanAskQuestion are computed from DocumentFiles and have no setters,
        // so any add, remove or clear must announce them here or bound controls stay stale.
        DocumentFiles.CollectionChanged += (s, e) =>
        {
            RaisePropertyChanged(nameof(IsDocumentLoaded));
            RaisePropertyChanged(nameof(CanAskQuestion));
        };
        
        // Subscribe to IsBusy changes to update CanAskQuestion
        PropertyChanged += (s, e) =>
        {
            // CanAskQuestion reads IsBusy, so each change to IsBusy is passed on as a change to
            // CanAskQuestion as well.
            if (e.PropertyName == nameof(IsBusy))
            {
                RaisePropertyChanged(nameof(CanAskQuestion));
            }
        };
        
        IsReady = true;
        
        // Runs before InitCommands so that StatusMessage already holds the "no documents" text
        // when the window first binds.
        UpdateStatusMessage();
        InitCommands();
    }
    
    // =========================
    // Abstract methods for derived classes
    // =========================
    
    /// <summary>
    /// Gets the file extensions to allow for file picking
    /// </summary>
    protected abstract string[] GetFileExtensions();
    
    /// <summary>
    /// Gets the document type name (e.g., "PDF", "Book")
    /// </summary>
    protected abstract string GetDocumentTypeName();
    
    /// <summary>
    /// Gets the localization key prefix (e.g., "PdfQnA", "BookQnA")
    /// </summary>
    protected abstract string GetLocalizationKeyPrefix();
    
    /// <summary>
    /// Gets the telemetry event prefix (e.g., "PdfQnA", "BookQnA")
    /// </summary>
    protected abstract string GetTelemetryPrefix();

    // =========================
    // State
    // =========================
    
    public INavigation Navigation { get; }
    
    /// <summary>
    /// Optional progress bar for operations. Set by the page to control progress visualization.
    /// </summary>
    public IRelativeProgressBar? AskProgressBar { get; set; }
    
    private ObservableCollection<TFileItem> _documentFiles = null!;
    /// <summary>
    /// List of loaded document files (supports multiple files in context)
    /// </summary>
    public ObservableCollection<TFileItem> DocumentFiles
    {
        get => _documentFiles;
        set => Set(ref _documentFiles, value);
    }
    
    /// <summary>
    /// Whether any document is loaded
    /// </summary>
    public bool IsDocumentLoaded => DocumentFiles?.Count > 0;
    
    private string _currentQuestion = string.Empty;
    /// <summary>
    /// The setter raises CanAskQuestion explicitly because that property is computed and changes
    /// whenever the question text changes.
    /// </summary>
    public string CurrentQuestion
    {
        get => _currentQuestion;
        set
        {
            Set(ref _currentQuestion, value);
            RaisePropertyChanged(nameof(CanAskQuestion));
        }
    }
    
    /// <summary>
    /// All three conditions must hold: a question has been entered, at least one file is attached,
    /// and no operation is busy.
    /// </summary>
    public bool CanAskQuestion => !CurrentQuestion.IsEmptyItems() && DocumentFiles.Count > 0 && !IsBusy;
    
    private bool _isReady;
    public bool IsReady
    {
        get => _isReady;
        set => Set(ref _isReady, value);
    }
    
    private ObservableCollection<TChatMessage> _chatMessages = null!;
    public ObservableCollection<TChatMessage> ChatMessages
    {
        get => _chatMessages;
        set => Set(ref _chatMessages, value);
    }
    
    /// <summary>
    /// It is computed, so each method that adds messages, and ClearChatCommand, raises it by hand
    /// after changing ChatMessages.
    /// </summary>
    public bool HasChatMessages => ChatMessages != null && ChatMessages.Count > 0;
    
    /// <summary>
    /// True only while AskQuestionCommand is waiting on the service; the finally block resets it
    /// even when the call throws.
    /// </summary>
    private bool _isProcessing;
    public bool IsProcessing
    {
        get => _isProcessing;
        set => Set(ref _isProcessing, value);
    }
    
    private string _statusMessage = string.Empty;
    public string StatusMessage
    {
        get => _statusMessage;
        set => Set(ref _statusMessage, value);
    }
    
    /// <summary>
    /// Delegates to the static callbacks, which every instance of the same closed generic type
    /// shares; it reads false and ignores writes while no callback is set.
    /// </summary>
    public bool AlwaysOnTop
    {
        get => GetAlwaysOnTopCallback?.Invoke() ?? false;
        set => SetAlwaysOnTopCallback?.Invoke(value);
    }
    
    // =========================
    // Commands
    // =========================
    
    public SimpleCommand PickDocumentCommand = null!;
    /// <summary>
    /// These fields are assigned in InitCommands, which the constructor calls, so they are non-null
    /// once construction finishes.
    /// </summary>
    public XamlCommand<TFileItem> RemoveDocumentCommand = null!;
    public SimpleCommand AskQuestionCommand = null!;
    public SimpleCommand ClearChatCommand = null!;
    public SimpleCommand ExportChatCommand = null!;
    public SimpleCommand CloseCommand = null!;
    
    // =========================
    // Window interaction callbacks
    // =========================
    
    /// <summary>
    /// Callback to get the XamlRoot for file picker. Set by the window.
    /// </summary>
    public Func<XamlRoot>? GetXamlRootCallback;
    
    /// <summary>
    /// Callback to scroll chat to bottom. Set by the window.
    /// </summary>
    public Action? ScrollToBottomCallback;
    
    // =========================
    // Initialize commands
    // =========================
    
    private void InitCommands()
    {
        // Takes files either from the command parameter or from a multi-select picker, then
        // attaches each new one, with its size measured, as a TFileItem.
        PickDocumentCommand = new SimpleCommand(async (storageFiles) =>
        {
            using var mainOp = MakeBusy();
            IReadOnlyList<StorageFile?>? files = null;
            // A caller can pass StorageFile objects directly, in which case the picker is not
            // shown at all.
            if (storageFiles is IEnumerable<StorageFile> enumerableFiles)
            {
                files = enumerableFiles.ToList();
            }
            else
            {
                FileOpenPicker openPicker = new()
                {
                    ViewMode = PickerViewMode.Thumbnail,
                    SuggestedStartLocation = PickerLocationId.DocumentsLibrary
                };
                
                // Add file type filters
                foreach (var extension in GetFileExtensions())
                {
                    openPicker.FileTypeFilter.Add(extension);
                }
                
                // The picker is handed to GlobalApp.Initialize before it is shown.
                GlobalApp.Initialize(openPicker);
                files = await openPicker.PickMultipleFilesAsync();
            }
            
            // A cancelled or empty pick leaves both the list and the status text unchanged.
            if (files != null && files.Count > 0)
            {
                foreach (var file in files)
                {
                    // Null entries and files rejected by GlobalApp.IsAvailable are skipped; a file
                    // whose Path matches one already in DocumentFiles is also skipped, so picking
                    // the same file twice attaches it once.
                    if (file != null && GlobalApp.IsAvailable(file))
                    {
                        // Check if file is already loaded
                        if (!DocumentFiles.Any(doc => doc.FilePath == file.Path))
                        {
                            // The size from the basic properties is an unsigned value, cast to
                            // long to fit FileSize and FormatFileSize.
                            long fileSize = (long)(await file.GetBasicPropertiesAsync()).Size;
                            var documentFile = new TFileItem
                            {
                                FilePath = file.Path,
                                FileName = file.Name,
                                FileSize = fileSize,
                                DisplaySize = FormatFileSize(fileSize)
                            };
                            DocumentFiles.Add(documentFile);
                        }
                    }
                }
                
                UpdateStatusMessage();
            }
        });
        
        // A null argument does nothing; otherwise the item is removed by reference and the status
        // text is refreshed.
        RemoveDocumentCommand = new XamlCommand<TFileItem>((documentFile) =>
        {
            if (documentFile != null)
            {
                DocumentFiles.Remove(documentFile);
                UpdateStatusMessage();
            }
        });
        
        AskQuestionCommand = new SimpleCommand(async (_) =>
        {
            // This check comes before MakeBusy and the telemetry operation, so an empty question
            // or an empty file list leaves no busy state and no telemetry behind.
            if (CurrentQuestion.IsEmptyItems() || DocumentFiles.Count == 0)
            {
               return;
            }
            using var mainOp = MakeBusy();
            using var op = customEvent.StartOp($"{GetTelemetryPrefix()}_AskQuestion");
            IsProcessing = true;
            StatusMessage = Extension.Translate($"{GetLocalizationKeyPrefix()}_ProcessingQuestion");
            AskProgressBar?.Start();
            // Declared outside the try so the catch block can remove the placeholder; if the
            // failure happens before it is created, it is still null and the removal does nothing.
            TChatMessage? processingMessage = null;
            
            try
            {
                // The question is copied before CurrentQuestion is cleared below, so the service
                // and the telemetry receive the original text.
                var question = CurrentQuestion;
                op.AddUpdate("question", question);
                op.AddUpdate($"{GetDocumentTypeName().ToLower()}_count", DocumentFiles.Count.ToString());
                
                // Add user message
                AddUserMessage(question);
                CurrentQuestion = string.Empty;
                
                // Update status to show thinking
                StatusMessage = Extension.Translate($"{GetLocalizationKeyPrefix()}_Thinking");
                
                // Add processing message
                processingMessage = AddProcessingMessage();
                
                // Pass file paths directly - service will extract text from all files
                var documentPaths = DocumentFiles.Select(doc => doc.FilePath).ToList();
                // Every attached path goes in each call, so the answer draws on all loaded
                // documents at once.
                var response = await documentQnAService.AskQuestionAsync(documentPaths, question);
                
                // Remove processing message
                RemoveProcessingMessage(processingMessage);
                
                // Add AI response
                AddAIMessage(response);
                
                StatusMessage = Extension.Translate($"{GetLocalizationKeyPrefix()}_ResponseReceived");
                op.AddUpdate("answer_length", response.Length.ToString());
                op.AddUpdate("success", "true");
            }
            catch (Exception ex)
            {
                // The placeholder is removed first so the error message appears in its place
                // instead of after it.
                RemoveProcessingMessage(processingMessage);
                
                XamarinExtension.TrackError(ex);
                op.AddUpdate("error", ex.Message);
                
                // Add error message
                string errorMessage = string.Format(Extension.Translate($"{GetLocalizationKeyPrefix()}_Error"), ex.Message);
                // The error text comes from the localized "_Error" format with the exception
                // message filled in, and the same text is shown in the status bar.
                AddSystemMessage(errorMessage, isError: true);
                StatusMessage = errorMessage;
            }
            finally
            {
                // Runs on success and on failure alike, so the processing flag and the optional
                // progress bar never stay active after a question.
                IsProcessing = false;
                AskProgressBar?.Stop();
            }
        });
        
        // Clears the visible messages and the service history together, so the next question
        // starts with no earlier context.
        ClearChatCommand = new SimpleCommand(async (_) =>
        {
            ChatMessages.Clear();
            RaisePropertyChanged(nameof(HasChatMessages));
            documentQnAService.ConversationHelper.ClearHistory();
        });
        
        // With no messages it returns before any save dialog is shown.
        ExportChatCommand = new SimpleCommand(async (_) =>
        {
            if (ChatMessages.Count == 0)
            {
                return;
            }
            
            // The suggested name follows the pattern chat_yyyyMMdd_HHmmss, built from the local
            // time at the moment of export.
            FileSavePicker savePicker = new FileSavePicker
            {
                SuggestedStartLocation = PickerLocationId.Downloads,
                SuggestedFileName = $"chat_{DateTime.Now:yyyyMMdd_HHmmss}"
            };
            
            GlobalApp.Initialize(savePicker);
            // Both choices receive the same text, because the content is built without regard to
            // the extension chosen.
            savePicker.FileTypeChoices.Add("Text File", new List<string> { ".txt" });
            savePicker.FileTypeChoices.Add("Markdown", new List<string> { ".md" });
            
            StorageFile file = await savePicker.PickSaveFileAsync();
            if (file != null)
            {
                var exportText = BuildChatExportString();
                // Writes to the chosen path; a cancelled dialog returns null and nothing is
                // written.
                File.WriteAllText(file.Path, exportText);
            }
        });

        // Closing empties the files, the question, the chat and the service history through
        // ResetState.
        CloseCommand = new SimpleCommand(async (_) =>
        {
            ResetState();
        });
    }
    
    // =========================
    // Helper methods
    // =========================
    
    protected void AddUserMessage(string content)
    {
        // Each message type sets its own header, icon, colors and role; the timestamp records only
        // the time of day, such as "14:05:09".
        var message = new TChatMessage
        {
            Header = "You",
            Content = content,
            Icon = "\uE77B", // Person icon
            IconColor = new SolidColorBrush(Microsoft.UI.Colors.DodgerBlue),
            ContentColor = new SolidColorBrush(Microsoft.UI.Colors.White),
            Timestamp = DateTime.Now.ToString("HH:mm:ss"),
            Role = "user"
        };
        ChatMessages.Add(message);
        RaisePropertyChanged(nameof(HasChatMessages));
        ScrollToBottomCallback?.Invoke();
    }
    
    /// <summary>
    /// Sets FontSize to 14, the same as the base default.
    /// </summary>
    protected void AddAIMessage(string content)
    {
        var message = new TChatMessage
        {
            Header = "AI Assistant",
            Content = content,
            Icon = "\uE8C8",
            IconColor = new SolidColorBrush(Microsoft.UI.Colors.Green),
            ContentColor = new SolidColorBrush(Microsoft.UI.Colors.LightGreen),
            Timestamp = DateTime.Now.ToString("HH:mm:ss"),
            FontSize = 14,
            Role = "assistant"
        };
        ChatMessages.Add(message);
        RaisePropertyChanged(nameof(HasChatMessages));
        ScrollToBottomCallback?.Invoke();
    }
    
    /// <summary>
    /// isError picks the header, icon and colors, but Role is "system" in both cases.
    /// </summary>
    protected void AddSystemMessage(string content, bool isError = false)
    {
        var message = new TChatMessage
        {
            Header = isError ? "Error" : "System",
            Content = content,
            Icon = isError ? "\uE783" : "\uE946", // Error or Info icon
            IconColor = new SolidColorBrush(isError ? Microsoft.UI.Colors.Red : Microsoft.UI.Colors.Gray),
            ContentColor = new SolidColorBrush(isError ? Microsoft.UI.Colors.OrangeRed : Microsoft.UI.Colors.LightGray),
            Timestamp = DateTime.Now.ToString("HH:mm:ss"),
            Role = "system"
        };
        ChatMessages.Add(message);
        RaisePropertyChanged(nameof(HasChatMessages));
        ScrollToBottomCallback?.Invoke();
    }
    
    /// <summary>
    /// Role is null, so IsUserMessage, IsAssistantMessage and IsSystemMessage are all false for
    /// this placeholder. The instance is returned so the caller can remove exactly this object
    /// later.
    /// </summary>
    protected TChatMessage AddProcessingMessage()
    {
        var message = new TChatMessage
        {
            Header = "Processing",
            Content = "Analyzing your question...",
            Icon = "\uE768",
            IconColor = new SolidColorBrush(Microsoft.UI.Colors.Orange),
            ContentColor = new SolidColorBrush(Microsoft.UI.Colors.White),
            Timestamp = DateTime.Now.ToString("HH:mm:ss"),
            Role = null! // System-style processing message
        };
        ChatMessages.Add(message);
        RaisePropertyChanged(nameof(HasChatMessages));
        ScrollToBottomCallback?.Invoke();
        return message;
    }
    
    /// <summary>
    /// The Contains check makes the call a no-op for null, and also for a message that was already
    /// removed or cleared from the list.
    /// </summary>
    protected void RemoveProcessingMessage(TChatMessage? processingMessage)
    {
        if (processingMessage != null && ChatMessages.Contains(processingMessage))
        {
            ChatMessages.Remove(processingMessage);
        }
    }
    
    /// <summary>
    /// The export has three parts in order: a header and numbered file list, the service's full
    /// conversation if it exports any text, and then each message shown in the chat.
    /// </summary>
    private string BuildChatExportString()
    {
        var sb = new StringBuilder();
        sb.AppendLine($"# Chat Export - {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
        
        // Include file information
        if (DocumentFiles.Count > 0)
        {
            sb.AppendLine();
            sb.AppendLine($"=== Attached {GetDocumentTypeName()} Files ===");
            for (int i = 0; i < DocumentFiles.Count; i++)
            {
                var doc = DocumentFiles[i];
                sb.AppendLine($"{i + 1}. {doc.FileName} ({doc.DisplaySize})");
            }
            sb.AppendLine();
        }
        
        // Include full conversation history from service (includes document context)
        try
        {
            // A failure here is caught and ignored, so the export still contains the file list and
            // the visible messages.
            var fullHistory = documentQnAService.ConversationHelper.ExportConversation();
            if (!string.IsNullOrEmpty(fullHistory))
            {
                sb.AppendLine("=== Full Conversation from Service ===");
                sb.AppendLine(fullHistory);
                sb.AppendLine();
            }
        }
        catch
        {
            // If export fails, just skip it
        }
        
        // Also include UI chat messages for reference
        sb.AppendLine("=== Chat Messages (UI View) ===");
        sb.AppendLine();
        foreach (var message in ChatMessages)
        {
            // Only messages with the "user" role are labelled as the user; every other message,
            // including system and error entries, gets the assistant label.
            var role = message.IsUserMessage
                ? Extension.Translate($"{GetLocalizationKeyPrefix()}_You")
                : Extension.Translate($"{GetLocalizationKeyPrefix()}_AIAssistant");
            sb.AppendLine($"## {role} ({message.TimestampFormatted})");
            sb.AppendLine(message.Content);
            sb.AppendLine();
        }
        return sb.ToString();
    }
    
    /// <summary>
    /// Used when closing the window; clearing DocumentFiles fires the collection handler, so
    /// IsDocumentLoaded and CanAskQuestion update along with it.
    /// </summary>
    protected void ResetState()
    {
        DocumentFiles.Clear();
        CurrentQuestion = string.Empty;
        ChatMessages.Clear();
        documentQnAService.ConversationHelper.ClearHistory();
        UpdateStatusMessage();
    }
    
    /// <summary>
    /// The localization key is built from the prefix, the count case and the type name. For prefix
    /// "PdfQnA" and type "PDF" with no files, the key is "PdfQnA_NoPDFsLoaded".
    /// </summary>
    protected void UpdateStatusMessage()
    {
        var keyPrefix = GetLocalizationKeyPrefix();
        var documentTypeName = GetDocumentTypeName();
        
        if (DocumentFiles.Count == 0)
        {
            StatusMessage = Extension.Translate($"{keyPrefix}_No{documentTypeName}sLoaded");
        }
        else if (DocumentFiles.Count == 1)
        {
            // For exactly one file, the format receives the file name; with two or more, it
            // receives the count instead.
            StatusMessage = string.Format(Extension.Translate($"{keyPrefix}_One{documentTypeName}Loaded"), DocumentFiles[0].FileName);
        }
        else
        {
            StatusMessage = string.Format(Extension.Translate($"{keyPrefix}_Multiple{documentTypeName}sLoaded"), DocumentFiles.Count);
        }
    }
    
    /// <summary>
    /// Divides by 1024 until the value is below 1024 or the unit reaches GB. For example, 3,984,589
    /// bytes gives 3891.2 and then 3.8, shown as "3.8 MB"; 0 gives "0 B", and larger sizes stay in
    /// GB, such as "5120 GB".
    /// </summary>
    protected string FormatFileSize(long bytes)
    {
        string[] sizes = { "B", "KB", "MB", "GB" };
        double len = bytes;
        int order = 0;
        while (len >= 1024 && order < sizes.Length - 1)
        {
            order++;
            len = len / 1024;
        }
        return $"{len:0.##} {sizes[order]}";
    }
    
    // =========================
    // Window interaction support (set by window)
    // =========================
    
    /// <summary>
    /// Callback to get always on top state. Set by the window.
    /// </summary>
    protected static Func<bool>? GetAlwaysOnTopCallback;
    
    /// <summary>
    /// Callback to set always on top state. Set by the window.
    /// </summary>
    protected static Action<bool>? SetAlwaysOnTopCallback;
}
