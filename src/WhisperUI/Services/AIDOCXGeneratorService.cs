using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace WhisperUI.Services;

/// <summary>
/// Turns input documents into a generated DOCX by sending them to the chat service as attachments.
/// The model is told to store the result in a cache and reply with JSON naming the key, and the
/// bytes are then fetched by that key.
/// </summary>
public class AIDOCXGeneratorService : IAIDOCXGeneratorService
{
    private readonly dalnefen.Toolkit14.ICustomEvent customEvent;
    private readonly IChatbotService chatbotService;

    // Supported file extensions for input files
    private static readonly string[] SupportedExtensions =
    {
        ".pdf", ".docx", ".doc", ".txt", ".rtf", ".md"
    };

    public AIDOCXGeneratorService(
        dalnefen.Toolkit14.ICustomEvent customEvent,
        IChatbotService chatbotService)
    {
        this.customEvent = customEvent;
        this.chatbotService = chatbotService;
    }

    /// <summary>
    /// Generate a DOCX document from input files based on user instructions
    /// </summary>
    /// <param name="inputFilePaths">List of input file paths (PDF, DOCX, TXT, etc.)</param>
    /// <param name="generationInstructions">User instructions for how to generate the DOCX</param>
    /// <param name="outputFileName">Desired output filename for the generated DOCX</param>
    /// <returns>Byte array containing the generated DOCX file</returns>
    public async Task<byte[]> GenerateDOCXAsync(
        List<string> inputFilePaths,
        string generationInstructions,
        string outputFileName)
    {
        // The op covers the whole call, including validation, so every failure below is recorded
        // on it before being rethrown.
        using var op = customEvent.StartOp("AIDOCXGeneratorService_GenerateDOCXAsync");

        try
        {
            // Validate inputs
            if (inputFilePaths == null || inputFilePaths.Count == 0)
            {
                // These argument checks sit inside the try, so they are logged and tracked like
                // any other failure. Null or empty strings are refused, but whitespace-only
                // strings pass.
                throw new ArgumentException("At least one input file is required");
            }
            if (string.IsNullOrEmpty(generationInstructions))
            {
                throw new ArgumentException("Generation instructions are required");
            }
            if (string.IsNullOrEmpty(outputFileName))
            {
                throw new ArgumentException("Output filename is required");
            }

            op.AddUpdate("input_file_count", inputFilePaths.Count.ToString());
            op.AddUpdate("output_filename", outputFileName);
            op.AddUpdate("instructions_length", generationInstructions.Length.ToString());

            // Validate that all files exist and have supported extensions
            foreach (var filePath in inputFilePaths)
            {
                // Every path is checked before any file is read, so one missing or unsupported
                // file fails the call without loading the others.
                ValidateInputFile(filePath);
            }

            // Read all input files as bytes for attachment
            var attachments = new List<(string fileName, byte[] bytes, string contentType)>();
            foreach (var filePath in inputFilePaths)
            {
                var fileName = Path.GetFileName(filePath);
                // Each file is read whole into memory and sent as-is.
                var bytes = await File.ReadAllBytesAsync(filePath);
                var contentType = GetContentType(filePath);

                attachments.Add((fileName, bytes, contentType));
                // The key is built from the file name alone, so two inputs with the same name in
                // different folders produce the same key.
                op.AddUpdate($"attached_{fileName}_size", bytes.Length.ToString());
            }

            op.AddUpdate("attachments_count", attachments.Count.ToString());

            // Get the DOCX generation system prompt
            var systemPrompt = GetSystemPrompt();

            // Build the user message
            var userMessage = BuildUserMessage(inputFilePaths, generationInstructions, outputFileName);
            op.AddUpdate("message_length", userMessage.Length.ToString());

            // Send request to AI with attachments
            var response = await chatbotService.SendCompletionAsync(
                userMessage,
                systemPrompt,
                attachments,
                useConversationHistory: true);

            // Null and empty replies are refused before any parsing is attempted.
            if (string.IsNullOrEmpty(response))
            {
                throw new InvalidOperationException("Empty response from AI service");
            }

            op.AddUpdate("response_length", response.Length.ToString());

            // Parse the response and extract base64 DOCX
            var docxBytes = await ParseDOCXFromResponse(response);

            op.AddUpdate("docx_size", docxBytes.Length.ToString());

            return docxBytes;
        }
        catch (Exception ex)
        {
            op.AddUpdate("error", ex.Message);
            XamarinExtension.TrackError(ex);
            // A bare throw keeps the original exception and its stack trace for the caller.
            throw;
        }
    }

    /// <summary>
    /// Validate that a file exists and has a supported extension
    /// </summary>
    private void ValidateInputFile(string filePath)
    {
        // The existence check comes first, so a missing file reports FileNotFoundException even if
        // its extension is also unsupported.
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException($"Input file not found: {filePath}");
        }

        // Lower-casing lets ".PDF" or ".Docx" pass. A path with no extension yields "" and is
        // refused.
        var extension = Path.GetExtension(filePath).ToLowerInvariant();
        if (!SupportedExtensions.Contains(extension))
        {
            throw new ArgumentException(
                $"Unsupported file type: {extension}. Supported types: {string.Join(", ", SupportedExtensions)}");
        }
    }

    /// <summary>
    /// Get the content type for a file based on its extension
    /// </summary>
    private string GetContentType(string filePath)
    {
        var extension = Path.GetExtension(filePath).ToLowerInvariant();
        // From GenerateDOCXAsync this only sees paths that passed ValidateInputFile, so the
        // octet-stream branch is not hit from there.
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
    /// Get the system prompt for DOCX generation
    /// </summary>
    private string GetSystemPrompt()
    {
        // This prompt is the contract ParseDOCXFromResponse depends on: the 'docx_generator_' key
        // prefix and the success, cacheKey and error JSON fields, so change both together. The
        // 60-minute expiry it asks for bounds how long the bytes can wait in the cache.
        return @"You are a DOCX generation assistant. Generate a new DOCX document based on the input files and user instructions.

Your role is to:
1. Analyze all attached input files (PDF, DOCX, TXT, RTF, MD)
2. Follow the user's instructions for what content to generate
3. Create a well-formatted, professional DOCX document
4. Ensure the output meets the user's requirements
5. Include relevant content from the input files as needed
6. Organize the content in a clear, logical structure

IMPORTANT - File Handling:
- Use Skills designed for handling DOCX and document files
- The input files are already attached and accessible through proper tools/skills

CRITICAL - DOCX Storage and Output Workflow:
You MUST follow these steps IN ORDER:

Step 1: Generate the DOCX document
- Create a well-formatted DOCX file based on the input files and user instructions
- Save the DOCX locally (e.g., /tmp/generated_output.docx or similar temporary location)
- Ensure the DOCX is complete and properly formatted

Step 2: Store DOCX in cache using CacheStorageToolSetBinaryFile
- Use the CacheStorageToolSetBinaryFile MCP tool to store the generated DOCX
- Cache key pattern: Use 'docx_generator_' followed by timestamp and random identifier
  Example: 'docx_generator_20231109_abc123def456'
- Parameters:
  * key: Your chosen cache key (remember this exact key!)
  * filePath: Full path to the DOCX file you generated in Step 1
  * expiryMinutes: 60 (DOCX will be available for 1 hour)
- Wait for successful confirmation from the tool before proceeding

Step 3: Write output.txt with cache information (ONLY AFTER Step 2 succeeds)
- Create output.txt with this EXACT JSON format:
  {
    ""success"": true,
    ""cacheKey"": ""docx_generator_20231109_abc123def456"",
    ""fileName"": ""output.docx"",
    ""fileSize"": 12345
  }
- Replace the cacheKey with the EXACT key you used in Step 2
- Replace fileName with the user's requested output filename
- Replace fileSize with the actual size of the generated DOCX in bytes
- This MUST be valid JSON format

Step 4: Upload output.txt
- Use the MCP file upload tool to upload output.txt
- This allows the application to retrieve your response

CRITICAL REQUIREMENTS:
- Step 2 MUST succeed before Step 3 (writing output.txt must happen AFTER storing DOCX)
- The cacheKey in output.txt MUST exactly match the key used in CacheStorageToolSetBinaryFile
- If any step fails, write an error to output.txt instead:
  {
    ""success"": false,
    ""error"": ""Description of what went wrong""
  }

When generating the DOCX content:
- Follow the user's instructions precisely
- Maintain professional formatting
- Include page numbers if appropriate
- Use clear headings and sections
- Ensure text is readable and well-organized
- Include a table of contents if combining multiple documents";
    }

    /// <summary>
    /// Build the user message with file list and instructions
    /// </summary>
    private string BuildUserMessage(List<string> inputFilePaths, string instructions, string outputFileName)
    {
        // Only file names reach the model, not directories, matching the attachment names. For
        // example, "C:\in\report.pdf" is listed as "report.pdf".
        var fileNames = string.Join(", ", inputFilePaths.Select(Path.GetFileName));
        var fileCount = inputFilePaths.Count;

        // The instructions and the output name are inserted into the message verbatim.
        return $@"I have attached {fileCount} input file(s): {fileNames}

Please generate a new DOCX document with the filename: {outputFileName}

Instructions:
{instructions}

Please analyze the attached files and create a DOCX document according to these instructions.

IMPORTANT: You must write your response into output.txt and upload it using the MCP tool.";
    }

    /// <summary>
    /// Parse DOCX from AI response by retrieving from cache
    /// </summary>
    private async Task<byte[]> ParseDOCXFromResponse(string response)
    {
        // A separate op, so parse and cache failures carry their own details.
        using var op = customEvent.StartOp("AIDOCXGeneratorService_ParseDOCXFromResponse");

        try
        {
            // Try to extract a more useful preview
            var preview = response.Length > 200
                ? response.Substring(0, 200) + "..."
                : response;
            // At most 200 characters plus "..." are logged, so a 350-character reply gives a
            // 203-character preview.
            op.AddUpdate("response_preview", preview);

            JObject? responseJson;
            try
            {
                // Throws if the reply is not a single JSON object, for example plain text or an
                // array. The wrapper keeps the preview in its message.
                responseJson = JObject.Parse(response);
                op.AddUpdate("json_parse_success", "true");
            }
            catch (Exception jsonEx)
            {
                op.AddUpdate("json_parse_success", "false");
                op.AddUpdate("json_parse_error", jsonEx.Message);
                throw new InvalidOperationException(
                    $"Failed to parse API response as JSON. Response preview: {preview}",
                    jsonEx);
            }

            // Check if it's an error response
            if (responseJson["success"]?.Value<bool>() != true)
            {
                // Reached when success is missing, null or false. The model's error text is used
                // when it is present.
                var errorMsg = responseJson["error"]?.ToString() ?? "Unknown error occurred during DOCX generation";
                op.AddUpdate("ai_error", errorMsg);
                throw new InvalidOperationException($"DOCX generation failed: {errorMsg}");
            }

            // Extract cache key from output.txt
            var cacheKey = responseJson["cacheKey"]?.ToString();
            // The key must be non-empty and start with the exact, case-sensitive prefix the prompt
            // prescribes, so a key under any other prefix is never looked up.
            if (string.IsNullOrEmpty(cacheKey) || !cacheKey.StartsWith("docx_generator_", StringComparison.Ordinal))
            {
                op.AddUpdate("cache_key_missing", "true");
                throw new InvalidOperationException(
                    "Valid cache key not found in response. The AI may not have stored the DOCX correctly.");
            }

            op.AddUpdate("cache_key", cacheKey);

            // Retrieve DOCX from cache using the key
            var cache = new dalnefen.Toolkit14.GCPGlobalCache();
            // A new cache client is created for each parse.
            byte[] docxBytes;

            try
            {
                // Retrieval failures are rewrapped with the key, so the log shows which entry was
                // asked for.
                docxBytes = await cache.GetValueAsync(cacheKey);
                op.AddUpdate("cache_retrieval_success", "true");
            }
            catch (Exception cacheEx)
            {
                op.AddUpdate("cache_retrieval_success", "false");
                op.AddUpdate("cache_retrieval_error", cacheEx.Message);
                throw new InvalidOperationException(
                    $"Failed to retrieve DOCX from cache using key: {cacheKey}",
                    cacheEx);
            }

            // Null or empty bytes are treated as a missing or expired entry.
            if (docxBytes == null || docxBytes.Length == 0)
            {
                op.AddUpdate("docx_bytes_empty", "true");
                throw new InvalidOperationException(
                    $"Retrieved DOCX bytes are empty. Cache key: {cacheKey}. The DOCX may have expired or was not stored correctly.");
            }

            op.AddUpdate("retrieved_docx_size", docxBytes.Length.ToString());

            // Clean up cache after retrieval
            try
            {
                // Deletion runs only after non-empty bytes were read, so a failed fetch leaves the
                // entry in place. A failed delete is only logged, and the bytes are still
                // returned.
                await cache.DeleteAsync(cacheKey);
                op.AddUpdate("cache_cleanup", "success");
            }
            catch (Exception cleanupEx)
            {
                // Don't fail the operation if cleanup fails, just log it
                op.AddUpdate("cache_cleanup", $"failed: {cleanupEx.Message}");
            }

            return docxBytes;
        }
        catch (Exception ex)
        {
            // Failures are tracked here and again by the op in GenerateDOCXAsync, since the
            // exception is rethrown.
            op.AddUpdate("parse_error", ex.Message);
            XamarinExtension.TrackError(ex);
            throw;
        }
    }
}
