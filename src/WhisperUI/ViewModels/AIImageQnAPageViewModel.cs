/*
 * Drives a page where the user picks one image file and asks questions about it, keeping a visible
 * list of question, answer and error entries alongside the service's own conversation state.
 * Picking a new image, clearing the image and clearing the conversation each empty both the
 * visible list and the service's conversation, so the two stay in step. Asking checks that the
 * chosen file still exists and that a question is typed, appends the question, awaits the
 * service's answer for that path, then appends the answer or the error text. The selected path,
 * the question and IsProcessing all feed CanAskQuestion, so each of their setters also raises its
 * change notification, and every command runs inside a telemetry operation from the custom event
 * service.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using WhisperUI.Services;

namespace WhisperUI;

/// <summary>
/// One entry in the visible conversation; AskQuestionCommand sets Role to "Question", "Answer" or
/// "Error".
/// </summary>
public class ConversationMessage
{
    public string Role { get; set; }
    public string Content { get; set; }
}

/// <summary>
/// ViewModel for the AI Image Question-Answering page
/// </summary>
[Singleton]
public class AIImageQnAPageViewModel : ViewModelBase
{
    /// <summary>
    /// Assigned from outside; every call on it uses the null-conditional operator, so the page
    /// works without a progress bar.
    /// </summary>
    public IRelativeProgressBar RelativeProgress { get; set; }
    readonly INavigation navigation;
    readonly ICustomEvent customEvent;
    readonly IWindowAccessor windowAccessor;
    readonly IAIImageQnAService imageQnAService;

    /// <summary>
    /// These are public fields, not properties, and stay null until InitCommands runs in the
    /// constructor.
    /// </summary>
    public SimpleCommand PickImageCommand;
    public SimpleCommand ClearImageCommand;
    public SimpleCommand AskQuestionCommand;
    public SimpleCommand ClearConversationCommand;

    /// <summary>
    /// True while no image is selected; picking an image sets it false and clearing the image sets
    /// it true again.
    /// </summary>
    bool _canDrop = true;
    public bool CanDrop 
    { 
        get => _canDrop; 
        set => Set(nameof(CanDrop), ref _canDrop, value); 
    }

    string _selectedImagePath;
    public string SelectedImagePath 
    { 
        get => _selectedImagePath; 
        set
        {
            Set(nameof(SelectedImagePath), ref _selectedImagePath, value);
            // CanAskQuestion is computed with no backing field, so each input to it must announce
            // that it changed or bound controls keep the old value.
            RaisePropertyChanged(nameof(CanAskQuestion));
        }
    }

    string _question;
    public string Question 
    { 
        get => _question; 
        set
        {
            Set(nameof(Question), ref _question, value);
            RaisePropertyChanged(nameof(CanAskQuestion));
        }
    }

    bool _isProcessing;
    public bool IsProcessing 
    { 
        get => _isProcessing; 
        set
        {
            Set(nameof(IsProcessing), ref _isProcessing, value);
            RaisePropertyChanged(nameof(CanAskQuestion));
        }
    }

    /// <summary>
    /// The English text passed to IfEmptyUse is the fallback when the translation lookup yields an
    /// empty string; the same pattern is used for every status message.
    /// </summary>
    string _statusText = Extension.Translate("AIImageQnA_Ready").IfEmptyUse("Ready");
    public string StatusText 
    { 
        get => _statusText; 
        set => Set(nameof(StatusText), ref _statusText, value); 
    }

    ObservableCollection<ConversationMessage> _conversation = new ();
    public ObservableCollection<ConversationMessage> Conversation 
    { 
        get => _conversation; 
        set => Set(nameof(Conversation), ref _conversation, value); 
    }

    /// <summary>
    /// A path with a question of "   " gives false because only whitespace is typed; a path and
    /// "What colour?" while not processing gives true.
    /// </summary>
    public bool CanAskQuestion => !string.IsNullOrEmpty(SelectedImagePath) && 
                                  !string.IsNullOrWhiteSpace(Question) && 
                                  !IsProcessing;

    public AIImageQnAPageViewModel(
        INavigation navigation, 
        ICustomEvent customEvent,
        IWindowAccessor windowAccessor,
        IAIImageQnAService imageQnAService)
    {
        this.navigation = navigation;
        this.customEvent = customEvent;
        this.windowAccessor = windowAccessor;
        this.imageQnAService = imageQnAService;
        UseLocalDispather = true;
        
        InitCommands();
    }

    void InitCommands()
    {
        PickImageCommand = new SimpleCommand(async delegate
        {
            // MakeBusy covers only the picker dialog and the state updates after it, and is
            // released when the command ends.
            using (var op = customEvent.StartOp("AIImageQnAPageViewModel_PickImageCommand"))
            using (MakeBusy())
            try
            {
                var picker = new Windows.Storage.Pickers.FileOpenPicker();
                picker.FileTypeFilter.Add(".jpg");
                picker.FileTypeFilter.Add(".jpeg");
                picker.FileTypeFilter.Add(".png");
                picker.FileTypeFilter.Add(".bmp");
                picker.FileTypeFilter.Add(".gif");
                picker.FileTypeFilter.Add(".tiff");
                picker.FileTypeFilter.Add(".tif");
                
                // Runs before the picker is shown, since PickSingleFileAsync is awaited on the
                // next line.
                GlobalApp.Initialize(picker);
                var file = await picker.PickSingleFileAsync();
                // A null file means the user cancelled, so the current image, status and
                // conversation stay as they were.
                if (file != null)
                {
                    op.AddUpdate("filename", file.Name);
                    op.AddUpdate("filepath", file.Path);
                    
                    SelectedImagePath = file.Path;
                    CanDrop = false;
                    StatusText = $"{Extension.Translate("AIImageQnA_ImageLoaded").IfEmptyUse("Image loaded")}: {file.Name}";
                    
                    // Clear previous conversation when new image is loaded
                    Conversation.Clear();
                    // Clearing the service too means questions about the new image start without
                    // the previous image's exchanges.
                    imageQnAService.ClearConversation();
                }
            }
            catch (Exception ex)
            {
                op.AddUpdate("error", ex.Message);
                StatusText = Extension.Translate("AIImageQnA_ErrorLoadingImage").IfEmptyUse("Error loading image");
                ex.TrackError();
            }
        });

        ClearImageCommand = new SimpleCommand((_) =>
        {
            using (var op = customEvent.StartOp("AIImageQnAPageViewModel_ClearImageCommand"))
            {
                SelectedImagePath = null;
                Question = string.Empty;
                Conversation.Clear();
                imageQnAService.ClearConversation();
                CanDrop = true;
                StatusText = Extension.Translate("AIImageQnA_Ready").IfEmptyUse("Ready");
            }
        });

        AskQuestionCommand = new SimpleCommand(async (_) =>
        {
            using (var op = customEvent.StartOp("AIImageQnAPageViewModel_AskQuestionCommand"))
            {
                // File.Exists also catches a file moved or deleted after it was picked; these
                // early returns happen before IsProcessing is set, so nothing needs resetting.
                if (string.IsNullOrEmpty(SelectedImagePath) || !File.Exists(SelectedImagePath))
                {
                    StatusText = Extension.Translate("AIImageQnA_PleaseSelectImage").IfEmptyUse("Please select an image");
                    return;
                }

                if (string.IsNullOrWhiteSpace(Question))
                {
                    StatusText = Extension.Translate("AIImageQnA_PleaseEnterQuestion").IfEmptyUse("Please enter a question");
                    return;
                }

                IsProcessing = true;
                StatusText = Extension.Translate("AIImageQnA_AnalyzingImage").IfEmptyUse("Analyzing image...");
                RelativeProgress?.Start();

                // The question is copied because the Question property is emptied below while the
                // request is still running; the copy is what gets logged and sent.
                var questionText = Question;
                
                try
                {
                    op.AddUpdate("image_path", SelectedImagePath);
                    op.AddUpdate("question", questionText);

                    // Add question to conversation
                    Conversation.Add(new ConversationMessage 
                    { 
                        Role = "Question", 
                        Content = questionText 
                    });

                    // Emptying the input here, together with IsProcessing being true, keeps
                    // CanAskQuestion false until the answer arrives.
                    Question = string.Empty;

                    // Get answer
                    var answer = await imageQnAService.AskQuestionAsync(SelectedImagePath, questionText);

                    Conversation.Add(new ConversationMessage 
                    { 
                        Role = "Answer", 
                        Content = answer 
                    });

                    StatusText = Extension.Translate("AIImageQnA_CompletedSuccessfully").IfEmptyUse("Answered successfully");
                    op.AddUpdate("success", "true");
                    op.AddUpdate("answer_length", answer.Length.ToString());
                }
                catch (Exception ex)
                {
                    op.AddUpdate("error", ex.Message);
                    // The failure is shown twice: as the status line and as an Error entry in the
                    // conversation, so it stays in the history.
                    StatusText = Extension.Translate("AIImageQnA_Failed").IfEmptyUse("Failed") + ": " + ex.Message;
                    Conversation.Add(new ConversationMessage 
                    { 
                        Role = "Error", 
                        Content = ex.Message 
                    });
                    ex.TrackError();
                }
                finally
                {
                    // Runs on success and failure alike, so the progress bar always stops and
                    // asking is re-enabled.
                    RelativeProgress?.Stop();
                    IsProcessing = false;
                }
            }
        });

        // Unlike ClearImageCommand, this keeps the selected image and CanDrop, so the user can
        // start a fresh conversation about the same picture.
        ClearConversationCommand = new SimpleCommand((_) =>
        {
            using (var op = customEvent.StartOp("AIImageQnAPageViewModel_ClearConversationCommand"))
            {
                Conversation.Clear();
                imageQnAService.ClearConversation();
                Question = string.Empty;
                StatusText = Extension.Translate("AIImageQnA_ConversationCleared").IfEmptyUse("Conversation cleared");
            }
        });
    }

    /// <summary>
    /// Only resets the status text; the await on a completed task finishes at once, so the busy
    /// scope lasts just that long.
    /// </summary>
    public override async Task LoadAsync()
    {
        using var op = customEvent.StartOp("AIImageQnAPageViewModel_LoadAsync");
        using var busy = MakeBusy();
        
        StatusText = Extension.Translate("AIImageQnA_Ready").IfEmptyUse("Ready");
        await Task.CompletedTask;
    }
}
