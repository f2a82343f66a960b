/*
 * Runs a translation page: the user enters source text or attaches files, and TranslateAsync sends
 * them to the chatbot service with an instruction prompt built from the chosen language names,
 * then stores each non-empty reply as a history entry. Language lists are loaded in the background
 * from the constructor, from an HTTP endpoint behind a 24-hour static cache that all instances
 * share, or from a fixed list of 20 languages when loading fails. CharacterCount, CanTranslate,
 * HasAttachedFiles, HasTranslations and HasTranslation are computed rather than stored, so every
 * setter or method that changes their inputs raises their notifications itself. File picking,
 * history export and the clipboard go through system APIs, and the pickers are tied to the handle
 * of GlobalApp.Window.
 */
using dalnefen.Toolkit14;
using CommunityToolkit.WinUI.UI.Controls;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Windows.Input;
using Microsoft.UI.Xaml;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage.Pickers;
using WhisperUI.Services;

namespace WhisperUI
{
    /// <summary>
    /// Every command is assigned once in the constructor, and each wraps a private method. State
    /// moves in one direction: text and files go in, the chatbot reply comes out, and each
    /// successful result becomes a history entry that the copy and export commands later read.
    /// </summary>
    public class AITextTranslatorPageViewModel : ViewModelBase
    {
        private readonly INavigation Navigation;
        private readonly ICustomEvent customEvent;
        /// <summary>
        /// Read only by TranslateAsync, which passes it the user text, the prompt and any file
        /// attachments.
        /// </summary>
        private readonly IChatbotService chatbotService;

        // Cache for supported languages
        private static List<(string code, string name, string nativeName)>? _cachedLanguages;
        /// <summary>
        /// Static like the cache, so it is shared by every instance. A successful fetch sets it to
        /// UtcNow plus 24 hours: a list fetched at 09:00 UTC is reused until 09:00 UTC the next
        /// day. MinValue means no cache has been built yet.
        /// </summary>
        private static DateTime _languagesCacheExpiry = DateTime.MinValue;

        /// <summary>
        /// Set from outside and may stay null. The null-conditional calls let translation run
        /// without a progress bar, and Start and Stop bracket each TranslateAsync call.
        /// </summary>
        public IRelativeProgressBar? RelativeProgress { get; set; }

        /// <summary>
        /// Starts true and is false only while TranslateAsync is running.
        /// </summary>
        private bool isReady = true;

        // Text fields
        private string? sourceText;
        public string? SourceText
        {
            get => sourceText;
            set
            {
                // CharacterCount and CanTranslate both read SourceText, so both must be re-raised
                // whenever it changes.
                Set(nameof(SourceText), ref sourceText, value);
                RaisePropertyChanged(nameof(CharacterCount));
                RaisePropertyChanged(nameof(CanTranslate));
            }
        }

        private string? translatedText;
        public string? TranslatedText
        {
            get => translatedText;
            set
            {
                Set(nameof(TranslatedText), ref translatedText, value);
                // HasTranslation is derived from this field, so it has to be re-raised here.
                RaisePropertyChanged(nameof(HasTranslation));
            }
        }

        public bool IsReady
        {
            get => isReady;
            set => Set(nameof(IsReady), ref isReady, value);
        }

        private bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set => Set(nameof(IsBusy), ref isBusy, value);
        }

        /// <summary>
        /// Returns a Visibility instead of a bool so it can bind straight to an element. A null or
        /// empty translation collapses the element.
        /// </summary>
        public Microsoft.UI.Xaml.Visibility HasTranslation => !string.IsNullOrEmpty(TranslatedText) ? Microsoft.UI.Xaml.Visibility.Visible : Microsoft.UI.Xaml.Visibility.Collapsed;

        // File attachments
        private ObservableCollection<TranslationFileItem> _attachedFiles = new();
        /// <summary>
        /// HasAttachedFiles and CanTranslate are computed from this collection's count. Any code
        /// that adds or removes items must raise both itself, as AddFilesAsync, RemoveFile and
        /// ClearFiles do.
        /// </summary>
        public ObservableCollection<TranslationFileItem> AttachedFiles
        {
            get => _attachedFiles;
            set => Set(nameof(AttachedFiles), ref _attachedFiles, value);
        }

        /// <summary>
        /// Because of the null-conditional, a null collection gives null &gt; 0, which is false.
        /// </summary>
        public bool HasAttachedFiles => AttachedFiles?.Count > 0;

        // Translation history
        private ObservableCollection<TranslationHistoryItem> _translationHistory = new();
        /// <summary>
        /// Kept newest first, because TranslateAsync inserts each entry at index 0.
        /// </summary>
        public ObservableCollection<TranslationHistoryItem> TranslationHistory
        {
            get => _translationHistory;
            set => Set(nameof(TranslationHistory), ref _translationHistory, value);
        }

        public bool HasTranslations => TranslationHistory?.Count > 0;

        /// <summary>
        /// Attached files make this true even when the text is whitespace. Text of "   " with no
        /// files gives false.
        /// </summary>
        public bool CanTranslate => !string.IsNullOrWhiteSpace(SourceText) || HasAttachedFiles;

        // Language collections
        private ObservableCollection<TranslationLanguageItem> _allLanguages = new();
        /// <summary>
        /// The three language collections get separate ObservableCollection instances built over
        /// the same item objects, so a selected item is the same instance in the source list and
        /// the target list.
        /// </summary>
        public ObservableCollection<TranslationLanguageItem> AllLanguages
        {
            get => _allLanguages;
            set => Set(nameof(AllLanguages), ref _allLanguages, value);
        }

        private ObservableCollection<TranslationLanguageItem> _sourceLanguages = new();
        public ObservableCollection<TranslationLanguageItem> SourceLanguages
        {
            get => _sourceLanguages;
            set => Set(nameof(SourceLanguages), ref _sourceLanguages, value);
        }

        private ObservableCollection<TranslationLanguageItem> _targetLanguages = new();
        public ObservableCollection<TranslationLanguageItem> TargetLanguages
        {
            get => _targetLanguages;
            set => Set(nameof(TargetLanguages), ref _targetLanguages, value);
        }

        /// <summary>
        /// Its DisplayName goes into the prompt and its Code into the history entry. TranslateAsync
        /// and SwapLanguages do nothing while this or the target selection is null.
        /// </summary>
        private TranslationLanguageItem? _selectedSourceLanguage;
        public TranslationLanguageItem? SelectedSourceLanguage
        {
            get => _selectedSourceLanguage;
            set => Set(nameof(SelectedSourceLanguage), ref _selectedSourceLanguage, value);
        }

        private TranslationLanguageItem? _selectedTargetLanguage;
        public TranslationLanguageItem? SelectedTargetLanguage
        {
            get => _selectedTargetLanguage;
            set => Set(nameof(SelectedTargetLanguage), ref _selectedTargetLanguage, value);
        }

        // Commands
        public ICommand TranslateCommand { get; set; }
        public ICommand CopyCommand { get; set; }
        public ICommand SwapLanguagesCommand { get; set; }
        public ICommand PickFileCommand { get; set; }
        public XamlCommand<TranslationFileItem> RemoveFileCommand { get; set; }
        public ICommand ClearFilesCommand { get; set; }
        public ICommand ClearHistoryCommand { get; set; }
        public ICommand CopyLastTranslationCommand { get; set; }
        public ICommand ExportHistoryCommand { get; set; }

        /// <summary>
        /// The collections are reset first so bindings see empty lists until the background load
        /// finishes. The load is started with a discard and not awaited, so the constructor goes on
        /// to assign the commands while languages are still loading.
        /// </summary>
        public AITextTranslatorPageViewModel(INavigation navigation, ICustomEvent customEvent, IChatbotService chatbotService)
        {
            this.Navigation = navigation;
            this.customEvent = customEvent;
            this.chatbotService = chatbotService;

            SourceLanguages = new ObservableCollection<TranslationLanguageItem>();
            TargetLanguages = new ObservableCollection<TranslationLanguageItem>();
            AttachedFiles = new ObservableCollection<TranslationFileItem>();
            TranslationHistory = new ObservableCollection<TranslationHistoryItem>();

            // Initialize languages from API
            _ = InitializeLanguagesAsync();

            TranslateCommand = new SimpleCommand(async _ => await TranslateAsync());
            CopyCommand = new SimpleCommand(async _ => await CopyToClipboardAsync());
            SwapLanguagesCommand = new SimpleCommand(_ => SwapLanguages());

            // File operation commands
            PickFileCommand = new SimpleCommand(async _ => await PickFilesAsync());
            RemoveFileCommand = new XamlCommand<TranslationFileItem>(RemoveFile);
            ClearFilesCommand = new SimpleCommand(_ => ClearFiles());

            // History commands
            ClearHistoryCommand = new SimpleCommand(_ => ClearHistory());
            CopyLastTranslationCommand = new SimpleCommand(async _ => await CopyLastTranslationAsync());
            ExportHistoryCommand = new SimpleCommand(async _ => await ExportHistoryAsync());
        }

        /// <summary>
        /// Only forwards to the base class. A second LoadAsync call does not reload languages; only
        /// a new instance does, and then the static cache usually supplies them.
        /// </summary>
        public override async Task LoadAsync()
        {
            await base.LoadAsync();
            // Initialization done in constructor via _ = InitializeLanguagesAsync()
        }

        /// <summary>
        /// Chooses English as the default source, or the first item if there is no "en". It chooses
        /// Spanish as the default target, or the second item if there is no "es". In the catch path
        /// the fallback list is sorted by English name, so the selections become Arabic and Chinese
        /// (Simplified).
        /// </summary>
        private async Task InitializeLanguagesAsync()
        {
            try
            {
                var fetchedLanguages = await GetSupportedLanguagesAsync();

                // Each assignment goes through a property setter and replaces the collection
                // instance, so bound controls pick up new collections rather than changed
                // contents.
                AllLanguages = new ObservableCollection<TranslationLanguageItem>(fetchedLanguages);
                SourceLanguages = new ObservableCollection<TranslationLanguageItem>(fetchedLanguages);
                TargetLanguages = new ObservableCollection<TranslationLanguageItem>(fetchedLanguages);

                // Set default selections (English -> Spanish)
                SelectedSourceLanguage = fetchedLanguages.FirstOrDefault(l => l.Code == "en") ?? fetchedLanguages.FirstOrDefault();
                // With a one-item list, Skip(1) leaves the target null, and TranslateAsync then
                // returns early.
                SelectedTargetLanguage = fetchedLanguages.FirstOrDefault(l => l.Code == "es") ?? fetchedLanguages.Skip(1).FirstOrDefault();
            }
            catch (Exception)
            {
                // Use fallback languages on error
                var fallbackLanguages = GetFallbackLanguages();
                AllLanguages = new ObservableCollection<TranslationLanguageItem>(fallbackLanguages);
                SourceLanguages = new ObservableCollection<TranslationLanguageItem>(fallbackLanguages);
                TargetLanguages = new ObservableCollection<TranslationLanguageItem>(fallbackLanguages);
                SelectedSourceLanguage = fallbackLanguages.FirstOrDefault();
                SelectedTargetLanguage = fallbackLanguages.Skip(1).FirstOrDefault();
            }
        }

        private async Task TranslateAsync()
        {
            // Repeats the CanTranslate check, so a call with nothing to send returns before the
            // busy state or the progress bar is touched.
            if (string.IsNullOrWhiteSpace(SourceText) && !HasAttachedFiles)
                return;

            if (SelectedSourceLanguage == null || SelectedTargetLanguage == null)
                return;

            // These are reset in the finally block, so the page leaves the busy state even when
            // the service call throws.
            IsReady = false;
            IsBusy = true;
            RelativeProgress?.Start();

            try
            {
                var sourceLangName = SelectedSourceLanguage.DisplayName;
                var targetLangName = SelectedTargetLanguage.DisplayName;

                // Convert TranslationFileItem to file attachments for chatbot API
                List<(string fileName, byte[] fileData, string mimeType)>? fileAttachments = null;

                // Each file is read fully into memory. A file that cannot be read is skipped and
                // the rest are still sent, so the request may carry fewer files than are listed.
                if (HasAttachedFiles)
                {
                    fileAttachments = new List<(string fileName, byte[] fileData, string mimeType)>();

                    foreach (var fileItem in AttachedFiles)
                    {
                        try
                        {
                            var fileBytes = await File.ReadAllBytesAsync(fileItem.FilePath);
                            // The MIME type is chosen from the lowercased extension, using the
                            // same five types the picker allows. For example, "Notes.MD" gives
                            // text/markdown, while ".htm" matches no case and gives
                            // application/octet-stream.
                            var mimeType = fileItem.FileName.ToLowerInvariant() switch
                            {
                                var name when name.EndsWith(".pdf") => "application/pdf",
                                var name when name.EndsWith(".txt") => "text/plain",
                                var name when name.EndsWith(".docx") => "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
                                var name when name.EndsWith(".md") => "text/markdown",
                                var name when name.EndsWith(".html") => "text/html",
                                _ => "application/octet-stream"
                            };
                            fileAttachments.Add((fileItem.FileName, fileBytes, mimeType));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Uses the English DisplayName of each language, not its code or native name.
                var prompt = $@"You are a professional translator specializing in {sourceLangName} to {targetLangName} translation.

Your task:
1. Translate the provided text from {sourceLangName} to {targetLangName}
2. Preserve the original formatting, line breaks, and punctuation style
3. Maintain the tone and context of the original text
4. Ensure natural fluency in {targetLangName}
5. Output ONLY the translated text without any explanations or notes

Write the translation ONLY in your response.";

                // If the text box is blank, this fixed instruction is sent instead, so attached
                // files can be translated on their own.
                var userText = !string.IsNullOrWhiteSpace(SourceText) ? SourceText : "Translate the attached files.";

                // A null or whitespace reply leaves the translation, the input and the history
                // unchanged.
                var result = await chatbotService.SendCompletionAsync(userText, prompt, fileAttachments, useInternet: true);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    var cleanedResult = result.Trim();
                    // Each prefix is tested once, in array order, on the text left by earlier
                    // removals. "Translation: Result: Hola" loses "Translation:" and then
                    // "Result:", which leaves "Hola". In "Result: Translation: x", only "Result:"
                    // is removed, because "Translation:" was tested earlier.
                    foreach (var prefix in new[] { "Here is the translation:", "The translation is:", "Translation:", "Translated text:", "Result:" })
                    {
                        if (cleanedResult.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                            cleanedResult = cleanedResult.Substring(prefix.Length).Trim();
                    }

                    // Add to history
                    var historyItem = new TranslationHistoryItem
                    {
                        SourceText = !string.IsNullOrWhiteSpace(SourceText) ? SourceText : $"[{AttachedFiles.Count} file(s)]",
                        TranslatedText = cleanedResult,
                        SourceLanguageCode = SelectedSourceLanguage.Code,
                        TargetLanguageCode = SelectedTargetLanguage.Code,
                        LanguagePair = SelectedSourceLanguage.DisplayName + " → " + SelectedTargetLanguage.DisplayName,
                        Timestamp = DateTime.Now.ToString("HH:mm"),
                        CreatedAt = DateTime.Now
                    };

                    // Inserting at index 0 keeps the newest entry first, which
                    // CopyLastTranslationAsync relies on. The entry keeps only HH:mm in Timestamp
                    // and the full time in CreatedAt, which the export uses for ordering.
                    TranslationHistory.Insert(0, historyItem);
                    RaisePropertyChanged(nameof(HasTranslations));

                    TranslatedText = cleanedResult;
                    // The history entry has already captured SourceText, so clearing it here loses
                    // nothing. Attached files stay attached, so CanTranslate remains true while
                    // any are left.
                    SourceText = string.Empty; // Clear input after translation
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsReady = true;
                IsBusy = false;
                RelativeProgress?.Stop();
            }
        }

        /// <summary>
        /// Swaps both languages and both texts, so the last translation becomes the new source
        /// text. Setting SourceText also re-raises CharacterCount and CanTranslate.
        /// </summary>
        private void SwapLanguages()
        {
            if (SelectedSourceLanguage == null || SelectedTargetLanguage == null)
                return;

            var temp = SelectedSourceLanguage;
            SelectedSourceLanguage = SelectedTargetLanguage;
            SelectedTargetLanguage = temp;

            // Also swap the text
            var tempText = SourceText;
            SourceText = TranslatedText;
            TranslatedText = tempText;
        }

        /// <summary>
        /// Counts UTF-16 code units through string.Length, so a character outside the Basic
        /// Multilingual Plane, such as many emoji, counts as 2.
        /// </summary>
        public int CharacterCount => SourceText?.Length ?? 0;

        /// <summary>
        /// Does nothing when there is no translation. Awaiting Task.CompletedTask only keeps the
        /// async signature that the command lambda awaits.
        /// </summary>
        private async Task CopyToClipboardAsync()
        {
            if (!string.IsNullOrEmpty(TranslatedText))
            {
                var dataPackage = new DataPackage();
                dataPackage.SetText(TranslatedText);
                Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(dataPackage);
                await Task.CompletedTask;
            }
        }

        // File Operation Methods
        private async Task PickFilesAsync()
        {
            try
            {
                // These five extensions match the cases of the MIME switch in TranslateAsync.
                FileOpenPicker openPicker = new FileOpenPicker();
                openPicker.FileTypeFilter.Add(".txt");
                openPicker.FileTypeFilter.Add(".pdf");
                openPicker.FileTypeFilter.Add(".docx");
                openPicker.FileTypeFilter.Add(".md");
                openPicker.FileTypeFilter.Add(".html");

                // The picker is given the main window's handle before it is shown, as desktop
                // WinUI apps require.
                var handle = WinRT.Interop.WindowNative.GetWindowHandle(GlobalApp.Window);
                WinRT.Interop.InitializeWithWindow.Initialize(openPicker, handle);

                var files = await openPicker.PickMultipleFilesAsync();
                // Cancelling the picker returns no files, and nothing is added.
                if (files != null && files.Count > 0)
                {
                    await AddFilesAsync(files.ToList());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Skips any file whose full path is already attached. Each item is added before the next
        /// file is checked, so a path repeated in one call is also added only once. The size comes
        /// from the file's basic properties and is cast from ulong to long.
        /// </summary>
        public async Task AddFilesAsync(List<Windows.Storage.StorageFile> files)
        {
            foreach (var file in files)
            {
                if (!AttachedFiles.Any(f => f.FilePath == file.Path))
                {
                    var props = await file.GetBasicPropertiesAsync();
                    var item = new TranslationFileItem
                    {
                        FilePath = file.Path,
                        FileName = file.Name,
                        FileSize = (long)props.Size
                    };
                    AttachedFiles.Add(item);
                }
            }
            RaisePropertyChanged(nameof(HasAttachedFiles));
            RaisePropertyChanged(nameof(CanTranslate));
        }

        /// <summary>
        /// A null parameter is ignored.
        /// </summary>
        private void RemoveFile(TranslationFileItem? file)
        {
            if (file != null)
            {
                AttachedFiles.Remove(file);
                RaisePropertyChanged(nameof(HasAttachedFiles));
                RaisePropertyChanged(nameof(CanTranslate));
            }
        }

        private void ClearFiles()
        {
            AttachedFiles.Clear();
            RaisePropertyChanged(nameof(HasAttachedFiles));
            RaisePropertyChanged(nameof(CanTranslate));
        }

        // History Methods
        private void ClearHistory()
        {
            TranslationHistory.Clear();
            RaisePropertyChanged(nameof(HasTranslations));
        }

        /// <summary>
        /// Takes the first entry, which is the newest one because TranslateAsync inserts at index
        /// 0.
        /// </summary>
        private async Task CopyLastTranslationAsync()
        {
            if (HasTranslations)
            {
                var lastItem = TranslationHistory.First();
                var dataPackage = new DataPackage();
                dataPackage.SetText(lastItem.TranslatedText);
                Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(dataPackage);
                await Task.CompletedTask;
            }
        }

        /// <summary>
        /// Exports oldest first by CreatedAt, the reverse of the on-screen order. The same
        /// Markdown-style text is written whether the user picks .txt or .md. The suggested name
        /// ends in year, month, day, an underscore, then hours, minutes and seconds.
        /// </summary>
        private async Task ExportHistoryAsync()
        {
            if (!HasTranslations)
                return;

            try
            {
                var savePicker = new FileSavePicker
                {
                    SuggestedStartLocation = PickerLocationId.DocumentsLibrary
                };
                savePicker.FileTypeChoices.Add("Text File", new List<string> { ".txt" });
                savePicker.FileTypeChoices.Add("Markdown File", new List<string> { ".md" });
                savePicker.SuggestedFileName = $"Translation_History_{DateTime.Now:yyyyMMdd_HHmmss}";

                var handle = WinRT.Interop.WindowNative.GetWindowHandle(GlobalApp.Window);
                WinRT.Interop.InitializeWithWindow.Initialize(savePicker, handle);

                var file = await savePicker.PickSaveFileAsync();
                if (file != null)
                {
                    var content = new System.Text.StringBuilder();
                    content.AppendLine("# Translation History");
                    content.AppendLine($"Exported: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
                    content.AppendLine();

                    foreach (var item in TranslationHistory.OrderBy(t => t.CreatedAt))
                    {
                        // Headings show only the HH:mm Timestamp, so entries from different days
                        // can show the same time.
                        content.AppendLine($"## {item.LanguagePair} - {item.Timestamp}");
                        content.AppendLine();
                        content.AppendLine("**Original:**");
                        content.AppendLine(item.SourceText);
                        content.AppendLine();
                        content.AppendLine("**Translation:**");
                        content.AppendLine(item.TranslatedText);
                        content.AppendLine();
                        content.AppendLine("---");
                        content.AppendLine();
                    }

                    await File.WriteAllTextAsync(file.Path, content.ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        // Language Fetching Methods
        private async Task<List<TranslationLanguageItem>> GetSupportedLanguagesAsync()
        {
            // Serves the static cache while it is valid. Otherwise it makes a GET request with a
            // 10-second timeout. A non-success status, a JSON null or any exception leaves the
            // cache untouched and falls through to the fixed list, so the next call tries again.
            // An empty JSON array is not null, so it is cached for 24 hours, and both default
            // selections then end up null.
            try
            {
                // Return cached languages if still valid
                if (_cachedLanguages != null && DateTime.UtcNow < _languagesCacheExpiry)
                {
                    return ConvertToLanguageItems(_cachedLanguages);
                }

                using var httpClient = new HttpClient();
                httpClient.Timeout = TimeSpan.FromSeconds(10);

                // Trimming the trailing slash means a host given with or without one produces a
                // single slash before "api".
                var response = await httpClient.GetAsync(AppGlobalSettings.LanguagesApiHost.TrimEnd('/') + "/api/Translator/GetLanguageNames");
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // With default options, System.Text.Json matches property names
                    // case-sensitively, so the JSON keys must match LanguageInfo's member names
                    // exactly.
                    var jsonResponse = JsonSerializer.Deserialize<List<LanguageInfo>>(content);

                    if (jsonResponse != null)
                    {
                        _cachedLanguages = jsonResponse.Select(l => (l.code, l.name, l.nativeName)).ToList();
                        _languagesCacheExpiry = DateTime.UtcNow.AddHours(24);
                        return ConvertToLanguageItems(_cachedLanguages);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Fallback to static list on error
            return GetFallbackLanguages();
        }

        /// <summary>
        /// Builds new item objects on every call and sorts them by English display name, so fetched
        /// and fixed lists appear in the same order.
        /// </summary>
        private List<TranslationLanguageItem> ConvertToLanguageItems(List<(string code, string name, string nativeName)> languages)
        {
            return languages
                .Select(l => new TranslationLanguageItem
                {
                    Code = l.code,
                    DisplayName = l.name,
                    NativeName = l.nativeName
                })
                .OrderBy(l => l.DisplayName)
                .ToList();
        }

        /// <summary>
        /// Used when the fetch fails. Twenty entries, with script subtags for the two Chinese
        /// variants. After sorting, Arabic comes first, which is why the catch path in
        /// InitializeLanguagesAsync selects it.
        /// </summary>
        private List<TranslationLanguageItem> GetFallbackLanguages()
        {
            var popularLanguages = new[]
            {
                ("en", "English", "English"),
                ("es", "Spanish", "Español"),
                ("fr", "French", "Français"),
                ("de", "German", "Deutsch"),
                ("it", "Italian", "Italiano"),
                ("pt", "Portuguese", "Português"),
                ("zh-Hans", "Chinese (Simplified)", "简体中文"),
                ("zh-Hant", "Chinese (Traditional)", "繁體中文"),
                ("ja", "Japanese", "日本語"),
                ("ko", "Korean", "한국어"),
                ("ru", "Russian", "Русский"),
                ("ar", "Arabic", "العربية"),
                ("tr", "Turkish", "Türkçe"),
                ("hi", "Hindi", "हिन्दी"),
                ("nl", "Dutch", "Nederlands"),
                ("pl", "Polish", "Polski"),
                ("vi", "Vietnamese", "Tiếng Việt"),
                ("th", "Thai", "ไทย"),
                ("id", "Indonesian", "Bahasa Indonesia"),
                ("cs", "Czech", "Čeština")
            };

            return ConvertToLanguageItems(popularLanguages.ToList());
        }
    }
}
