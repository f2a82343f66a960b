using System.Collections.Generic;
using System.Threading.Tasks;

namespace WhisperUI.Services;

/// <summary>
/// Remote AI chat completion service (implemented by <see cref="ChatbotService"/>).
/// </summary>
public interface IChatbotService
{
    Task<string> GetApiTokenAsync();

    /// <summary>
    /// Sends a message (with optional file attachments) to the AI service and returns the response text.
    /// </summary>
    /// <param name="message">The user message</param>
    /// <param name="systemMessage">System message that sets the AI behaviour</param>
    /// <param name="attachments">Optional file attachments (fileName, fileBytes, contentType)</param>
    /// <param name="includeInstalledId">Whether to send the installedId with the request</param>
    /// <param name="useInternet">Let the AI service search the web for the answer</param>
    /// <param name="requestJsonFormat">Kept for the callers: the answer is returned as the text it is; no JSON document is asked for</param>
    /// <param name="useConversationHistory">The attachments carry the conversation history that the answer must consider</param>
    Task<string> SendCompletionAsync(
        string message,
        string systemMessage,
        List<(string fileName, byte[] fileBytes, string contentType)>? attachments = null,
        bool includeInstalledId = true,
        bool useInternet = false,
        bool requestJsonFormat = false,
        bool useConversationHistory = false);
}
