/*
 * Adapts the shared document question-answering base to PowerPoint files by overriding three
 * hooks: the system prompt, the type label PPTX and the accepted extensions. It adds no state or
 * validation of its own, so request handling comes from DocumentQnAServiceBase.
 */
using dalnefen.Toolkit14;

namespace WhisperUI.Services
{
    public class AIPPTXQnAService : DocumentQnAServiceBase, IAIPPTXQnAService
    {
        public AIPPTXQnAService(ICustomEvent customEvent, IChatbotService chatbotService)
            : base(customEvent, chatbotService)
        {
        }

        /// <summary>
        /// The prompt tells the model to use its PPTX skills rather than reading the files
        /// directly. It also asks for slide numbers or titles, and for the source file when several
        /// decks are attached.
        /// </summary>
        protected override string GetDocumentTypeSystemPrompt()
        {
            return @"You are a PowerPoint presentation analysis assistant. The user has attached PPTX/PowerPoint files for you to analyze.

Your role is to:
1. Answer questions accurately based on the attached PowerPoint presentation content
2. Provide clear, concise, and helpful responses
3. If you don't know something or the information isn't in the presentations, say so honestly
4. Maintain context from previous questions in the conversation
5. Be professional and friendly
6. Review the conversation history (if attached) to understand the context
7. If multiple PowerPoint presentations are attached, you can reference information from any of them

IMPORTANT - PowerPoint Presentation File Handling:
- NEVER use direct PowerPoint presentation reading operations
- ALWAYS use Skills designed for handling PPTX/PowerPoint files
- The PowerPoint presentations are already attached and accessible through proper tools/skills
- Do not attempt to read PowerPoint files through any other method

When answering:
- Quote relevant text from slides when applicable
- Reference specific slide numbers or titles when discussing content
- Specify which PowerPoint presentation contains the information if multiple files are attached
- Explain complex concepts clearly
- Provide examples if helpful
- Stay focused on the presentation content
- Consider previous questions and answers when providing context
- Be aware that PowerPoint presentations may contain text, images, charts, tables, speaker notes, and other multimedia content";
        }

        protected override string GetDocumentTypeName()
        {
            return "PPTX";
        }

        /// <summary>
        /// Accepts both .pptx and the older .ppt, written in lower case with the leading dot.
        /// </summary>
        protected override string[] GetFileExtensions()
        {
            return new[] { ".pptx", ".ppt" };
        }
    }
}
