using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Apps.ChatGPT.Services;
using WhisperUI.Apps.ChatGPT;

namespace WhisperUI;

/// <summary>
/// The llama chat of the local llama API (<see cref="ChatLlamaPageViewModel"/>) as the chat, translator
/// (TranslateGPT / TranslatePro / subtitle translation) and LLaVA photo pages use it: the translation languages
/// and the active model follow the app settings, photos can be attached, and the local server is started here.
/// </summary>
public class Llama2ChatPageViewModel : ChatLlamaPageViewModel
{
    private string _translatedText;

    private readonly ICustomEvent customEvent;

    private readonly IHttpStartServer httpStartServer;

    /// <summary>
    /// The app's chat client (<see cref="IOC.GPTClientType"/>), which answers instead of the llama server; null for the llama server.
    /// </summary>
    private readonly IGPTClient gptClient = IOC.GPTClientType != null ? IOC.Container.GetInstance<IGPTClient>() : null;

    private Task<bool> gptSession;

    private CancellationTokenSource gptCancellation;

    public Llama2ChatPageViewModel(INavigation navigation, ICustomEvent customEvent, IWindowAccessor windowAccessor, IHttpStartServer httpStartServer)
        : base(navigation, customEvent, windowAccessor, httpStartServer)
    {
        this.customEvent = customEvent;
        this.httpStartServer = httpStartServer;

        if (gptClient != null)
        {
            StopRespondingCommand = new SimpleCommand(_ =>
            {
                gptCancellation?.Cancel();
                IsResponding = false;
            });
        }

        OpenSelectedCommand = new SimpleCommand(async _ =>
        {
            foreach (var file in SelectedFiles.ToArray())
            {
                await GlobalApp.OpenFileAsync(file.File.FullName);
            }
        });

        RemoveSelectedCommand = new SimpleCommand(_ =>
        {
            foreach (var file in SelectedFiles.ToArray())
            {
                var index = Files.IndexOf(file);
                if (index >= 0)
                {
                    Files.RemoveAt(index);
                    Documents.RemoveAt(index);
                }
            }
            SelectedFiles.Clear();
            SessionID = Guid.NewGuid().ToString();
            RaisePropertyChanged(nameof(CanDrop));
        });

        RecordCommand = new SimpleCommand(async _ =>
        {
            var recordClient = IOC.Container.GetInstance<IRecordClient>();
            if (recordClient.IsRecording)
            {
                await recordClient.StopRecordingAsync();
                return;
            }
            await recordClient.StartRecordingAsync(async wavFile =>
            {
                var listenClient = IOC.Container.GetInstance<IListenClient>();
                await listenClient.CreateNewSession(SessionID);
                var text = await listenClient.TranscribeAsync(wavFile, CancellationToken.None);
                if (text.IsNotEmptyItems())
                {
                    InputMessage = text.Trim();
                }
            }, CancellationToken.None);
        });
        CopyCommand = new SimpleCommand(_ =>
        {
            if (TranslatedText.IsNotEmptyItems())
            {
                var package = new DataPackage();
                package.SetText(TranslatedText);
                Clipboard.SetContent(package);
            }
        });

        PickFileCommand = new SimpleCommand(async _ =>
        {
            var picker = new Windows.Storage.Pickers.FileOpenPicker
            {
                ViewMode = Windows.Storage.Pickers.PickerViewMode.Thumbnail,
                SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.PicturesLibrary
            };
            foreach (var type in AppGlobalSettings.IsChatPDFApp ? ["*"] : PhotoFileTypes)
            {
                picker.FileTypeFilter.Add(type);
            }
            GlobalApp.Initialize(picker);
            var file = await picker.PickSingleFileAsync();
            if (file != null)
            {
                await (AppGlobalSettings.IsChatPDFApp ? TryAddStorageItem(file) : TryAddPhotoStorageItem(file));
            }
        });

        CloseCommand = new SimpleCommand(_ =>
        {
            Photos.Clear();
            RaisePropertyChanged(nameof(CanDropPhotos));
        });

        if (AppGlobalSettings.IsTranslatorGPTApp || AppGlobalSettings.IsTranslateProApp)
        {
            // the translator pages show the answer as the translation instead of as a chat
            SendCommand = new SimpleCommand(async _ =>
            {
                if (InputMessage.IsNotEmptyItems() && !IsResponding)
                {
                    using var cts = new CancellationTokenSource();
                    var text = InputMessage;
                    RelativeProgress?.Start();
                    try
                    {
                        TranslatedText = await TranslateWithTextAsync(text, cts);
                    }
                    finally
                    {
                        RelativeProgress?.Stop();
                    }
                }
            });
        }

        AppGlobalSettings.PropertyChanged += AppGlobalSettings_PropertyChanged;
    }

    private static readonly string[] PhotoFileTypes = [".jpg", ".jpeg", ".png", ".bmp", ".gif", ".webp"];

    public IRelativeProgressBar RelativeProgress { get; set; }

    public SimpleCommand CopyCommand;

    public SimpleCommand PickFileCommand;

    /// <summary>
    /// Opens the documents selected in the document list.
    /// </summary>
    public SimpleCommand OpenSelectedCommand;

    /// <summary>
    /// Removes the selected documents: the next questions are asked about the others.
    /// </summary>
    public SimpleCommand RemoveSelectedCommand;

    /// <summary>
    /// Starts recording from the microphone; run again, stops, and the spoken words become the message.
    /// </summary>
    public SimpleCommand RecordCommand;

    /// <summary>
    /// Removes the attached photos.
    /// </summary>
    public SimpleCommand CloseCommand;

    /// <summary>
    /// Paths of the photos the LLaVA chat asks about.
    /// </summary>
    public ObservableCollection<string> Photos { get; } = new();

    public bool CanDropPhotos => Photos.Count == 0;

    /// <summary>
    /// The LLaVA chat asks about the attached photos, the ChatPDF chat about its documents.
    /// </summary>
    protected override string[] AskDocuments => Photos.Count > 0 ? Photos.ToArray() : Documents.Count > 0 ? Documents.ToArray() : null;

    /// <summary>
    /// Documents of the document chat.
    /// </summary>
    public ObservableCollection<DocumentFileViewModel> Files { get; } = new();

    /// <summary>
    /// Paths of the documents the ChatPDF chat asks about (<see cref="Files"/>).
    /// </summary>
    public ObservableCollection<string> Documents { get; } = new();

    /// <summary>
    /// A dropped .gguf model is loaded (<see cref="ChatLlamaPageViewModel.TryAddStorageItem"/>); the ChatPDF app takes
    /// other files as the documents it asks about.
    /// </summary>
    public new async Task TryAddStorageItem(IStorageItem storageItem)
    {
        if (AppGlobalSettings.IsChatPDFApp && storageItem is StorageFile file && GlobalApp.IsAvailable(file) && file.FileType?.ToLower() != ".gguf")
        {
            Files.Add(new(file));
            Documents.Add(file.Path);
            RaisePropertyChanged(nameof(CanDrop));
            return;
        }
        await base.TryAddStorageItem(storageItem);
    }

    public ObservableCollection<DocumentFileViewModel> SelectedFiles = new();

    public bool CanDrop => Files.Count == 0;

    public string TranslatedText
    {
        get => _translatedText;
        set => Set(ref _translatedText, value);
    }

    public string SourceLanguage
    {
        get => AppGlobalSettings.TranslatorSourceLanguage;
        set => AppGlobalSettings.TranslatorSourceLanguage = value;
    }

    public string TargetLanguage
    {
        get => AppGlobalSettings.TranslatorTargetLanguage;
        set => AppGlobalSettings.TranslatorTargetLanguage = value;
    }

    /// <summary>
    /// A free-text target language used instead of <see cref="TargetLanguage"/> when set.
    /// </summary>
    public string TargetLanguageOverride
    {
        get => AppGlobalSettings.TranslatorTargetLanguageOverride;
        set => AppGlobalSettings.TranslatorTargetLanguageOverride = value;
    }

    /// <summary>
    /// The model file the llama API runs.
    /// </summary>
    public string ActiveLLM
    {
        get => AppGlobalSettings.ModelFilePathForLLM;
        set => AppGlobalSettings.ModelFilePathForLLM = value;
    }

    private void AppGlobalSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        var name = e.PropertyName switch
        {
            nameof(AppGlobalSettings.TranslatorSourceLanguage) => nameof(SourceLanguage),
            nameof(AppGlobalSettings.TranslatorTargetLanguage) => nameof(TargetLanguage),
            nameof(AppGlobalSettings.TranslatorTargetLanguageOverride) => nameof(TargetLanguageOverride),
            nameof(AppGlobalSettings.ModelFilePathForLLM) => nameof(ActiveLLM),
            _ => null
        };
        if (name != null)
        {
            IOC.RunAtUI(() => RaisePropertyChanged(name));
        }
    }

    public async Task TryAddPhotoStorageItem(IStorageItem storageItem)
    {
        if (storageItem is StorageFile file && PhotoFileTypes.Contains(file.FileType?.ToLowerInvariant()) && !Photos.Contains(file.Path))
        {
            Photos.Add(file.Path);
            RaisePropertyChanged(nameof(CanDropPhotos));
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// Translates <paramref name="text"/> from <see cref="SourceLanguage"/> to the target language with the current model;
    /// null when no model is loaded or the model gave no answer.
    /// </summary>
    public async Task<string> TranslateWithTextAsync(string text, CancellationTokenSource cancellation)
    {
        if (text.IsEmptyItems())
        {
            return text;
        }
        var modelPath = await GPTCommon.GetCurrentModelGPTPathAsync();
        if (modelPath.IsEmptyItems())
        {
            return null;
        }

        var target = TargetLanguageOverride.IsNotEmptyItems() ? TargetLanguageOverride : TargetLanguage;
        var source = SourceLanguage.IsNotEmptyItems() ? $" from {SourceLanguage}" : string.Empty;
        var prompt = $"Translate the following text{source} to {target}. Reply with the translation only, without notes or quotes.\n\n{text}";

        var finished = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        var session = AskAsync(prompt, modelPath);
        if (session == null)
        {
            return null;
        }
        if (session is WordsIAsyncEnumerable words)
        {
            words.FinishedCallback = result => finished.TrySetResult(result);
        }

        using var registration = cancellation?.Token.Register(() =>
        {
            StopRespondingCommand?.Execute(null);
            finished.TrySetCanceled();
        });

        var streamed = new StringBuilder();
        await foreach (var word in session)
        {
            if (cancellation?.IsCancellationRequested == true)
            {
                break;
            }
            streamed.Append(word);
        }

        // the whole answer arrives when the request returns; the stream may stop early on a pause
        var completed = await Task.WhenAny(finished.Task, Task.Delay(TimeSpan.FromSeconds(AppGlobalSettings.XChatGPTChatLLMTimeoutSeconds)));
        if (completed == finished.Task && finished.Task.IsCompletedSuccessfully && finished.Task.Result.IsNotEmptyItems())
        {
            return finished.Task.Result.Trim();
        }
        var partial = streamed.ToString().Trim();
        return partial.IsNotEmptyItems() ? partial : null;
    }

    /// <summary>
    /// A new conversation: with a chat client, its session (the llama server's model is not needed).
    /// </summary>
    public override async Task LoadAsync()
    {
        if (gptClient == null)
        {
            await base.LoadAsync();
            return;
        }
        using var busy = MakeBusy();
        if (!gptServerStarted)
        {
            await StartHttpServerAsync(httpStartServer, GetXamlRootCallback?.Invoke());
            gptServerStarted = true;
        }
        Messages.Clear();
        try
        {
            IsReady = await (gptSession = gptClient.CreateNewSession(null));
        }
        catch (Exception ex)
        {
            customEvent.TrackError(ex);
            IsReady = false;
        }
    }

    private static bool gptServerStarted;

    /// <summary>
    /// With a chat client, the prompt goes to its conversation and its answer streams in; else to the llama server.
    /// </summary>
    public override IAsyncEnumerable<string> AskAsync(string prompt, string path)
    {
        if (gptClient == null)
        {
            return base.AskAsync(prompt, path);
        }
        var content = new WordsIAsyncEnumerable.WordsIAsyncEnumerator { StopSeconds = AppGlobalSettings.XChatGPTChatLLMStopSeconds };
        var session = new WordsIAsyncEnumerable(content);
        var cancellation = gptCancellation = new CancellationTokenSource();
        IsResponding = true;
        Task.Run(async () =>
        {
            try
            {
                if (await (gptSession ??= gptClient.CreateNewSession(null)))
                {
                    var words = gptClient.InferAsync(prompt, AskDocuments, cancellation.Token);
                    if (words is WordsIAsyncEnumerable clientSession)
                    {
                        clientSession.FinishedCallback = result =>
                        {
                            IOC.RunAtUI(() => IsResponding = false);
                            session.FinishedCallback?.Invoke(result);
                        };
                    }
                    await foreach (var word in words)
                    {
                        content.AddItem(word);
                    }
                    IOC.RunAtUI(() => IsResponding = false);   // also when the client ends without an answer, and so without its finished callback
                    return;
                }
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
            }
            IOC.RunAtUI(() => IsResponding = false);
        });
        return session;
    }

    /// <summary>
    /// The sections of the app's settings page (see ApplicationShared.GetUserPageGroupAsync).
    /// </summary>
    public static async Task<List<SetttingsGroup.Setting>> Application_GetSettingsGroups()
    {
        var group = await ApplicationShared.GetUserPageGroupAsync();
        return group?.Settings ?? new List<SetttingsGroup.Setting>();
    }

    /// <summary>
    /// Starts the local API server; a GPU capable server asks once whether it may run with administrator rights.
    /// </summary>
    public static Task StartHttpServerAsync(IHttpStartServer httpStartServer, XamlRoot xamlRoot)
    {
        return ShellPageViewModel.StartHttpServerAsync(httpStartServer, xamlRoot);
    }

    /// <summary>
    /// As <see cref="StartHttpServerAsync(IHttpStartServer, XamlRoot)"/>, with the "always use the GPU" choice kept
    /// through <paramref name="getUseGPU"/> / <paramref name="setUseGPU"/>.
    /// </summary>
    public static async Task StartHttpServerAsync(IHttpStartServer httpStartServer, XamlRoot xamlRoot, Func<bool> getUseGPU, Action<bool> setUseGPU)
    {
        if (httpStartServer is ICanUseGPU gpu)
        {
            if (getUseGPU?.Invoke() == true)
            {
                gpu.UseGPU = true;
            }
            else
            {
                await WinUI3Helper.DisplayDialogAsync(xamlRoot, "SCORPIOX_Code_RequiresAdminTitle".Translate(), "SCORPIOX_Code_RequiresAdminDesc".Translate(),
                    new WinUI3Helper.DialogButtonAction("SCORPIOX_Code_AllowOnce".Translate(), () =>
                    {
                        gpu.UseGPU = true;
                    }),
                    new WinUI3Helper.DialogButtonAction("SCORPIOX_Code_AlwaysAllow".Translate(), () =>
                    {
                        gpu.UseGPU = true;
                        setUseGPU?.Invoke(true);
                    }),
                    new WinUI3Helper.DialogButtonAction("SCORPIOX_Code_UseCPU".Translate(), () =>
                    {
                        gpu.UseGPU = false;
                    }));
            }
        }
        await httpStartServer.StartServerAsync();
    }
}
