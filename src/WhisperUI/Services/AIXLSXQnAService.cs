/*
 * Adapts the shared document question-answering base to Excel workbooks by supplying the prompt,
 * the XLSX label and the extensions, and it tightens file validation. ValidateDocumentFile runs
 * the base checks first, then rejects any extension other than .xlsx or .xls.
 */
using dalnefen.Toolkit14;

namespace WhisperUI.Services
{
    public class AIXLSXQnAService : DocumentQnAServiceBase, IAIXLSXQnAService
    {
        public AIXLSXQnAService(ICustomEvent customEvent, IChatbotService chatbotService)
            : base(customEvent, chatbotService)
        {
        }

        protected override string GetDocumentTypeSystemPrompt()
        {
            return @"You are an Excel spreadsheet analysis assistant. Your role is to help users understand and analyze Excel files (.xlsx, .xls).

Key capabilities:
- Analyze spreadsheet structure, data, formulas, and charts
- Explain cell values, formulas, and calculations
- Provide insights on data patterns and trends
- Answer questions about specific cells, ranges, or sheets
- Summarize spreadsheet content and purpose

Guidelines:
- Be precise when referencing cell addresses (e.g., A1, B5:D10)
- Explain formulas and their logic clearly
- When discussing data, consider the context of headers and sheet names
- If the spreadsheet contains charts or pivot tables, describe them
- Be helpful in identifying data quality issues or inconsistencies

Always provide accurate, helpful analysis based on the Excel file content.";
        }

        protected override string GetDocumentTypeName()
        {
            return "XLSX";
        }

        protected override string[] GetFileExtensions()
        {
            return new[] { ".xlsx", ".xls" };
        }

        /// <summary>
        /// Because the base check runs first, its errors surface before the extension error.
        /// ToLower makes the comparison case-insensitive, so Budget.XLSX passes. The accepted pair
        /// matches GetFileExtensions, so both lists must change together.
        /// </summary>
        protected override void ValidateDocumentFile(string filePath)
        {
            // Call base validation first
            base.ValidateDocumentFile(filePath);

            // Additional XLSX-specific validation
            var extension = Path.GetExtension(filePath).ToLower();
            if (extension != ".xlsx" && extension != ".xls")
            {
                throw new ArgumentException($"File must be an Excel file (.xlsx or .xls). Found: {extension}");
            }
        }
    }
}
