/*
 * Specialises DocumentQnAServiceBase for question answering over PDFs. It supplies a PDF-focused
 * system prompt, the type name PDF and the single extension .pdf, and its constructor passes both
 * dependencies to the base class.
 */
using System.IO;
using System.Linq;
using dalnefen.Toolkit14;

namespace WhisperUI.Services;

/// <summary>
/// AI-powered PDF question and answering service
/// </summary>
public class AIPDFQnAService : DocumentQnAServiceBase, IAIPDFQnAService
{
    /// <summary>
    /// Holds no state of its own; the ICustomEvent and the chat service are passed to the base
    /// unchanged.
    /// </summary>
    public AIPDFQnAService(ICustomEvent customEvent, IChatbotService chatbotService)
        : base(customEvent, chatbotService)
    {
    }

    /// <summary>
    /// Tells the model to answer only from the attached PDFs, keep conversation context, and use
    /// skills instead of direct PDF reads. The same verbatim text is returned on every call.
    /// </summary>
    protected override string GetDocumentTypeSystemPrompt()
    {
        return @"You are a PDF analysis assistant. The user has attached PDF files for you to analyze.

Your role is to:
1. Answer questions accurately based on the attached PDF document content
2. Provide clear, concise, and helpful responses
3. If you don't know something or the information isn't in the documents, say so honestly
4. Maintain context from previous questions in the conversation
5. Be professional and friendly
6. Review the conversation history (if attached) to understand the context
7. If multiple PDFs are attached, you can reference information from any of them

IMPORTANT - PDF File Handling:
- NEVER use 'PDF file read' or direct PDF reading operations
- ALWAYS use Skills designed for handling PDF files
- The PDF files are already attached and accessible through proper tools/skills
- Do not attempt to read PDF files through any other method

When answering:
- Quote relevant sections from the documents when applicable
- Specify which PDF file contains the information if multiple files are attached
- Explain complex concepts clearly
- Provide examples if helpful
- Stay focused on the document content
- Consider previous questions and answers when providing context";
    }

    protected override string GetDocumentTypeName()
    {
        // A fixed label that overrides the base hook, matching the single extension listed below.
        return "PDF";
    }

    protected override string[] GetFileExtensions()
    {
        // Builds a new one-element array on each call, lowercase with a leading dot, so changes a
        // caller makes to it do not carry over to later calls.
        return new[] { ".pdf" };
    }
}
