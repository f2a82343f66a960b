/*
 * Produces an Excel workbook from local documents, spreadsheets and free-text instructions by
 * handing them to a chat completion service and then fetching the finished file from a cache.
 * GenerateXLSXAsync checks the arguments and files, reads each file into an attachment typed by
 * GetContentType, and sends them with the prompts built by GetSystemPrompt and BuildUserMessage.
 * The model's reply must be the JSON described in the system prompt. ParseXLSXFromResponse takes
 * its cacheKey, reads the bytes through GCPGlobalCache, removes the entry and returns the bytes.
 * Progress and failures are recorded on ops from the injected ICustomEvent, and every error is
 * rethrown to the caller.
 */
using System.Net.Http;
using dalnefen.Toolkit14;
using Newtonsoft.Json.Linq;

namespace WhisperUI.Services;

/// <summary>
/// AI-powered XLSX generator service using cloud AI API
/// </summary>
public class AIXLSXGeneratorService : IAIXLSXGeneratorService
{
    /// <summary>
    /// Supplies the ops that GenerateXLSXAsync and ParseXLSXFromResponse use to record progress and
    /// errors.
    /// </summary>
    private readonly ICustomEvent customEvent;
    /// <summary>
    /// Sends the prompts and attachments to the AI; the string it returns is what
    /// ParseXLSXFromResponse parses.
    /// </summary>
    private readonly IChatbotService chatbotService;

    /// <summary>
    /// Nine lowercase extensions with leading dots, compared against a lowercased input. Compared
    /// with the PDF generator's list, it adds the spreadsheet and CSV types. Each entry has its own
    /// arm in GetContentType, and the full list appears in the rejection message.
    /// </summary>
    private static readonly string[] SupportedExtensions = { ".pdf", ".docx", ".doc", ".txt", ".rtf", ".md", ".xlsx", ".xls", ".csv" };

    /// <summary>
    /// Keeps the dependencies as given without null checks, so a missing one only fails when
    /// GenerateXLSXAsync uses it.
    /// </summary>
    public AIXLSXGeneratorService(ICustomEvent customEvent, IChatbotService chatbotService)
    {
        this.customEvent = customEvent;
        this.chatbotService = chatbotService;
    }

    /// <summary>
    /// Returns the workbook bytes or throws; there is no partial result. Bad arguments give
    /// ArgumentException and absent files give FileNotFoundException. AI and cache failures give
    /// InvalidOperationException, and each is logged on the op first.
    /// </summary>
    public async Task<byte[]> GenerateXLSXAsync(List<string> inputFilePaths, string generationInstructions, string outputFileName)
    {
        // The op is disposed at the end of the call on both success and failure, grouping all
        // entries below under this one request.
        using var op = this.customEvent.StartOp(nameof(AIXLSXGeneratorService) + "_" + nameof(GenerateXLSXAsync));

        try
        {
            // Validate inputs
            if (inputFilePaths == null || inputFilePaths.Count == 0)
            {
                // Null and empty lists fail alike, before any file access or logging.
                throw new ArgumentException("At least one input file is required");
            }

            // The instructions and output name are validated here but only used later, when
            // BuildUserMessage places them in the message text.
            if (generationInstructions.IsEmptyItems())
            {
                throw new ArgumentException("Generation instructions are required");
            }

            if (outputFileName.IsEmptyItems())
            {
                throw new ArgumentException("Output filename is required");
            }

            // Logged only once the argument checks have passed.
            op.AddUpdate("input_file_count", inputFilePaths.Count.ToString());
            op.AddUpdate("output_filename", outputFileName);
            op.AddUpdate("instructions_length", generationInstructions.Length.ToString());

            // Validate all input files exist
            foreach (var filePath in inputFilePaths)
            {
                // All paths are validated before the first read, so a single bad path stops the
                // request and no file is read.
                ValidateInputFile(filePath);
            }

            // Read all input files and prepare attachments
            var attachments = new List<(string fileName, byte[] content, string contentType)>();

            foreach (var filePath in inputFilePaths)
            {
                var fileName = Path.GetFileName(filePath);
                // Each file is loaded whole into memory. If a file disappears after validation,
                // this read throws and the outer catch logs and rethrows.
                var fileBytes = await File.ReadAllBytesAsync(filePath);
                var contentType = GetContentType(filePath);

                attachments.Add((fileName, fileBytes, contentType));
                // The key includes the bare file name; for example, /data/sales.csv becomes
                // attached_sales.csv_size.
                op.AddUpdate($"attached_{fileName}_size", fileBytes.Length.ToString());
            }

            op.AddUpdate("attachments_count", attachments.Count.ToString());

            // Build system prompt for XLSX generation
            var systemPrompt = GetSystemPrompt();

            // Build user message with instructions
            var message = BuildUserMessage(inputFilePaths, generationInstructions, outputFileName);

            op.AddUpdate("message_length", message.Length.ToString());

            // Send to AI using SendCompletionAsync with file attachments
            var aiResponse = await this.chatbotService.SendCompletionAsync(
                message,
                systemPrompt,
                attachments,
                true
            );

            // Stops an empty reply before it reaches the JSON parser in ParseXLSXFromResponse.
            if (aiResponse.IsEmptyItems())
            {
                throw new InvalidOperationException("Empty response from AI service");
            }

            op.AddUpdate("response_length", aiResponse.Length.ToString());

            // Parse and extract XLSX from response
            var xlsxBytes = await ParseXLSXFromResponse(aiResponse);

            // Logs the size of the bytes actually taken from the cache. The fileSize value in the
            // model's JSON is not consulted.
            op.AddUpdate("xlsx_size", xlsxBytes.Length.ToString());

            return xlsxBytes;
        }
        catch (Exception ex)
        {
            op.AddUpdate("error", ex.Message);
            // Exceptions from ParseXLSXFromResponse were already tracked inside it, so they are
            // tracked a second time here. The bare throw preserves the stack trace.
            ex.TrackError();
            throw;
        }
    }

    /// <summary>
    /// Validate that the input file exists and has a supported extension
    /// </summary>
    private void ValidateInputFile(string filePath)
    {
        // A null path fails File.Exists and ends here with FileNotFoundException, before
        // Path.GetExtension is called.
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException($"Input file not found: {filePath}");
        }

        // Only the final extension is checked, case-insensitively: Budget.XLSX passes as .xlsx,
        // data.csv.bak fails as .bak, and a name with no dot gives an empty string, which never
        // matches.
        var extension = Path.GetExtension(filePath).ToLowerInvariant();
        if (!SupportedExtensions.Contains(extension))
        {
            throw new ArgumentException($"Unsupported file type: {extension}. Supported types: {string.Join(", ", SupportedExtensions)}");
        }
    }

    /// <summary>
    /// Get content type for a file based on extension
    /// </summary>
    private string GetContentType(string filePath)
    {
        // Lowercases like ValidateInputFile, so Data.CSV maps to text/csv.
        var extension = Path.GetExtension(filePath).ToLowerInvariant();

        // The returned type is sent with each attachment's name and bytes to SendCompletionAsync.
        return extension switch
        {
            ".pdf" => "application/pdf",
            ".docx" => "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ".doc" => "application/msword",
            ".txt" => "text/plain",
            ".rtf" => "application/rtf",
            ".md" => "text/markdown",
            ".xlsx" => "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            ".xls" => "application/vnd.ms-excel",
            ".csv" => "text/csv",
            _ => "application/octet-stream"
        };
    }

    /// <summary>
    /// Get the system prompt for XLSX generation
    /// </summary>
    private string GetSystemPrompt()
    {
        // Step 3 is the reply format that ParseXLSXFromResponse checks: success, error and
        // cacheKey are read, while fileName and fileSize are ignored. The xlsx_generator_ prefix
        // in Step 2 must match the prefix checked after parsing, or valid replies are refused.
        return @"You are an XLSX generation assistant. Generate a new Excel spreadsheet based on the input files and user instructions.

Your role is to:
1. Analyze all attached input files (PDF, DOCX, TXT, RTF, MD, XLSX, XLS, CSV)
2. Follow the user's instructions for what content to generate
3. Create a well-formatted, professional XLSX spreadsheet
4. Ensure the output meets the user's requirements
5. Include relevant data from the input files as needed
6. Organize the data in clear tables with appropriate columns and rows
7. Use formulas and calculations where appropriate
8. Apply formatting for readability (headers, borders, number formats)

IMPORTANT - File Handling:
- Use Skills designed for handling XLSX and spreadsheet files
- The input files are already attached and accessible through proper tools/skills

CRITICAL - XLSX Storage and Output Workflow:
You MUST follow these steps IN ORDER:

Step 1: Generate the XLSX spreadsheet
- Create a well-formatted XLSX file based on the input files and user instructions
- Save the XLSX locally (e.g., /tmp/generated_output.xlsx or similar temporary location)
- Ensure the XLSX is complete and properly formatted

Step 2: Store XLSX in cache using CacheStorageToolSetBinaryFile
- Use the CacheStorageToolSetBinaryFile MCP tool to store the generated XLSX
- Cache key pattern: Use 'xlsx_generator_' followed by timestamp and random identifier
  Example: 'xlsx_generator_20231109_abc123def456'
- Parameters:
  * key: Your chosen cache key (remember this exact key!)
  * filePath: Full path to the XLSX file you generated in Step 1
  * expiryMinutes: 60 (XLSX will be available for 1 hour)
- Wait for successful confirmation from the tool before proceeding

Step 3: Write output.txt with cache information (ONLY AFTER Step 2 succeeds)
- Create output.txt with this EXACT JSON format:
  {
    ""success"": true,
    ""cacheKey"": ""xlsx_generator_20231109_abc123def456"",
    ""fileName"": ""output.xlsx"",
    ""fileSize"": 12345
  }
- Replace the cacheKey with the EXACT key you used in Step 2
- Replace fileName with the user's requested output filename
- Replace fileSize with the actual size of the generated XLSX in bytes
- This MUST be valid JSON format

Step 4: Upload output.txt
- Use the MCP file upload tool to upload output.txt
- This allows the application to retrieve your response

CRITICAL REQUIREMENTS:
- Step 2 MUST succeed before Step 3 (writing output.txt must happen AFTER storing XLSX)
- The cacheKey in output.txt MUST exactly match the key used in CacheStorageToolSetBinaryFile
- If any step fails, write an error to output.txt instead:
  {
    ""success"": false,
    ""error"": ""Description of what went wrong""
  }

When generating the XLSX content:
- Follow the user's instructions precisely
- Use multiple sheets if needed to organize different data
- Apply appropriate column widths for readability
- Use header rows with bold formatting
- Add filters to data tables where appropriate
- Use formulas for calculations (SUM, AVERAGE, etc.)
- Format numbers, dates, and currencies correctly
- Freeze header rows for easier navigation
- Add data validation where appropriate";
    }

    /// <summary>
    /// Build the user message with instructions
    /// </summary>
    private string BuildUserMessage(List<string> inputFilePaths, string instructions, string outputFileName)
    {
        // Sends only bare file names. For example, /in/a.xlsx and /in/b.pdf give a.xlsx, b.pdf and
        // a count of 2.
        var fileNames = string.Join(", ", inputFilePaths.Select(Path.GetFileName));
        var fileCount = inputFilePaths.Count;

        // Ends by restating the output.txt instruction from the system prompt. The text becomes
        // the message argument of SendCompletionAsync.
        return $@"I have attached {fileCount} input file(s): {fileNames}

Please generate a new XLSX spreadsheet with the filename: {outputFileName}

Instructions:
{instructions}

Please analyze the attached files and create an XLSX spreadsheet according to these instructions.

IMPORTANT: You must write your response into output.txt and upload it using the MCP tool.";
    }

    /// <summary>
    /// Parse the XLSX from AI response and retrieve from cache
    /// </summary>
    private async Task<byte[]> ParseXLSXFromResponse(string response)
    {
        // Uses its own op, separate from the caller's, so parsing and cache steps are logged under
        // this method's name.
        using var op = this.customEvent.StartOp(nameof(AIXLSXGeneratorService) + "_" + nameof(ParseXLSXFromResponse));
        try
        {
            // Log raw response for debugging
            var responsePreview = response.Length > 200 ? response.Substring(0, 200) + "..." : response;
            // Caps the logged reply at 200 characters plus ...: an 800-character reply logs 203
            // characters, while a 120-character reply logs all 120. The preview is reused in the
            // parse error message.
            op.AddUpdate("response_preview", responsePreview);

            // Parse as JSON
            Newtonsoft.Json.Linq.JObject jsonResponse;
            try
            {
                // The reply must be exactly one JSON object. Surrounding text or a top-level array
                // throws here and is rewrapped as InvalidOperationException with the preview.
                jsonResponse = Newtonsoft.Json.Linq.JObject.Parse(response);
                op.AddUpdate("json_parse_success", "true");
            }
            catch (Exception parseEx)
            {
                op.AddUpdate("json_parse_success", "false");
                op.AddUpdate("json_parse_error", parseEx.Message);
                throw new InvalidOperationException(
                    $"Failed to parse API response as JSON. Response preview: {responsePreview}", parseEx);
            }

            // Check for success
            var success = jsonResponse["success"]?.Value<bool>() ?? false;
            // A missing success property defaults to false, so a reply with only a cacheKey still
            // fails and uses the default error text.
            if (!success)
            {
                var error = jsonResponse["error"]?.ToString() ?? "Unknown error occurred during XLSX generation";
                op.AddUpdate("ai_error", error);
                throw new InvalidOperationException($"XLSX generation failed: {error}");
            }

            // Get cache key
            var cacheKey = jsonResponse["cacheKey"]?.ToString();
            // Both an absent cacheKey and an empty one end here, since there is no entry to look
            // up.
            if (string.IsNullOrEmpty(cacheKey))
            {
                op.AddUpdate("cache_key_missing", "true");
                throw new InvalidOperationException(
                    $"Cache key not found in response. The AI may not have stored the XLSX correctly.");
            }

            op.AddUpdate("cache_key", cacheKey);

            // Compared ordinally and case-sensitively: xlsx_generator_9f passes, while
            // XLSX_generator_9f and pdf_generator_9f are refused. This keeps the lookup to keys
            // with the prefix the prompt requests.
            if (!cacheKey.StartsWith("xlsx_generator_", StringComparison.Ordinal))
            {
                throw new InvalidOperationException("Cache key in response does not use the expected prefix.");
            }

            // Retrieve XLSX from cache
            var cache = new GCPGlobalCache();
            byte[] xlsxBytes;
            try
            {
                // A new cache client per call serves both this read and the later delete of the
                // same key.
                xlsxBytes = await cache.GetValueAsync(cacheKey);
                op.AddUpdate("cache_retrieval_success", "true");
            }
            catch (Exception cacheEx)
            {
                op.AddUpdate("cache_retrieval_success", "false");
                op.AddUpdate("cache_retrieval_error", cacheEx.Message);
                // Adds the requested key to the message and keeps the cache exception as the inner
                // exception.
                throw new InvalidOperationException(
                    $"Failed to retrieve XLSX from cache using key: {cacheKey}", cacheEx);
            }

            // Null or zero-length data counts as no workbook, so empty bytes are never returned as
            // a result.
            if (xlsxBytes == null || xlsxBytes.Length == 0)
            {
                op.AddUpdate("xlsx_bytes_empty", "true");
                throw new InvalidOperationException(
                    $"Retrieved XLSX bytes are empty. Cache key: {cacheKey}. The XLSX may have expired or was not stored correctly.");
            }

            op.AddUpdate("retrieved_xlsx_size", xlsxBytes.Length.ToString());

            // Clean up cache entry after successful retrieval
            try
            {
                // Runs only after a successful, non-empty read, so a failed read leaves the cached
                // entry untouched.
                await cache.DeleteAsync(cacheKey);
                op.AddUpdate("cache_cleanup", "success");
            }
            catch (Exception cleanupEx)
            {
                // Records only the message; the entry stays under its key and the bytes are still
                // returned.
                op.AddUpdate("cache_cleanup", $"failed: {cleanupEx.Message}");
                // Don't fail the whole operation if cleanup fails
            }

            return xlsxBytes;
        }
        catch (Exception ex)
        {
            // Every failure raised in this method is logged and tracked here once, then passed up
            // to GenerateXLSXAsync.
            op.AddUpdate("parse_error", ex.Message);
            ex.TrackError();
            throw;
        }
    }
}
