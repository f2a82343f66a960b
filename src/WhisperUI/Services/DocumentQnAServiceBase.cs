using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using dalnefen;
using dalnefen.Toolkit14;
using System.Linq;

namespace WhisperUI.Services;

/// <summary>
/// Base class for document Q&A services that use ChatbotService multipart API
/// Provides common functionality for document-based question answering
/// Can be extended for different document types (Word, Excel, PowerPoint, etc.)
/// </summary>
public abstract class DocumentQnAServiceBase : IDocumentQnAService
{
    /// <summary>
    /// Custom event tracker for analytics
    /// </summary>
    protected readonly ICustomEvent customEvent;
    
    /// <summary>
    /// Chatbot service for AI interactions
    /// </summary>
    protected readonly IChatbotService chatbotService;
    
    /// <summary>
    /// Helper for managing conversation history
    /// </summary>
    protected readonly AIConversationHelper conversationHelper;
    
    /// <summary>
    /// Gets the system prompt for the document type
    /// Must be implemented by derived classes
    /// </summary>
    protected abstract string GetDocumentTypeSystemPrompt();
    
    /// <summary>
    /// Gets the document type name for logging and error messages
    /// </summary>
    protected abstract string GetDocumentTypeName();
    
    /// <summary>
    /// Gets the supported file extensions for this document type
    /// </summary>
    protected abstract string[] GetFileExtensions();
    
    /// <summary>
    /// Initializes a new instance of the DocumentQnAServiceBase class
    /// </summary>
    /// <param name="customEvent">Custom event tracker for analytics</param>
    /// <param name="chatbotService">Chatbot service for AI interactions</param>
    protected DocumentQnAServiceBase(ICustomEvent customEvent, IChatbotService chatbotService)
    {
        this.customEvent = customEvent;
        this.chatbotService = chatbotService;
        // One helper lives for the service's lifetime, so every call on this instance shares and
        // extends the same conversation history.
        this.conversationHelper = new AIConversationHelper("Write your response into output.txt and upload it using the MCP tool.");
    }
    
    /// <summary>
    /// Gets the AI conversation helper for managing conversation history
    /// </summary>
    public AIConversationHelper ConversationHelper => conversationHelper;

    /// <summary>
    /// Validates that the file exists and has the correct extension
    /// </summary>
    /// <param name="filePath">Path to the document file</param>
    /// <exception cref="FileNotFoundException">Thrown when file doesn't exist</exception>
    /// <exception cref="ArgumentException">Thrown when file extension is invalid</exception>
    protected virtual void ValidateDocumentFile(string filePath)
    {
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException($"{GetDocumentTypeName()} file not found: {filePath}");
        }

        // Path.GetExtension keeps the leading dot, and the result is lowercased. GetFileExtensions
        // must therefore return lowercase entries with a dot: "Report.DOCX" becomes ".docx". A
        // file with no extension yields "", which fails unless the list contains "".
        var fileExtension = Path.GetExtension(filePath).ToLowerInvariant();
        var validExtensions = GetFileExtensions();

        // Array Contains uses default string equality, which is case-sensitive. This is why the
        // lowercasing above matters.
        if (!validExtensions.Contains(fileExtension))
        {
            throw new ArgumentException($"Invalid file type. Expected {string.Join(", ", validExtensions)} but got {fileExtension}");
        }
    }

    /// <summary>
    /// Sends a question with one or more document attachments to the AI service
    /// </summary>
    /// <param name="documentFilePaths">List of paths to document files</param>
    /// <param name="question">The question to ask about the documents</param>
    /// <returns>AI response text</returns>
    /// <exception cref="ArgumentException">Thrown when input validation fails</exception>
    /// <exception cref="InvalidOperationException">Thrown when AI service returns invalid response</exception>
    public async Task<string> AskQuestionAsync(List<string> documentFilePaths, string question)
    {
        var documentTypeName = GetDocumentTypeName();
        
        // The operation is disposed when the method exits, on both the return path and the rethrow
        // path.
        using var _ = customEvent.StartOp($"{GetType().Name}_AskQuestionAsync");
        
        try
        {
            // Validate inputs
            if (documentFilePaths == null || documentFilePaths.Count == 0)
            {
                throw new ArgumentException($"At least one {documentTypeName} file path is required");
            }
            if (question.IsEmptyItems())
            {
                throw new ArgumentException("Question is required");
            }

            // Track operation start
            _.AddUpdate("document_count", documentFilePaths.Count.ToString());
            _.AddUpdate("document_type", documentTypeName);
            _.AddUpdate("question", question);

            // Validate all document files
            foreach (var filePath in documentFilePaths)
            {
                // All files are checked before the question enters the history, so a bad path
                // fails before any user message is recorded.
                ValidateDocumentFile(filePath);
            }

            // Add user message to conversation history
            conversationHelper.AddMessage("user", question);
            
            // Build system message
            var systemMessage = GetDocumentTypeSystemPrompt();

            // Build attachments using helper
            var fileAttachments = await conversationHelper.BuildAttachments(documentFilePaths, 20);

            // Track attached document names
            foreach (var filePath in documentFilePaths)
            {
                // The same key is added once per file, so several files give several
                // attached_document entries.
                _.AddUpdate("attached_document", Path.GetFileName(filePath));
            }
            _.AddUpdate("attachments_count", fileAttachments.Count.ToString());

            // Build message with conversation history
            var hasHistory = conversationHelper.MessageCount > 1;
            var documentCount = documentFilePaths.Count;
            var fileNames = string.Join(", ", documentFilePaths.Select(Path.GetFileName));
            
            // Build simple message with document references and current question
            var messageBuilder = new StringBuilder();
            // Only the wording differs between one file and several. The file names are listed
            // either way.
            if (documentCount == 1)
            {
                messageBuilder.AppendLine($"I have attached 1 {documentTypeName} file: {fileNames}");
            }
            else
            {
                messageBuilder.AppendLine($"I have attached {documentCount} {documentTypeName} files: {fileNames}");
            }
            messageBuilder.AppendLine();
            // MessageCount already includes the question just added, so history exists only when
            // the count exceeds 1. On the first question it is exactly 1.
            if (hasHistory)
            {
                messageBuilder.AppendLine("Note: Previous conversation history is attached for context.");
                messageBuilder.AppendLine();
            }
            messageBuilder.AppendLine($"Question: {question}");
            
            var messageWithHistory = messageBuilder.ToString();

            // Append the instruction for file output (hidden from chat history)
            var finalMessage = conversationHelper.BuildUserMessageWithInstruction(messageWithHistory);
            
            // Track message length
            _.AddUpdate("message_length", finalMessage.Length.ToString());

            // Call AI service using ChatbotService
            var resultText = await chatbotService.SendCompletionAsync(finalMessage, systemMessage, fileAttachments.Count > 0 ? fileAttachments : null);

            // A null or empty reply is not added to the history. It falls through to the throw,
            // and the catch below records it as an error.
            if (resultText.IsNotEmptyItems())
            {
                // Track response
                _.AddUpdate("response_length", resultText.Length.ToString());
                
                // Add AI response to conversation history
                conversationHelper.AddMessage("assistant", resultText);
                
                return resultText;
            }

            throw new InvalidOperationException("Empty response from AI service");
        }
        catch (Exception ex)
        {
            _.AddUpdate("error", ex.Message);
            // Every failure adds a system error entry to the history, including validation and
            // empty-response failures. After a late failure the history holds the user question
            // followed by this entry, with no assistant reply.
            conversationHelper.AddMessage("system", $"Error: {ex.Message}");
            ex.TrackError();
            // A bare throw keeps the original stack trace and exception type for callers.
            throw;
        }
    }
}
