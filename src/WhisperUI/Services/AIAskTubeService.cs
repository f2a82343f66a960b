/*
 * Prepares YouTube video Q&A requests for a chatbot service and keeps the running conversation in
 * a shared helper. LoadVideoAsync checks a URL and records it in currentVideoUrl. AskQuestionAsync
 * only proceeds when its URL matches that stored value exactly, so LoadVideoAsync must be called
 * first for the same URL. Each question is added to the helper's history before the request is
 * built. The request text, system prompt and any history attachments go to SendCompletionAsync,
 * and the reply is stored as an assistant message. Both methods record details on a tracking
 * operation, report errors and rethrow.
 */
using System.Text.Json;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using dalnefen.Toolkit;

namespace WhisperUI.Services;

/// <summary>
/// Implementation of AI chatbot service for YouTube video Q&A
/// Uses MCP yt-dlp server to extract video information and uses chatbot service to answer questions
/// </summary>
public class AIAskTubeService : IAIAskTubeService
{
    /// <summary>
    /// Source of the tracking operations that both public methods open and annotate.
    /// </summary>
    private readonly ICustomEvent customEvent;
    private readonly IChatbotService chatbotService;
    /// <summary>
    /// Holds the conversation history for this service instance; AskQuestionAsync writes user,
    /// assistant and error entries to it and builds attachments from it.
    /// </summary>
    private readonly AIConversationHelper conversationHelper;
    /// <summary>
    /// The one URL that questions may currently target; loading another video replaces it, so
    /// questions about the earlier URL then fail.
    /// </summary>
    private string? currentVideoUrl;

    public AIAskTubeService(ICustomEvent customEvent, IChatbotService chatbotService)
    {
        this.customEvent = customEvent;
        this.chatbotService = chatbotService;
        // The helper is given a fixed instruction text at construction, and
        // BuildUserMessageWithInstruction is later called on the same helper for every question.
        conversationHelper = new AIConversationHelper("Write your response into output.txt and upload it using the MCP tool.");
    }

    /// <summary>
    /// Returns the same helper instance, so callers see the history this service writes.
    /// </summary>
    public AIConversationHelper ConversationHelper => conversationHelper;

    public async Task<VideoInfo> LoadVideoAsync(string youtubeUrl)
    {
        using var op = customEvent.StartOp("AIAskTubeService_LoadVideoAsync");
        try
        {
            // Stops before anything is logged or stored when the URL is empty.
            if (youtubeUrl.IsEmptyItems())
            {
                throw new ArgumentException("YouTube URL is required");
            }

            op.AddUpdate("youtube_url", youtubeUrl);

            // Validate YouTube URL format
            if (!youtubeUrl.Contains("youtube.com") && !youtubeUrl.Contains("youtu.be"))
            {
                // This is a plain substring test, so any text containing either host name passes;
                // nothing else about the URL is checked.
                throw new ArgumentException("Invalid YouTube URL");
            }

            // Stored only after validation succeeds, so a rejected URL leaves the previously
            // loaded video in place.
            currentVideoUrl = youtubeUrl;

            // Create a basic VideoInfo object
            // The AI will extract detailed information when answering questions
            var videoInfo = new VideoInfo
            {
                Title = "YouTube Video",
                Channel = "",
                Duration = "",
                ViewCount = 0,
                Description = "",
                UploadDate = "",
                Subtitles = new List<string>()
            };

            // The method awaits nothing, so it completes synchronously and returns a placeholder
            // VideoInfo with empty metadata.
            op.AddUpdate("success", "true");
            return videoInfo;
        }
        catch (Exception ex)
        {
            op.AddUpdate("error", ex.Message);
            XamarinExtension.TrackError(ex);
            // A bare throw rethrows the exception with its original stack trace after it has been
            // logged.
            throw;
        }
    }

    public async Task<string> AskQuestionAsync(string youtubeUrl, string question)
    {
        using var op = customEvent.StartOp("AIAskTubeService_AskQuestionAsync");
        try
        {
            if (youtubeUrl.IsEmptyItems())
            {
                throw new ArgumentException("YouTube URL is required");
            }

            if (question.IsEmptyItems())
            {
                throw new ArgumentException("Question is required");
            }

            // Ensure video is loaded
            if (currentVideoUrl.IsEmptyItems() || currentVideoUrl != youtubeUrl)
            {
                // Also thrown when no video has been loaded, because currentVideoUrl is then
                // empty. The comparison is exact, so a URL differing only in case or query string
                // is rejected.
                throw new InvalidOperationException("Video must be loaded before asking questions. Call LoadVideoAsync first.");
            }

            op.AddUpdate("question", question);
            op.AddUpdate("youtube_url", youtubeUrl);

            // Add user message to conversation history
            conversationHelper.AddMessage("user", question);

            // Build system message
            var systemMessage = BuildSystemPrompt();

            // Always include the YouTube URL in the message so AI can use yt-dlp to extract info
            var messageBuilder = new System.Text.StringBuilder();
            messageBuilder.AppendLine("=== YouTube Video Q&A Request ===");
            messageBuilder.AppendLine($"YouTube URL: {youtubeUrl}");
            messageBuilder.AppendLine();
            
            // Include conversation history if available
            if (conversationHelper.MessageCount > 1) // More than just the current user message
            {
                // The question has already been added to the history, so a count above 1 means
                // earlier entries exist. For example, the first question after loading gives a
                // count of 1 and no note; the second question gives 3 (question, answer, question)
                // and adds the note.
                messageBuilder.AppendLine("Note: Previous conversation history about this video is attached for context.");
                messageBuilder.AppendLine();
            }

            // Add current question
            messageBuilder.AppendLine($"Question: {question}");

            // The assembled text has a header, the URL line, a blank line, the optional history
            // note and the question line.
            var message = messageBuilder.ToString();
            
            // Build message with instruction
            var messageWithInstruction = conversationHelper.BuildUserMessageWithInstruction(message);
            // The logged length is taken after the helper's instruction has been applied, so it is
            // the size of the text actually sent.
            op.AddUpdate("message_length", messageWithInstruction.Length.ToString());

            // Build attachments with conversation history
            var attachments = await conversationHelper.BuildAttachments(maxMessages: 20);
            // At most 20 history messages are requested for the attachments.
            op.AddUpdate("attachments_count", attachments.Count.ToString());

            // Send message to chatbot service with attachments
            var response = await chatbotService.SendCompletionAsync(
                messageWithInstruction, systemMessage, attachments.Count > 0 ? attachments : null, true);

            // A null or empty reply is not stored and falls through to the exception below.
            if (response.IsNotEmptyItems())
            {
                op.AddUpdate("response_length", response.Length.ToString());
                conversationHelper.AddMessage("assistant", response);
                return response;
            }

            // Caught by the handler below, which writes this error into the history as well.
            throw new InvalidOperationException("Empty response from AI service");
        }
        catch (Exception ex)
        {
            // Every failure, including the argument and load-order checks above, is written to the
            // history as a system entry, so later questions count it in MessageCount.
            op.AddUpdate("error", ex.Message);
            
            // Add error to conversation history
            conversationHelper.AddMessage("system", $"Error: {ex.Message}");
            
            XamarinExtension.TrackError(ex);
            throw;
        }
    }

    /// <summary>
    /// Builds the fixed system prompt sent with every question; it tells the model to fetch video
    /// data itself through yt-dlp MCP tools, which is why only the URL and question travel in the
    /// message.
    /// </summary>
    private string BuildSystemPrompt()
    {
        return @"You are a YouTube video analysis assistant with access to yt-dlp via MCP tools.

Your role is to:
1. Use yt-dlp (available via MCP tools) to extract video information from the provided YouTube URL
2. Extract video metadata: title, channel, description, duration, view count, upload date
3. Extract and download subtitles/transcripts when available (use --write-auto-subs flag)
4. Answer questions accurately based on the extracted video information
5. Provide clear, concise, and helpful responses about the video content
6. Maintain context from previous questions in the conversation
7. Be professional and friendly

How to use yt-dlp (via MCP tools):
- To get video metadata: Use yt-dlp with --dump-json flag to extract full video information in JSON format
- To get subtitles: Use yt-dlp with --write-auto-subs --sub-lang en --skip-download flags
- Parse the JSON output to get title, channel, description, duration, view_count, upload_date, etc.
- Parse subtitle files (VTT format) to understand video content

When answering questions:
- ALWAYS start by using yt-dlp to extract video information if you haven't already
- Quote relevant sections from the video description or subtitles when applicable
- If subtitles are available, use them to provide detailed answers about video content
- If subtitles are NOT available, rely on the video metadata and description
- Provide timestamps when relevant (if available in subtitles)
- Stay focused on the video content and metadata
- Consider previous questions and answers when providing context
- If you encounter errors with yt-dlp, explain them clearly to the user

Important Notes:
- You have access to yt-dlp via MCP tools - use it to extract all video information
- You can extract metadata, description, and subtitles/transcripts using yt-dlp
- If the user asks about visual content not described in subtitles/description, politely explain your limitations
- The YouTube URL will be provided in the user's message
- Use yt-dlp to analyze the video BEFORE answering questions";
    }
}
