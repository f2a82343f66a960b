/*
 * Runs a chat with an AI assistant: each request is shown in ChatMessages, recorded in the
 * AIConversationHelper and sent to IChatbotService with a fixed system prompt. From the second
 * turn on, earlier turns travel as an attachment built by the helper, and the message text says
 * so. The helper's history and the visible ChatMessages are kept side by side: sends append to
 * both, errors go into both as system entries, and clearing empties both. CanSend ties the send
 * button to IsBusy and the input text.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml.Media;
using Platform.Shared.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using WhisperUI.Services;
using Windows.ApplicationModel.DataTransfer;

namespace WhisperUI;

/// <summary>
/// View model of the Assistant Max app: a general AI assistant chat over <see cref="IChatbotService"/>.
/// The conversation so far goes along as conversation_history.txt (<see cref="AIConversationHelper"/>),
/// as the other chat apps (AI SSH, AI PowerShell, document QnA) send it.
/// </summary>
public class AssistantMaxChatPageViewModel : ViewModelBase
{
    /// <summary>
    /// Sent with every completion as the system prompt.
    /// </summary>
    private const string SystemPrompt = @"You are Assistant Max, a helpful, precise and friendly AI assistant.
1. Answer the user's request directly and clearly; use short paragraphs and lists where they help
2. Consider the attached conversation history to keep the context of the chat
3. Say so when you are not sure, and do not make up facts
4. Answer in the language the user writes in";

    private readonly ICustomEvent customEvent;
    private readonly IChatbotService chatbotService;
    private readonly AIConversationHelper conversationHelper;

    public INavigation Navigation { get; }

    public AIConversationHelper ConversationHelper => conversationHelper;

    /// <summary>
    /// Public fields, not properties, assigned in InitCommands once the constructor has set up the
    /// collections.
    /// </summary>
    public SimpleCommand SendMessageCommand;
    public SimpleCommand ClearChatCommand;
    public SimpleCommand CopyLastResponseCommand;

    public Action ScrollToBottomCallback;

    public IRelativeProgressBar RelativeProgress { get; set; }

    public AssistantMaxChatPageViewModel(INavigation navigation, ICustomEvent customEvent, IChatbotService chatbotService)
    {
        Navigation = navigation;
        this.customEvent = customEvent;
        this.chatbotService = chatbotService;
        conversationHelper = new AIConversationHelper("Write your response into output.txt and upload it using the MCP tool.");
        UseLocalDispather = false;

        ChatMessages = new ObservableCollection<AssistantMaxChatMessage>();
        // HasChatMessages is computed from the collection, so any add, remove or clear raises it.
        ChatMessages.CollectionChanged += (s, e) => RaisePropertyChanged(nameof(HasChatMessages));

        // IsBusy changes must be announced for the computed CanSend, or the send button would not
        // follow them.
        PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(IsBusy))
            {
                RaisePropertyChanged(nameof(CanSend));
            }
        };

        InitCommands();
    }

    private void InitCommands()
    {
        SendMessageCommand = new SimpleCommand(async _ => await SendMessageAsync());

        ClearChatCommand = new SimpleCommand(_ =>
        {
            // Both the shown messages and the helper's history are cleared, so the next send has
            // no history attachment.
            ChatMessages.Clear();
            conversationHelper.ClearHistory();
            UserInput = string.Empty;
            StatusMessage = Extension.Translate("AssistantMax_Ready").IfEmptyUse("Ready");
        });

        CopyLastResponseCommand = new SimpleCommand(_ =>
        {
            // Only assistant replies are copied; user and error entries are skipped.
            var last = ChatMessages.LastOrDefault(m => m.IsAssistantMessage);
            if (last == null || last.Content.IsEmptyItems())
                return;

            var package = new DataPackage();
            package.SetText(last.Content);
            Clipboard.SetContent(package);
            StatusMessage = Extension.Translate("AssistantMax_Copied").IfEmptyUse("Copied to clipboard");
        });
    }

    private async Task SendMessageAsync()
    {
        // Also blocks a second send while one runs, and whitespace-only input.
        if (!CanSend)
            return;

        // Captured before UserInput is cleared below.
        var userPrompt = UserInput.Trim();

        // Both scopes end when the method returns, after the finally block.
        using var busy = MakeBusy();
        using var op = customEvent.StartOp($"{nameof(AssistantMaxChatPageViewModel)}_{nameof(SendMessageCommand)}");

        try
        {
            RelativeProgress?.Start();
            UserInput = string.Empty;
            AddMessage("user", Extension.Translate("AssistantMax_You").IfEmptyUse("You"), userPrompt, "\uE77B", () => Microsoft.UI.Colors.DodgerBlue, () => Microsoft.UI.Colors.White);
            StatusMessage = Extension.Translate("AssistantMax_Thinking").IfEmptyUse("Thinking...");

            op.AddUpdate("user_input_length", userPrompt.Length.ToString());
            op.AddUpdate("use_internet", UseInternet.ToString());

            conversationHelper.AddMessage("user", userPrompt);
            // True from the second request on. The first send has only this message, so it goes
            // with no attachment and useConversationHistory false. On the second, with user,
            // assistant and user recorded, the count is 3 and index 2 is left out of the
            // attachment.
            var hasHistory = conversationHelper.MessageCount > 1;

            // the history goes as an attachment, without the request just added
            var attachments = hasHistory
                ? await conversationHelper.BuildAttachments(maxConversationMessages: 20, excludeIndex: conversationHelper.MessageCount - 1)
                : new();

            var message = new StringBuilder();
            if (attachments.Count > 0)
            {
                message.AppendLine("Attached files:");
                message.AppendLine("- conversation_history.txt: Previous conversation context");
                message.AppendLine();
            }
            // The request text always comes last, after the attachment note when there is one.
            message.AppendLine($"User's request: {userPrompt}");

            var finalMessage = conversationHelper.BuildUserMessageWithInstruction(message.ToString());
            op.AddUpdate("message_length", finalMessage.Length.ToString());

            var response = await chatbotService.SendCompletionAsync(
                finalMessage,
                SystemPrompt,
                attachments.Count > 0 ? attachments : null,
                useInternet: UseInternet,
                useConversationHistory: attachments.Count > 0);

            // An empty reply is treated as a failure and takes the error path below.
            if (response.IsEmptyItems())
                throw new InvalidOperationException("Empty response from AI service");

            op.AddUpdate("response_length", response.Length.ToString());
            // Stored untrimmed in the history, shown trimmed.
            conversationHelper.AddMessage("assistant", response);
            AddMessage("assistant", Extension.Translate("AssistantMax_Assistant").IfEmptyUse("Assistant Max"), response.Trim(), "\uE99A", () => Microsoft.UI.Colors.MediumPurple, () => Microsoft.UI.Colors.White);
            StatusMessage = Extension.Translate("AssistantMax_Ready").IfEmptyUse("Ready");
        }
        catch (Exception ex)
        {
            ex.TrackError();
            op.AddUpdate("error", ex.Message);
            // The error also enters the history, so later requests see it in the attached context.
            conversationHelper.AddMessage("system", $"Error: {ex.Message}");
            AddMessage("system", Extension.Translate("AssistantMax_Error").IfEmptyUse("Error"), ex.Message, "\uE783", () => Microsoft.UI.Colors.Red, () => Microsoft.UI.Colors.OrangeRed);
            StatusMessage = ex.Message;
        }
        finally
        {
            RelativeProgress?.Stop();
        }
    }

    /// <summary>
    /// Colors come as functions and the brushes are built inside the UI-thread callback, since XAML
    /// brushes belong to the thread that creates them; the list is then scrolled to the new entry.
    /// </summary>
    private void AddMessage(string role, string header, string content, string icon, Func<Windows.UI.Color> iconColor, Func<Windows.UI.Color> contentColor)
    {
        IOC.RunAtUI(() =>
        {
            // Timestamp is local time on a 24-hour clock, like "14:05:09".
            ChatMessages.Add(new AssistantMaxChatMessage
            {
                Header = header,
                Content = content,
                Icon = icon,
                IconColor = new SolidColorBrush(iconColor()),
                ContentColor = new SolidColorBrush(contentColor()),
                Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                Role = role
            });
            ScrollToBottomCallback?.Invoke();
        });
    }

    private string _userInput = string.Empty;
    public string UserInput
    {
        get => _userInput;
        set
        {
            Set(nameof(UserInput), ref _userInput, value);
            // CanSend depends on the text, so each edit re-announces it.
            RaisePropertyChanged(nameof(CanSend));
        }
    }

    private bool _useInternet;
    /// <summary>Lets the AI service search the web for the answer.</summary>
    public bool UseInternet
    {
        get => _useInternet;
        set => Set(nameof(UseInternet), ref _useInternet, value);
    }

    private string _statusMessage = string.Empty;
    public string StatusMessage
    {
        get => _statusMessage;
        set => Set(nameof(StatusMessage), ref _statusMessage, value);
    }

    public ObservableCollection<AssistantMaxChatMessage> ChatMessages { get; }

    public bool HasChatMessages => ChatMessages?.Count > 0;

    public bool CanSend => !IsBusy && !string.IsNullOrWhiteSpace(UserInput);

    public override async Task LoadAsync()
    {
        using var op = customEvent.StartOp($"{nameof(AssistantMaxChatPageViewModel)}_LoadAsync");
        // LoadAsync only resets the status text; the chat and its history stay as they were.
        StatusMessage = Extension.Translate("AssistantMax_Ready").IfEmptyUse("Ready");
        await Task.CompletedTask;
    }
}
