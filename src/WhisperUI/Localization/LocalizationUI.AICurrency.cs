/*
 * Supplies the interface text for several tools as static properties. Each property builds a new
 * Translatable that pairs a string key with its English display text, and returns it as an
 * ITranslatable. The sections cover a shared label, image text extraction, the currency converter
 * with its chat panel, status templates, count words and update-time labels, a UTC clock, and a
 * Base64 encoder/decoder. A caller reads a property whenever it needs a label, and no property
 * keeps state between reads. Some texts are composite format templates, and the caller must fill
 * them with the right number of arguments.
 */
namespace WhisperUI
{
    using static dalnefen.Toolkit14.SetttingsGroup;

    /// <summary>
    /// Provides UI localization strings.
    /// </summary>
    public static partial class LocalizationUI
    {
        /// <summary>
        /// This field is static, so one array would be shared by every user of LocalizationUI
        /// across all parts of the partial class. It is a reference field with no initializer here,
        /// so it starts as null.
        /// </summary>
        private static Translatable[] _cachedTranslatables;

        // ============================================================
        // Shared/Common
        // ============================================================
        public static dalnefen.Toolkit14.ITranslatable Shared_Processing                    => new Translatable { Key = "Shared_Processing", DisplayName = "Processing" };

        // ============================================================
        // AI OCR Feature
        // ============================================================
        public static dalnefen.Toolkit14.ITranslatable AIOCR_AppName                        => new Translatable { Key = "AIOCR_AppName", DisplayName = "AI OCR" };
        /// <summary>
        /// Every property here is expression-bodied, so each read runs the initializer again and
        /// returns a new object. Two reads of the same property never give the same reference, and
        /// changes made to one returned instance are not seen by the next read.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AIOCR_DragDropImage                  => new Translatable { Key = "AIOCR_DragDropImage", DisplayName = "Drop image here or click to browse" };
        /// <summary>
        /// In every entry of this part, Key repeats the property name letter for letter, while
        /// DisplayName holds the English text. Follow that pattern when adding an entry: it keeps
        /// names and keys in step and stops two properties from sharing one key. The format list is
        /// plain text, so editing it changes only what is shown, not which files any code accepts.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AIOCR_SupportedFormats               => new Translatable { Key = "AIOCR_SupportedFormats", DisplayName = "Supports: JPG, PNG, BMP, GIF, TIFF" };
        public static dalnefen.Toolkit14.ITranslatable AIOCR_Language                       => new Translatable { Key = "AIOCR_Language", DisplayName = "OCR Language" };
        public static dalnefen.Toolkit14.ITranslatable AIOCR_ExtractText                    => new Translatable { Key = "AIOCR_ExtractText", DisplayName = "Extract Text" };
        /// <summary>
        /// The trailing ellipsis belongs to the text itself. A translation supplies its own full
        /// string, including any punctuation it needs.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AIOCR_ResultPlaceholder              => new Translatable { Key = "AIOCR_ResultPlaceholder", DisplayName = "Extracted text will appear here..." };
        public static dalnefen.Toolkit14.ITranslatable AIOCR_Copy                           => new Translatable { Key = "AIOCR_Copy", DisplayName = "Copy" };
        /// <summary>
        /// This text pairs with Copy above, but the two keys are separate. A translation can
        /// therefore word the confirmed state independently of the button label.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AIOCR_Copied                         => new Translatable { Key = "AIOCR_Copied", DisplayName = "Copied" };
        public static dalnefen.Toolkit14.ITranslatable AIOCR_Ready                          => new Translatable { Key = "AIOCR_Ready", DisplayName = "Ready" };
        public static dalnefen.Toolkit14.ITranslatable AIOCR_ImageLoaded                    => new Translatable { Key = "AIOCR_ImageLoaded", DisplayName = "Image loaded" };
        public static dalnefen.Toolkit14.ITranslatable AIOCR_ProcessingImage                => new Translatable { Key = "AIOCR_ProcessingImage", DisplayName = "Processing image..." };
        public static dalnefen.Toolkit14.ITranslatable AIOCR_CompletedSuccessfully          => new Translatable { Key = "AIOCR_CompletedSuccessfully", DisplayName = "Completed successfully" };
        /// <summary>
        /// CompletedNoText and NoTextFound say nearly the same thing but sit under different keys.
        /// Editing or translating one leaves the other as it was.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AIOCR_CompletedNoText                => new Translatable { Key = "AIOCR_CompletedNoText", DisplayName = "Completed - no text found" };
        public static dalnefen.Toolkit14.ITranslatable AIOCR_NoTextFound                    => new Translatable { Key = "AIOCR_NoTextFound", DisplayName = "No text found in the image" };
        /// <summary>
        /// Short failure labels like this one take no arguments. The caller can show them directly
        /// without formatting.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AIOCR_Failed                         => new Translatable { Key = "AIOCR_Failed", DisplayName = "OCR failed" };
        public static dalnefen.Toolkit14.ITranslatable AIOCR_TextCopiedToClipboard          => new Translatable { Key = "AIOCR_TextCopiedToClipboard", DisplayName = "Text copied to clipboard" };
        public static dalnefen.Toolkit14.ITranslatable AIOCR_ErrorLoadingImage              => new Translatable { Key = "AIOCR_ErrorLoadingImage", DisplayName = "Error loading image" };
        public static dalnefen.Toolkit14.ITranslatable AIOCR_PleaseSelectImage              => new Translatable { Key = "AIOCR_PleaseSelectImage", DisplayName = "Please select an image first" };
        /// <summary>
        /// This is a plain sentence with no placeholder, so it carries no detail about why the copy
        /// failed.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AIOCR_FailedToCopy                   => new Translatable { Key = "AIOCR_FailedToCopy", DisplayName = "Failed to copy text" };

        // ============================================================
        // AI Currency
        // ============================================================
        public static dalnefen.Toolkit14.ITranslatable AICurrency_Title                     => new Translatable { Key = "AICurrency_Title", DisplayName = "AI Currency Converter" };
        /// <summary>
        /// The currency section starts here. Every key in it begins with AICurrency_, including the
        /// chat and time-label groups further down, so the prefix marks the tool rather than the
        /// subsection.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_AddButton                 => new Translatable { Key = "AICurrency_AddButton", DisplayName = "Add Currency" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_RefreshButton             => new Translatable { Key = "AICurrency_RefreshButton", DisplayName = "Refresh Rates" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_Calculator                => new Translatable { Key = "AICurrency_Calculator", DisplayName = "Calculator" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_SelectTitle               => new Translatable { Key = "AICurrency_SelectTitle", DisplayName = "Select Currencies" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_SelectDone                => new Translatable { Key = "AICurrency_SelectDone", DisplayName = "Done" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_SelectCancel              => new Translatable { Key = "AICurrency_SelectCancel", DisplayName = "Cancel" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_SelectSearch              => new Translatable { Key = "AICurrency_SelectSearch", DisplayName = "Search currencies..." };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_FrequentlyUsed            => new Translatable { Key = "AICurrency_FrequentlyUsed", DisplayName = "Frequently Used" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_Fiat                      => new Translatable { Key = "AICurrency_Fiat", DisplayName = "Fiat Currencies" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_Crypto                    => new Translatable { Key = "AICurrency_Crypto", DisplayName = "Cryptocurrencies" };
        /// <summary>
        /// AICurrency_Ready, AICurrency_CalculatorReady and AIOCR_Ready all express readiness but
        /// keep separate keys. Each can therefore be translated on its own without touching the
        /// others.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_Ready                     => new Translatable { Key = "AICurrency_Ready", DisplayName = "Ready for conversion" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_CalculatorReady           => new Translatable { Key = "AICurrency_CalculatorReady", DisplayName = "Currency calculator ready" };
        /// <summary>
        /// The progress messages from here down end in an ellipsis and take no arguments. The
        /// counted variant, LoadingCount, is a separate template further down.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_Initializing              => new Translatable { Key = "AICurrency_Initializing", DisplayName = "Initializing currency calculator..." };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_Connecting                => new Translatable { Key = "AICurrency_Connecting", DisplayName = "Connecting to exchange rate service..." };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_LoadingRates              => new Translatable { Key = "AICurrency_LoadingRates", DisplayName = "Loading exchange rates..." };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_LoadingDatabase           => new Translatable { Key = "AICurrency_LoadingDatabase", DisplayName = "Loading currency database..." };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_LoadingPreferences        => new Translatable { Key = "AICurrency_LoadingPreferences", DisplayName = "Loading preferences..." };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_SettingUpList             => new Translatable { Key = "AICurrency_SettingUpList", DisplayName = "Setting up currency list..." };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_OpeningSelector           => new Translatable { Key = "AICurrency_OpeningSelector", DisplayName = "Opening currency selector..." };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_UpdatingList              => new Translatable { Key = "AICurrency_UpdatingList", DisplayName = "Updating currency list..." };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_SelectionCancelled        => new Translatable { Key = "AICurrency_SelectionCancelled", DisplayName = "Currency selection cancelled" };
        /// <summary>
        /// This text states the rule that at least one currency must remain. The text only reports
        /// that rule; nothing in this property enforces it.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_CannotRemoveLast          => new Translatable { Key = "AICurrency_CannotRemoveLast", DisplayName = "Cannot remove last currency - at least one currency is required" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_UpdatingRates             => new Translatable { Key = "AICurrency_UpdatingRates", DisplayName = "Updating displayed currencies..." };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_RecalculatingConversions  => new Translatable { Key = "AICurrency_RecalculatingConversions", DisplayName = "Recalculating conversions..." };
        /// <summary>
        /// This message carries its own "Error:" prefix inside DisplayName. A caller that adds a
        /// prefix of its own would show it twice.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_InvalidRatesDetected      => new Translatable { Key = "AICurrency_InvalidRatesDetected", DisplayName = "Error: Invalid exchange rates detected" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_AttemptingRecovery        => new Translatable { Key = "AICurrency_AttemptingRecovery", DisplayName = "Attempting recovery with default currencies..." };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_LoadingDefaults           => new Translatable { Key = "AICurrency_LoadingDefaults", DisplayName = "Loading default currency selection..." };
        /// <summary>
        /// UsingCachedRates and OfflineMode both mention cached rates but differ in wording and
        /// key. Changing one does not change the other.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_UsingCachedRates          => new Translatable { Key = "AICurrency_UsingCachedRates", DisplayName = "Warning: Using cached exchange rates" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_FailedToLoad              => new Translatable { Key = "AICurrency_FailedToLoad", DisplayName = "Failed to load rates" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_OfflineMode               => new Translatable { Key = "AICurrency_OfflineMode", DisplayName = "Offline - using cached rates" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_UnableToLoadAny           => new Translatable { Key = "AICurrency_UnableToLoadAny", DisplayName = "Error: Unable to load any currencies" };
        /// <summary>
        /// Unlike UnableToLoadAny above, this message asks the user to restart. The two are
        /// distinct keys with distinct texts.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_PleaseRestart             => new Translatable { Key = "AICurrency_PleaseRestart", DisplayName = "Failed to load currency database - please restart the app" };
        
        // AI Chat
        public static dalnefen.Toolkit14.ITranslatable AICurrency_AIAssistant               => new Translatable { Key = "AICurrency_AIAssistant", DisplayName = "AI Assistant" };
        /// <summary>
        /// The chat labels reuse the AICurrency_ prefix instead of a prefix of their own. Searching
        /// by prefix therefore finds them together with the converter texts.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_AskQuestion               => new Translatable { Key = "AICurrency_AskQuestion", DisplayName = "Ask about currencies..." };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_SendButton                => new Translatable { Key = "AICurrency_SendButton", DisplayName = "Send" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_AIThinking                => new Translatable { Key = "AICurrency_AIThinking", DisplayName = "Thinking..." };
        /// <summary>
        /// The welcome message is a single literal with no placeholders. Braces added to it later
        /// would turn it into a format template that needs escaping.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_WelcomeMessage            => new Translatable { Key = "AICurrency_WelcomeMessage", DisplayName = "Hello! I can help you with currency conversions, exchange rates, and travel tips. Ask me anything!" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_QuickConvert              => new Translatable { Key = "AICurrency_QuickConvert", DisplayName = "Quick Convert" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_TravelTips                => new Translatable { Key = "AICurrency_TravelTips", DisplayName = "Travel Tips" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_RateInsight               => new Translatable { Key = "AICurrency_RateInsight", DisplayName = "Rate Insight" };
        /// <summary>
        /// Expand and Collapse are a pair with separate keys, so a translation can pick different
        /// words for each state.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_ExpandChat                => new Translatable { Key = "AICurrency_ExpandChat", DisplayName = "Expand" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_CollapseChat              => new Translatable { Key = "AICurrency_CollapseChat", DisplayName = "Collapse" };
        
        // Status messages
        public static dalnefen.Toolkit14.ITranslatable AICurrency_ConvertedCurrencies       => new Translatable { Key = "AICurrency_ConvertedCurrencies", DisplayName = "Converted {0} {1} from {2} {3}{4:N2}" };
        /// <summary>
        /// Templates in this group, starting with ConvertedCurrencies just above, use composite
        /// format slots. When they are filled with string.Format, too few arguments throw a
        /// FormatException, and literal braces must be written doubled. For example,
        /// ConvertedCurrencies with 3, "currencies", "USD", "$", 1234.5 gives "Converted 3
        /// currencies from USD $1,234.50" under an English culture. The N2 format groups thousands
        /// and keeps two decimals.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_InvalidRate               => new Translatable { Key = "AICurrency_InvalidRate", DisplayName = "Invalid rate for {0}" };
        /// <summary>
        /// This template has one slot, which takes the count of currencies offered. For example, 42
        /// gives "Select from 42 available currencies".
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_SelectFrom                => new Translatable { Key = "AICurrency_SelectFrom", DisplayName = "Select from {0} available currencies" };
        /// <summary>
        /// The slots are the added count, a noun, and the new total. For example, 2, "currencies",
        /// 5 gives "Added 2 currencies - 5 total".
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_AddedCurrencies           => new Translatable { Key = "AICurrency_AddedCurrencies", DisplayName = "Added {0} {1} - {2} total" };
        /// <summary>
        /// This template has the same three-slot shape as AddedCurrencies, so arguments built for
        /// one fit the other.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_RemovedCurrencies         => new Translatable { Key = "AICurrency_RemovedCurrencies", DisplayName = "Removed {0} {1} - {2} total" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_ListUnchanged             => new Translatable { Key = "AICurrency_ListUnchanged", DisplayName = "Currency list unchanged - {0} shown" };
        /// <summary>
        /// The slot order differs from RemovedCurrencies: first the removed item, then the
        /// remaining count, then a noun. For example, "EUR", 4, "currencies" gives "Removed EUR - 4
        /// currencies remaining".
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_RemovedCurrency           => new Translatable { Key = "AICurrency_RemovedCurrency", DisplayName = "Removed {0} - {1} {2} remaining" };
        /// <summary>
        /// LoadingCount and LoadedRates each take the same single count slot. For example, 30 gives
        /// "Loading 30 exchange rates..." and then "Loaded 30 exchange rates".
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_LoadingCount              => new Translatable { Key = "AICurrency_LoadingCount", DisplayName = "Loading {0} exchange rates..." };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_LoadedRates               => new Translatable { Key = "AICurrency_LoadedRates", DisplayName = "Loaded {0} exchange rates" };
        /// <summary>
        /// The first slot names a source and the second a count, with "currencies" fixed in the
        /// text. For example, "Cache", 30 gives "Cache (30 currencies)".
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_DataSource                => new Translatable { Key = "AICurrency_DataSource", DisplayName = "{0} ({1} currencies)" };
        /// <summary>
        /// The check mark is a literal character inside the string. The source file's encoding must
        /// preserve it for the label to display correctly.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_UpdatedRates              => new Translatable { Key = "AICurrency_UpdatedRates", DisplayName = "✓ Updated {0} {1} from {2}" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_ReadyWithCount            => new Translatable { Key = "AICurrency_ReadyWithCount", DisplayName = "✓ Ready - {0} {1} loaded" };
        /// <summary>
        /// This warning sign has no emoji variation selector, unlike the Base64 warning further
        /// down, so the two signs may render in different styles.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_LoadedWithDefaults        => new Translatable { Key = "AICurrency_LoadedWithDefaults", DisplayName = "⚠ Loaded with defaults - {0} currencies" };
        /// <summary>
        /// The error templates from here down each take one slot, typically filled with an error
        /// message string. Each one needs exactly one argument.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_ConversionError           => new Translatable { Key = "AICurrency_ConversionError", DisplayName = "Conversion error: {0}" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_FailedToUpdate            => new Translatable { Key = "AICurrency_FailedToUpdate", DisplayName = "Failed to update currencies: {0}" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_FailedToRemove            => new Translatable { Key = "AICurrency_FailedToRemove", DisplayName = "Failed to remove currency: {0}" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_FailedToRefresh           => new Translatable { Key = "AICurrency_FailedToRefresh", DisplayName = "Failed to refresh rates: {0}" };
        /// <summary>
        /// RefreshFailed and FailedToRefresh both report a failed refresh but have different keys
        /// and wording. Pick one consistently when reporting the same event.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_RefreshFailed             => new Translatable { Key = "AICurrency_RefreshFailed", DisplayName = "Refresh failed: {0}" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_ErrorLoading              => new Translatable { Key = "AICurrency_ErrorLoading", DisplayName = "Error loading currencies: {0}" };
        
        // General words
        public static dalnefen.Toolkit14.ITranslatable AICurrency_Currency                  => new Translatable { Key = "AICurrency_Currency", DisplayName = "currency" };
        /// <summary>
        /// These are lowercase singular and plural words with their own keys. They let a
        /// translation supply the correct form for a count slot such as the noun in
        /// AddedCurrencies.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_Currencies                => new Translatable { Key = "AICurrency_Currencies", DisplayName = "currencies" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_Rate                      => new Translatable { Key = "AICurrency_Rate", DisplayName = "rate" };
        /// <summary>
        /// Rate and Rates mirror the Currency and Currencies pair. Choosing between singular and
        /// plural is left to the caller.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_Rates                     => new Translatable { Key = "AICurrency_Rates", DisplayName = "rates" };

        // Time ago
        public static dalnefen.Toolkit14.ITranslatable AICurrency_UpdatedJustNow            => new Translatable { Key = "AICurrency_UpdatedJustNow", DisplayName = "Updated: Just now" };
        /// <summary>
        /// The single slot holds the minute count. For example, 5 gives "Updated: 5 min ago".
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_UpdatedMinutesAgo         => new Translatable { Key = "AICurrency_UpdatedMinutesAgo", DisplayName = "Updated: {0} min ago" };
        /// <summary>
        /// The slot takes an already formatted time of day. The template itself applies no time
        /// format.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_UpdatedToday              => new Translatable { Key = "AICurrency_UpdatedToday", DisplayName = "Updated: Today at {0}" };
        /// <summary>
        /// This template has the same one-slot shape as UpdatedToday, with only the day word
        /// changing.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_UpdatedYesterday          => new Translatable { Key = "AICurrency_UpdatedYesterday", DisplayName = "Updated: Yesterday at {0}" };
        /// <summary>
        /// UpdatedThisWeek and UpdatedOther have identical English text and two slots, for a day or
        /// date and then a time. Their separate keys let a translation phrase the two cases
        /// differently.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable AICurrency_UpdatedThisWeek           => new Translatable { Key = "AICurrency_UpdatedThisWeek", DisplayName = "Updated: {0} at {1}" };
        public static dalnefen.Toolkit14.ITranslatable AICurrency_UpdatedOther              => new Translatable { Key = "AICurrency_UpdatedOther", DisplayName = "Updated: {0} at {1}" };

        // ============================================================
        // UTC Now
        // ============================================================
        public static dalnefen.Toolkit14.ITranslatable UTCNow_Title                         => new Translatable { Key = "UTCNow_Title", DisplayName = "UTC Now" };
        /// <summary>
        /// The 24-hour and 12-hour labels name the two clock modes. Each has its own key, so the
        /// pair can be translated independently.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable UTCNow_24Hour                        => new Translatable { Key = "UTCNow_24Hour", DisplayName = "24-hour" };
        public static dalnefen.Toolkit14.ITranslatable UTCNow_12Hour                        => new Translatable { Key = "UTCNow_12Hour", DisplayName = "12-hour" };
        /// <summary>
        /// The colon is part of the text, so the label is meant to be shown as-is, followed by a
        /// value.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable UTCNow_Format                        => new Translatable { Key = "UTCNow_Format", DisplayName = "Format:" };
        public static dalnefen.Toolkit14.ITranslatable UTCNow_Copy                          => new Translatable { Key = "UTCNow_Copy", DisplayName = "Copy to clipboard" };
        public static dalnefen.Toolkit14.ITranslatable UTCNow_CopyAll                       => new Translatable { Key = "UTCNow_CopyAll", DisplayName = "Copy All Formats" };
        /// <summary>
        /// Copied and Copy are separate keys, so a translation can word the confirmation apart from
        /// the button label.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable UTCNow_Copied                        => new Translatable { Key = "UTCNow_Copied", DisplayName = "Copied to clipboard" };
        /// <summary>
        /// This label describes an action rather than a state. Its text does not change when the
        /// window is already pinned.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable UTCNow_PinToTop                      => new Translatable { Key = "UTCNow_PinToTop", DisplayName = "Pin window to top" };
        public static dalnefen.Toolkit14.ITranslatable UTCNow_CurrentUTC                    => new Translatable { Key = "UTCNow_CurrentUTC", DisplayName = "Current UTC Time" };
        public static dalnefen.Toolkit14.ITranslatable UTCNow_StatusReady                   => new Translatable { Key = "UTCNow_StatusReady", DisplayName = "UTC clock running" };
        public static dalnefen.Toolkit14.ITranslatable UTCNow_FormatsList                   => new Translatable { Key = "UTCNow_FormatsList", DisplayName = "Time Formats" };

        // ============================================================
        // Base64 Decode & Encode
        // ============================================================
        public static dalnefen.Toolkit14.ITranslatable Base64_Title                         => new Translatable { Key = "Base64_Title", DisplayName = "Base64 Decode & Encode" };
        /// <summary>
        /// The input and output labels carry their own trailing colons, like the UTC Format label.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable Base64_InputLabel                    => new Translatable { Key = "Base64_InputLabel", DisplayName = "Input:" };
        public static dalnefen.Toolkit14.ITranslatable Base64_OutputLabel                   => new Translatable { Key = "Base64_OutputLabel", DisplayName = "Output:" };
        public static dalnefen.Toolkit14.ITranslatable Base64_LoadFile                     => new Translatable { Key = "Base64_LoadFile", DisplayName = "Load File" };
        /// <summary>
        /// The placeholder promises text or binary input. The string makes that claim only and does
        /// no file handling itself.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable Base64_InputPlaceholder              => new Translatable { Key = "Base64_InputPlaceholder", DisplayName = "Type, paste, or drag-and-drop any file here (text or binary)" };
        public static dalnefen.Toolkit14.ITranslatable Base64_EncodeButton                  => new Translatable { Key = "Base64_EncodeButton", DisplayName = "Encode to Base64" };
        public static dalnefen.Toolkit14.ITranslatable Base64_DecodeButton                  => new Translatable { Key = "Base64_DecodeButton", DisplayName = "Decode from Base64" };
        public static dalnefen.Toolkit14.ITranslatable Base64_SwapButton                    => new Translatable { Key = "Base64_SwapButton", DisplayName = "Swap Input/Output" };
        /// <summary>
        /// This label is worded differently from the UTC Copy label and has a different key, so the
        /// two tools never share copy text.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable Base64_CopyButton                    => new Translatable { Key = "Base64_CopyButton", DisplayName = "Copy to Clipboard" };
        public static dalnefen.Toolkit14.ITranslatable Base64_DownloadButton                => new Translatable { Key = "Base64_DownloadButton", DisplayName = "Download" };
        /// <summary>
        /// Download and DownloadBinaryButton are two separate actions with two keys.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable Base64_DownloadBinaryButton          => new Translatable { Key = "Base64_DownloadBinaryButton", DisplayName = "Download as Binary" };
        public static dalnefen.Toolkit14.ITranslatable Base64_ClearButton                   => new Translatable { Key = "Base64_ClearButton", DisplayName = "Clear" };
        public static dalnefen.Toolkit14.ITranslatable Base64_TrimmedWarning                => new Translatable { Key = "Base64_TrimmedWarning", DisplayName = "⚠\uFE0F File content is too large. Displaying first 100,000 characters. Full content will be used for encoding/decoding and download." };
        /// <summary>
        /// This reuses the plain word "Ready" under a Base64 key, separate from AIOCR_Ready, so a
        /// translation can differ per tool.
        /// </summary>
        public static dalnefen.Toolkit14.ITranslatable Base64_StatusReady                   => new Translatable { Key = "Base64_StatusReady", DisplayName = "Ready" };
    }
}
