/*
 * Turns one or more local documents plus free-text instructions into a generated PDF, delegating
 * the work to a chat completion service and collecting the result from a cache. GeneratePDFAsync
 * validates the arguments and files, then reads every file into an attachment tuple typed by
 * GetContentType. It sends these with the prompts from GetSystemPrompt and BuildUserMessage. The
 * reply is expected to be the JSON that the system prompt tells the model to write:
 * ParsePDFFromResponse reads its cacheKey, loads the bytes through GCPGlobalCache, deletes the
 * entry and returns the bytes. Each stage records progress on an op started from the injected
 * ICustomEvent, and failures are tracked and rethrown rather than swallowed.
 */
using System.Net.Http;
using dalnefen.Toolkit14;
using Newtonsoft.Json.Linq;

namespace WhisperUI.Services;

/// <summary>
/// AI-powered PDF generator service using cloud AI API
/// </summary>
public class AIPDFGeneratorService : IAIPDFGeneratorService
{
    /// <summary>
    /// Source of the ops that both GeneratePDFAsync and ParsePDFFromResponse start in order to
    /// record progress and error details.
    /// </summary>
    private readonly ICustomEvent customEvent;
    /// <summary>
    /// Carries the prompts and attachments to the AI; its returned string is the only input that
    /// ParsePDFFromResponse sees.
    /// </summary>
    private readonly IChatbotService chatbotService;

    /// <summary>
    /// Entries are lowercase with a leading dot because ValidateInputFile lowercases the extension
    /// before comparing. A type added here also needs a matching arm in GetContentType, or it is
    /// sent as application/octet-stream. The same list is printed in the rejection message.
    /// </summary>
    private static readonly string[] SupportedExtensions = { ".pdf", ".docx", ".doc", ".txt", ".rtf", ".md" };

    /// <summary>
    /// Stores the dependencies without checking them for null, so a missing one only surfaces when
    /// GeneratePDFAsync first uses it.
    /// </summary>
    public AIPDFGeneratorService(ICustomEvent customEvent, IChatbotService chatbotService)
    {
        this.customEvent = customEvent;
        this.chatbotService = chatbotService;
    }

    /// <summary>
    /// Returns the generated PDF bytes or throws, and never returns a partial result. Argument
    /// problems surface as ArgumentException and missing files as FileNotFoundException. AI and
    /// cache problems surface as InvalidOperationException. Each is recorded on the op before it
    /// propagates.
    /// </summary>
    public async Task<byte[]> GeneratePDFAsync(List<string> inputFilePaths, string generationInstructions, string outputFileName)
    {
        // The using declaration disposes the op when the method returns or throws, so every entry
        // added below belongs to this one call.
        using var op = this.customEvent.StartOp(nameof(AIPDFGeneratorService) + "_" + nameof(GeneratePDFAsync));

        try
        {
            // Validate inputs
            if (inputFilePaths == null || inputFilePaths.Count == 0)
            {
                // A null list and an empty list are rejected alike, before any file is touched or
                // anything is logged.
                throw new ArgumentException("At least one input file is required");
            }

            // The instructions and output name are only checked here; they are not used again
            // until BuildUserMessage embeds them in the text sent to the AI.
            if (generationInstructions.IsEmptyItems())
            {
                throw new ArgumentException("Generation instructions are required");
            }

            if (outputFileName.IsEmptyItems())
            {
                throw new ArgumentException("Output filename is required");
            }

            // Recorded only after the argument checks pass, so a rejected call leaves just the
            // error entry on the op.
            op.AddUpdate("input_file_count", inputFilePaths.Count.ToString());
            op.AddUpdate("output_filename", outputFileName);
            op.AddUpdate("instructions_length", generationInstructions.Length.ToString());

            // Validate all input files exist
            foreach (var filePath in inputFilePaths)
            {
                // Every path is checked before any file is read, so one missing or unsupported
                // path aborts the whole call without reading the others.
                ValidateInputFile(filePath);
            }

            // Read all input files and prepare attachments
            var attachments = new List<(string fileName, byte[] content, string contentType)>();

            foreach (var filePath in inputFilePaths)
            {
                var fileName = Path.GetFileName(filePath);
                // Whole files are held in memory. A file deleted after validation makes this read
                // throw, and the outer catch records and rethrows that exception.
                var fileBytes = await File.ReadAllBytesAsync(filePath);
                var contentType = GetContentType(filePath);

                attachments.Add((fileName, fileBytes, contentType));
                // The entry name embeds the bare file name; for example, /data/report.pdf is
                // logged as attached_report.pdf_size.
                op.AddUpdate($"attached_{fileName}_size", fileBytes.Length.ToString());
            }

            op.AddUpdate("attachments_count", attachments.Count.ToString());

            // Build system prompt for PDF generation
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

            // An empty reply is rejected here, so ParsePDFFromResponse is never handed an empty
            // string to parse.
            if (aiResponse.IsEmptyItems())
            {
                throw new InvalidOperationException("Empty response from AI service");
            }

            op.AddUpdate("response_length", aiResponse.Length.ToString());

            // Parse and extract PDF from response
            var pdfBytes = await ParsePDFFromResponse(aiResponse);

            // This is the size of the bytes actually fetched from the cache and returned to the
            // caller. The fileSize the model reports in its JSON is never read.
            op.AddUpdate("pdf_size", pdfBytes.Length.ToString());

            return pdfBytes;
        }
        catch (Exception ex)
        {
            op.AddUpdate("error", ex.Message);
            // Failures raised inside ParsePDFFromResponse were already tracked there, so they are
            // tracked again here under this op. The bare throw keeps the original stack trace.
            ex.TrackError();
            throw;
        }
    }

    /// <summary>
    /// Validate that the input file exists and has a supported extension
    /// </summary>
    private void ValidateInputFile(string filePath)
    {
        // A null path makes File.Exists return false, so it stops here with FileNotFoundException
        // instead of reaching Path.GetExtension below.
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException($"Input file not found: {filePath}");
        }

        // Only the last extension counts, and case is ignored. Report.PDF yields .pdf and passes,
        // archive.tar.gz yields .gz and fails, and a name without a dot yields an empty string,
        // which is not in the list.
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
        // Uses the same lowercasing as ValidateInputFile, so Notes.MD maps to text/markdown.
        var extension = Path.GetExtension(filePath).ToLowerInvariant();

        // The chosen type travels in each attachment tuple to SendCompletionAsync, together with
        // the file name and bytes.
        return extension switch
        {
            ".pdf" => "application/pdf",
            ".docx" => "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ".doc" => "application/msword",
            ".txt" => "text/plain",
            ".rtf" => "application/rtf",
            ".md" => "text/markdown",
            _ => "application/octet-stream"
        };
    }

    /// <summary>
    /// Get the system prompt for PDF generation
    /// </summary>
    private string GetSystemPrompt()
    {
        // Step 3 defines the reply contract that ParsePDFFromResponse enforces: it reads success,
        // error and cacheKey, but not fileName or fileSize. The pdf_generator_ prefix named in
        // Step 2 must stay identical to the prefix checked after parsing, or every successful
        // reply is rejected.
        return @"You are a PDF generation assistant. Generate a new PDF document based on the input files and user instructions.

Your role is to:
1. Analyze all attached input files (PDF, DOCX, TXT, RTF, MD)
2. Follow the user's instructions for what content to generate
3. Create a well-formatted, professional PDF document
4. Ensure the output meets the user's requirements
5. Include relevant content from the input files as needed
6. Organize the content in a clear, logical structure

IMPORTANT - File Handling:
- Use Skills designed for handling PDF and document files
- The input files are already attached and accessible through proper tools/skills

CRITICAL - PDF Storage and Output Workflow:
You MUST follow these steps IN ORDER:

Step 1: Generate the PDF document
- Create a well-formatted PDF file based on the input files and user instructions
- Save the PDF locally (e.g., /tmp/generated_output.pdf or similar temporary location)
- Ensure the PDF is complete and properly formatted

Step 2: Store PDF in cache using CacheStorageToolSetBinaryFile
- Use the CacheStorageToolSetBinaryFile MCP tool to store the generated PDF
- Cache key pattern: Use 'pdf_generator_' followed by timestamp and random identifier
  Example: 'pdf_generator_20231109_abc123def456'
- Parameters:
  * key: Your chosen cache key (remember this exact key!)
  * filePath: Full path to the PDF file you generated in Step 1
  * expiryMinutes: 60 (PDF will be available for 1 hour)
- Wait for successful confirmation from the tool before proceeding

Step 3: Write output.txt with cache information (ONLY AFTER Step 2 succeeds)
- Create output.txt with this EXACT JSON format:
  {
    ""success"": true,
    ""cacheKey"": ""pdf_generator_20231109_abc123def456"",
    ""fileName"": ""output.pdf"",
    ""fileSize"": 12345
  }
- Replace the cacheKey with the EXACT key you used in Step 2
- Replace fileName with the user's requested output filename
- Replace fileSize with the actual size of the generated PDF in bytes
- This MUST be valid JSON format

Step 4: Upload output.txt
- Use the MCP file upload tool to upload output.txt
- This allows the application to retrieve your response

CRITICAL REQUIREMENTS:
- Step 2 MUST succeed before Step 3 (writing output.txt must happen AFTER storing PDF)
- The cacheKey in output.txt MUST exactly match the key used in CacheStorageToolSetBinaryFile
- If any step fails, write an error to output.txt instead:
  {
    ""success"": false,
    ""error"": ""Description of what went wrong""
  }

When generating the PDF content:
- Follow the user's instructions precisely
- Maintain professional formatting
- Include page numbers if appropriate
- Use clear headings and sections
- Ensure text is readable and well-organized
- Include a table of contents if combining multiple documents";
    }

    /// <summary>
    /// Build the user message with instructions
    /// </summary>
    private string BuildUserMessage(List<string> inputFilePaths, string instructions, string outputFileName)
    {
        // Only bare names reach the model. For example, /data/a.pdf and /data/b.txt give a.pdf,
        // b.txt with a count of 2, so folder paths never appear in the text.
        var fileNames = string.Join(", ", inputFilePaths.Select(Path.GetFileName));
        var fileCount = inputFilePaths.Count;

        // The closing line repeats the output.txt instruction from the system prompt. The returned
        // string becomes the message argument of SendCompletionAsync.
        return $@"I have attached {fileCount} input file(s): {fileNames}

Please generate a new PDF document with the filename: {outputFileName}

Instructions:
{instructions}

Please analyze the attached files and create a PDF document according to these instructions.

IMPORTANT: You must write your response into output.txt and upload it using the MCP tool.";
    }

    /// <summary>
    /// Parse the PDF from AI response and retrieve from cache
    /// </summary>
    private async Task<byte[]> ParsePDFFromResponse(string response)
    {
        // This op is separate from the caller's, so parse and cache details are recorded under
        // their own name.
        using var op = this.customEvent.StartOp(nameof(AIPDFGeneratorService) + "_" + nameof(ParsePDFFromResponse));
        try
        {
            // Log raw response for debugging
            var responsePreview = response.Length > 200 ? response.Substring(0, 200) + "..." : response;
            // Keeps the log entry small. A 500-character reply is logged as its first 200
            // characters plus ..., 203 characters in all, while a 150-character reply is logged
            // whole. The same preview is placed in the parse error message.
            op.AddUpdate("response_preview", responsePreview);

            // Parse as JSON
            Newtonsoft.Json.Linq.JObject jsonResponse;
            try
            {
                // Any reply that is not a single JSON object, such as prose around the JSON or a
                // top-level array, fails here. It then becomes an InvalidOperationException that
                // carries the preview.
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
            // A missing success property reads as false. A reply such as {"cacheKey":"x"} is
            // therefore treated as a failure and reports the default error text.
            if (!success)
            {
                var error = jsonResponse["error"]?.ToString() ?? "Unknown error occurred during PDF generation";
                op.AddUpdate("ai_error", error);
                throw new InvalidOperationException($"PDF generation failed: {error}");
            }

            // Get cache key
            var cacheKey = jsonResponse["cacheKey"]?.ToString();
            // A missing property and an empty string both stop here, because without a key there
            // is nothing to fetch.
            if (string.IsNullOrEmpty(cacheKey))
            {
                op.AddUpdate("cache_key_missing", "true");
                throw new InvalidOperationException(
                    $"Cache key not found in response. The AI may not have stored the PDF correctly.");
            }

            op.AddUpdate("cache_key", cacheKey);

            // Uses ordinal comparison, so case must match: pdf_generator_abc passes, while
            // PDF_GENERATOR_abc and xlsx_generator_abc fail. This limits the lookup below to keys
            // with the prefix the prompt asks for.
            if (!cacheKey.StartsWith("pdf_generator_", StringComparison.Ordinal))
            {
                throw new InvalidOperationException("Cache key in response does not use the expected prefix.");
            }

            // Retrieve PDF from cache
            var cache = new GCPGlobalCache();
            byte[] pdfBytes;
            try
            {
                // The cache client is created per call and is used for both the read and the
                // delete of the same key.
                pdfBytes = await cache.GetValueAsync(cacheKey);
                op.AddUpdate("cache_retrieval_success", "true");
            }
            catch (Exception cacheEx)
            {
                op.AddUpdate("cache_retrieval_success", "false");
                op.AddUpdate("cache_retrieval_error", cacheEx.Message);
                // Wraps the failure with the requested key so the message shows which entry was
                // asked for, and keeps the cache exception as the inner exception.
                throw new InvalidOperationException(
                    $"Failed to retrieve PDF from cache using key: {cacheKey}", cacheEx);
            }

            // A null or zero-length result is treated as no file at all, rather than being
            // returned as empty PDF bytes.
            if (pdfBytes == null || pdfBytes.Length == 0)
            {
                op.AddUpdate("pdf_bytes_empty", "true");
                throw new InvalidOperationException(
                    $"Retrieved PDF bytes are empty. Cache key: {cacheKey}. The PDF may have expired or was not stored correctly.");
            }

            op.AddUpdate("retrieved_pdf_size", pdfBytes.Length.ToString());

            // Clean up cache entry after successful retrieval
            try
            {
                // The delete runs only after the bytes are fetched and checked, so a failed or
                // empty read leaves the entry in place.
                await cache.DeleteAsync(cacheKey);
                op.AddUpdate("cache_cleanup", "success");
            }
            catch (Exception cleanupEx)
            {
                // Only the message is recorded, so the entry remains in the cache under the same
                // key.
                op.AddUpdate("cache_cleanup", $"failed: {cleanupEx.Message}");
                // Don't fail the whole operation if cleanup fails
            }

            return pdfBytes;
        }
        catch (Exception ex)
        {
            op.AddUpdate("parse_error", ex.Message);
            // Every failure in this method, including the InvalidOperationExceptions thrown above,
            // is recorded and tracked here before it propagates to GeneratePDFAsync.
            ex.TrackError();
            throw;
        }
    }
}
