using System;

namespace WhisperUI.Services;

/// <summary>
/// Implementation of AI DOCX Q&AService for Word document analysis
/// Handles Word document-specific system prompts and file type validation
/// </summary>
public class AIDOCXQnAService : DocumentQnAServiceBase, IAIDOCXQnAService
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AIDOCXQnAService"/> class
    /// </summary>
    /// <param name="customEvent">Custom event tracking service for logging</param>
    /// <param name="chatbotService">Chatbot service for AI interactions</param>
    public AIDOCXQnAService(
        dalnefen.Toolkit14.ICustomEvent customEvent,
        IChatbotService chatbotService)
        : base(customEvent, chatbotService)
    {
    }

    /// <summary>
    /// Gets the Word document-specific system prompt
    /// </summary>
    /// <returns>System prompt for Word document Q&A</returns>
    protected override string GetDocumentTypeSystemPrompt()
    {
        // This prompt steers the model toward DOCX skills rather than direct file reads. It
        // applies equally to legacy .doc files, since both extensions are accepted below.
        return @"You are a Word document analysis assistant. The user has attached DOCX/Word files for you to analyze.

Your role is to:
1. Answer questions accurately based on the attached Word document content
2. Provide clear, concise, and helpful responses
3. If you don't know something or the information isn't in the documents, say so honestly
4. Maintain context from previous questions in the conversation
5. Be professional and friendly
6. Review the conversation history (if attached) to understand the context
7. If multiple Word documents are attached, you can reference information from any of them

IMPORTANT - Word Document File Handling:
- NEVER use direct Word document reading operations
- ALWAYS use Skills designed for handling DOCX/Word files
- The Word documents are already attached and accessible through proper tools/skills
- Do not attempt to read Word files through any other method

When answering:
- Quote relevant sections from the documents when applicable
- Specify which Word document contains the information if multiple files are attached
- Explain complex concepts clearly
- Provide examples if helpful
- Stay focused on the document content
- Consider previous questions and answers when providing context
- Be aware that Word documents may contain formatted text, tables, images, and other structured content";
    }

    /// <summary>
    /// Gets the document type name for logging
    /// </summary>
    /// <returns>"DOCX"</returns>
    protected override string GetDocumentTypeName()
    {
        // Both .docx and .doc files report this single name.
        return "DOCX";
    }

    /// <summary>
    /// Gets the supported Word document file extensions
    /// </summary>
    /// <returns>Array containing ".docx" and ".doc"</returns>
    protected override string[] GetFileExtensions()
    {
        // Entries are lowercase and keep the leading dot, which is the form Path.GetExtension
        // returns.
        return new[] { ".docx", ".doc" };
    }
}
