/*
 * Runs a chat against a local llama HTTP API and keeps the page's message list in step with it.
 * LoadAsync starts the local server once per process, polls the server's paths endpoint, and fills
 * Templates for either a ready chat or a "no model" state. SendCommand and PromptMessage add the
 * user's message and call AskAsync. AskAsync opens a SignalR connection, streams words that carry
 * its own sid into a WordsIAsyncEnumerable, and posts the question. The blocking post returns the
 * full answer, which replaces the streamed item. IsResponding allows only one question at a time,
 * and StopRespondingCommand uses the cancel callback AskAsync leaves behind.
 */
using dalnefen.Toolkit14;
using Humanizer;
using Humanizer.Bytes;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Windows.Storage;
using static WhisperUI.Llama2ChatPageViewModel;

namespace WhisperUI.Apps.ChatGPT
{
    public class ChatLlamaPageViewModel : ViewModelBase
    {
        public INavigation Navigation { get; }

        public IWindowAccessor WindowAccessor { get; }

        public ObservableCollection<object> Messages = [];

        public ObservableCollection<object> Templates = [];

        private bool chatInited;

        /// <summary>
        /// Static reference to the most recently constructed view model, assigned in the
        /// constructor.
        /// </summary>
        public static ChatLlamaPageViewModel Instance;

        public SimpleCommand ResetCommand;

        public SimpleCommand SendCommand;

        public SimpleCommand StopRespondingCommand;

        public Func<string> GetTextCallback;

        public Action<string> SetTextCallback;

        public string SuggestFile { get; set; }

        /// <summary>
        /// Backing field for InputMessage; written directly when a newline arrives, so that case
        /// raises no property change.
        /// </summary>
        private string myVar;
        public string InputMessage
        {
            get => myVar;

            set
            {
                // A value ending in a line break sends the message instead of being stored. For
                // example, with the field holding "hi", the value "hi\r\n" leaves "hi" in place
                // and runs SendCommand, which sends "hi" and clears the box. Only an empty field
                // takes the new value, with carriage returns trimmed from its ends.
                if (value.EndsWith('\r') || value.EndsWith("\r\n") || value.EndsWith(Environment.NewLine))
                {
                    if (myVar.IsEmptyItems())
                    {
                        myVar = value?.Trim('\r');
                    }

                    SendCommand?.Execute(null);
                    return;
                }

                Set(ref myVar, value);
            }
        }

        public Func<XamlRoot> GetXamlRootCallback;

        /// <summary>
        /// Set by each AskAsync call to cancel that call's request, so it always targets the latest
        /// question.
        /// </summary>
        Action _cancelResponseCallback = null;

        readonly ICustomEvent customEvent;

        readonly IHttpStartServer httpStartServer;

        public ChatLlamaPageViewModel(INavigation navigation, ICustomEvent customEvent, IWindowAccessor windowAccessor, IHttpStartServer httpStartServer)
        {
            Instance = this;

            this.Navigation = navigation;

            this.customEvent = customEvent;

            this.WindowAccessor = windowAccessor;

            this.httpStartServer = httpStartServer;

            this.UseLocalDispather = true;

            // Commands are built after the fields are assigned because their bodies use
            // customEvent.
            InitCommands();
        }

        private void InitCommands()
        {
            ResetCommand = new SimpleCommand(async (_) =>
            {
                using var op = customEvent.StartOp(nameof(ChatLlamaPageViewModel) + "_" + nameof(ResetCommand));
                try
                {
                    await LoadAsync();
                }
                finally
                {
                    IsBusy = false;
                }
            });

            // Only asks the server to cancel; IsResponding is cleared later by AskAsync's finally
            // block, once the pending post returns.
            StopRespondingCommand = new SimpleCommand(async (_) =>
            {
                using var op = customEvent.StartOp(nameof(ChatLlamaPageViewModel) + "_" + nameof(StopRespondingCommand));
                try
                {
                    _cancelResponseCallback?.Invoke();
                }
                finally
                {
                    IsBusy = false;
                }
            });

            SendCommand = new SimpleCommand(async (_) =>
            {
                using var op = customEvent.StartOp(nameof(ChatLlamaPageViewModel) + "_" + nameof(SendCommand));
                try
                {
                    // Ignored while an answer is still streaming or when the box is empty.
                    if (!string.IsNullOrEmpty(InputMessage) && !IsResponding)
                    {
                        var msg = InputMessage;

                        // Cleared before the await, so the box empties at once; an empty string
                        // has no line break, so it goes through Set.
                        InputMessage = string.Empty;

                        var modelPath = await GPTCommon.GetCurrentModelGPTPathAsync();

                        PromptMessage(msg, modelPath);
                    }
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Adds the user's message, then an answer item when the stream reports ready. If AskAsync
        /// returns null or a stream of another type, only the user's message is shown.
        /// </summary>
        public void PromptMessage(string message, string modelPath)
        {
            using var op = customEvent.StartOp(nameof(ChatLlamaPageViewModel) + "_" + nameof(PromptMessage));
            try
            {
                if (!string.IsNullOrEmpty(message) && !IsResponding)
                {
                    var msg = message;

                    Messages.Add(new MessageItem() { Message = msg });

                    var rmsg = AskAsync(msg, modelPath);

                    if (rmsg is WordsIAsyncEnumerable words)
                    {
                        // The finished handler is attached inside the ready handler, so it
                        // replaces the streaming item that this same handler adds below.
                        words.ReadyCallback = () =>
                        {
                            var mi = new MessageItem() { MessageGenerator = rmsg, IsSystemMessage = true };

                            words.FinishedCallback = (finalMsg) =>
                            {
                                // Assumes the streaming item is still the last entry; IsResponding
                                // keeps any other question from adding a message in between.
                                Messages.RemoveAt(Messages.Count - 1);

                                Messages.Add(new MessageItem() { Message = finalMsg, IsSystemMessage = true });
                            };

                            Messages.Add(mi);
                        };
                    }
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        private object _item;
        public object SelectedItem
        {
            get => _item;
            set => Set(ref _item, value);
        }

        private bool _isResponding;
        public bool IsResponding
        {
            get => _isResponding;
            set => Set(ref _isResponding, value);
        }

        private bool _isReady;
        public bool IsReady
        {
            get => _isReady;
            set => Set(ref _isReady, value);
        }

        public string SessionID { get; set; }

        /// <summary>
        /// Reloading clears the conversation, picks a new SessionID, and rebuilds Templates
        /// according to whether a model and the server are available.
        /// </summary>
        public override async Task LoadAsync()
        {
            using var o = MakeBusy();

            using (customEvent.StartOp(nameof(ChatLlamaPageViewModel) + "_" + nameof(LoadAsync)))
            {
                // _serverStarted is static, so the server is started once per process even if the
                // page is created again.
                if (!_serverStarted)
                {
                    await Llama2ChatPageViewModel.StartHttpServerAsync(httpStartServer, GetXamlRootCallback());

                    _serverStarted = true;
                }

                Templates.Clear();

                Messages.Clear();

                var pathsStr = await (GlobalApp.Host + "/api/llama/paths").GetUrlStringAsync();

                // Retries while the paths reply is empty. Each of the five passes refetches and
                // waits 3 seconds if the reply is still empty, so in the worst case this makes six
                // requests and waits 15 seconds. Passes after a non-empty reply do nothing.
                for (var i = 0; i < 5; ++i)
                {
                    if (pathsStr.IsEmptyItems())
                    {
                        pathsStr = await (GlobalApp.Host + "/api/llama/paths").GetUrlStringAsync();

                        if (pathsStr.IsEmptyItems())
                        {
                            await Task.Delay(TimeSpan.FromSeconds(3));
                        }
                    }
                }

                // Sent as the id of every later ask, so a reload starts a new conversation id.
                SessionID = Guid.NewGuid().ToString();

                // Ready only when a current model path exists and the server answered the paths
                // request.
                if ((await GPTCommon.GetCurrentModelGPTPathAsync()).IsNotEmptyItems() && pathsStr.IsNotEmptyItems())
                {
                    IsReady = true;

                    if (AppGlobalSettings.XChatGPTChatLLMShowLogoControl) Templates.Add(nameof(LogoControl));

                    if (AppGlobalSettings.XChatGPTChatLLMShowPromptCards) Templates.Add(nameof(VarControl));

                    if (AppGlobalSettings.XChatGPTChatLLMShowPreviewLabelControl) Templates.Add(nameof(PreviewLabelControl));

                    if (AppGlobalSettings.XChatGPTChatLLMShowConversationStyleControl) Templates.Add(nameof(ConversationStyleControl));
                }
                else
                {
                    // Without a model, the no-model control is shown and the dialog's Ok button
                    // opens the models page.
                    if (AppGlobalSettings.XChatGPTChatLLMShowLogoControl) Templates.Add(nameof(LogoControl));

                    Templates.Add(nameof(NoModelLoadedControl));

                    await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(),
                        "NoModelLoadedTitle".Translate(),
                        "NoModelLoadedDescription".Translate(),
                        new("Ok".Translate(), () => Navigation.Navigate(typeof(GPTModelsPage)))
                        );
                }

                // Updates the logo control's displayed model, if one exists.
                if (Llama2LogoControl.Instance is null == false)
                {
                    await Llama2LogoControl.Instance.UpdateModelPathAsync();
                }
            }
        }

        /// <summary>
        /// Only .gguf files are taken, compared case-insensitively; one becomes the model setting
        /// and reloads the chat. Other available files get an explanatory dialog, and unavailable
        /// ones are ignored.
        /// </summary>
        public async Task TryAddStorageItem(IStorageItem storageItem)
        {
            if (storageItem is StorageFile file && file != null && GlobalApp.IsAvailable(file))
            {
                if (file.FileType?.ToLower() == ".gguf")
                {
                    AppGlobalSettings.ModelFilePathForLLM = file.Path;

                    await LoadAsync();
                }
                else
                {
                    await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(),
                        "OnlySuppportGgufFileTitle".Translate(),
                        "OnlySuppportGgufFileDesc".Translate(),
                        new("Ok".Translate(), () => Navigation.Navigate(typeof(GPTModelsPage)))
                        );
                }
            }
        }

        /// <summary>
        /// Returns the word stream at once, while the request runs on a background task. Returns
        /// null if setting up the stream throws, for example while reading the model file's length.
        /// </summary>
        public virtual IAsyncEnumerable<string> AskAsync(string prompt, string path)
        {
            try
            {
                var content = new WordsIAsyncEnumerable.WordsIAsyncEnumerator();

                var session = new WordsIAsyncEnumerable(content);

                var info = new FileInfo(path);

                var size = info.Length.Bytes();

                // Large models get the longer stop time. An 8 GB file has Gigabytes = 8, which is
                // above 7, so it uses XChatGPTChatLLMStopSecondsLong; a 4 GB file uses
                // XChatGPTChatLLMStopSeconds.
                if (size.Gigabytes > 7)
                {
                    content.StopSeconds = AppGlobalSettings.XChatGPTChatLLMStopSecondsLong;
                }
                else
                {
                    content.StopSeconds = AppGlobalSettings.XChatGPTChatLLMStopSeconds;
                }

                // Set on the calling thread before the task starts, so a second send is refused at
                // once.
                IsResponding = true;

                var cts = new CancellationTokenSource();

                Task.Run(async () =>
                {
                    try
                    {
                        {
                            // A new hub connection is made for each question and stopped after its
                            // answer.
                            var con = new HubConnectionBuilder().WithUrl(GlobalApp.Host + "/api/chatHub").Build();

                            // The hub's ReceiveMessage handler checks its user value against this
                            // sid, so only words for this request are appended.
                            var sid = Guid.NewGuid().ToString();

                            con.On<string, string>("ReceiveMessage", (user, message) =>
                            {
                                if (sid == user)
                                {
                                    content.AddItem(message);
                                }
                            });

                            // Connected before the post so that the first streamed words are not
                            // lost.
                            await con.StartAsync();

                            _cancelResponseCallback = async () =>
                            {
                                await (GlobalApp.Host + "/api/llama/cancel?sid=" + sid).GetUrlStringAsync();
                            };

                            string jsonPromptModelParams = null;

                            // Model parameters are sent only when enabled in settings; otherwise
                            // the field is null.
                            if (AppGlobalSettings.XChatGPTChatLLMModelParamsEnabled)
                            {
                                jsonPromptModelParams = new
                                {
                                    context_size = AppGlobalSettings.XChatGPTChatLLMModelParamsContextSize,
                                    gpu_main_id = AppGlobalSettings.XChatGPTChatLLMModelParamsMainGpu,
                                    gpu_layer_count = AppGlobalSettings.XChatGPTChatLLMModelParamsGpuLayerCount,
                                    seed = AppGlobalSettings.XChatGPTChatLLMModelParamsSeed,
                                    use_fp16_memory = AppGlobalSettings.XChatGPTChatLLMModelParamsUseFp16Memory,
                                    use_memorymap = AppGlobalSettings.XChatGPTChatLLMModelParamsUseMemorymap,
                                    use_memory_lock = AppGlobalSettings.XChatGPTChatLLMModelParamsUseMemoryLock,
                                    perplexity = AppGlobalSettings.XChatGPTChatLLMModelParamsPerplexity,
                                    threads = AppGlobalSettings.XChatGPTChatLLMModelParamsThreads,
                                    batch_threads = AppGlobalSettings.XChatGPTChatLLMModelParamsBatchThreads,
                                    batch_size = AppGlobalSettings.XChatGPTChatLLMModelParamsBatchSize,
                                    embedding_mode = AppGlobalSettings.XChatGPTChatLLMModelParamsEmbeddingMode,
                                    mul_mat_q = AppGlobalSettings.XChatGPTChatLLMModelParamsMulMatQ,
                                    vocab_only = AppGlobalSettings.XChatGPTChatLLMModelParamsVocabOnly

                                }.ToJSONString();
                            }

                            // The post returns only when the whole answer is done or the
                            // configured timeout passes. AskDocuments lets subclasses attach
                            // files.
                            var result = await $"{GlobalApp.Host}/api/llama/ask?id={SessionID}&sid={sid}"
                                .PostUrlStringAsync(new AskBody(path, string.Empty, prompt, AppGlobalSettings.XChatGPTChatLLMInferenceParams, AppGlobalSettings.XChatGPTChatLLMInferenceParamsPromptTemplate2,
                                AppGlobalSettings.XChatGPTChatLLMInferenceParamsAntiPromptsTrim2, AppGlobalSettings.XChatGPTChatLLMInferenceParamsAntiPrompts2, jsonPromptModelParams, AskDocuments).ToJSONString(), 
                                false, TimeSpan.FromSeconds(AppGlobalSettings.XChatGPTChatLLMTimeoutSeconds));

                            // The reply is a JSON string, decoded and passed to FinishedCallback
                            // on the UI thread. An empty reply leaves the streamed item as it is.
                            if (result.IsNotEmptyItems())
                            {
                                IOC.RunAtUI(() => session.FinishedCallback?.Invoke(result.FromJSONObject<string>()));
                            }

                            await con.StopAsync();

                            await con.DisposeAsync();
                        }
                    }
                    catch (Exception ex)
                    {
                        customEvent.TrackError(ex);
                    }
                    finally
                    {
                        // Runs after success or error, so the page becomes usable again.
                        IOC.RunAtUI(() =>
                        {
                            IsResponding = false;
                        });
                    }

                });

                return session;
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }

            return null;
        }

        /// <summary>
        /// Shared by all instances; see LoadAsync.
        /// </summary>
        static bool _serverStarted = false;

        /// <summary>
        /// Files sent with the question (AskBody.Documents).
        /// </summary>
        protected virtual string[] AskDocuments => null;
    }

    public record DocumentBody(string ModelPath, string Message, string[] Documents);
}
