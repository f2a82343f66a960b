using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace WhisperUI.Services;

/// <summary>
/// Implementation of AI Image Q&A service for Image Reading
/// </summary>
public class AIImageQnAService : IAIImageQnAService
{
    protected readonly dalnefen.Toolkit14.ICustomEvent customEvent;
    protected readonly IChatbotService chatbotService;
    protected readonly AIConversationHelper conversationHelper;

    /// <summary>
    /// Initializes a new instance of the <see cref="AIImageQnAService"/> class
    /// </summary>
    /// <param name="customEvent">Custom event tracking service for logging</param>
    /// <param name="chatbotService">Chatbot service for AI interactions</param>
    public AIImageQnAService(dalnefen.Toolkit14.ICustomEvent customEvent, IChatbotService chatbotService)
    {
        this.customEvent = customEvent;
        this.chatbotService = chatbotService;
        // One helper per service instance, so history builds up across every call on this
        // instance, even for different images, until ClearConversation runs. Every final user
        // message is built through this helper.
        this.conversationHelper = new AIConversationHelper("Write your response into output.txt and upload it using the MCP tool.");
    }

    /// <summary>
    /// Ask a question about an image
    /// </summary>
    /// <param name="imagePath">Path to the image file</param>
    /// <param name="question">User's question about the image</param>
    /// <returns>AI response text</returns>
    public async Task<string> AskQuestionAsync(string imagePath, string question)
    {
        // Disposed when the method exits, whether it returns or throws.
        using var op = customEvent.StartOp("AIImageQnAService_AskQuestionAsync");

        // Validation failures throw inside this try. Even a missing path or bad extension is
        // therefore logged and recorded in history as a system error.
        try
        {
            if (string.IsNullOrEmpty(imagePath))
            {
                throw new ArgumentException("Image file path is required");
            }

            if (!File.Exists(imagePath))
            {
                throw new FileNotFoundException($"Image file not found: {imagePath}");
            }

            if (string.IsNullOrEmpty(question))
            {
                throw new ArgumentException("Question is required");
            }

            // Validate file extension
            var extension = Path.GetExtension(imagePath).ToLowerInvariant();
            // The extension was lowered, so ".PNG" matches. A path with no extension gives an
            // empty string and is rejected.
            var validExtensions = new[] { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tiff", ".tif", ".webp" };
            if (!Array.Exists(validExtensions, ext => ext == extension))
            {
                throw new ArgumentException($"Invalid image file type: {extension}");
            }

            op.AddUpdate("image_file", Path.GetFileName(imagePath));
            op.AddUpdate("question", question);

            // Add user message to conversation history
            conversationHelper.AddMessage("user", question);

            // Build AI System Prompt for Image Reading
            var systemPrompt = @"You are an image analysis assistant. The user has attached an image for you to analyze using your vision capabilities.

Your role is to:
1. Carefully examine the attached image
2. Answer questions accurately based on what you see in the image
3. Provide clear, concise, and helpful descriptions
4. If you cannot see something in the image or are uncertain, say so honestly
5. Maintain context from previous questions about the same image
6. Be professional and friendly
7. Review the conversation history (if attached) to understand the context

When answering:
- Describe what you observe in the image relevant to the question
- Be specific about details, locations, colors, text, objects, people, etc.
- Explain any analysis or reasoning
- If the image contains text, you can read and transcribe it
- If asked about counts, be precise
- Stay focused on what's actually visible in the image
- Consider previous questions and answers when providing context";

            // Read image file and build attachments
            var imageBytes = await File.ReadAllBytesAsync(imagePath);
            // Every accepted extension has its own arm, so the default arm cannot be reached after
            // the validation above.
            var mimeType = extension switch
            {
                ".jpg" or ".jpeg" => "image/jpeg",
                ".png" => "image/png",
                ".bmp" => "image/bmp",
                ".gif" => "image/gif",
                ".tiff" or ".tif" => "image/tiff",
                ".webp" => "image/webp",
                _ => "image/jpeg"
            };

            var attachments = new List<(string fileName, byte[] bytes, string contentType)>
            {
                (Path.GetFileName(imagePath), imageBytes, mimeType)
            };

            // Add conversation history attachments (if not first message)
            if (conversationHelper.MessageCount > 1)
            {
                // Appended after the image, so the image stays the first attachment.
                var conversationAttachments = await conversationHelper.BuildAttachments();
                attachments.AddRange(conversationAttachments);
            }

            op.AddUpdate("attachments_count", attachments.Count.ToString());

            // Build User Message
            var hasConversationHistory = conversationHelper.MessageCount > 1;
            var userMessageBuilder = new StringBuilder();
            userMessageBuilder.AppendLine($"I have attached an image file: {Path.GetFileName(imagePath)}");
            userMessageBuilder.AppendLine();

            // This matches the attachment condition above, so the note appears only when history
            // was actually attached.
            if (hasConversationHistory)
            {
                userMessageBuilder.AppendLine("Note: Previous conversation history is attached for context.");
                userMessageBuilder.AppendLine();
            }

            userMessageBuilder.AppendLine($"Question: {question}");

            var userMessage = userMessageBuilder.ToString();
            var finalUserMessage = conversationHelper.BuildUserMessageWithInstruction(
                userMessage);

            op.AddUpdate("message_length", finalUserMessage.Length.ToString());

            // Send AI Request with Image Attachment
            var response = await chatbotService.SendCompletionAsync(
                finalUserMessage,
                systemPrompt,
                attachments,
                useConversationHistory: true);

            // An empty reply counts as a failure. The question stays in history, followed by a
            // system error entry, and no assistant entry is added.
            if (string.IsNullOrEmpty(response))
            {
                throw new InvalidOperationException("Empty response from AI service");
            }

            op.AddUpdate("response_length", response.Length.ToString());

            // Add AI response to conversation history
            conversationHelper.AddMessage("assistant", response);

            return response;
        }
        catch (Exception ex)
        {
            op.AddUpdate("error", ex.Message);
            // The error entry is counted by MessageCount and may be sent in later history
            // attachments.
            conversationHelper.AddMessage("system", $"Error: {ex.Message}");
            XamarinExtension.TrackError(ex);
            // A bare throw keeps the original stack trace for callers.
            throw;
        }
    }

    /// <summary>
    /// Clear the conversation history
    /// </summary>
    public void ClearConversation()
    {
        conversationHelper.ClearHistory();
    }

    /// <summary>
    /// Get the number of messages in the current conversation
    /// </summary>
    /// <returns>Number of messages</returns>
    public int GetMessageCount()
    {
        // The count includes user, assistant and system error entries.
        return conversationHelper.MessageCount;
    }
}
