/*
 * A chat page keeps a conversation history, posts the whole history to a chat service when the
 * user sends a message, and appends either the reply or the error text as a system message. When
 * the input text ends in a line break, the send is queued and that text is not stored. Reset
 * empties both the input and the history.
 */
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Windows.Input;

using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;

using Newtonsoft.Json;

using Windows.Foundation.Metadata;

namespace WhisperUI;

public sealed partial class ChatPage : Page
{
    private string myVar;

    public ICommand SendCommand { get; set; }

    public ICommand ResetCommand { get; set; }

    public string InputMessage
    {
        get => myVar;
        set
        {
            // The line break is not stored, so the send uses the text from before the line break
            // was typed.
            if (value.EndsWith('\r') || value.EndsWith("\r\n") || value.EndsWith(Environment.NewLine))
            {
                // Queuing defers the send until after this setter returns, instead of running it
                // mid-update.
                _ = DispatcherQueue.TryEnqueue(() =>
                {
                    SendCommand?.Execute(null);
                });
            }
            else
            {
                myVar = value;
            }
        }
    }

    private ObservableCollection<MessageItem> Messages = [];

    public ChatPage()
    {
        ResetCommand = new XamlUICommand() { };

        (ResetCommand as XamlUICommand).ExecuteRequested += async (a, b) =>
        {
            ClearMessageInput();
            Messages.Clear();
        };

        SendCommand = new XamlUICommand() { };

        (SendCommand as XamlUICommand).ExecuteRequested += async (a, b) =>
        {
            if (!string.IsNullOrEmpty(InputMessage))
            {
                // Copy first, because clearing the input resets the property.
                string input = InputMessage;

                ClearMessageInput();

                // The user message is added before the request, so the posted history already
                // includes it.
                Messages.Add(new MessageItem() { Message = input });

                try
                {
                    string result3 = await AskAsync(Messages.ToArray());
                    Messages.Add(new MessageItem() { Message = result3, IsSystemMessage = true });
                }
                catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
                {
                    // For network failures and timeouts, the exception message is shown in the
                    // chat as a reply.
                    Messages.Add(new MessageItem() { Message = ex.Message, IsSystemMessage = true });
                }
            }
        };

        InitializeComponent();
    }

    /// <summary>
    /// Posts the conversation to the chat service and returns its answer.
    /// </summary>
    public static async Task<string> AskAsync(MessageItem[] messages)
    {
        string uri = AppGlobalSettings.ChatServiceHost + "/api/chatgpt/asks";

        HttpClient client = new();
        // The history is serialized as a JSON array, and the raw response body becomes the answer.
        StringContent? content = new(JsonConvert.SerializeObject(messages));

        HttpResponseMessage? result2 = await client.PostAsync(uri, content);
        return await result2.Content.ReadAsStringAsync();
    }

    private void ClearMessageInput()
    {
        InputMessage = string.Empty;
        inpuinputBox.Text = string.Empty;
    }
}
