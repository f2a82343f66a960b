using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using SCORPIOXINC.Toolkit.Std;
using Microsoft.UI.Xaml.Media.Imaging;
using MoviesFinder;
using WhisperUI.Services;
using Windows.Media.Playback;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinUIEx;

namespace WhisperUI;

/// <summary>
/// ViewModel for AI Video Creator page
/// </summary>
[Singleton]
public class AIVideoCreatorPageViewModel : ViewModelBase
{
    /// <summary>
    /// Computed on every read, so a change to AppGlobalSettings.AIVideoCreatorHost applies to the
    /// next request; TrimEnd keeps a host that ends in '/' from producing a double slash before
    /// "api".
    /// </summary>
    private static string API_ENDPOINT => AppGlobalSettings.AIVideoCreatorHost.TrimEnd('/') + "/api/AIVideo/Generate";
    /// <summary>
    /// Used both as HttpClient.Timeout and as the timeoutSeconds query value, so the client and the
    /// endpoint get the same limit.
    /// </summary>
    private const int DEFAULT_TIMEOUT_SECONDS = 900; // 15 minutes

    private readonly ICustomEvent customEvent;
    /// <summary>
    /// Replaced at the start of each generation; while it is still null, cancelling only stops the
    /// progress bar.
    /// </summary>
    private CancellationTokenSource? _cancellationTokenSource;
    /// <summary>
    /// Temp .mp4 path from the last successful run; save and copy return at once while it is null
    /// or the file is gone.
    /// </summary>
    private string? _generatedVideoPath;
    /// <summary>
    /// Part of every cache and index key written during upload, so a new value keeps one session's
    /// uploads apart from the next.
    /// </summary>
    private string _sessionId = null!;

    /// <summary>
    /// Must be assigned by the page before any dialog opens, since every dialog call invokes it
    /// without a null check.
    /// </summary>
    public Func<Microsoft.UI.Xaml.XamlRoot> GetXamlRootCallback = null!;

    // Commands
    public XamlCommand<string> GenerateCommand = null!;
    public SimpleCommand CancelCommand = null!;
    public SimpleCommand SaveVideoCommand = null!;
    public SimpleCommand CopyVideoCommand = null!;
    public SimpleCommand ResetCommand = null!;
    public SimpleCommand BrowseInputImageCommand = null!;
    public SimpleCommand ClearInputImageCommand = null!;

    // Session ID for the current generation
    public string SessionId
    {
        get => _sessionId;
        set => Set(nameof(SessionId), ref _sessionId, value);
    }

    // Progress bar
    public IRelativeProgressBar? RelativeProgress { get; set; }

    // Report AI control
    public ReportAIControl? ReportAI { get; set; }

    // Media player setter callback (to bind to UI MediaPlayerElement)
    public Action<MediaPlayer?>? SetMediaPlayerCallback { get; set; }

    // ---------- Properties ----------

    private string _promptText = string.Empty;
    public string PromptText
    {
        get => _promptText;
        set => Set(nameof(PromptText), ref _promptText, value);
    }

    private bool _hasVideo;
    public bool HasVideo
    {
        get => _hasVideo;
        set => Set(nameof(HasVideo), ref _hasVideo, value);
    }

    private string? _inputImagePath;
    public string? InputImagePath
    {
        get => _inputImagePath;
        set
        {
            // HasInputImage and InputImageDisplayName are computed from this path, so their change
            // events are raised here to refresh their bindings.
            Set(nameof(InputImagePath), ref _inputImagePath, value);
            RaisePropertyChanged(nameof(HasInputImage));
            RaisePropertyChanged(nameof(InputImageDisplayName));
        }
    }

    private BitmapImage? _inputImageSource;
    public BitmapImage? InputImageSource
    {
        get => _inputImageSource;
        set => Set(nameof(InputImageSource), ref _inputImageSource, value);
    }

    /// <summary>
    /// Checks the disk on each read, so a file deleted after picking makes this false and
    /// generation then skips the upload.
    /// </summary>
    public bool HasInputImage => !string.IsNullOrEmpty(InputImagePath) && File.Exists(InputImagePath);

    public string InputImageDisplayName
    {
        get
        {
            if (!HasInputImage) return Extension.Translate("AIVideoCreator_NoInputImage").IfEmptyUse("No input image (optional)");
            return Path.GetFileName(InputImagePath!);
        }
    }

    /// <summary>
    /// The constructor's PropertyChanged handler re-raises this whenever PromptText or IsBusy
    /// changes, which keeps the binding current.
    /// </summary>
    public bool CanGenerate => !IsBusy && !string.IsNullOrWhiteSpace(PromptText);

    private string _statusText = Extension.Translate("AIVideoCreator_Ready").IfEmptyUse("Ready");
    public string StatusText
    {
        get => _statusText;
        set => Set(nameof(StatusText), ref _statusText, value);
    }

    private MediaPlayer? _mediaPlayer;

    /// <summary>
    /// A SessionId exists from construction on, so a generation can run even before LoadAsync.
    /// </summary>
    public AIVideoCreatorPageViewModel(ICustomEvent customEvent)
    {
        this.customEvent = customEvent;
        UseLocalDispather = true;
        SessionId = Guid.NewGuid().ToString();
        InitCommands();

        this.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(PromptText) || e.PropertyName == nameof(IsBusy))
            {
                RaisePropertyChanged(nameof(CanGenerate));
            }
        };
    }

    private void InitCommands()
    {
        // The can-execute rule (prompt not blank, or busy) keeps the button enabled during a run,
        // so a second click reaches the cancel branch below.
        GenerateCommand = new XamlCommand<string>(async _ =>
        {
            using var _op = customEvent.StartOp(nameof(AIVideoCreatorPageViewModel) + "_" + nameof(GenerateCommand));
            // A click while busy is handled as a cancel and does not start a second run.
            if (IsBusy)
            {
                // User clicked again while busy: cancel
                CancelCommand?.Execute(null);
                return;
            }

            // The prompt is read once and passed on, so edits made during the run do not change
            // the request.
            var promptText = PromptText;
            if (string.IsNullOrWhiteSpace(promptText))
            {
                await WinUI3Helper.DisplayDialogAsync(
                    GetXamlRootCallback.Invoke(),
                    Extension.Translate("AIVideoCreator_ErrorTitle") ?? "Error",
                    Extension.Translate("AIVideoCreator_EmptyPrompt") ?? "Please enter a prompt");
                return;
            }

            await GenerateVideoAsync(promptText);
        }, this, new[] { nameof(PromptText), nameof(IsBusy) },
        new Func<object, bool>[] { _ => !string.IsNullOrWhiteSpace(PromptText) || IsBusy });

        // Only signals the token; GenerateVideoAsync sees it at its next token-aware await and
        // then sets the cancelled status.
        CancelCommand = new SimpleCommand(_ =>
        {
            _cancellationTokenSource?.Cancel();
            RelativeProgress?.Stop();
        });

        SaveVideoCommand = new SimpleCommand(async _ =>
        {
            using var _op = customEvent.StartOp(nameof(AIVideoCreatorPageViewModel) + "_" + nameof(SaveVideoCommand));
            await SaveVideoAsync();
        });

        CopyVideoCommand = new SimpleCommand(async _ =>
        {
            using var _op = customEvent.StartOp(nameof(AIVideoCreatorPageViewModel) + "_" + nameof(CopyVideoCommand));
            await CopyVideoAsync();
        });

        ResetCommand = new SimpleCommand(_ =>
        {
            using var _op = customEvent.StartOp(nameof(AIVideoCreatorPageViewModel) + "_" + nameof(ResetCommand));
            Reset();
        });

        BrowseInputImageCommand = new SimpleCommand(async _ =>
        {
            using var _op = customEvent.StartOp(nameof(AIVideoCreatorPageViewModel) + "_" + nameof(BrowseInputImageCommand));
            try
            {
                var picker = new FileOpenPicker
                {
                    SuggestedStartLocation = PickerLocationId.PicturesLibrary,
                    FileTypeFilter = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".webp" }
                };
                // GlobalApp.Initialize is applied to the picker before it is shown, and the save
                // picker is prepared the same way.
                GlobalApp.Initialize(picker);

                var file = await picker.PickSingleFileAsync();
                if (file != null)
                {
                    // Setting the path updates HasInputImage and the display name at once. The
                    // preview bitmap is loaded in a block that is not awaited, so the status text
                    // can change before the image appears.
                    InputImagePath = file.Path;
                    // Refresh preview
                    IOC.RunAtUI(async () =>
                    {
                        var bitmap = new BitmapImage();
                        using var stream = await file.OpenAsync(FileAccessMode.Read);
                        await bitmap.SetSourceAsync(stream);
                        InputImageSource = bitmap;
                    });
                    StatusText = Extension.Translate("AIVideoCreator_InputImageLoaded").IfEmptyUse("Input image loaded");
                }
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
                await WinUI3Helper.DisplayDialogAsync(
                    GetXamlRootCallback.Invoke(),
                    Extension.Translate("AIVideoCreator_ErrorTitle"),
                    ex.Message);
            }
        });

        // Clears both the path and the preview, so HasInputImage turns false and the next
        // generation uploads nothing.
        ClearInputImageCommand = new SimpleCommand(_ =>
        {
            using var _op = customEvent.StartOp(nameof(AIVideoCreatorPageViewModel) + "_" + nameof(ClearInputImageCommand));
            InputImagePath = null;
            InputImageSource = null;
            StatusText = Extension.Translate("AIVideoCreator_InputImageCleared").IfEmptyUse("Input image cleared");
        });
    }

    /// <summary>
    /// Runs one generation from start to end. The dictionary collects Prompt, SessionId and image
    /// details, then Success, Cancelled or Error, and the finally block sends it as a telemetry
    /// event on every outcome.
    /// </summary>
    private async Task GenerateVideoAsync(string prompt)
    {
        var dict = new Dictionary<string, string>
        {
            ["Prompt"] = prompt,
            ["SessionId"] = SessionId,
            ["HasInputImage"] = HasInputImage.ToString(),
        };

        // The busy scope is disposed when the method returns, after the finally block has run.
        using var _1 = MakeBusy();

        try
        {
            // Hides any earlier video while the new one is made; _generatedVideoPath still points
            // at the old file until a new one is written.
            HasVideo = false;
            RelativeProgress?.Start();
            StatusText = Extension.Translate("AIVideoCreator_Generating").IfEmptyUse("Generating video...");

            // A fresh source for each run; the cancel command signals whichever one was stored
            // here last.
            _cancellationTokenSource = new CancellationTokenSource();

            // Get auth token
            var apiToken = await ScorpioXApiTokenService.GetApiTokenAsync();
            // A null or empty token ends the run through the general catch, which shows the
            // message in a dialog.
            if (string.IsNullOrEmpty(apiToken))
                throw new InvalidOperationException("Failed to obtain API token");

            string? inputImageCacheKey = null;
            // The image is uploaded only when one is picked and still on disk; once both writes
            // finish, its status text is replaced by the generating text.
            if (HasInputImage)
            {
                StatusText = Extension.Translate("AIVideoCreator_UploadingInputImage").IfEmptyUse("Uploading input image...");

                var cache = new GCPGlobalCache();
                var finder = FinderServiceX.Create();
                // The whole file is read into memory, and its byte count is later logged as
                // InputImageSize.
                var imageBytes = await File.ReadAllBytesAsync(InputImagePath!, _cancellationTokenSource.Token);

                // ---- 1. Payload cache: raw image bytes under a fresh session-scoped key ----
                inputImageCacheKey = $"SCORPIOX_AIVideoCreator_FILE_{SessionId}_{Guid.NewGuid():N}";
                // The key joins SessionId with a GUID in N form (32 hex digits, no hyphens), so
                // each upload in a session gets its own key; the entry is set to live for one day.
                await cache.SetValueAsync(inputImageCacheKey, imageBytes,
                    TimeSpan.FromDays(1));

                // ---- 2. Metadata index: cache key and file name of the input image ----
                var fileName = Path.GetFileName(InputImagePath!);
                // The index holds a single item that points at the payload key. Its own key
                // depends only on SessionId, so a second upload in the same session writes to the
                // same index key.
                var metadata = new
                {
                    Items = new[] { new { Key = inputImageCacheKey, FileName = fileName } },
                };
                await finder.SetValueAsync(($"SCORPIOX_AIVideoCreator_MetadataINPUT_" + SessionId),
                    metadata
                    .ToJSONString());
                // These three values go only into the telemetry dictionary; the request body below
                // carries Prompt and SessionId.
                dict["InputImageCacheKey"] = inputImageCacheKey;
                dict["InputImageFileName"] = fileName;
                dict["InputImageSize"] = imageBytes.Length.ToString();

                StatusText = Extension.Translate("AIVideoCreator_Generating").IfEmptyUse("Generating video...");
            }

            // A new client for each run, disposed when the method ends; the bearer token is set as
            // a default header so it goes with the POST.
            using var httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromSeconds(DEFAULT_TIMEOUT_SECONDS);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiToken);

            var requestBody = new
            {
                Prompt = prompt,
                SessionId = SessionId,
            };

            var json = requestBody.ToJSONString();
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            // Passing the token lets cancel abort both the send and the wait for a reply; an
            // HttpClient timeout also raises a cancellation exception and so lands in the
            // cancelled branch.
            var response = await httpClient.PostAsync(
                API_ENDPOINT + "?timeoutSeconds=" + DEFAULT_TIMEOUT_SECONDS,
                content,
                _cancellationTokenSource.Token);

            // The error body is put into the exception message, which the general catch shows in a
            // dialog and logs under Error.
            if (!response.IsSuccessStatusCode)
            {
                var errorContent = await response.Content.ReadAsStringAsync();
                throw new Exception($"API returned {response.StatusCode}: {errorContent}");
            }

            var contentType = response.Content.Headers.ContentType?.MediaType;
            // Matches any video subtype, such as "video/mp4". A missing Content-Type gives null,
            // the comparison with true fails, and the else branch throws.
            if (contentType?.StartsWith("video/") == true)
            {
                // It's the video file directly (e.g. video/mp4)
                var videoBytes = await response.Content.ReadAsByteArrayAsync();

                // Save to temp file for preview
                var tempVideoPath = Path.Combine(Path.GetTempPath(), $"aivideocreator_{Guid.NewGuid()}.mp4");
                // Written with the run's token, so a cancel here leaves the cancelled status and
                // no new stored path.
                await File.WriteAllBytesAsync(tempVideoPath, videoBytes, _cancellationTokenSource.Token);

                // Set only after the write succeeds, so save and copy see a path only once its
                // file is fully written.
                _generatedVideoPath = tempVideoPath;

                // Set media player source
                IOC.RunAtUI(async () =>
                {
                    // The player is created once and reused: each run replaces its Source and
                    // hands it to the page through SetMediaPlayerCallback. This block is not
                    // awaited, so HasVideo can turn true before the player has its new source.
                    var file = await StorageFile.GetFileFromPathAsync(tempVideoPath);
                    var source = Windows.Media.Core.MediaSource.CreateFromStorageFile(file);

                    if (_mediaPlayer == null)
                    {
                        _mediaPlayer = new MediaPlayer();
                    }

                    _mediaPlayer.Source = source;
                    SetMediaPlayerCallback?.Invoke(_mediaPlayer);
                });

                HasVideo = true;
                StatusText = Extension.Translate("AIVideoCreator_CompletedSuccessfully").IfEmptyUse("Video generated successfully");

                dict["Success"] = "true";
                dict["VideoSize"] = videoBytes.Length.ToString();
            }
            else
            {
                // Any reply that is not video, such as a text error body with a success status, is
                // read as text and raised so the user sees it.
                var responseText = await response.Content.ReadAsStringAsync();
                throw new Exception("Unexpected response type: " + contentType + ". Response: " + responseText);
            }
        }
        catch (OperationCanceledException)
        {
            // A cancelled run shows only this status text, with no dialog and no TrackError.
            StatusText = Extension.Translate("AIVideoCreator_Cancelled").IfEmptyUse("Generation cancelled");
            dict["Cancelled"] = "true";
        }
        catch (Exception ex)
        {
            customEvent.TrackError(ex);
            StatusText = $"Error: {ex.Message}";
            dict["Error"] = ex.Message;

            // The dialog is queued without awaiting, so the finally block runs without waiting for
            // the user to close it.
            IOC.RunAtUI(async () =>
            {
                await WinUI3Helper.DisplayDialogAsync(
                    GetXamlRootCallback.Invoke(),
                    Extension.Translate("AIVideoCreator_ErrorTitle"),
                    ex.Message);
            });
        }
        finally
        {
            // Runs on every outcome, so the progress bar also stops after a cancel or an error.
            RelativeProgress?.Stop();
            customEvent.TrackEvent("AIVideoCreator_Generate", dict);
        }
    }

    /// <summary>
    /// Copies the temp video to a place the user picks and replaces any file already there; the
    /// temp file stays, so the video can be saved or copied again.
    /// </summary>
    private async Task SaveVideoAsync()
    {
        if (string.IsNullOrEmpty(_generatedVideoPath) || !File.Exists(_generatedVideoPath))
            return;

        try
        {
            // The suggested name stamps the local date and time to the second, so saves made at
            // different seconds get different names.
            var savePicker = new FileSavePicker
            {
                SuggestedFileName = $"AIVideoCreator_{DateTime.Now:yyyyMMdd_HHmmss}.mp4"
            };
            savePicker.FileTypeChoices.Add("MP4 Video", new List<string> { ".mp4" });
            GlobalApp.Initialize(savePicker);

            var file = await savePicker.PickSaveFileAsync();
            if (file != null)
            {
                var sourceFile = await StorageFile.GetFileFromPathAsync(_generatedVideoPath);
                await sourceFile.CopyAndReplaceAsync(file);

                StatusText = Extension.Translate("AIVideoCreator_VideoSaved").IfEmptyUse("Video saved successfully");

                await WinUI3Helper.DisplayDialogAsync(
                    GetXamlRootCallback.Invoke(),
                    Extension.Translate("AIVideoCreator_TaskCompleted") ?? "Task Completed",
                    file.Name);
            }
        }
        catch (Exception ex)
        {
            customEvent.TrackError(ex);
            await WinUI3Helper.DisplayDialogAsync(
                GetXamlRootCallback.Invoke(),
                Extension.Translate("AIVideoCreator_ErrorTitle") ?? "Error",
                ex.Message);
        }
    }

    /// <summary>
    /// Puts a storage-item reference to the temp file on the clipboard, not its bytes, so a paste
    /// depends on the temp file still existing.
    /// </summary>
    private async Task CopyVideoAsync()
    {
        if (string.IsNullOrEmpty(_generatedVideoPath) || !File.Exists(_generatedVideoPath))
            return;

        try
        {
            var dataPackage = new Windows.ApplicationModel.DataTransfer.DataPackage();
            var sourceFile = await Windows.Storage.StorageFile.GetFileFromPathAsync(_generatedVideoPath);
            dataPackage.SetStorageItems(new List<Windows.Storage.StorageFile> { sourceFile });
            Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(dataPackage);

            await WinUI3Helper.DisplayDialogAsync(
                GetXamlRootCallback.Invoke(),
                Extension.Translate("AIVideoCreator_TaskCompleted"),
                Extension.Translate("AIVideoCreator_Copied"));
        }
        catch (Exception ex)
        {
            // Failures are only logged here; unlike save, no error dialog is shown.
            customEvent.TrackError(ex);
        }
    }

    /// <summary>
    /// Returns the page to its empty state and starts a new SessionId, so later uploads use keys
    /// unrelated to the earlier ones.
    /// </summary>
    private void Reset()
    {
        PromptText = string.Empty;
        _generatedVideoPath = null;
        HasVideo = false;

        // Reset input image
        InputImagePath = null;
        InputImageSource = null;
        SessionId = Guid.NewGuid().ToString();

        StatusText = Extension.Translate("AIVideoCreator_Ready").IfEmptyUse("Ready");

        // Clears the source before dropping the player and then passes null to the page, so the
        // next successful run creates a new player.
        if (_mediaPlayer != null)
        {
            _mediaPlayer.Source = null;
            _mediaPlayer = null;
            SetMediaPlayerCallback?.Invoke(null);
        }
    }

    /// <summary>
    /// Loads the ViewModel with a fresh session.
    /// </summary>
    public override async Task LoadAsync()
    {
        // Starts a new session on each load but keeps the prompt, the image and any video already
        // shown.
        using var _1 = MakeBusy();
        try
        {
            SessionId = Guid.NewGuid().ToString();
            StatusText = Extension.Translate("AIVideoCreator_Ready").IfEmptyUse("Ready");
        }
        catch (Exception ex)
        {
            customEvent.TrackError(ex);
        }
    }
}
