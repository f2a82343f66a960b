/*
 * Performs OCR by sending an image to the chatbot service as a single attachment, with a system
 * prompt that names the target language when its code is known. Image paths are read into bytes
 * and passed to the byte-based method, which also picks a MIME type from the file extension.
 * Language codes and names come from a translator API and sit in a static cache for 24 hours that
 * every instance shares; the constructor starts filling it in the background. When the API call
 * fails, a fixed list of twenty codes is returned and the cache is left as it was.
 */
using dalnefen.Toolkit14;
using SCORPIOXINC.Toolkit.Std;
using System.Net.Http;
using System.Text.Json;

namespace WhisperUI.Services
{
    /// <summary>
    /// Service for performing AI-powered OCR (Optical Character Recognition) on images
    /// </summary>
    public class AIOCRService : IOCRService, IDisposable
    {
        private readonly ICustomEvent customEvent;
        private readonly IChatbotService chatbotService;
        /// <summary>
        /// Static, so one list and one expiry serve every instance; a null list or a past expiry
        /// sends the next GetSupportedLanguagesAsync call to the API.
        /// </summary>
        private static List<(string Code, string Name, string NativeName)>? _cachedLanguages;
        private static DateTime _languagesCacheExpiry = DateTime.MinValue;

        /// <summary>
        /// Starts GetSupportedLanguagesAsync on a thread-pool task without awaiting it, so
        /// construction never waits on the network; any exception is swallowed, and a later OCR
        /// call fetches the list itself if the preload has not finished.
        /// </summary>
        public AIOCRService(ICustomEvent customEvent, IChatbotService chatbotService)
        {
            this.customEvent = customEvent;
            this.chatbotService = chatbotService;

            // Preload languages cache in background
            _ = Task.Run(async () =>
            {
                try
                {
                    await GetSupportedLanguagesAsync();
                }
                catch
                {
                    // Silently ignore if preload fails
                }
            });
        }

        /// <summary>
        /// Rejects a missing file with FileNotFoundException, then passes the bytes and only the
        /// file name to ExtractTextFromImageBytesAsync, whose extension check sets the MIME type.
        /// Failures go to XamarinExtension.TrackError and are rethrown with their original stack.
        /// </summary>
        public async Task<string> ExtractTextFromImageAsync(string imagePath, string language = "eng")
        {
            using var op = customEvent.StartOp("AIOCRService_ExtractTextFromImageAsync");

            try
            {
                if (!File.Exists(imagePath))
                    throw new FileNotFoundException($"Image file not found: {imagePath}");

                // Read image bytes
                var imageBytes = await File.ReadAllBytesAsync(imagePath);

                // Use the common method for actual OCR processing
                return await ExtractTextFromImageBytesAsync(imageBytes, Path.GetFileName(imagePath), language);
            }
            catch (Exception ex)
            {
                op.AddUpdate("error", ex.Message);
                XamarinExtension.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Extract text from image bytes using AI
        /// </summary>
        /// <param name="imageBytes">The image file bytes</param>
        /// <param name="fileName">The original file name (used for MIME type detection)</param>
        /// <param name="language">Optional language code (e.g., "en", "es", "fr", "de", "ja", "ko", "zh-Hans")</param>
        /// <returns>Extracted text from the image</returns>
        public async Task<string> ExtractTextFromImageBytesAsync(byte[] imageBytes, string fileName, string language = "eng")
        {
            using var op = customEvent.StartOp("AIOCRService_ExtractTextFromImageBytesAsync");

            try
            {
                if (imageBytes == null || imageBytes.Length == 0)
                    throw new ArgumentException("Image bytes cannot be null or empty");

                op.AddUpdate("file_name", fileName);
                op.AddUpdate("image_size", imageBytes.Length.ToString());

                op.AddUpdate("language", language);

                // Get language name from API (cached)
                var languages = await GetLanguagesWithNamesAsync();
                // FirstOrDefault on value tuples yields a tuple of nulls when nothing matches, so
                // a null Code marks an unknown language and selects the generic prompt. An empty
                // cache ends here too, because GetLanguagesWithNamesAsync then returns an empty
                // list.
                var langInfo = languages.FirstOrDefault(l => l.Code == language);
                var languageName = langInfo.Code != null ? langInfo.Name : "the original language";
                op.AddUpdate("language_name", languageName);

                // Prepare system message for OCR task
                var systemMessage = langInfo.Code != null
                    ? $"You are AI OCR Assistant. Extract all text from the image in {languageName}."
                    : "You are AI OCR Assistant. Extract all text from the image.";

                // Determine MIME type from file extension
                var extension = Path.GetExtension(fileName).ToLowerInvariant();
                string contentType;
                // Maps the lower-cased extension, so "scan.JPG" gives "image/jpeg"; any other
                // extension, such as ".webp", or none at all, is sent as "image/png".
                switch (extension)
                {
                    case ".jpg":
                    case ".jpeg":
                        contentType = "image/jpeg";
                        break;
                    case ".png":
                        contentType = "image/png";
                        break;
                    case ".gif":
                        contentType = "image/gif";
                        break;
                    case ".bmp":
                        contentType = "image/bmp";
                        break;
                    case ".tiff":
                    case ".tif":
                        contentType = "image/tiff";
                        break;
                    default:
                        contentType = "image/png";
                        break;
                }

                // Prepare attachments
                var attachments = new List<(string fileName, byte[] fileByes, string contentType)>
                {
                    (fileName, imageBytes, contentType)
                };

                // Call AI service with the image
                var result = await chatbotService.SendCompletionAsync(
                    "OCR this image",
                    systemMessage,
                    attachments,
                    true);

                op.AddUpdate("result_length", result.Length.ToString());

                return result;
            }
            catch (Exception ex)
            {
                op.AddUpdate("error", ex.Message);
                XamarinExtension.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Array Contains uses ordinal equality, so "zh-hans" is not found when the list holds
        /// "zh-Hans". The list is whichever of cache, API or fallback GetSupportedLanguagesAsync
        /// reaches.
        /// </summary>
        public async Task<bool> IsLanguageSupportedAsync(string languageCode)
        {
            var supportedLanguages = await GetSupportedLanguagesAsync();
            return supportedLanguages.Contains(languageCode);
        }

        /// <summary>
        /// Lower-case property names let System.Text.Json, which matches case-sensitively by
        /// default, bind JSON keys such as "code" and "nativeName" directly.
        /// </summary>
        private class LanguageInfo
        {
            public string code { get; set; }
            public string name { get; set; }
            public string nativeName { get; set; }
            public string dir { get; set; }
        }

        public async Task<string[]> GetSupportedLanguagesAsync()
        {
            // Fetch from API asynchronously
            try
            {
                if (_cachedLanguages != null && DateTime.UtcNow < _languagesCacheExpiry)
                {
                    return _cachedLanguages.Select(l => l.Code).ToArray();
                }

                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromSeconds(10);
                    // A new HttpClient with a 10-second limit is made per fetch; a timeout or
                    // network error lands in the empty catch and yields the fallback list. TrimEnd
                    // keeps a host ending in a slash from producing a double slash.
                    var response = await httpClient.GetAsync(AppGlobalSettings.TranslatorApiHost.TrimEnd('/') + "/api/Translator/GetLanguageNames");

                    if (response.IsSuccessStatusCode)
                    {
                        var json = await response.Content.ReadAsStringAsync();
                        var languages = JsonSerializer.Deserialize<List<LanguageInfo>>(json);

                        if (languages != null)
                        {
                            _cachedLanguages = languages.Select(l => (l.code, l.name, l.nativeName)).ToList();
                            _languagesCacheExpiry = DateTime.UtcNow.AddHours(24); // Cache for 24 hours
                            var codes = _cachedLanguages.Select(l => l.Code).ToArray();

                            return codes;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached on a non-success status, a JSON body of null, or any exception. These codes
            // are not cached, so _cachedLanguages keeps its earlier value or stays null, and the
            // next call tries the API again.
            var languages2 = new[]
            {
                "en", "zh-Hans", "zh-Hant", "ja", "ko",
                "es", "fr", "de", "ru", "ar",
                "hi", "pt", "it", "nl", "pl",
                "tr", "vi", "th", "id", "cs"
            };
            return languages2;
        }

        public async Task<List<(string Code, string Name, string NativeName)>> GetLanguagesWithNamesAsync()
        {
            // Ensure cache is populated
            await GetSupportedLanguagesAsync();
            // Returns the cached tuples, so after a failed refresh this can be the expired list
            // from an earlier fetch, or an empty list if no fetch has succeeded.
            return _cachedLanguages ?? new List<(string Code, string Name, string NativeName)>();
        }

        public void Dispose()
        {
            // Nothing to dispose
        }
    }
}
