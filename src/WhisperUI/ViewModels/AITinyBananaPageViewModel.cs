using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media.Imaging;
using WhisperUI.Services;
using System.Text;

namespace WhisperUI;

[System.Singleton]
public class AITinyBananaPageViewModel : ViewModelBase
{
    #region variables
    /// <summary>
    /// Built again on each read from the configured host; TrimEnd('/') means a host written with or
    /// without a trailing slash both give exactly one slash before api/AIImage/Generate.
    /// </summary>
    private static string API_ENDPOINT => AppGlobalSettings.AIImageHost.TrimEnd('/') + "/api/AIImage/Generate";
    /// <summary>
    /// Used twice: as the HttpClient timeout (600 s, ten minutes) and in the query string, which
    /// reads "?timeoutSeconds=600".
    /// </summary>
    private const int DEFAULT_TIMEOUT_SECONDS = 600;
    private readonly ICustomEvent customEvent;
    /// <summary>
    /// Supplied by the page; every dialog in this class calls it for its XamlRoot, so it must be
    /// set before any command that can show a dialog runs.
    /// </summary>
    public Func<XamlRoot> GetXamlRootCallback;
    /// <summary>
    /// Replaced at the start of each generation; CancelCommand cancels whichever one is current,
    /// and before the first run the null check makes cancelling a no-op.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// Raw bytes of the last image response; Save and Copy read only these, never the BitmapImage,
    /// and Reset clears them.
    /// </summary>
    private byte[] _generatedImageBytes;

    /// <summary>
    /// Optional; every Start and Stop goes through a null check, so leaving it unset only removes
    /// the progress display.
    /// </summary>
    public IRelativeProgressBar RelativeProgress { get; set; }
    #endregion

    #region commands
    public XamlCommand<string> GenerateCommand;
    public SimpleCommand CancelCommand;
    public SimpleCommand SaveImageCommand;
    public SimpleCommand CopyImageCommand;
    public SimpleCommand ResetCommand;
    public SimpleCommand BrowseInputImageCommand;
    public SimpleCommand ClearInputImageCommand;
    #endregion

    #region properties
    // '''
    // Current Prompt.
    // '''
    private string _promptText;
    public string PromptText { get => _promptText; set => Set(nameof(PromptText), ref _promptText, value); }

    // '''
    // Generated Image Source.
    // '''
    private BitmapImage _generatedImageSource;
    public BitmapImage GeneratedImageSource
    {
        get => _generatedImageSource;
        set
        {
            Set(nameof(GeneratedImageSource), ref _generatedImageSource, value);
            // HasGeneratedImage and ShowPlaceholder are computed from this property, so their
            // change notices must be raised by hand after each set.
            RaisePropertyChanged(nameof(HasGeneratedImage));
            RaisePropertyChanged(nameof(ShowPlaceholder));
        }
    }

    // '''
    // Has Generated Image.
    // '''
    public bool HasGeneratedImage => GeneratedImageSource != null && !IsBusy;

    // '''
    // Show Placeholder.
    // '''
    public bool ShowPlaceholder => GeneratedImageSource == null && !IsBusy;

    // '''
    // Session Id.
    // '''
    private string _sessionId;
    /// <summary>
    /// Goes into the input cache key, the metadata key and the request body; it is replaced in the
    /// constructor, in Reset and in LoadAsync.
    /// </summary>
    public string SessionId { get => _sessionId; set => Set(nameof(SessionId), ref _sessionId, value); }

    // '''
    // Current Status Text.
    // '''
    private string _statusText = Extension.Translate("AITinyBanana_Ready").IfEmptyUse("Ready");
    /// <summary>
    /// The initial value falls back to the literal "Ready" when the translation comes back empty;
    /// every status string in this class uses the same Translate plus IfEmptyUse pattern.
    /// </summary>
    public string StatusText { get => _statusText; set => Set(nameof(StatusText), ref _statusText, value); }

    // '''
    // Input Image File Path.
    // '''
    private string _inputImagePath;
    public string InputImagePath
    {
        get => _inputImagePath;
        set
        {
            Set(nameof(InputImagePath), ref _inputImagePath, value);
            // HasInputImage and InputImageDisplayName are derived from the path, so they need
            // their own notices.
            RaisePropertyChanged(nameof(HasInputImage));
            RaisePropertyChanged(nameof(InputImageDisplayName));
        }
    }

    // '''
    // Input Image Source for display.
    // '''
    private BitmapImage _inputImageSource;
    public BitmapImage InputImageSource
    {
        get => _inputImageSource;
        set => Set(nameof(InputImageSource), ref _inputImageSource, value);
    }

    // '''
    // Has Input Image.
    // '''
    public bool HasInputImage => !string.IsNullOrEmpty(InputImagePath) && File.Exists(InputImagePath);

    // '''
    // Input Image Display Name.
    // '''
    public string InputImageDisplayName => HasInputImage 
        ? Path.GetFileName(InputImagePath) 
        : Extension.Translate("AITinyBanana_NoInputImage").IfEmptyUse("No input image (optional)");
    #endregion

    #region constructor
    public AITinyBananaPageViewModel(ICustomEvent customEvent)
    {
        this.customEvent = customEvent;
        UseLocalDispather = true;

        // Initialize session ID
        SessionId = Guid.NewGuid().ToString();

        InitCommands();
    }
    #endregion

    #region Initialize Commands
    void InitCommands()
    {
        // Works as a toggle: while IsBusy it runs CancelCommand instead of starting a second
        // generation. The predicate passed below returns true for a non-blank prompt or while
        // busy, so the button stays enabled during a run and can serve as Cancel.
        GenerateCommand = new XamlCommand<string>(async delegate
        {
            using (customEvent.StartOp(nameof(AITinyBananaPageViewModel) + "_" + nameof(GenerateCommand)))
            {
                if (IsBusy)
                {
                    CancelCommand?.Execute(null);
                    return;
                }

                // Whitespace-only prompts count as empty, matching the can-execute predicate.
                if (string.IsNullOrWhiteSpace(PromptText))
                {
                    await WinUI3Helper.DisplayDialogAsync(
                        GetXamlRootCallback(),
                        Extension.Translate("AITinyBanana_ErrorTitle"),
                        Extension.Translate("AITinyBanana_EmptyPrompt")
                    );
                    return;
                }

                await GenerateImageAsync(PromptText);
            }
        },
        this,
        new[] { nameof(PromptText), nameof(IsBusy) },
        new Func<object, bool>[] { (a) => !string.IsNullOrWhiteSpace(PromptText) || IsBusy }
        );

        CancelCommand = new SimpleCommand(delegate
        {
            // Cancelling the token makes a pending file read or POST throw
            // OperationCanceledException, which GenerateImageAsync reports as a cancellation.
            _cancellationTokenSource?.Cancel();
            // Stops the progress right away; the finally block in GenerateImageAsync stops it
            // again once the run unwinds.
            RelativeProgress?.Stop();
        });

        SaveImageCommand = new SimpleCommand(async delegate
        {
            using (customEvent.StartOp(nameof(AITinyBananaPageViewModel) + "_" + nameof(SaveImageCommand)))
            {
                try
                {
                    // With nothing generated yet it returns quietly, showing no dialog.
                    if (_generatedImageBytes == null || _generatedImageBytes.Length == 0)
                    {
                        return;
                    }

                    // The suggested name is AITinyBanana_ followed by eight date digits, an
                    // underscore, six time digits and .png.
                    var savePicker = new Windows.Storage.Pickers.FileSavePicker
                    {
                        SuggestedFileName = $"AITinyBanana_{DateTime.Now:yyyyMMdd_HHmmss}.png"
                    };
                    savePicker.FileTypeChoices.Add("PNG Image", new List<string> { ".png" });

                    // Called on the picker before it is shown, so it must stay ahead of
                    // PickSaveFileAsync.
                    GlobalApp.Initialize(savePicker);

                    var file = await savePicker.PickSaveFileAsync();
                    // A null file means the picker was dismissed; nothing is written and the
                    // status is left as it was.
                    if (file != null)
                    {
                        // The bytes are written exactly as they were received from the API.
                        await File.WriteAllBytesAsync(file.Path, _generatedImageBytes);
                        StatusText = Extension.Translate("AITinyBanana_ImageSaved").IfEmptyUse("Image saved successfully");
                        
                        await WinUI3Helper.DisplayDialogAsync(
                            GetXamlRootCallback(),
                            Extension.Translate("AITinyBanana_TaskCompleted"),
                            file.Name
                        );
                    }
                }
                catch (Exception ex)
                {
                    // Failures while picking or writing are tracked and their message is shown in
                    // a dialog.
                    customEvent.TrackError(ex);
                    await WinUI3Helper.DisplayDialogAsync(
                        GetXamlRootCallback(),
                        Extension.Translate("AITinyBanana_ErrorTitle"),
                        ex.Message
                    );
                }
            }
        });

        CopyImageCommand = new SimpleCommand(async delegate
        {
            using (customEvent.StartOp(nameof(AITinyBananaPageViewModel) + "_" + nameof(CopyImageCommand)))
            {
                try
                {
                    if (_generatedImageBytes == null || _generatedImageBytes.Length == 0)
                    {
                        return;
                    }

                    // Save to temp file first
                    var tempPath = Path.GetTempPath();
                    // A fresh GUID per copy gives each copy its own temp file, so a file an
                    // earlier clipboard entry still points to is not overwritten.
                    var tempFileName = Path.Combine(tempPath, $"AITinyBanana_{Guid.NewGuid()}.png");
                    await File.WriteAllBytesAsync(tempFileName, _generatedImageBytes);

                    // Copy file to clipboard
                    var file = await Windows.Storage.StorageFile.GetFileFromPathAsync(tempFileName);
                    var dataPackage = new Windows.ApplicationModel.DataTransfer.DataPackage();
                    // The clipboard gets a stream reference created from the file, which is why
                    // the bytes are written to disk first.
                    dataPackage.SetBitmap(Windows.Storage.Streams.RandomAccessStreamReference.CreateFromFile(file));
                    Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(dataPackage);

                    await WinUI3Helper.DisplayDialogAsync(
                            GetXamlRootCallback(),
                            Extension.Translate("AITinyBanana_TaskCompleted"),
                            Extension.Translate("AITinyBanana_Copied")
                        );
                }
                catch (Exception ex)
                {
                    // Unlike Save, a failure here is only tracked; no dialog is shown.
                    customEvent.TrackError(ex);
                }
            }
        });

        ResetCommand = new SimpleCommand(delegate
        {
            using (customEvent.StartOp(nameof(AITinyBananaPageViewModel) + "_" + nameof(ResetCommand)))
            {
                // Clears the prompt, result, input image and status together and starts a new
                // SessionId, so later uploads get keys apart from the old session's.
                PromptText = string.Empty;
                GeneratedImageSource = null;
                _generatedImageBytes = null;
                InputImagePath = null;
                InputImageSource = null;
                SessionId = Guid.NewGuid().ToString();
                StatusText = Extension.Translate("AITinyBanana_Ready").IfEmptyUse("Ready");
            }
        });

        BrowseInputImageCommand = new SimpleCommand(async delegate
        {
            using (customEvent.StartOp(nameof(AITinyBananaPageViewModel) + "_" + nameof(BrowseInputImageCommand)))
            {
                try
                {
                    var openPicker = new Windows.Storage.Pickers.FileOpenPicker
                    {
                        SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.PicturesLibrary,
                        FileTypeFilter = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".webp" }
                    };

                    GlobalApp.Initialize(openPicker);

                    // Null when the picker is dismissed, leaving the current input image in place.
                    var file = await openPicker.PickSingleFileAsync();
                    if (file != null)
                    {
                        // Set the input image path
                        InputImagePath = file.Path;

                        // Load preview image
                        IOC.RunAtUI(async delegate
                        {
                            // Created inside the RunAtUI delegate, which is not awaited, so the
                            // StatusText below is set before the preview has finished loading.
                            var bitmapImage = new BitmapImage();
                            using (var stream = await file.OpenAsync(Windows.Storage.FileAccessMode.Read))
                            {
                                await bitmapImage.SetSourceAsync(stream);
                            }
                            InputImageSource = bitmapImage;
                        });

                        StatusText = Extension.Translate("AITinyBanana_InputImageLoaded").IfEmptyUse("Input image loaded");
                    }
                }
                catch (Exception ex)
                {
                    customEvent.TrackError(ex);
                    await WinUI3Helper.DisplayDialogAsync(
                        GetXamlRootCallback(),
                        Extension.Translate("AITinyBanana_ErrorTitle"),
                        ex.Message
                    );
                }
            }
        });

        ClearInputImageCommand = new SimpleCommand(delegate
        {
            using (customEvent.StartOp(nameof(AITinyBananaPageViewModel) + "_" + nameof(ClearInputImageCommand)))
            {
                InputImagePath = null;
                InputImageSource = null;
                StatusText = Extension.Translate("AITinyBanana_InputImageCleared").IfEmptyUse("Input image cleared");
            }
        });
    }
    #endregion

    #region LoadAsync
    /// <summary>
    /// Each load throws away the previous SessionId, so every visit to the page starts a new
    /// session; any error is only tracked.
    /// </summary>
    public override async Task LoadAsync()
    {
        using (MakeBusy())
        {
            try
            {
                // Initialize session
                SessionId = Guid.NewGuid().ToString();
                StatusText = Extension.Translate("AITinyBanana_Ready").IfEmptyUse("Ready");
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
            }
        }
    }
    #endregion

    #region GenerateImageAsync
    private async Task GenerateImageAsync(string prompt)
    {
        // Telemetry properties, sent once in the finally block. HasInputImage is stored as bool
        // text, "True" or "False". Later steps add InputImage entries, Success and ImageSize,
        // Cancelled, or Error, depending on the path taken.
        var dict = new Dictionary<string, string>
        {
            ["Prompt"] = prompt,
            ["SessionId"] = SessionId,
            ["HasInputImage"] = HasInputImage.ToString()
        };
        // The whole run, including the finally block, happens inside this MakeBusy scope.
        using (MakeBusy())
        {
            try
            {
                RelativeProgress?.Start();
                StatusText = Extension.Translate("AITinyBanana_Generating").IfEmptyUse("Generating image...");

                // Initialize cancellation token source
                _cancellationTokenSource = new CancellationTokenSource();

                // Get API token
                var apiToken = await IxreVikApiTokenService.GetApiTokenAsync();
                // A null or empty token throws, and the general catch below turns that into an
                // error status, a dialog and an Error telemetry entry.
                if (string.IsNullOrEmpty(apiToken))
                {
                    throw new InvalidOperationException("Failed to obtain API token");
                }

                // Upload input image if available
                string inputImageCacheKey = null;
                // Re-checked at upload time, so a file deleted after it was picked is skipped
                // rather than read.
                if (HasInputImage)
                {
                    StatusText = Extension.Translate("AITinyBanana_UploadingInputImage").IfEmptyUse("Uploading input image...");
                    
                    // Read file and store in GCPGlobalCache
                    var cache = new GCPGlobalCache();
                    var finder = MoviesFinder.FinderServiceX.Create();
                    var imageBytes = await File.ReadAllBytesAsync(InputImagePath, _cancellationTokenSource.Token);
                    // The "N" format gives 32 hex digits with no hyphens. The key is the prefix,
                    // the SessionId, an underscore and those digits, so each upload gets its own
                    // key even within one session.
                    inputImageCacheKey = $"IXREVIK_AITinyBanana_FILE_{SessionId}_{Guid.NewGuid():N}";
                    // The cached bytes expire after one day.
                    await cache.SetValueAsync(inputImageCacheKey, imageBytes, TimeSpan.FromDays(1));
                    
                    // Store metadata for MoviesFinder to find the input image file
                    var metadata = new { Files = new[] { new { Key = inputImageCacheKey, Value = Path.GetFileName(InputImagePath) } } };
                    // This key depends only on SessionId, so a second upload in the same session
                    // overwrites the earlier record. The JSON holds one Files entry pairing the
                    // cache key with the file name.
                    var metadataKey = "IXREVIK_AITinyBanana_MetadataINPUT_" + SessionId;
                    await finder.SetValueAsync(metadataKey, metadata.ToJSONString());
                    // These three entries go into the telemetry dictionary; the request body below
                    // carries Prompt and SessionId.
                    dict["InputImageCacheKey"] = inputImageCacheKey;
                    dict["InputImageFileName"] = Path.GetFileName(InputImagePath);
                    dict["InputImageSize"] = imageBytes.Length.ToString();
                    
                    // Puts back the generating status once the upload step is done.
                    StatusText = Extension.Translate("AITinyBanana_Generating").IfEmptyUse("Generating image...");
                }

                // Call API
                using (var httpClient = new HttpClient())
                {
                    // On timeout HttpClient throws TaskCanceledException, which derives from
                    // OperationCanceledException, so a request running past 600 s ends in the
                    // cancelled branch, not the error branch.
                    httpClient.Timeout = TimeSpan.FromSeconds(DEFAULT_TIMEOUT_SECONDS);
                    httpClient.DefaultRequestHeaders.Authorization = 
                        new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", apiToken);

                    var requestBody = new
                    {
                        Prompt = prompt,
                        SessionId = SessionId
                    };

                    var content = new System.Net.Http.StringContent(
                        requestBody.ToJSONString(),
                        Encoding.UTF8,
                        "application/json"
                    );

                    var timeoutQuery = $"?timeoutSeconds={DEFAULT_TIMEOUT_SECONDS}";
                    // Passing the token lets CancelCommand abort the request while it is in
                    // flight.
                    var response = await httpClient.PostAsync($"{API_ENDPOINT}{timeoutQuery}", content, _cancellationTokenSource.Token);

                    // For a failure status the body is read as text and put into the message, for
                    // example "API returned BadRequest: " followed by the server's text.
                    if (!response.IsSuccessStatusCode)
                    {
                        var errorContent = await response.Content.ReadAsStringAsync();
                        throw new Exception($"API returned {response.StatusCode}: {errorContent}");
                    }

                    // API returns image directly as binary stream
                    var contentType = response.Content.Headers.ContentType?.MediaType;
                    // Only the media type is checked, so image/png and image/jpeg are both
                    // accepted; a missing Content-Type header falls to the else branch.
                    if (contentType != null && contentType.StartsWith("image/"))
                    {
                        // Save image bytes
                        _generatedImageBytes = await response.Content.ReadAsByteArrayAsync();

                        // Load image into UI
                        IOC.RunAtUI(async delegate
                        {
                            // The delegate is not awaited, so StatusText and the telemetry entries
                            // are set before the image appears.
                            var bitmapImage = new BitmapImage();
                            using (var stream = new MemoryStream(_generatedImageBytes))
                            {
                                await bitmapImage.SetSourceAsync(stream.AsRandomAccessStream());
                            }
                            GeneratedImageSource = bitmapImage;
                        });

                        StatusText = Extension.Translate("AITinyBanana_CompletedSuccessfully").IfEmptyUse("Image generated successfully");
                        dict["Success"] = "true";
                        dict["ImageSize"] = _generatedImageBytes.Length.ToString();
                    }
                    else
                    {
                        var errorContent = await response.Content.ReadAsStringAsync();
                        // A JSON reply, for example, gives "Unexpected response type:
                        // application/json. Response: " plus the body; a missing type leaves the
                        // type part empty.
                        throw new Exception($"Unexpected response type: {contentType}. Response: {errorContent}");
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Both a user cancel and an HttpClient timeout arrive here; neither is tracked as
                // an error or shown in a dialog.
                StatusText = Extension.Translate("AITinyBanana_Cancelled").IfEmptyUse("Generation cancelled");
                dict["Cancelled"] = "true";
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
                // Shows the raw exception message, not a translated string.
                StatusText = "Error: " + ex.Message;
                dict["Error"] = ex.Message;
                
                // Show error dialog
                IOC.RunAtUI(async delegate
                {
                    // The dialog is queued on the UI thread and not awaited, so the finally block
                    // runs without waiting for the user to close it.
                    await WinUI3Helper.DisplayDialogAsync(
                        GetXamlRootCallback(),
                        Extension.Translate("AITinyBanana_ErrorTitle"),
                        ex.Message
                    );
                });
            }
            finally
            {
                // Runs on every outcome, so exactly one telemetry event is sent per generation
                // with whatever the dictionary holds by then.
                RelativeProgress?.Stop();
                customEvent.TrackEvent("AITinyBanana_Generate", dict);
            }
        }
    }
    #endregion
}
