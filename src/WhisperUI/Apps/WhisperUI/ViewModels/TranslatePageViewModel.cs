/*
 * A subtitle translation page keeps its cues as JObjects in Items, each holding StartTime,
 * EndTime, Text and, once translated, Translated. Cues come from a picked or dropped subtitle file
 * (TryAddStorageItem) or from JSON in TextContent (LoadAsync), and each load replaces Items and
 * then calls ResetMessageCallback. TranslateCommand runs each cue's text through a
 * Llama2ChatPageViewModel via TranslateWithCacheAsync, which shares a per-text cache and the
 * current Cancellation token. CreateSubtitleAIFormat then folds the original and translated text
 * into a Segments JSON, which ConvertCommand turns into a saved subtitle file and EditorCommand
 * passes to EditorPage.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.ScorpioPlayer.Core.NTextCat;
using dalnefen.Toolkit14;
using FFmpegInteropX;
using Microsoft.UI.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.Activation;
using Windows.System;
using Windows.UI.Notifications;
using Windows.UI.StartScreen;
using Windows.UI.WebUI;
using WinRT;
using File = System.IO.File;

namespace WhisperUI.Apps.WhisperUI
{
    public class TranslatePageViewModel : ViewModelBase
    {
        public bool IsSubtitleTranslatorApp => AppGlobalSettings.IsSubtitleTranslatorApp;
        public bool IsWhisperUIApp => AppGlobalSettings.IsWhisperUIApp;

        /// <summary>
        /// Invoked with the current Items whenever the collection is replaced or cleared, so the
        /// view can rebind to the new instance.
        /// </summary>
        public Action<ObservableCollection<JObject>> ResetMessageCallback;



        public INavigation Navigation { get; }
        public XamlCommand<string> ConvertCommand;

        public XamlCommand<string> CancelCommand;

        public XamlCommand<string> SaveCommand;
        public XamlCommand<string> EditorCommand;
        public XamlCommand<string> CloseCommand;
        public XamlCommand<string> TranslateCommand;
        public XamlCommand<string> PickFileCommand;
        public string SuggestFile { get; set; }
        public string TextContent { get; set; }
        public ObservableCollection<JObject> Items { get; set; }

        /// <summary>
        /// Replaced at the start of every TranslateCommand run and signalled by CancelCommand; it
        /// stays null until the first translation starts.
        /// </summary>
        CancellationTokenSource Cancellation;
        public Func<XamlRoot> GetXamlRootCallback;

        private static global::WhisperUI.HttpStartServers.XChatGPTHttpStartServerMini mini;

        object _item;

        /// <summary>
        /// Keyed by the trimmed, bracket-stripped cue text and kept for the life of this view
        /// model, so a repeated line is sent to the translator once; only non-empty results are
        /// stored.
        /// </summary>
        readonly ConcurrentDictionary<string, string> _translationCache = new();


        public TranslatePageViewModel(INavigation navigation,ICustomEvent customEvent, IHttpStartServer httpStartServer)
        {
            this.Navigation = navigation;
            this.customEvent = customEvent;
            this.httpStartServer = httpStartServer;
            // Commands are built last, after the dependencies they use have been assigned.
            this.UseLocalDispather = true;
           
            InitCommands();
        }

  


        /// <summary>
        /// Returns the two embedded resource strings that TryAddStorageItem assigns to
        /// LanguageDetecter before parsing a subtitle file.
        /// </summary>
        public static (string base64iso6392tcsv, string base64ofcore14profilexml) GetLanguageDetecterFiles()
        {
            string base64ofcore14profilexml = null;
           


            var base64iso6392tcsv = NativeResource.base64iso6392tcsv;
            base64ofcore14profilexml = NativeResource.base64ofcore14profilexml;
            return (base64iso6392tcsv, base64ofcore14profilexml);
        }
        /// <summary>
        /// A non-file item, or a file that fails GlobalApp.IsAvailable, leaves Items untouched, but
        /// the property notifications at the end are still raised. SuggestFile records the path,
        /// which later supplies the output file name and the editor display name.
        /// </summary>
        public void TryAddStorageItem(Windows.Storage.IStorageItem storageItem)
        {
            if (storageItem is Windows.Storage.StorageFile srtFile
                           && srtFile != null
                           && GlobalApp.IsAvailable(srtFile))
            {
                var stream = File.OpenRead(srtFile.Path);
                SuggestFile = srtFile.Path;
                // The detector strings are set on LanguageDetecter before TryParseDetectSubtitle
                // is called.
                var detector_data = GetLanguageDetecterFiles();
                LanguageDetecter.base64iso6392tcsv = detector_data.base64iso6392tcsv;
                LanguageDetecter.base64ofcore14profilexml = detector_data.base64ofcore14profilexml;
                var parse_result = dalnefen.ScorpioPlayer.Core.SubtitleService.TryParseDetectSubtitle(stream, null);


                if (parse_result.IsSuccess)
                {
                    // Cues with no lines are dropped, the lines are joined with newlines, and
                    // EndTime is start plus duration; for example, start 00:00:01 with a duration
                    // of 2.5 s gives EndTime "00:00:03.5000000". Any cue with an empty field is
                    // dropped, and each anonymous object is round-tripped through JSON to become a
                    // JObject.
                    var data = parse_result.SubtitleItems.Where(c => c.Lines.IsNotEmptyItems()).Select(c => new { StartTime = c.StartTimeTimeSpan.ToString(), EndTime = (c.StartTimeTimeSpan + c.Duration).ToString(), Text = string.Join(Environment.NewLine, c.Lines) }).Where(c => c.Text.IsNotEmptyItems() && c.StartTime.IsNotEmptyItems() && c.EndTime.IsNotEmptyItems()).Select(c => c.ToJSONString().FromJObject()).ToArray();

                    // Replacing the collection discards earlier cues and their translations.
                    Items = new global::System.Collections.ObjectModel.ObservableCollection<JObject>(data);

                    if (ResetMessageCallback != null)
                    {
                        this.ResetMessageCallback?.Invoke(this.Items);
                    }
                }


            }
            this.RaisePropertyChanged(nameof(Items));
            this.RaisePropertyChanged(nameof(CanDrop));

        }
        void InitCommands()
        {
            // Converts the Segments JSON with CLIToolBox; the result is used as the source path
            // for File.Copy. For SuggestFile "movie.srt" and target language "fr", the base name
            // is "movie.fr".
            this.ConvertCommand = new XamlCommand<string>(async (_) =>
            {

                using var op = customEvent.StartOp("TranslatePageViewModel_ConvertCommand");
                string json = CreateSubtitleAIFormat();

                if (json.IsNotEmptyItems() && await CLIToolBox.ConvertToSubtitleAsync(json) is { } convertContent && convertContent.IsNotEmptyItems())
                {

                    string _name = $"{System.IO.Path.GetFileNameWithoutExtension(SuggestFile)}.{AppGlobalSettings.TranslatorTargetLanguage}";

                    // On the Skia macOS build without the SaveUseFilePicker flag, the file is
                    // written straight into Downloads, overwriting any file of the same name, for
                    // example "movie.fr.srt". If there is no Downloads folder, the converted file
                    // is opened instead, and both branches return here.
                    if (AppGlobalSettings.IsSkiaMacOSApp && !extensionfeatureflag.HasFeatureFlag("SaveUseFilePicker"))
                    {
                        var srtName = $"{_name}.{AppGlobalSettings.WhisperSubtitleFormat}";
                        if (AppGlobalSettings.TryGetDownloadsFolder(out var folder))
                        {
                            var srtFullFile = Path.Combine(folder, srtName);

                            File.Copy(convertContent, srtFullFile, true);
                            // The Notepad button is added only when GlobalApp.HasNotepad is true;
                            // otherwise null is passed for it.
                            await WinUI3Helper.DisplayDialogAsync(this.GetXamlRootCallback.Invoke(), "SAVESUCCESS".Translate(), srtFullFile, new WinUI3Helper.DialogButtonAction("DLUI_RevealExplorer".Translate(), async () =>
                            {
                                await GlobalApp.OpenFileAsync(srtFullFile);
                            }), GlobalApp.HasNotepad ? new WinUI3Helper.DialogButtonAction("DLUI_EditNotePad".Translate(), () =>
                            {
                                GlobalApp.DisplayNotePad(srtFullFile);
                            }) : null);

                        }
                        else
                        {
                            await GlobalApp.OpenFileAsync(convertContent);
                        }
                        return;
                    }
                    else
                    {
                        // Elsewhere a save picker is used, and its suggested name is set only when
                        // a source file is known. A cancelled picker returns null, so nothing is
                        // copied.
                        var picker = new Windows.Storage.Pickers.FileSavePicker()
                        {

                        };
                        if (this.SuggestFile.IsNotEmptyItems())
                        {
                            picker.SuggestedFileName = _name;

                        }
                        GlobalApp.Initialize(picker);
                        picker.FileTypeChoices["subtitle"] = new List<string> { $".{AppGlobalSettings.WhisperSubtitleFormat}" };
                        var file = await picker.PickSaveFileAsync();

                        if (file != null)
                        {

                            File.Copy(convertContent, file.Path, true);
                        }

                    }

                }
            });

            // Clears the existing collection in place instead of replacing it. The predicate
            // passed with nameof(Items) makes the command's availability depend on Items being
            // non-empty.
            this.CloseCommand = new XamlCommand<string>(async (_) =>
            {
                this.Items.Clear();
                if (ResetMessageCallback != null)
                {
                    this.ResetMessageCallback?.Invoke(this.Items);
                }

                this.RaisePropertyChanged(nameof(Items));
                this.RaisePropertyChanged(nameof(CanDrop));

            }, this, new[] { nameof(Items) }, new[] { (object c) => this.Items.IsNotEmptyItems() });


            this.PickFileCommand = new XamlCommand<string>(async (_) =>
            {

                // The busy scope covers the picker and the parse; TryAddStorageItem checks
                // availability again itself.
                using (this.MakeBusy())
                {
                    var picker = new Windows.Storage.Pickers.FileOpenPicker()
                    {
                        FileTypeFilter = { "*" }

                    };
                    GlobalApp.Initialize(picker);
                    var file = await picker.PickSingleFileAsync();

                    if (file != null && GlobalApp.IsAvailable(file))
                    {

                        this.TryAddStorageItem(file);

                    }

                }
            });

            this.TranslateCommand = new XamlCommand<string>(async (_) =>
            {

                using (customEvent.StartOp("TranslatePageViewModel_TranslateCommand"))
                {
                    using (this.MakeBusy())
                    {
                        // A fresh source for each run means a cancellation from an earlier run
                        // does not stop this one.
                        Cancellation = new CancellationTokenSource();
                        // The translator is resolved from the container, given the same XamlRoot
                        // callback for its dialogs, and loaded before any text is sent.
                        var translator = IOC.Container.GetInstance<Llama2ChatPageViewModel>();
                        translator.GetXamlRootCallback = this.GetXamlRootCallback;
                        await translator.LoadAsync();

                        // These hold the previous cue's request and response and are used to spot
                        // the translator repeating its last output.
                        string? lastReq = null;
                        string? lastRes = null;
                        if (this.Items.IsNotEmptyItems())
                        {
                            for (int i = 0; i < this.Items.Count; i++)
                            {
                                var currentItem = this.Items[i];
                                // Outer brackets are stripped after trimming, so "[Music]" is sent
                                // as "Music".
                                var text = currentItem.GetStringValue("Text")?.Trim()?.TrimStart('[').TrimEnd(']');
                                var start_time_string = currentItem.GetStringValue("StartTime");
                                if (start_time_string.IsNotEmptyItems() && TimeSpan.TryParse(start_time_string, out var start_time))
                                {
                                    // A cue is skipped when it starts before the configured start
                                    // or after the configured end. A setting that is empty, fails
                                    // to parse or is zero disables that bound; for example, with
                                    // start "00:01:00" a cue at 00:00:30 is skipped. Cues whose
                                    // own StartTime fails to parse are never filtered.
                                    var start_time_skip = (AppGlobalSettings.TranslatorTranslateStartTime.IsNotEmptyItems() && TimeSpan.TryParse(AppGlobalSettings.TranslatorTranslateStartTime, out var targetTime) && targetTime > TimeSpan.Zero && start_time < targetTime);
                                    var end_time_skip = (AppGlobalSettings.TranslatorTranslateEndTime.IsNotEmptyItems() && TimeSpan.TryParse(AppGlobalSettings.TranslatorTranslateEndTime, out var targetTimeend) && targetTimeend > TimeSpan.Zero && start_time > targetTimeend);

                                    if (start_time_skip || end_time_skip)
                                    {
                                        continue;
                                    }
                                }

                                var translated = currentItem.GetStringValue("Translated");
                                // Cues that already have a translation are passed over, so running
                                // the command again resumes where it stopped.
                                if (text.IsNotEmptyItems() && translated.IsEmptyItems())
                                {
                                    // Cancellation is checked only before each request, so
                                    // translations already made stay in Items.
                                    if (Cancellation.IsCancellationRequested)
                                    {
                                        break;

                                    }
                                    var content = await TranslateWithCacheAsync(translator, text);

                                    if (text.IsNotEmptyItems() && content.IsNotEmptyItems())
                                    {
                                        // When a different input produces exactly the previous
                                        // cue's output, the result is treated as suspect: its
                                        // cache entry is removed and the text is translated once
                                        // more. For example, if "Hello" gives "Bonjour" and the
                                        // next cue "Hi there" also gives "Bonjour", the second cue
                                        // is retried.
                                        if (lastReq.IsNotEmptyItems() && lastRes.IsNotEmptyItems() && lastRes == content && lastReq != text)
                                        {
                                            _translationCache.TryRemove(text, out string _);
                                            content = await TranslateWithCacheAsync(translator, text);
                                        }
                                        lastReq = text;
                                        lastRes = content;

                                    }

                                    if (content.IsNotEmptyItems())
                                    {
                                        currentItem.AddPropertyValue("Translated", content);
                                        // The updated object is copied into a new JObject and
                                        // assigned by index, so the ObservableCollection raises a
                                        // replace notification and the bound row refreshes.
                                        var newItem = currentItem.ToJSONString(true, true).FromJObject();


                                        this.Items[i] = newItem;
                                    }
                                    else
                                    {
                                        // An empty result leaves the cue untranslated and pauses
                                        // for 500 ms before the next cue.
                                        await Task.Delay(500);

                                    }

                                }

                            }
                        }
                    }
                }
            }, this, new[] { nameof(Items) }, new[] { (object c) => this.Items.IsNotEmptyItems() });


            // Nothing happens when Items is empty, because the JSON is then null. IsBusy is reset
            // in finally even if navigation throws.
            this.EditorCommand = new XamlCommand<string>(async (_) =>
            {

                using (customEvent.StartOp("TranslatePageViewModel_TranslateCommand"))
                {
                    try
                    {
                        this.IsBusy = true;
                        string json = CreateSubtitleAIFormat();

                        if (json.IsNotEmptyItems())

                        {
                            Navigation.Navigate(typeof(EditorPage), new TranscribeResult()
                            {
                                JSON = json,
                                DisplayName = this.SuggestFile

                            });
                        }
                    }
                    finally
                    {
                        this.IsBusy = false;
                    }

                }
            });

            this.CancelCommand = new XamlCommand<string>(async (_) =>
            {

                // This only signals the token: the loop stops at its next per-cue check, and the
                // same token is passed to the translator through TranslateWithCacheAsync.
                this.Cancellation?.Cancel();
            });

        }

        /// <summary>
        /// A cached non-empty value is returned without calling the translator. Otherwise the text
        /// is translated with this.Cancellation, and only a non-empty result is cached, so failures
        /// are retried on later calls.
        /// </summary>
        public async Task<string> TranslateWithCacheAsync(Llama2ChatPageViewModel translator, string text)
        {
            if (_translationCache.TryGetValue(text) is { } value && value.IsNotEmptyItems())
            {
                return value;
            }
            else
            {
                var newValue = await translator.TranslateWithTextAsync(text, this.Cancellation);


                if (newValue.IsNotEmptyItems())
                {
                    _translationCache[text] = newValue;
                }
                return newValue;

            }


        }

        /// <summary>
        /// Returns null when there are no items; otherwise it builds indented Segments JSON in
        /// which each segment's Text combines the original and the translation.
        /// </summary>
        private string CreateSubtitleAIFormat()
        {
            if (this.Items.IsNotEmptyItems())

            {
                var data = new
                {
                    Segments = Items.Select(currentItem =>
                    {
                        var text = currentItem.GetStringValue("Text");
                        var translated = currentItem.GetStringValue("Translated");

                        var start_time = currentItem.GetStringValue("StartTime");
                        var end_time = currentItem.GetStringValue("EndTime");
                        string target = null;

                        StringBuilder stringBuilder = new StringBuilder();

                        // The set removes duplicates, so when the translation equals the original
                        // only one copy is written. With TranslatorKeepOriginalText off and no
                        // translation, the set is empty, Text becomes empty, and the segment is
                        // dropped by the filter below.
                        System.Collections.Generic.HashSet<string> values = new HashSet<string>();
                        if (AppGlobalSettings.TranslatorKeepOriginalText)
                        {
                            values.Add(text);
                        }
                        if (translated.IsNotEmptyItems())
                        {
                            values.Add(translated);
                        }

                        if (values.IsNotEmptyItems())
                        {
                            IEnumerable<string> enumerator;
                            // The original is added before the translation, and this setting
                            // reverses that order; for example, "Hello" and "Bonjour" become
                            // "Bonjour" then "Hello" on separate lines.
                            if (AppGlobalSettings.TranslatorTranslateTextAtFirstLine)
                            {
                                enumerator = values.Reverse();
                            }
                            else
                            {
                                enumerator = values;
                            }
                            foreach (var segment in enumerator)
                            {
                                stringBuilder.AppendLine(segment);

                            }
                        }
                        // Trimming removes the newline left by the last AppendLine.
                        target = stringBuilder.ToString()?.Trim();

                        return new { StartTime = (start_time), EndTime = (end_time), Text = target };
                    }).Where(c => c.Text.IsNotEmptyItems() && c.StartTime.IsNotEmptyItems() && c.EndTime.IsNotEmptyItems()).ToArray()


                }.ToJSONString(true, true);

                return data;
            }
            return null;

        }

        public object SelectedItem
        {
            get => _item;
            // Set stores the value and raises the change notification for SelectedItem.
            set => this.Set(nameof(SelectedItem), ref _item, value);
        }

        /// <summary>
        /// True while there are no cues, which lets a new file be dropped; it is re-raised
        /// alongside every Items change.
        /// </summary>
        public bool CanDrop => !Items.IsNotEmptyItems();

        private readonly ICustomEvent customEvent;
        private readonly IHttpStartServer httpStartServer;

        public override async Task LoadAsync()
        {
            // Items is replaced only when TextContent parses as JSON with a non-empty Segments
            // array. Array elements that are not objects are ignored.
            if (this.TextContent is { } text && text.TryFromJSONObject<JObject>() is { } it && it.TryGetValue("Segments") is JArray array && array.IsNotEmptyItems())
            {
                var items = array.OfType<JObject>();
                Items = new ObservableCollection<JObject>(items);

                if (ResetMessageCallback != null)
                {
                    this.ResetMessageCallback?.Invoke(this.Items);
                }
            }


            // start server
            if (AppGlobalSettings.IsSubtitleTranslatorApp)
            {
                // The HTTP server is started only in the Subtitle Translator app.
                await this.httpStartServer.StartServerAsync();
            }



            this.RaisePropertyChanged(nameof(Items));
            this.RaisePropertyChanged(nameof(CanDrop));
        }


    }
}
