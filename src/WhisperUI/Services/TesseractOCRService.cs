/*
 * Runs Tesseract OCR on image files or in-memory image bytes, and lists the OCR languages
 * installed in tessdata along with their names. One TesseractEngine is kept for the current
 * language, and it is rebuilt whenever a call asks for a different one, so the extraction methods
 * and InitializeEngine share the engine and currentLanguage fields. Language listing scans
 * tessdata for .traineddata files and names each one from the remote language list, the
 * LanguageNames table, or the code itself. The scan result and the remote list sit in static
 * caches shared by all instances, kept for one hour and seven days respectively.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Tesseract;

namespace WhisperUI.Services
{
    /// <summary>
    /// The service owns one TesseractEngine at a time; InitializeEngine replaces it and Dispose
    /// releases whichever one is current.
    /// </summary>
    public class TesseractOCRService : IOCRService, IDisposable
    {
        /// <summary>
        /// This is the install folder of the running app package, and it is resolved on every
        /// access, as is tessdata below.
        /// </summary>
        private static System.String appxFolder => global::Windows.ApplicationModel.Package.Current.InstalledLocation.Path;

        /// <summary>
        /// The engine loads its language data from this folder, and both IsLanguageSupportedAsync
        /// and the language scan look for &lt;code&gt;.traineddata files here.
        /// </summary>
        internal static string tessdata => global::System.IO.Path.Combine(appxFolder, "tessdata");
        private readonly dalnefen.Toolkit14.ICustomEvent customEvent;
        /// <summary>
        /// The constructor's InitializeEngine call sets this field and throws if that fails, so the
        /// extraction code can use it with the null-forgiving operator.
        /// </summary>
        private TesseractEngine? engine;
        /// <summary>
        /// This is the language the current engine was built with; each request's language is
        /// compared against it to decide whether to rebuild.
        /// </summary>
        private string currentLanguage = "eng";

        // Cache discovered languages
        private static Dictionary<string, (string nativeName, string englishName)>? _discoveredLanguages;
        /// <summary>
        /// UTC time when _discoveredLanguages was filled; together with CacheDuration it keeps a
        /// scan result valid for one hour across all instances.
        /// </summary>
        private static DateTime _languagesCacheTime = DateTime.MinValue;
        private static readonly TimeSpan CacheDuration = TimeSpan.FromHours(1);

        // Cache API languages
        private static List<ApiLanguageInfo>? _apiLanguages;
        /// <summary>
        /// UTC time when the remote list was stored; GetApiLanguagesAsync treats the list as fresh
        /// for seven days, which is separate from CacheDuration.
        /// </summary>
        private static DateTime _apiLanguagesCacheTime = DateTime.MinValue;

        // English names for Tesseract language codes
        private static readonly Dictionary<string, string> LanguageNames = new()
        {
            { "eng", "English" },
            { "chi_sim", "Chinese (Simplified)" },
            { "chi_tra", "Chinese (Traditional)" },
            { "jpn", "Japanese" },
            { "kor", "Korean" },
            { "spa", "Spanish" },
            { "fra", "French" },
            { "deu", "German" },
            { "rus", "Russian" },
            { "ara", "Arabic" },
            { "hin", "Hindi" },
            { "por", "Portuguese" },
            { "ita", "Italian" },
            { "nld", "Dutch" },
            { "pol", "Polish" },
            { "tur", "Turkish" },
            { "vie", "Vietnamese" },
            { "tha", "Thai" },
            { "ind", "Indonesian" },
            { "ces", "Czech" },
            { "ukr", "Ukrainian" },
            { "swe", "Swedish" },
            { "nor", "Norwegian" },
            { "dan", "Danish" },
            { "fin", "Finnish" },
            { "hun", "Hungarian" },
            { "ron", "Romanian" },
            { "bul", "Bulgarian" },
            { "hrv", "Croatian" },
            { "slk", "Slovak" },
            { "slv", "Slovenian" },
            { "lit", "Lithuanian" },
            { "lav", "Latvian" },
            { "est", "Estonian" },
            { "heb", "Hebrew" },
            { "ben", "Bengali" },
            { "tam", "Tamil" },
            { "tel", "Telugu" },
            { "mar", "Marathi" },
            { "kan", "Kannada" },
            { "mal", "Malayalam" },
            { "guj", "Gujarati" },
            { "ori", "Oriya" },
            { "pan", "Punjabi" },
            { "urd", "Urdu" },
            { "fas", "Persian" },
            { "pus", "Pashto" },
            { "swa", "Swahili" },
            { "afr", "Afrikaans" },
            { "sqi", "Albanian" },
            { "eus", "Basque" },
            { "bel", "Belarusian" },
            { "bos", "Bosnian" },
            { "cat", "Catalan" },
            { "ceb", "Cebuano" },
            { "glg", "Galician" },
            { "gle", "Irish" },
            { "isl", "Icelandic" },
            { "kaz", "Kazakh" },
            { "khm", "Khmer" },
            { "lao", "Lao" },
            { "mkd", "Macedonian" },
            { "msa", "Malay" },
            { "mlt", "Maltese" },
            { "mon", "Mongolian" },
            { "mya", "Burmese" },
            { "nep", "Nepali" },
            { "sin", "Sinhala" },
            { "srp", "Serbian" },
            { "tat", "Tatar" },
            { "uzb", "Uzbek" },
            { "cym", "Welsh" },
            { "xho", "Xhosa" },
            { "yid", "Yiddish" },
            { "zul", "Zulu" }
        };

        // Language code mappings from API to Tesseract codes
        private static readonly Dictionary<string, string> ApiToTesseractMapping = new()
        {
            { "en", "eng" },
            { "fr", "fra" },
            { "de", "deu" },
            { "es", "spa" },
            { "it", "ita" },
            { "pt", "por" },
            { "ru", "rus" },
            { "zh-Hans", "chi_sim" },
            { "zh-Hant", "chi_tra" },
            { "ja", "jpn" },
            { "ko", "kor" },
            { "ar", "ara" },
            { "hi", "hin" },
            { "bn", "ben" },
            { "pa", "pan" },
            { "ta", "tam" },
            { "te", "tel" },
            { "mr", "mar" },
            { "gu", "guj" },
            { "kn", "kan" },
            { "ml", "mal" },
            { "or", "ori" },
            { "fa", "fas" },
            { "ur", "urd" },
            { "tr", "tur" },
            { "th", "tha" },
            { "vi", "vie" },
            { "id", "ind" },
            { "ms", "msa" },
            { "fil", "fil" }, // Note: Filipino might not be available
            { "my", "mya" },
            { "km", "khm" },
            { "lo", "lao" },
            { "si", "sin" },
            { "ne", "nep" },
            { "he", "heb" },
            { "pl", "pol" },
            { "nl", "nld" },
            { "sv", "swe" },
            { "da", "dan" },
            { "nb", "nor" },
            { "fi", "fin" },
            { "cs", "ces" },
            { "sk", "slk" },
            { "hu", "hun" },
            { "ro", "ron" },
            { "bg", "bul" },
            { "hr", "hrv" },
            { "sl", "slv" },
            { "lt", "lit" },
            { "lv", "lav" },
            { "et", "est" },
            { "uk", "ukr" },
            { "sq", "sqi" },
            { "mk", "mkd" },
            { "sr-Cyrl", "srp" },
            { "sr-Latn", "srp_latn" },
            { "el", "ell" },
            { "ka", "kat" },
            { "hy", "hye" },
            { "az", "aze" },
            { "kk", "kaz" },
            { "ky", "kir" },
            { "uz", "uzb" },
            { "tt", "tat" },
            { "mn-Cyrl", "mon" },
            { "is", "isl" },
            { "mt", "mlt" },
            { "ga", "gle" },
            { "cy", "cym" },
            { "eu", "eus" },
            { "gl", "glg" },
            { "ca", "cat" },
            { "af", "afr" },
            { "sw", "swa" },
            { "am", "amh" },
            { "ti", "tir" },
            { "so", "som" },
            { "zu", "zul" },
            { "xh", "xho" },
            { "yo", "yor" },
            { "ig", "ibo" },
            { "ha", "hau" }
        };

        /// <summary>
        /// Holds one entry of the remote language list. The property names are lowercase to match
        /// the JSON keys, because JsonSerializer with default options matches names
        /// case-sensitively.
        /// </summary>
        private class ApiLanguageInfo
        {
            public string code { get; set; } = "";
            public string name { get; set; } = "";
            public string nativeName { get; set; } = "";
            public string dir { get; set; } = "";
        }

        public TesseractOCRService(dalnefen.Toolkit14.ICustomEvent customEvent)
        {
            this.customEvent = customEvent;
            // This runs synchronously, so construction throws InvalidOperationException when the
            // English data cannot be loaded from tessdata.
            InitializeEngine("eng"); // Initialize with English by default

            // Start loading API languages in background
            _ = Task.Run(async () =>
            {
                // A fire-and-forget prefetch that warms the static remote-list cache for later
                // language listings; nothing awaits it and any exception is swallowed.
                try
                {
                    await GetApiLanguagesAsync();
                }
                catch { }
            });
        }

        /// <summary>
        /// The new engine is built before the old one is disposed, so if construction fails, the
        /// previous engine and currentLanguage stay in effect and the error surfaces wrapped in
        /// InvalidOperationException.
        /// </summary>
        private void InitializeEngine(string language)
        {
            try
            {
                // Initialize new engine with specified language
                var newEngine = new TesseractEngine(tessdata, language, EngineMode.Default);

                // Dispose existing engine if any
                engine?.Dispose();

                // engine and currentLanguage are updated together so that the extraction methods'
                // language check matches the loaded engine.
                engine = newEngine;
                currentLanguage = language;
            }
            catch (System.Exception ex)
            {
                throw new System.InvalidOperationException($"Failed to initialize Tesseract OCR engine for language '{language}'", ex);
            }
        }

        /// <summary>
        /// Checks that the file exists, switches the engine to the requested language if needed,
        /// then runs OCR on a thread-pool thread. Example: a "deu" call after an English call
        /// rebuilds the engine, and a second "deu" call reuses it.
        /// </summary>
        public async Task<string> ExtractTextFromImageAsync(string imagePath, string language = "eng")
        {
            // Telemetry scope, disposed when the method returns; this happens after the awaited
            // OCR lambda has added its result fields.
            using var __ = customEvent.StartOp(nameof(TesseractOCRService) + "_" + nameof(ExtractTextFromImageAsync));
            try
            {
                // Checked up front so that a missing path fails with FileNotFoundException rather
                // than an error from the image loader.
                if (!System.IO.File.Exists(imagePath))
                {
                    throw new System.IO.FileNotFoundException($"Image file not found: {imagePath}");
                }

                __.AddUpdate("image_path", imagePath);
                __.AddUpdate("language", language);

                // Re-initialize engine if language changed
                if (currentLanguage != language)
                {
                    // Throws InvalidOperationException when the language cannot be loaded; the
                    // catch below records the error and rethrows it.
                    InitializeEngine(language);
                }

                // Recognition is blocking CPU work, so it runs through Task.Run.
                return await Task.Run(() =>
                {
                    // Load image using Pix (Leptonica image library)
                    using var pix = Pix.LoadFromFile(imagePath);
                    // The Pix image and the page result are both disposed when the lambda ends, so
                    // the text and confidence are read before that.
                    using var page = engine!.Process(pix);

                    var text = page.GetText();
                    __.AddUpdate("result_length", text.Length.ToString());
                    __.AddUpdate("confidence", page.GetMeanConfidence().ToString());

                    return text;
                });
            }
            catch (System.Exception ex)
            {
                // Every failure, including the not-found and language errors above, is added to
                // the scope and passed to TrackError. It is then rethrown with throw; so the
                // caller gets the original exception.
                __.AddUpdate("error", ex.Message);
                ex.TrackError();
                throw;
            }
        }

        /// <summary>
        /// Follows the same flow as ExtractTextFromImageAsync but decodes the image from memory;
        /// fileName only goes into telemetry.
        /// </summary>
        public async Task<string> ExtractTextFromImageBytesAsync(byte[] imageBytes, string fileName, string language = "eng")
        {
            using var __ = customEvent.StartOp(nameof(TesseractOCRService) + "_" + nameof(ExtractTextFromImageBytesAsync));
            try
            {
                // Null or empty input is rejected before any engine work, and this
                // ArgumentException also passes through the catch below.
                if (imageBytes == null || imageBytes.Length == 0)
                {
                    throw new System.ArgumentException("Image bytes cannot be null or empty");
                }

                __.AddUpdate("file_name", fileName);
                __.AddUpdate("image_size", imageBytes.Length.ToString());
                __.AddUpdate("language", language);

                // Re-initialize engine if language changed
                if (currentLanguage != language)
                {
                    InitializeEngine(language);
                }

                return await Task.Run(() =>
                {
                    // Load image from memory
                    using var pix = Pix.LoadFromMemory(imageBytes);
                    using var page = engine!.Process(pix);

                    var text = page.GetText();
                    __.AddUpdate("result_length", text.Length.ToString());
                    __.AddUpdate("confidence", page.GetMeanConfidence().ToString());

                    return text;
                });
            }
            catch (System.Exception ex)
            {
                __.AddUpdate("error", ex.Message);
                ex.TrackError();
                throw;
            }
        }

        /// <summary>
        /// Returns true when &lt;code&gt;.traineddata exists in tessdata. It is a synchronous check
        /// wrapped in a completed task and ignores the caches.
        /// </summary>
        public async Task<bool> IsLanguageSupportedAsync(string languageCode)
        {
            // Check if the trained data file exists for the language
            var trainedDataFile = System.IO.Path.Combine(tessdata, $"{languageCode}.traineddata");
            return await Task.FromResult(System.IO.File.Exists(trainedDataFile));
        }

        /// <summary>
        /// Returns only the codes, in the order GetLanguagesWithNamesAsync produces, which is by
        /// display name.
        /// </summary>
        public async Task<string[]> GetSupportedLanguagesAsync()
        {
            var languages = await GetLanguagesWithNamesAsync();
            return languages.Select(l => l.code).ToArray();
        }

        /// <summary>
        /// Returns (code, display name, native name) for each installed language. Otherwise it
        /// fetches the remote list, or takes it from its cache, and then rescans tessdata off the
        /// calling thread.
        /// </summary>
        public async Task<List<(string code, string name, string nativeName)>> GetLanguagesWithNamesAsync()
        {
            // Return cached languages if available and not expired
            if (_discoveredLanguages != null && DateTime.UtcNow - _languagesCacheTime < CacheDuration)
            {
                // A scan under an hour old is returned without any I/O.
                return ConvertToLanguageList(_discoveredLanguages);
            }

            // Get API languages for accurate names
            var apiLanguages = await GetApiLanguagesAsync();

            return await Task.Run(() =>
            {
                // Despite the tuple labels, the first item holds the display (English) name and
                // the second holds the native name; ConvertToLanguageList reads them in that
                // order.
                var languages = new Dictionary<string, (string nativeName, string englishName)>();

                try
                {
                    // First check which language files actually exist
                    if (System.IO.Directory.Exists(tessdata))
                    {
                        // The file name without its extension is the Tesseract code, so
                        // chi_sim.traineddata gives chi_sim.
                        var trainedDataFiles = System.IO.Directory.GetFiles(tessdata, "*.traineddata");
                        foreach (var file in trainedDataFiles)
                        {
                            var langCode = System.IO.Path.GetFileNameWithoutExtension(file);

                            // Skip special variants like osd, snum, etc.
                            if (langCode.StartsWith("osd") || langCode.Contains("_old") || langCode.Contains("_fast"))
                                continue;

                            // Try to get name from API first
                            ApiLanguageInfo? apiLang = null;

                            // Find API code from Tesseract code
                            var apiCode = ApiToTesseractMapping.FirstOrDefault(x => x.Value == langCode).Key;
                            // When no mapping value equals langCode, FirstOrDefault returns a
                            // default pair with a null Key, and in that case the remote lookup is
                            // skipped.
                            if (!string.IsNullOrEmpty(apiCode))
                            {
                                apiLang = apiLanguages.FirstOrDefault(l => l.code == apiCode);
                            }

                            // Names are taken in this order: the remote entry for the mapped code,
                            // then LanguageNames, then the base of an underscore variant, then the
                            // raw code. Example: eng maps back to en, so once the remote list is
                            // loaded, eng takes that entry's name and nativeName.
                            if (apiLang != null)
                            {
                                // Use API name
                                languages[langCode] = (apiLang.name, apiLang.nativeName);
                            }
                            else if (LanguageNames.TryGetValue(langCode, out var englishName))
                            {
                                // For single language codes, use native name = English name
                                languages[langCode] = (englishName, englishName);
                            }
                            else if (langCode.Contains("_"))
                            {
                                // For language family codes, use the base language name
                                var parts = langCode.Split('_');
                                // A variant code looks up its first segment; for example, aze_cyrl
                                // splits into [aze, cyrl], and aze maps back to az.
                                var baseApiCode = ApiToTesseractMapping.FirstOrDefault(x => x.Value == parts[0]).Key;

                                if (!string.IsNullOrEmpty(baseApiCode))
                                {
                                    var baseApiInfo = apiLanguages.FirstOrDefault(l => l.code == baseApiCode);
                                    if (baseApiInfo != null)
                                    {
                                        // Build name with variant
                                        var variant = string.Join(" ", parts.Skip(1).Select(p => char.ToUpper(p[0]) + (p.Length > 1 ? p.Substring(1) : "")));
                                        var name = $"{baseApiInfo.name} ({variant})";
                                        var nativeName = $"{baseApiInfo.nativeName} ({variant})";
                                        languages[langCode] = (name, nativeName);
                                        // The continue skips the LanguageNames fallback below once
                                        // a remote-based name is stored.
                                        continue;
                                    }
                                }

                                // Fallback to LanguageNames if API doesn't have it
                                if (LanguageNames.TryGetValue(parts[0], out var baseName))
                                {
                                    // Without a remote entry, uzb_cyrl becomes "Uzbek (Cyrl)" from
                                    // LanguageNames, and that name fills both slots.
                                    var variant = string.Join(" ", parts.Skip(1).Select(p => char.ToUpper(p[0]) + (p.Length > 1 ? p.Substring(1) : "")));
                                    var name = $"{baseName} ({variant})";
                                    languages[langCode] = (name, name);
                                }
                                else
                                {
                                    // Fallback for unknown language families
                                    var displayName = langCode.Replace("_", " - ");
                                    // When neither source knows the base, xyz_abc is shown as "xyz
                                    // - abc".
                                    languages[langCode] = (displayName, displayName);
                                }
                            }
                            else
                            {
                                // Unknown language code, use as is
                                languages[langCode] = (langCode, langCode);
                            }
                        }

                        // Cache the results
                        _discoveredLanguages = languages;
                        // Only a finished folder scan is cached. The same dictionary object is
                        // stored, so if the scan found nothing, the fill-in below also ends up in
                        // the cache.
                        _languagesCacheTime = DateTime.UtcNow;
                    }
                    else
                    {
                        // No language folder found, add English as fallback
                        var englishLang = apiLanguages.FirstOrDefault(l => l.code == "en");
                        // Without a tessdata folder only eng is offered, named from the remote en
                        // entry when that entry exists; this result is not cached.
                        if (englishLang != null)
                        {
                            languages["eng"] = (englishLang.name, englishLang.nativeName);
                        }
                        else
                        {
                            languages["eng"] = ("English", "English");
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // On any exception during the scan, every LanguageNames entry is added on top
                    // of whatever was collected before the failure, and nothing is cached.
                    ex.TrackError();
                    // On error, return default languages
                    foreach (var kvp in LanguageNames)
                    {
                        languages[kvp.Key] = (kvp.Value, kvp.Value);
                    }
                }

                // Ensure we always have some languages
                if (!languages.Any())
                {
                    // This is reached when the folder holds no usable .traineddata files; it fills
                    // in all LanguageNames entries with the English name in both slots.
                    foreach (var kvp in LanguageNames)
                    {
                        languages[kvp.Key] = (kvp.Value, kvp.Value);
                    }
                }

                return ConvertToLanguageList(languages);
            });
        }

        /// <summary>
        /// Maps the first tuple item to name and the second to nativeName, then sorts by name with
        /// the default string comparer.
        /// </summary>
        private List<(string code, string name, string nativeName)> ConvertToLanguageList(Dictionary<string, (string nativeName, string englishName)> languages)
        {
            return languages.Select(kvp => (
                code: kvp.Key,
                name: kvp.Value.nativeName,  // name is now fetched from API
                nativeName: kvp.Value.englishName  // englishName param contains nativeName
            )).OrderBy(l => l.name).ToList();
        }

        /// <summary>
        /// Returns the remote list of language names, cached statically for seven days. A thrown
        /// exception, a non-success status, or a null or empty payload yields a new empty list that
        /// is not cached, so the next call tries again.
        /// </summary>
        private async Task<List<ApiLanguageInfo>> GetApiLanguagesAsync()
        {
            // Return cached API languages if available and not expired
            if (_apiLanguages != null && DateTime.UtcNow - _apiLanguagesCacheTime < TimeSpan.FromDays(7))
            {
                return _apiLanguages;
            }

            try
            {
                // A new client is used for each fetch with a ten-second limit; a timeout throws
                // and is caught below.
                using var httpClient = new HttpClient();
                httpClient.Timeout = TimeSpan.FromSeconds(10);

                var response = await httpClient.GetAsync("https://languages.example/api/Translator/GetLanguageNames");

                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    var languages = JsonSerializer.Deserialize<List<ApiLanguageInfo>>(json);

                    if (languages != null && languages.Count > 0)
                    {
                        _apiLanguages = languages;
                        _apiLanguagesCacheTime = DateTime.UtcNow;
                        return languages;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ex.TrackError();
            }

            return new List<ApiLanguageInfo>();
        }

        /// <summary>
        /// Releases only the engine; the static caches are shared and stay in place.
        /// </summary>
        public void Dispose()
        {
            engine?.Dispose();
        }
    }
}
