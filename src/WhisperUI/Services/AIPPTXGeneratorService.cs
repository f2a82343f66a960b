/*
 * Builds a PowerPoint deck by sending local files and user instructions to a chatbot service, then
 * collects the result through a cache. GeneratePPTXAsync checks its arguments and validates every
 * path with ValidateInputFile. It then reads each file into an attachment, using GetContentType
 * for the type, and sends the attachments with GetSystemPrompt and BuildUserMessage. The reply is
 * expected to be the JSON status the system prompt asks for. ParsePPTXFromResponse reads its cache
 * key, fetches the bytes from a GCPGlobalCache, deletes the entry and returns the bytes. Each step
 * records values on a customEvent operation, and each failure is recorded there before being
 * rethrown.
 */
using dalnefen.Toolkit14;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WhisperUI.Services
{
    /// <summary>
    /// Keeps only the two injected services as instance state; everything else is local to each
    /// call.
    /// </summary>
    public class AIPPTXGeneratorService : IAIPPTXGeneratorService
    {
        private readonly ICustomEvent customEvent;
        private readonly IChatbotService chatbotService;
        /// <summary>
        /// Allow-list that ValidateInputFile checks against the lower-cased extension, and that its
        /// error message echoes back. Every entry has a matching case in GetContentType, so keep
        /// the list in step with that switch and with the file types named in the system prompt.
        /// </summary>
        private static readonly string[] SupportedExtensions = new[]
        {
            ".pdf", ".docx", ".doc", ".txt", ".rtf", ".md",
            ".xlsx", ".xls", ".csv",
            ".pptx", ".ppt",
            ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp", ".svg", ".tiff", ".tif", ".ico",
            ".mp4", ".mkv", ".avi", ".mov", ".wmv", ".webm", ".flv", ".m4v", ".mpeg", ".mpg",
            ".mp3", ".wav", ".ogg", ".flac", ".aac", ".m4a", ".wma", ".opus"
        };

        public AIPPTXGeneratorService(ICustomEvent customEvent, IChatbotService chatbotService)
        {
            this.customEvent = customEvent;
            this.chatbotService = chatbotService;
        }

        /// <summary>
        /// Returns deck bytes fetched from the cache, not anything built locally. The argument
        /// checks run before any telemetry values are added. outputFileName is only passed into the
        /// prompt and never names a file on disk here.
        /// </summary>
        public async Task<byte[]> GeneratePPTXAsync(List<string> inputFilePaths, string generationInstructions, string outputFileName)
        {
            // The operation is disposed when the method exits, whether it succeeds or rethrows, so
            // every value added below belongs to one tracked call.
            using var op = customEvent.StartOp("AIPPTXGeneratorService_GeneratePPTXAsync");

            try
            {
                if (inputFilePaths == null || inputFilePaths.Count == 0)
                {
                    throw new ArgumentException("At least one input file is required");
                }

                if (generationInstructions.IsEmptyItems())
                {
                    throw new ArgumentException("Generation instructions are required");
                }

                if (outputFileName.IsEmptyItems())
                {
                    throw new ArgumentException("Output filename is required");
                }

                // Add operation properties
                op.AddUpdate("input_file_count", inputFilePaths.Count.ToString());
                op.AddUpdate("output_filename", outputFileName);
                op.AddUpdate("instructions_length", generationInstructions.Length.ToString());

                // Validate all input files exist
                foreach (var filePath in inputFilePaths)
                {
                    // Every path is checked before any file is read, so a missing or unsupported
                    // file in the last position fails the call without reading the earlier ones.
                    ValidateInputFile(filePath);
                }

                // Read all input files and their content types
                var attachments = new List<(string fileName, byte[] content, string contentType)>();

                // Files are read whole into memory, one after another. The tuple keeps only the
                // bare file name, so directory information is not part of the attachment.
                foreach (var filePath in inputFilePaths)
                {
                    var fileName = Path.GetFileName(filePath);
                    var fileBytes = await File.ReadAllBytesAsync(filePath);
                    var contentType = GetContentType(filePath);

                    attachments.Add((fileName, fileBytes, contentType));
                    // The telemetry key embeds the file name: report.pdf of 2048 bytes gives
                    // attached_report.pdf_size = 2048. Two inputs with the same name from
                    // different folders produce the same key.
                    op.AddUpdate($"attached_{fileName}_size", fileBytes.Length.ToString());
                }

                op.AddUpdate("attachments_count", attachments.Count.ToString());

                // Create the AI prompt for PPTX generation
                var systemPrompt = GetSystemPrompt();
                // The message lists the file names taken from the paths, in the same order as the
                // attachments.
                var userMessage = BuildUserMessage(inputFilePaths, generationInstructions, outputFileName);

                op.AddUpdate("message_length", userMessage.Length.ToString());

                // Call the chatbot service
                var response = await chatbotService.SendCompletionAsync(userMessage, systemPrompt, attachments, true);

                // An empty reply is rejected here, so ParsePPTXFromResponse is never given nothing
                // to parse.
                if (response.IsEmptyItems())
                {
                    throw new InvalidOperationException("Empty response from AI service");
                }

                op.AddUpdate("response_length", response.Length.ToString());

                // Parse the response and retrieve the PPTX from cache
                var pptxBytes = await ParsePPTXFromResponse(response);

                op.AddUpdate("pptx_size", pptxBytes.Length.ToString());

                return pptxBytes;
            }
            catch (Exception ex)
            {
                // Every failure is recorded on the operation and passed to TrackError, and the
                // original exception is then rethrown unchanged. This covers the argument checks
                // above and the wrapped errors from parsing.
                op.AddUpdate("error", ex.Message);
                ex.TrackError();
                throw;
            }
        }

        /// <summary>
        /// Throws FileNotFoundException before the extension check, so a missing file with an
        /// unsupported extension is reported as missing. The extension comparison is
        /// case-insensitive, so Slides.PPTX passes as .pptx.
        /// </summary>
        private void ValidateInputFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException($"Input file not found: {filePath}");
            }

            var extension = Path.GetExtension(filePath).ToLowerInvariant();
            if (!SupportedExtensions.Contains(extension))
            {
                throw new ArgumentException($"Unsupported file type: {extension}. Supported types: {string.Join(", ", SupportedExtensions)}");
            }
        }

        /// <summary>
        /// Maps the lower-cased extension to a MIME type. Files reaching it through
        /// GeneratePPTXAsync have already passed validation, and every listed extension has a case
        /// here, so for them the octet-stream fallback is not reached.
        /// </summary>
        private string GetContentType(string filePath)
        {
            var extension = Path.GetExtension(filePath).ToLowerInvariant();

            return extension switch
            {
                // Documents
                ".pdf" => "application/pdf",
                ".docx" => "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
                ".doc" => "application/msword",
                ".txt" => "text/plain",
                ".rtf" => "application/rtf",
                ".md" => "text/markdown",

                // Spreadsheets
                ".xlsx" => "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                ".xls" => "application/vnd.ms-excel",
                ".csv" => "text/csv",

                // Presentations
                ".pptx" => "application/vnd.openxmlformats-officedocument.presentationml.presentation",
                ".ppt" => "application/vnd.ms-powerpoint",

                // Images
                ".jpg" or ".jpeg" => "image/jpeg",
                ".png" => "image/png",
                ".gif" => "image/gif",
                ".bmp" => "image/bmp",
                ".webp" => "image/webp",
                ".svg" => "image/svg+xml",
                ".tiff" or ".tif" => "image/tiff",
                ".ico" => "image/x-icon",

                // Videos
                ".mp4" => "video/mp4",
                ".mkv" => "video/x-matroska",
                ".avi" => "video/x-msvideo",
                ".mov" => "video/quicktime",
                ".wmv" => "video/x-ms-wmv",
                ".webm" => "video/webm",
                ".flv" => "video/x-flv",
                ".m4v" => "video/x-m4v",
                ".mpeg" or ".mpg" => "video/mpeg",

                // Audio
                ".mp3" => "audio/mpeg",
                ".wav" => "audio/wav",
                ".ogg" => "audio/ogg",
                ".flac" => "audio/flac",
                ".aac" => "audio/aac",
                ".m4a" => "audio/mp4",
                ".wma" => "audio/x-ms-wma",
                ".opus" => "audio/opus",

                _ => "application/octet-stream"
            };
        }

        /// <summary>
        /// The reply contract lives in this text. The model is told to store the deck under a key
        /// starting with pptx_generator_ and to answer with JSON carrying success and either
        /// cacheKey or error. ParsePPTXFromResponse depends on exactly those field names and that
        /// prefix, so any change here must be mirrored there.
        /// </summary>
        private string GetSystemPrompt()
        {
            return @"You are a PPTX generation assistant. Generate a new PowerPoint presentation based on the input files and user instructions.

Your role is to:
1. Analyze all attached input files including:
   - Documents: PDF, DOCX, DOC, TXT, RTF, MD
   - Spreadsheets: XLSX, XLS, CSV
   - Presentations: PPTX, PPT
   - Images: JPG, JPEG, PNG, GIF, BMP, WEBP, SVG, TIFF, TIF, ICO
   - Videos: MP4, MKV, AVI, MOV, WMV, WEBM, FLV, M4V, MPEG, MPG
   - Audio: MP3, WAV, OGG, FLAC, AAC, M4A, WMA, OPUS
2. Follow the user's instructions for what content to generate
3. Create a well-designed, professional PPTX presentation
4. Ensure the output meets the user's requirements
5. Include relevant content from the input files as needed
6. Organize information into clear, logical slides
7. Apply professional formatting and layout
8. Use appropriate visual elements (charts, images, bullet points)
9. For media files:
   - Images: Include them directly in slides, resize appropriately for presentation layout
   - Videos: Create slides with video thumbnails/descriptions, or embed video references
   - Audio: Create slides describing audio content, include media references/placeholders

IMPORTANT - File Handling:
- Use Skills designed for handling PPTX and presentation files
- The input files are already attached and accessible through proper tools/skills

CRITICAL - PPTX Storage and Output Workflow:
You MUST follow these steps IN ORDER:

Step 1: Generate the PPTX presentation
- Create a well-designed PPTX file based on the input files and user instructions
- Save the PPTX locally (e.g., /tmp/generated_output.pptx or similar temporary location)
- Ensure the PPTX is complete and properly formatted

Step 2: Store PPTX in cache using CacheStorageToolSetBinaryFile
- Use the CacheStorageToolSetBinaryFile MCP tool to store the generated PPTX
- Cache key pattern: Use 'pptx_generator_' followed by timestamp and random identifier
  Example: 'pptx_generator_20231109_abc123def456'
- Parameters:
  * key: Your chosen cache key (remember this exact key!)
  * filePath: Full path to the PPTX file you generated in Step 1
  * expiryMinutes: 60 (PPTX will be available for 1 hour)
- Wait for successful confirmation from the tool before proceeding

Step 3: Write output.txt with cache information (ONLY AFTER Step 2 succeeds)
- Create output.txt with this EXACT JSON format:
  {
    ""success"": true,
    ""cacheKey"": ""pptx_generator_20231109_abc123def456"",
    ""fileName"": ""output.pptx"",
    ""fileSize"": 12345
  }
- Replace the cacheKey with the EXACT key you used in Step 2
- Replace fileName with the user's requested output filename
- Replace fileSize with the actual size of the generated PPTX in bytes
- This MUST be valid JSON format

Step 4: Upload output.txt
- Use the MCP file upload tool to upload output.txt
- This allows the application to retrieve your response

CRITICAL REQUIREMENTS:
- Step 2 MUST succeed before Step 3 (writing output.txt must happen AFTER storing PPTX)
- The cacheKey in output.txt MUST exactly match the key used in CacheStorageToolSetBinaryFile
- If any step fails, write an error to output.txt instead:
  {
    ""success"": false,
    ""error"": ""Description of what went wrong""
  }

When generating the PPTX content:
- Follow the user's instructions precisely
- Create a title slide with presentation name
- Use clear, concise slide titles
- Organize content with bullet points, numbered lists
- Include visual aids where appropriate (charts, diagrams)
- Use consistent formatting and theme throughout
- Apply professional color schemes
- Keep text readable (appropriate font sizes)
- Use slide transitions sparingly
- Add speaker notes where helpful
- Ensure proper flow and logical progression
- Apply master slide layouts for consistency";
        }

        private string BuildUserMessage(List<string> inputFilePaths, string instructions, string outputFileName)
        {
            var fileNames = string.Join(", ", inputFilePaths.Select(Path.GetFileName));
            var fileCount = inputFilePaths.Count;

            return $@"I have attached {fileCount} input file(s): {fileNames}

Please generate a new PPTX presentation with the filename: {outputFileName}

Instructions:
{instructions}

Please analyze the attached files and create a PowerPoint presentation according to these instructions.

IMPORTANT: You must write your response into output.txt and upload it using the MCP tool.";
        }

        /// <summary>
        /// Reads only the success, error and cacheKey fields of the reply; the other fields the
        /// prompt asks for are not consulted. Every failure path throws InvalidOperationException,
        /// wrapping the JSON or cache exception where there is one.
        /// </summary>
        private async Task<byte[]> ParsePPTXFromResponse(string response)
        {
            using var op = customEvent.StartOp("AIPPTXGeneratorService_ParsePPTXFromResponse");

            try
            {
                // Record a preview of the raw response
                var responsePreview = response.Length > 200 ? response.Substring(0, 200) + "..." : response;
                // The preview keeps the first 200 characters plus "...", so a 500-character reply
                // is logged as 203 characters. The same preview is reused in the JSON error
                // message.
                op.AddUpdate("response_preview", responsePreview);

                // Check if response is valid JSON
                JObject? jsonResponse = null;
                try
                {
                    // JObject.Parse needs the whole reply to be one JSON object. Prose around the
                    // JSON, or a top-level array, fails here.
                    jsonResponse = JObject.Parse(response);
                    op.AddUpdate("json_parse_success", "true");
                }
                catch (Exception jsonEx)
                {
                    op.AddUpdate("json_parse_success", "false");
                    op.AddUpdate("json_parse_error", jsonEx.Message);
                    throw new InvalidOperationException(
                        $"Failed to parse API response as JSON. Response preview: {responsePreview}",
                        jsonEx
                    );
                }

                // Check for success field
                if (jsonResponse["success"]?.Value<bool>() != true)
                {
                    // Reached when success is missing, null or false. The error text falls back to
                    // a generic message when the error field is absent.
                    var errorMessage = jsonResponse["error"]?.ToString() ?? "Unknown error occurred during PPTX generation";
                    op.AddUpdate("ai_error", errorMessage);
                    throw new InvalidOperationException($"PPTX generation failed: {errorMessage}");
                }

                // Get the cache key
                var cacheKey = jsonResponse["cacheKey"]?.ToString();
                // The key must be present and must begin with pptx_generator_, the prefix the
                // system prompt dictates. The comparison is ordinal and so case-sensitive. A reply
                // with success true but any other key is rejected before the cache is touched.
                if (string.IsNullOrEmpty(cacheKey))
                {
                    op.AddUpdate("cache_key_missing", "true");
                    throw new InvalidOperationException("Cache key not found in response. The AI may not have stored the PPTX correctly.");
                }

                if (!cacheKey.StartsWith("pptx_generator_", StringComparison.Ordinal))
                {
                    op.AddUpdate("cache_key_invalid", "true");
                    throw new InvalidOperationException("Cache key in response does not match the expected pattern.");
                }

                op.AddUpdate("cache_key", cacheKey);

                // Retrieve the PPTX from cache
                var cache = new GCPGlobalCache();
                // A new cache client is created for each call rather than injected.
                byte[] pptxBytes;

                // A retrieval error is wrapped with the key in its message, so the failed lookup
                // can be traced.
                try
                {
                    pptxBytes = await cache.GetValueAsync(cacheKey);
                    op.AddUpdate("cache_retrieval_success", "true");
                }
                catch (Exception cacheEx)
                {
                    op.AddUpdate("cache_retrieval_success", "false");
                    op.AddUpdate("cache_retrieval_error", cacheEx.Message);
                    throw new InvalidOperationException(
                        $"Failed to retrieve PPTX from cache using key: {cacheKey}",
                        cacheEx
                    );
                }

                // Validate the retrieved PPTX
                if (pptxBytes == null || pptxBytes.Length == 0)
                {
                    // A null or empty value is treated like an expired or never-stored entry: the
                    // call fails rather than returning an empty deck.
                    op.AddUpdate("pptx_bytes_empty", "true");
                    throw new InvalidOperationException(
                        $"Retrieved PPTX bytes are empty. Cache key: {cacheKey}. The PPTX may have expired or was not stored correctly."
                    );
                }

                op.AddUpdate("retrieved_pptx_size", pptxBytes.Length.ToString());

                // Clean up the cache after successful retrieval
                try
                {
                    // The entry is deleted only after the bytes are in hand. A failed delete is
                    // recorded as a warning and the deck is still returned.
                    await cache.DeleteAsync(cacheKey);
                    op.AddUpdate("cache_cleanup", "success");
                }
                catch (Exception cleanupEx)
                {
                    op.AddUpdate("cache_cleanup_warning", cleanupEx.Message);
                    // Don't throw on cleanup failure, just log it
                }

                return pptxBytes;
            }
            catch (Exception ex)
            {
                // Records the message on this inner operation. GeneratePPTXAsync records it again
                // on its own operation when the exception reaches it.
                op.AddUpdate("parse_error", ex.Message);
                throw;
            }
        }
    }
}
