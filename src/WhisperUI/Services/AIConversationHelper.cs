using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WhisperUI.Services;

/// <summary>
/// Helper class for managing AI conversation history and attachments.
/// </summary>
public class AIConversationHelper
{
    /// <summary>
    /// Kept in insertion order; attachment builders take the newest entries from the end.
    /// </summary>
    private readonly List<ConversationMessage> chatHistory;
    private readonly string outputInstruction;

    public AIConversationHelper(string outputInstruction = null)
    {
        chatHistory = new List<ConversationMessage>();
        // Only null selects the default instruction; any other string, including an empty one, is
        // used as given.
        this.outputInstruction = outputInstruction ?? "IMPORTANT: You must write your output to output.txt file and ensure it can be uploaded for the next request.";
    }

    #region Message Management

    public void AddMessage(string role, string content)
    {
        // Content that fails IsNotEmptyItems is dropped without notice, so MessageCount does not
        // change for it.
        if(content.IsNotEmptyItems())
            chatHistory.Add(new ConversationMessage(role, content));
    }

    public List<ConversationMessage> GetMessages()
    {
        // A new list over the same message objects: adding to or removing from it leaves history
        // alone, but editing a message's properties does not.
        return new List<ConversationMessage>(chatHistory);
    }

    public List<(string Role, string Content)> GetMessagesAsTuples()
    {
        return chatHistory.Select(m => (m.Role, m.Content)).ToList();
    }

    public void ClearHistory()
    {
        chatHistory.Clear();
    }

    public int MessageCount => chatHistory.Count;

    #endregion

    #region Chat History Attachment

    /// <summary>
    /// Creates a text attachment from chat history for model context.
    /// Useful for providing conversation context as txt files.
    /// </summary>
    /// <param name="maxMessages">Maximum number of recent messages to include (0 = all)</param>
    /// <param name="excludeIndex">Index of a message in the history to leave out (null = none)</param>
    /// <returns>Attachment tuple (fileName, fileData, mimeType) or null if no history</returns>
    public (string fileName, byte[] fileData, string mimeType)? GetChatHistoryAttachment(int maxMessages = 0, int? excludeIndex = null)
    {
        // excludeIndex refers to the full history, and the filter runs before trimming, so the
        // excluded entry does not use up maxMessages. Example: 5 messages, excludeIndex 4,
        // maxMessages 2 gives indices 2 and 3. A null excludeIndex never equals an index, so
        // nothing is removed.
        var history = chatHistory.Where((m, i) => i != excludeIndex).ToList();
        if (history.Count == 0)
            return null;

        // Zero or any negative value includes the whole history.
        IEnumerable<ConversationMessage> messagesToInclude = maxMessages > 0
            ? history.TakeLast(maxMessages)
            : history;

        var historyText = new StringBuilder();
        historyText.AppendLine("=== Conversation History ===");
        historyText.AppendLine();

        foreach (var message in messagesToInclude)
        {
            historyText.AppendLine($"[{message.Role.ToUpper()}] ({message.Timestamp:yyyy-MM-dd HH:mm:ss} UTC)");
            historyText.AppendLine(message.Content);
            historyText.AppendLine();
            historyText.AppendLine("---");
            historyText.AppendLine();
        }

        var fileData = Encoding.UTF8.GetBytes(historyText.ToString());
        return ("conversation_history.txt", fileData, "text/plain");
    }

    #endregion

    #region Instruction Management

    /// <summary>
    /// Builds complete user message with output instructions appended.
    /// Includes the instruction about writing to output.txt for proper file upload to server.
    /// </summary>
    /// <param name="userPrompt">User's original prompt</param>
    /// <param name="customInstruction">Custom instruction (if null, uses default from constructor)</param>
    /// <returns>Complete message with instructions</returns>
    public string BuildUserMessageWithInstruction(string userPrompt, string customInstruction = null)
    {
        var instruction = customInstruction ?? outputInstruction;
        // The constructor's instruction is used when customInstruction is null. The fixed reminder
        // is always appended after it.
        return $"{userPrompt}\n\n{instruction}\n\nIMPORTANT: user won't see anything unless you output your response into output.txt and PUSH it to server side, if you don't do it user side will hangs forever which we dont' want it think hard on this.";
    }

    #endregion

    #region Previous Output Attachment

    /// <summary>
    /// Gets previous output.txt file if it exists.
    /// Useful for providing context from previous command execution.
    /// </summary>
    /// <param name="outputFilePath">Path to output.txt file</param>
    /// <returns>Attachment tuple or null if file doesn't exist</returns>
    public async Task<(string fileName, byte[] fileData, string mimeType)?> GetPreviousOutputAttachment(string outputFilePath)
    {
        // A missing path or a failed read returns null instead of throwing. The name gains a
        // prefix, so "output.txt" becomes "previous_output.txt", and the type is always
        // text/plain.
        if (string.IsNullOrEmpty(outputFilePath) || !System.IO.File.Exists(outputFilePath))
            return null;

        try
        {
            var fileData = await System.IO.File.ReadAllBytesAsync(outputFilePath);
            var fileName = System.IO.Path.GetFileName(outputFilePath);
            var newFileName = $"previous_{fileName}";
            return (newFileName, fileData, "text/plain");
        }
        catch
        {
            return null;
        }
    }

    #endregion

    #region PDF Attachment Handling

    /// <summary>
    /// Gets PDF attachments from file paths for input to model.
    /// Useful when model needs to process PDF content.
    /// </summary>
    /// <param name="pdfFilePaths">List of PDF file paths</param>
    /// <returns>List of attachment tuples</returns>
    public async Task<List<(string fileName, byte[] fileData, string mimeType)>> GetPDFAttachments(List<string> pdfFilePaths)
    {
        var attachments = new List<(string fileName, byte[] fileData, string mimeType)>();

        if (pdfFilePaths == null || pdfFilePaths.Count == 0)
            return attachments;

        foreach (var pdfPath in pdfFilePaths)
        {
            // Missing or unreadable files are skipped silently. The result can be shorter than the
            // input but keeps its order.
            if (System.IO.File.Exists(pdfPath))
            {
                try
                {
                    var fileData = await System.IO.File.ReadAllBytesAsync(pdfPath);
                    var fileName = System.IO.Path.GetFileName(pdfPath);
                    attachments.Add((fileName, fileData, "application/pdf"));
                }
                catch
                {
                    // Skip if file cannot be read
                    continue;
                }
            }
        }

        return attachments;
    }

    #endregion

    #region Attachment Building Helpers

    /// <summary>
    /// Builds attachments list including chat history and optional output file.
    /// Convenient method for commonly used attachment patterns.
    /// </summary>
    /// <param name="outputFilePath">Optional path to output.txt file</param>
    /// <param name="maxHistoryMessages">Max messages to include in history (0 = all)</param>
    /// <param name="maxMessages">Same as maxHistoryMessages</param>
    /// <param name="maxConversationMessages">Same as maxHistoryMessages</param>
    /// <param name="excludeIndex">Index of a history message to leave out (null = none)</param>
    /// <param name="additionalText">Optional extra text attached as additional_context.txt</param>
    /// <returns>List of attachments</returns>
    public async Task<List<(string fileName, byte[] fileData, string mimeType)>> BuildAttachments(
        string outputFilePath = null,
        int maxHistoryMessages = 0,
        int maxMessages = 0,
        int maxConversationMessages = 0,
        int? excludeIndex = null,
        string additionalText = null)
    {
        var attachments = new List<(string fileName, byte[] fileData, string mimeType)>();
        // Three aliases for one limit. A positive maxHistoryMessages wins, then a positive
        // maxMessages, else maxConversationMessages. Example: (0, 20, 5) gives 20 and (10, 20, 5)
        // gives 10.
        if (maxHistoryMessages <= 0)
            maxHistoryMessages = maxMessages > 0 ? maxMessages : maxConversationMessages;

        // Add chat history
        var historyAttachment = GetChatHistoryAttachment(maxHistoryMessages, excludeIndex);
        // Attachment order is history, then additional_context.txt, then the previous output.
        if (historyAttachment != null)
            attachments.Add(historyAttachment.Value);

        // Add additional text if provided
        if (!string.IsNullOrEmpty(additionalText))
            attachments.Add(("additional_context.txt", Encoding.UTF8.GetBytes(additionalText), "text/plain"));

        // Add previous output if path provided
        if (!string.IsNullOrEmpty(outputFilePath))
        {
            var previousOutput = await GetPreviousOutputAttachment(outputFilePath);
            if (previousOutput != null)
                attachments.Add(previousOutput.Value);
        }

        return attachments;
    }

    /// <summary>
    /// Builds attachments list including chat history and PDF files.
    /// Useful when model needs to process both conversation and PDF content.
    /// </summary>
    /// <param name="pdfFilePaths">List of PDF file paths to include</param>
    /// <param name="maxHistoryMessages">Max messages to include in history (0 = all)</param>
    /// <returns>List of attachments</returns>
    public async Task<List<(string fileName, byte[] fileData, string mimeType)>> BuildAttachments(
        List<string> pdfFilePaths,
        int maxHistoryMessages = 0)
    {
        var attachments = new List<(string fileName, byte[] fileData, string mimeType)>();

        // Add chat history
        var historyAttachment = GetChatHistoryAttachment(maxHistoryMessages);
        // This overload cannot exclude a message. History always comes before the PDFs.
        if (historyAttachment != null)
            attachments.Add(historyAttachment.Value);

        // Add PDF files
        if (pdfFilePaths != null && pdfFilePaths.Count > 0)
        {
            var pdfAttachments = await GetPDFAttachments(pdfFilePaths);
            attachments.AddRange(pdfAttachments);
        }

        return attachments;
    }

    /// <summary>
    /// Builds complete user message with context about attachments.
    /// Includes metadata about what context is being provided to the model.
    /// </summary>
    /// <param name="userPrompt">Original user prompt</param>
    /// <param name="hasHistoryAttachment">Whether chat history is attached</param>
    /// <param name="hasOutputAttachment">Whether output.txt is attached</param>
    /// <returns>Complete message with context notes</returns>
    public string BuildCompleteUserMessage(string userPrompt, bool hasHistoryAttachment, bool hasOutputAttachment)
    {
        // The flags only change the wording and are not checked against any real attachments.
        var message = new StringBuilder();

        // Add context if attachments exist
        if (hasHistoryAttachment || hasOutputAttachment)
        {
            message.AppendLine("Context Information:");
            if (hasHistoryAttachment)
                message.AppendLine("- Previous conversation history is attached as 'conversation_history.txt'");
            if (hasOutputAttachment)
                message.AppendLine("- Output from previous command execution is attached");
            message.AppendLine();
            message.AppendLine("---");
            message.AppendLine();
        }

        // Add actual user prompt
        message.Append("Current request: ");
        message.Append(userPrompt);

        return message.ToString();
    }

    #endregion

    #region Message Format Helpers

    /// <summary>
    /// Formats message for display with role and time.
    /// </summary>
    public static string FormatMessageForDisplay(ConversationMessage message)
    {
        // Timestamp is UTC, but this display format omits the UTC label.
        return $"[{message.Role}] {message.Timestamp:HH:mm:ss}\n{message.Content}";
    }

    /// <summary>
    /// Exports conversation history as formatted text
    /// </summary>
    public string ExportConversation()
    {
        var export = new StringBuilder();
        export.AppendLine($"=== Conversation Export ===");
        export.AppendLine($"Exported: {DateTime.UtcNow:yyyy-MM-dd HH:mm:ss} UTC");
        export.AppendLine($"Total Messages: {chatHistory.Count}");
        export.AppendLine();
        export.AppendLine("---");
        export.AppendLine();

        foreach (var message in chatHistory)
        {
            export.AppendLine($"[{message.Role.ToUpper()}] {message.Timestamp:yyyy-MM-dd HH:mm:ss} UTC");
            export.AppendLine(message.Content);
            export.AppendLine();
            export.AppendLine("---");
            export.AppendLine();
        }

        return export.ToString();
    }

    #endregion

    #region Models

    public class ConversationMessage
    {
        public string Role { get; set; }
        public string Content { get; set; }
        public DateTime Timestamp { get; set; }

        public ConversationMessage(string role, string content)
        {
            Role = role;
            Content = content;
            // Set in UTC when the message is created. The public setter lets callers change it
            // later.
            Timestamp = DateTime.UtcNow;
        }
    }

    #endregion
}
