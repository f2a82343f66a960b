/*
 * Sends one or more images plus a text prompt to a remote photo-editing API and returns the
 * processed images as temporary files. ProcessImagesAsync stores each input image's bytes in a
 * cache under its own key and writes a JSON list of those keys under a session key. It then POSTs
 * only the prompt and session ID, with a bearer token, to the Generate endpoint. The reply is
 * handled by content type: a zip is extracted, a single image is saved, and JSON lists files as
 * base64 or cache keys, or signals that FetchOutputImagesAsync must call GetImages. Failures come
 * back as an unsuccessful PhotoOpsResult rather than an exception; ProcessImageAsync turns that
 * back into an exception for the single-image case.
 */
using System.IO.Compression;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using dalnefen.Toolkit;

namespace WhisperUI.Services;

/// <summary>
/// Implementation of photo operations/editing service using AI
/// Sends images to the remote API and receives the processed images
/// </summary>
public class AIPhotoOpsService : IAIPhotoOpsService
{
    private readonly ICustomEvent customEvent;
    /// <summary>
    /// Records each prompt, the result message or the error text, so the history mirrors every call
    /// made through this instance.
    /// </summary>
    private readonly AIConversationHelper conversationHelper;
    /// <summary>
    /// One client per service instance. Its Authorization header is set on DefaultRequestHeaders
    /// during each ProcessImagesAsync call, and FetchOutputImagesAsync relies on that same header.
    /// </summary>
    private readonly HttpClient httpClient;
    /// <summary>
    /// Recomputed on every access from the configured host. Trimming the trailing slash avoids a
    /// double slash, e.g. a host ending in "x/" gives "x/api/PhotoOps/Generate".
    /// </summary>
    private static string API_ENDPOINT => AppGlobalSettings.AIPhotoOpsHost.TrimEnd('/') + "/api/PhotoOps/Generate";
    private static string API_GET_IMAGES_ENDPOINT => AppGlobalSettings.AIPhotoOpsHost.TrimEnd('/') + "/api/PhotoOps/GetImages";

    public AIPhotoOpsService(ICustomEvent customEvent)
    {
        this.customEvent = customEvent;
        conversationHelper = new AIConversationHelper("Process the image according to the user's request.");
        httpClient = new HttpClient();
        // Applies to every request sent through this client, including the GetImages call.
        httpClient.Timeout = TimeSpan.FromMinutes(10); // Image processing may take longer
    }

    public AIConversationHelper ConversationHelper => conversationHelper;

    /// <summary>
    /// Wraps a single path in a list and returns only the first output's path; any further outputs
    /// in the result are dropped.
    /// </summary>
    public async Task<string> ProcessImageAsync(string imageFilePath, string userPrompt)
    {
        // Single-image wrapper around the multi-image method
        var result = await ProcessImagesAsync(new List<string> { imageFilePath }, userPrompt);
        if (result.Success && result.OutputFiles.Count > 0)
        {
            return result.OutputFiles[0].FilePath;
        }
        // Also reached when the call succeeded but produced no outputs; the result's message is
        // used when present.
        throw new InvalidOperationException(result.Message ?? "Image processing failed");
    }

    public async Task<PhotoOpsResult> ProcessImagesAsync(List<string> imageFilePaths, string userPrompt, string? sessionId = null, CancellationToken cancellationToken = default)
    {
        using var op = customEvent.StartOp("AIPhotoOpsService_ProcessImagesAsync");
        try
        {
            // A null or empty list and an empty prompt are rejected together. Like every other
            // exception below, this ends in the catch block and a failed result.
            if (imageFilePaths == null || imageFilePaths.Count == 0 || userPrompt.IsEmptyItems())
            {
                throw new ArgumentException("At least one image file path and user prompt are required");
            }

            // Validate all files exist
            foreach (var imagePath in imageFilePaths)
            {
                // Every path is checked before anything is cached, so one missing file stops the
                // call with nothing uploaded.
                if (!File.Exists(imagePath))
                {
                    throw new FileNotFoundException($"Image file not found: {imagePath}");
                }
            }

            // Track operation details
            op.AddUpdate("user_prompt", userPrompt);
            op.AddUpdate("image_count", imageFilePaths.Count.ToString());

            // Add user message to conversation history
            conversationHelper.AddMessage("user", userPrompt);

            // Generate or use existing session ID
            sessionId ??= Guid.NewGuid().ToString("N");

            // Create cache and finder for file storage
            var cache = new GCPGlobalCache();
            // Two stores are used: the cache receives the raw image bytes and this finder receives
            // the metadata JSON.
            var finder = MoviesFinder.FinderServiceX.Create();

            // Process all files and create metadata
            var filesMetadata = new PhotoOpsFilesMetadata
            {
                Files = new List<PhotoOpsFileMetadataItem>()
            };

            // A session ID has been generated at this point if the caller gave none. Each file is
            // read fully into memory and stored under a key made from the session ID and a fresh
            // GUID, with a one-day lifetime, so duplicate names never collide. For example, two
            // inputs both named a.jpg get two different keys and two metadata items named a.jpg.
            foreach (var imagePath in imageFilePaths)
            {
                var imageBytes = await File.ReadAllBytesAsync(imagePath);
                var imageFileName = Path.GetFileName(imagePath);
                
                // Generate unique cache key for this file
                var fileCacheKey = $"IXREVIK_PhotoOps_FILE_{sessionId}_{Guid.NewGuid():N}";
                
                // Store file in cache
                await cache.SetValueAsync(fileCacheKey, imageBytes, TimeSpan.FromDays(1));
                
                // Add to metadata
                filesMetadata.Files.Add(new PhotoOpsFileMetadataItem
                {
                    CacheKey = fileCacheKey,
                    FileName = imageFileName
                });
                
                // The counter is read after the Add, so the logged entries are numbered from 1.
                op.AddUpdate($"input_file_{filesMetadata.Files.Count}", $"{imageFileName} ({imageBytes.Length} bytes) -> {fileCacheKey}");
                
                // Clear bytes from memory
                imageBytes = null;
            }

            // Store metadata in finder
            var metadataKey = "IXREVIK_PhotoOps_MetadataINPUT_" + sessionId;
            // The request body built below holds only the prompt and session ID, so the input
            // files are referenced through the keys listed in this metadata entry.
            await finder.SetValueAsync(metadataKey, filesMetadata.ToJSONString());
            
            op.AddUpdate("session_id", sessionId);
            op.AddUpdate("metadata_key", metadataKey);

            // Prepare request with session ID
            var request = new PhotoOpsRequest
            {
                Prompt = userPrompt,
                SessionId = sessionId
            };

            // Get API token
            var apiToken = await IxreVikApiTokenService.GetApiTokenAsync();
            // A null or empty token is turned into an exception before any HTTP call is made.
            if (string.IsNullOrEmpty(apiToken))
            {
                throw new InvalidOperationException("Failed to obtain API token for PhotoOps service");
            }

            // Set authentication header
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiToken);
            // The header persists on the shared client, so it also authorises the GetImages
            // request in FetchOutputImagesAsync.
            op.AddUpdate("token_obtained", "true");

            // Prepare request body
            var requestJson = JsonSerializer.Serialize(request);
            var content = new StringContent(requestJson, Encoding.UTF8, "application/json");

            // Checked once before sending; the token is also passed to PostAsync, but the response
            // reads below do not receive it.
            cancellationToken.ThrowIfCancellationRequested();

            // Send request to the API
            var response = await httpClient.PostAsync(API_ENDPOINT, content, cancellationToken);
            
            // Get response content type
            var contentType = response.Content.Headers.ContentType?.MediaType ?? "";
            // The status and media type are logged before the success check, so they are recorded
            // for failed calls too.
            op.AddUpdate("response_status", response.StatusCode.ToString());
            op.AddUpdate("response_content_type", contentType);

            // The server's error body is read and placed in the exception message, which then
            // becomes the result's Message.
            if (!response.IsSuccessStatusCode)
            {
                var errorContent = await response.Content.ReadAsStringAsync();
                throw new HttpRequestException($"API error ({response.StatusCode}): {errorContent}");
            }

            // Starts out marked successful; every later failure throws instead, and the catch
            // block returns a new failed result.
            var result = new PhotoOpsResult
            {
                Success = true,
                SessionId = sessionId,
                OutputFiles = new List<PhotoOpsOutputFile>()
            };

            // Handle different response types
            var contentDisposition = response.Content.Headers.ContentDisposition;
            // The Content-Disposition file name is often quoted, so the quotes are stripped;
            // without that header the name is empty and fallbacks are used later.
            var suggestedFileName = contentDisposition?.FileName?.Trim('"') ?? "";

            // Checked before the image branch, so a zip is recognised by its .zip file name even
            // when the content type does not say zip.
            if (contentType.Contains("zip") || suggestedFileName.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
            {
                // Handle zip file with multiple outputs
                var zipBytes = await response.Content.ReadAsByteArrayAsync();
                
                // Each extraction gets its own folder named from the session ID and the local time
                // to the second.
                var tempDir = Path.Combine(Path.GetTempPath(), $"PhotoOps_{sessionId}_{DateTime.Now:yyyyMMddHHmmss}");
                Directory.CreateDirectory(tempDir);
                
                // The zip itself goes directly into the temp root, not the extraction folder, and
                // is deleted once it has been read.
                var zipPath = Path.Combine(Path.GetTempPath(), GetLocalFileName(suggestedFileName, $"output_{sessionId}.zip"));
                await File.WriteAllBytesAsync(zipPath, zipBytes);
                
                // Extract zip
                using (var archive = System.IO.Compression.ZipFile.OpenRead(zipPath))
                {
                    // Entries of length 0, such as directory entries and empty files, are skipped.
                    // entry.Name is only the last path segment, so nested entries land flat in
                    // tempDir and a repeated name overwrites the earlier file.
                    foreach (var entry in archive.Entries)
                    {
                        if (entry.Length > 0)
                        {
                            var extractPath = Path.Combine(tempDir, entry.Name);
                            entry.ExtractToFile(extractPath, true);
                            
                            // The extracted file is read back so the result carries both its path
                            // and its bytes.
                            var fileBytes = await File.ReadAllBytesAsync(extractPath);
                            // The zip gives no per-entry content type, so it is guessed from the
                            // extension, e.g. ".JPG" gives image/jpeg.
                            var outputContentType = GetContentTypeFromExtension(Path.GetExtension(entry.Name));
                            
                            result.OutputFiles.Add(new PhotoOpsOutputFile
                            {
                                FilePath = extractPath,
                                FileName = entry.Name,
                                ContentType = outputContentType,
                                Size = fileBytes.Length,
                                Bytes = fileBytes
                            });
                        }
                    }
                }
                
                // Failures to delete the temporary zip are ignored so that they cannot turn a
                // successful extraction into an error.
                try { File.Delete(zipPath); } catch { }
                
                op.AddUpdate("output_type", "zip");
                op.AddUpdate("output_count", result.OutputFiles.Count.ToString());
                result.Message = $"Extracted {result.OutputFiles.Count} file(s) from zip";
            }
            else if (contentType.StartsWith("image/"))
            {
                // Single image returned directly
                var outputBytes = await response.Content.ReadAsByteArrayAsync();
                
                // For example, image/jpeg gives ".jpg", while an unlisted type such as image/tiff
                // falls back to ".png".
                var outputExtension = GetExtensionFromContentType(contentType);
                // The server's file name wins when usable; otherwise a timestamped name is used,
                // e.g. processed_ followed by the time and ".jpg".
                var outputFileName = GetLocalFileName(suggestedFileName, $"processed_{DateTime.Now:yyyyMMddHHmmss}{outputExtension}");
                
                var outputPath = Path.Combine(Path.GetTempPath(), outputFileName);
                await File.WriteAllBytesAsync(outputPath, outputBytes);
                
                result.OutputFiles.Add(new PhotoOpsOutputFile
                {
                    FilePath = outputPath,
                    FileName = outputFileName,
                    ContentType = contentType,
                    Size = outputBytes.Length,
                    Bytes = outputBytes
                });
                
                op.AddUpdate("output_type", "single_image");
                op.AddUpdate("output_size", outputBytes.Length.ToString());
                result.Message = "Image processed successfully";
            }
            else if (contentType.Contains("json"))
            {
                // JSON response with file details
                var jsonResponse = await response.Content.ReadAsStringAsync();
                // Matching is case-insensitive, so both camelCase and PascalCase JSON fields bind
                // to the DTO properties.
                var multiResult = JsonSerializer.Deserialize<PhotoOpsMultiResponse>(jsonResponse, new JsonSerializerOptions 
                { 
                    PropertyNameCaseInsensitive = true 
                });
                
                // Three outcomes are possible: a file list is used directly; an empty list with
                // status "completed" and a positive OutputCount triggers a GetImages fetch;
                // anything else is an error.
                if (multiResult?.Files != null && multiResult.Files.Count > 0)
                {
                    foreach (var file in multiResult.Files)
                    {
                        byte[]? outputBytes = null;
                        
                        // Inline base64 takes precedence; the cache key is used only when no
                        // base64 content is present.
                        if (file.Base64Content.IsNotEmptyItems())
                        {
                            // Content returned as base64
                            outputBytes = Convert.FromBase64String(file.Base64Content);
                        }
                        else if (file.CacheKey.IsNotEmptyItems())
                        {
                            // Content in cache
                            outputBytes = await cache.GetValueAsync(file.CacheKey);
                        }
                        
                        // Entries with no bytes are skipped, and the fallback name is numbered
                        // from the current output count. For example, if the first entry is empty,
                        // the second becomes output_1 plus its extension.
                        if (outputBytes != null && outputBytes.Length > 0)
                        {
                            // A null ContentType falls to the default arm of the switch and gives
                            // ".png", matching the "image/png" default used for the stored type.
                            var outputFileName = GetLocalFileName(file.FileName, $"output_{result.OutputFiles.Count + 1}{GetExtensionFromContentType(file.ContentType)}");
                            
                            var outputPath = Path.Combine(Path.GetTempPath(), outputFileName);
                            await File.WriteAllBytesAsync(outputPath, outputBytes);
                            
                            result.OutputFiles.Add(new PhotoOpsOutputFile
                            {
                                FilePath = outputPath,
                                FileName = outputFileName,
                                ContentType = file.ContentType ?? "image/png",
                                Size = outputBytes.Length,
                                Bytes = outputBytes
                            });
                        }
                        
                        outputBytes = null; // Clear memory
                    }
                    
                    // These log values are written only on this branch; the fetch branch logs its
                    // own count inside FetchOutputImagesAsync.
                    op.AddUpdate("output_type", "multi_json");
                    op.AddUpdate("output_count", result.OutputFiles.Count.ToString());
                    result.Message = $"Processed {result.OutputFiles.Count} output file(s)";
                }
                else if (multiResult?.Status == "completed" && multiResult.OutputCount > 0)
                {
                    // API returned metadata but we need to fetch the actual output images
                    // Call GetImages endpoint to retrieve outputs
                    result = await FetchOutputImagesAsync(sessionId, op);
                }
                else
                {
                    // The whole JSON body is included in the message so that it ends up in the
                    // failed result.
                    throw new InvalidOperationException($"Unexpected JSON response: {jsonResponse}");
                }
            }
            else
            {
                // Any other media type, including an empty one when the header is missing, ends
                // here.
                throw new InvalidOperationException($"Unexpected content type: {contentType}");
            }

            // Add assistant response to conversation history
            conversationHelper.AddMessage("assistant", result.Message);

            // The fetch branch replaces result entirely, so this count and the history entry above
            // use its "Retrieved" message.
            op.AddUpdate("total_outputs", result.OutputFiles.Count.ToString());
            return result;
        }
        catch (Exception ex)
        {
            // The exception is not rethrown. SessionId in the returned result is the caller's
            // value, which may be null, when the failure came before an ID was generated.
            op.AddUpdate("error", ex.Message);
            
            // Add error to conversation history
            conversationHelper.AddMessage("system", $"Processing error: {ex.Message}");
            
            XamarinExtension.TrackError(ex);
            // Callers must check Success, because this method reports errors through the returned
            // result.
            return new PhotoOpsResult
            {
                Success = false,
                SessionId = sessionId,
                Message = ex.Message
            };
        }
    }

    /// <summary>
    /// Retrieves output images from the API using session ID
    /// </summary>
    private async Task<PhotoOpsResult> FetchOutputImagesAsync(string sessionId, dynamic op)
    {
        // Called when the Generate reply reports completed outputs without listing them. It uses
        // the session ID to request them from GetImages and builds a fresh result with the same
        // per-file handling as the JSON branch.
        var cache = new GCPGlobalCache();
        
        // Build URL for GetImages endpoint
        var getImagesUrl = $"{API_GET_IMAGES_ENDPOINT}?sessionId={Uri.EscapeDataString(sessionId)}";
        
        // Sent without a cancellation token and with whatever Authorization header the shared
        // client currently holds.
        var response = await httpClient.GetAsync(getImagesUrl);
        
        if (!response.IsSuccessStatusCode)
        {
            var errorContent = await response.Content.ReadAsStringAsync();
            throw new HttpRequestException($"GetImages API error ({response.StatusCode}): {errorContent}");
        }
        
        // A success status with a null or fileless body yields a successful result with zero
        // outputs rather than an error.
        var jsonResponse = await response.Content.ReadAsStringAsync();
        var multiResult = JsonSerializer.Deserialize<PhotoOpsMultiResponse>(jsonResponse, new JsonSerializerOptions 
        { 
            PropertyNameCaseInsensitive = true 
        });
        
        var result = new PhotoOpsResult
        {
            Success = true,
            SessionId = sessionId,
            OutputFiles = new List<PhotoOpsOutputFile>()
        };
        
        if (multiResult?.Files != null)
        {
            foreach (var file in multiResult.Files)
            {
                byte[]? outputBytes = null;
                
                // Base64 content is preferred over the cache key here too.
                if (file.Base64Content.IsNotEmptyItems())
                {
                    // Content returned as base64
                    outputBytes = Convert.FromBase64String(file.Base64Content);
                }
                else if (file.CacheKey.IsNotEmptyItems())
                {
                    // Content in cache - retrieve it
                    outputBytes = await cache.GetValueAsync(file.CacheKey);
                }
                
                // As in the JSON branch, empty entries are skipped and fallback names are numbered
                // by the outputs actually saved.
                if (outputBytes != null && outputBytes.Length > 0)
                {
                    var outputFileName = GetLocalFileName(file.FileName, $"output_{result.OutputFiles.Count + 1}{GetExtensionFromContentType(file.ContentType)}");
                    
                    var outputPath = Path.Combine(Path.GetTempPath(), outputFileName);
                    await File.WriteAllBytesAsync(outputPath, outputBytes);
                    
                    result.OutputFiles.Add(new PhotoOpsOutputFile
                    {
                        FilePath = outputPath,
                        FileName = outputFileName,
                        ContentType = file.ContentType ?? "image/png",
                        Size = outputBytes.Length,
                        Bytes = outputBytes
                    });
                }
                
                outputBytes = null; // Clear memory
            }
        }
        
        result.Message = $"Retrieved {result.OutputFiles.Count} output file(s)";
        // op is dynamic, so this AddUpdate call is bound at run time against the operation object
        // passed in.
        op.AddUpdate("fetched_outputs", result.OutputFiles.Count.ToString());
        
        return result;
    }
    
    /// <summary>
    /// Keeps only the final path segment of a supplied name so the output is written directly in
    /// the temp folder. For example, "../x.png" becomes "x.png", while null, whitespace, "." or
    /// ".." produce the fallback.
    /// </summary>
    private static string GetLocalFileName(string? fileName, string fallback)
    {
        var name = Path.GetFileName(fileName ?? string.Empty);
        return string.IsNullOrWhiteSpace(name) || name == "." || name == ".." ? fallback : name;
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "image/JPEG", null or any unlisted type map to
    /// ".png".
    /// </summary>
    private static string GetExtensionFromContentType(string contentType) => contentType switch
    {
        "image/jpeg" => ".jpg",
        "image/png" => ".png",
        "image/gif" => ".gif",
        "image/webp" => ".webp",
        "image/bmp" => ".bmp",
        _ => ".png"
    };

    /// <summary>
    /// Lowercases first, so ".JPEG" and ".jpeg" both give image/jpeg; a null extension or an
    /// unlisted one gives image/png.
    /// </summary>
    private static string GetContentTypeFromExtension(string extension) => extension?.ToLowerInvariant() switch
    {
        ".jpg" or ".jpeg" => "image/jpeg",
        ".png" => "image/png",
        ".gif" => "image/gif",
        ".webp" => "image/webp",
        ".bmp" => "image/bmp",
        _ => "image/png"
    };

    // Request/Response DTOs
    private class PhotoOpsRequest
    {
        public string? Prompt { get; set; }
        public string? SessionId { get; set; }
    }

    /// <summary>
    /// Serialized with ToJSONString and stored under the session metadata key; each item links one
    /// cache key to its original file name.
    /// </summary>
    private class PhotoOpsFilesMetadata
    {
        public List<PhotoOpsFileMetadataItem> Files { get; set; } = new();
    }

    private class PhotoOpsFileMetadataItem
    {
        public string? CacheKey { get; set; }
        public string? FileName { get; set; }
    }

    /// <summary>
    /// Shape of the JSON reply from both Generate and GetImages; Files drives direct output, while
    /// Status and OutputCount decide whether a GetImages fetch is needed.
    /// </summary>
    private class PhotoOpsMultiResponse
    {
        public string? SessionId { get; set; }
        public string? Status { get; set; }
        public int OutputCount { get; set; }
        public int FileCount { get; set; }
        public List<PhotoOpsFileOutput>? Files { get; set; }
    }

    private class PhotoOpsFileOutput
    {
        public string? FileName { get; set; }
        /// <summary>
        /// Read only when Base64Content is empty, and then looked up in the same cache used for the
        /// inputs.
        /// </summary>
        public string? CacheKey { get; set; }
        public int Size { get; set; }
        public string? ContentType { get; set; }
        public string? Base64Content { get; set; } // For small outputs returned directly
    }
}
