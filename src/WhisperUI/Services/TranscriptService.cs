/*
 * Builds a cached, static list of languages that both the transcription endpoint and the
 * translator support, and exposes timing settings read from feature flags. InitializeAsync first
 * downloads the set of supported language codes into LanguageCodes. It then re-reads Initialized,
 * whose getter tries to fill Languages from a Base64 JSON global flag. Only if that fails does it
 * fall back to asking TranslatorService for language names. Both paths filter by LanguageCodes, so
 * Languages stays unset until the codes have been loaded.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace WhisperUI
{
    public class TranscriptService
    {
        public static bool Initialized
        {
            get
            {
                // The getter has a side effect: once codes exist and Languages is still empty, it
                // tries to fill Languages from the global flag and marks the service initialized.
                if (LanguageCodes.IsNotEmptyItems() && Languages.IsEmptyItems())
                {
                    var base64str= RuntimeService.GetGlobalFeatureFlagStringValue("TranslatorGetLanguageNamesBase64");
                    if (base64str != null && base64str.IsNotEmptyItems())
                    {
                        // The flag holds Base64 text of a JSON array of ServiceLanguage, trimmed
                        // to entries whose Code is in LanguageCodes.
                        Languages = base64str.FromBase64().FromJSONObject<ServiceLanguage[]>().Where(c=>LanguageCodes.Contains(c.Code)).ToArray();
                        InitializedFlag = true;
                    }
                }
                return InitializedFlag;
            }
            private set
            {
               InitializedFlag =value;
            }
        }

        private static bool InitializedFlag= false;

        /// <summary>
        /// Stays null until the endpoint returns a non-empty response.
        /// </summary>
        private static HashSet<string> LanguageCodes;

        public static TimeSpan LiveTranscriptCheckAheadSeconds
        { 
            get
            {
                // An empty flag falls back to "15", giving 15 seconds; a non-integer value makes
                // int.Parse throw a FormatException.
                return TimeSpan.FromSeconds(int.Parse(extensionfeatureflag.GetFeatureFlag("LiveTranscriptCheckAheadSeconds").IfEmptyUse("15")));
            }
        }
        public static TimeSpan LiveTranslateCheckAheadSeconds
        {
            get
            {
                return TimeSpan.FromSeconds(int.Parse(extensionfeatureflag.GetFeatureFlag("LiveTranslateCheckAheadSeconds").IfEmptyUse("120")));
            }
        }
        public static TimeSpan LiveTranslateLockSeconds
        {
            get
            {
                return TimeSpan.FromSeconds(int.Parse(extensionfeatureflag.GetFeatureFlag("LiveTranslateLockSeconds").IfEmptyUse("60")));
            }
        }
        public static TimeSpan LiveTranscriptDurationSeconds
        {
            get
            {              
                // The setting is parsed as TimeSpan text, so "00:00:30" yields 30 seconds.
                return TimeSpan.Parse(AppGlobalSettings.ffmpeg_segment_time_file);
            }
        }
        public static TimeSpan LiveTranscriptRounderSeconds
        {
            get
            {
                return TimeSpan.FromSeconds(int.Parse(extensionfeatureflag.GetFeatureFlag("LiveTranscriptRounderSeconds").IfEmptyUse("60")));
            }
        }

        public static TimeSpan LiveTranscriptTimeoutSeconds
        {
            get
            {
                return TimeSpan.FromSeconds(int.Parse(extensionfeatureflag.GetFeatureFlag("LiveTranscriptTimeoutSeconds").IfEmptyUse("120")));
            }
        }

        public static IReadOnlyCollection<ServiceLanguage> Languages { get; private set; }

        public static async Task InitializeAsync()
        {
            if (!Initialized)
            {
                var output = await dalnefen.ScorpioPlayer.Core.Extension.GetUrlStringAsync("https://api.example/api/whisper/languages");
                if (output.IsNotEmptyItems())
                {
                    LanguageCodes = output.FromJSONObject<HashSet<string>>();
                }
            }

            // The getter runs again here, now with LanguageCodes possibly loaded, so the flag path
            // gets its chance before the translator is contacted.
            if (!Initialized)
            {
                var f = "YOUR_TRANSLATOR_KEY";

                await TranslatorService.Instance.InitializeAsync(f);

                var languagesList = await TranslatorService.Instance.GetLanguageNamesAsync();
                if (languagesList.IsNotEmptyItems() && LanguageCodes.IsNotEmptyItems())
                {
                        Languages = languagesList.Where(c => LanguageCodes.Contains(c.Code)).ToArray();
                }

                // This is set even when Languages was not filled, so later calls skip both
                // fetches.
                Initialized = true;
            }
        }      
    }
}
