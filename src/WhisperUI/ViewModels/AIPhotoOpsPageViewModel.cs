/*
 * Backs an image-editing page: the user picks or drops images, writes a prompt, and sends both to
 * an injected photo-ops service, then browses, saves or copies the returned images. Input files
 * are read into byte arrays up front, so later steps (temp files, saving, copying) work from
 * memory rather than reopening the source files. InitCommands wires every command to these async
 * helpers. ProcessImagesAsync replaces OutputImages on success and resets the current index to 0.
 * CurrentOutputIndex, UpdateCurrentOutputImage and the derived Can/Has properties keep the viewer
 * and navigation buttons in step with OutputImages.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;
using dalnefen.Toolkit14;
using System.Collections.ObjectModel;
using System.IO;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.Storage.Pickers;
using WhisperUI;
using Newtonsoft.Json;
using Windows.Storage.Streams;

namespace WhisperUI
{
    [Singleton]
    public class AIPhotoOpsPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Used for StartOp scopes around commands, for TrackError on failures, and for the single
        /// TrackEvent sent at the end of each processing run.
        /// </summary>
        private readonly ICustomEvent customEvent;
        private readonly Services.IAIPhotoOpsService aiPhotoOpsService;
        /// <summary>
        /// A new source is created at the start of every ProcessImagesAsync run, so CancelCommand
        /// only affects the most recent run; it stays null until the first run, hence the
        /// null-conditional cancel.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Invoked each time a dialog is shown (save, copy, errors), so the view must assign it
        /// before any of those paths can run.
        /// </summary>
        public Func<XamlRoot> GetXamlRootCallback;

        /// <summary>
        /// Optional; every use is null-conditional, so the view model also works without a progress
        /// bar attached.
        /// </summary>
        public IRelativeProgressBar RelativeProgress { get; set; }

        // Input Image
        public ObservableCollection<InputImageItem> InputImages { get; } =
            new ObservableCollection<InputImageItem>();

        private InputImageItem _selectedInputImage;
        public InputImageItem SelectedInputImage
        {
            get => _selectedInputImage;
            // HasSelectedInput is derived from this value, so it is raised by hand after every
            // assignment.
            set
            {
                Set(nameof(SelectedInputImage), ref _selectedInputImage, value);
                RaisePropertyChanged(nameof(HasSelectedInput));
            }
        }

        // Output Images
        public ObservableCollection<OutputImageItem> OutputImages { get; } =
            new ObservableCollection<OutputImageItem>();

        private int _currentOutputIndex = 0;
        public int CurrentOutputIndex
        {
            get => _currentOutputIndex;
            // Out-of-range values are dropped without notice; with no outputs no value is
            // accepted, which is why ResetCommand and ProcessImagesAsync write the backing field
            // directly.
            set
            {
                // Example: with 3 outputs, 0–2 are accepted and 3 or -1 leave the index unchanged.
                if (value >= 0 && value < OutputImages.Count)
                {
                    Set(nameof(CurrentOutputIndex), ref _currentOutputIndex, value);
                    UpdateCurrentOutputImage();
                    RaisePropertyChanged(nameof(OutputIndexDisplay));
                    RaisePropertyChanged(nameof(CanGoPrevious));
                    RaisePropertyChanged(nameof(CanGoNext));
                }
            }
        }

        /// <summary>
        /// Shows a one-based position, e.g. index 1 of 3 outputs gives "2 / 3"; empty when there
        /// are no outputs.
        /// </summary>
        public string OutputIndexDisplay => OutputImages.Count > 0
            ? $"{CurrentOutputIndex + 1} / {OutputImages.Count}"
            : "";

        public bool CanGoPrevious => CurrentOutputIndex > 0;
        /// <summary>
        /// With no outputs this compares 0 &lt; -1, so it is false and NextOutputCommand does
        /// nothing.
        /// </summary>
        public bool CanGoNext => CurrentOutputIndex < OutputImages.Count - 1;

        public bool HasSelectedInput => SelectedInputImage != null;

        private string _userPrompt;
        public string UserPrompt
        {
            get => _userPrompt;
            set => Set(nameof(UserPrompt), ref _userPrompt, value);
        }

        private Microsoft.UI.Xaml.Media.Imaging.BitmapImage _currentOutputImageSource;
        public Microsoft.UI.Xaml.Media.Imaging.BitmapImage CurrentOutputImageSource
        {
            get => _currentOutputImageSource;
            set
            {
                Set(nameof(CurrentOutputImageSource), ref _currentOutputImageSource, value);
                RaisePropertyChanged(nameof(HasOutputImage));
            }
        }

        public bool HasInputImages => InputImages.Count > 0;
        public bool HasOutputImage => CurrentOutputImageSource != null;
        public bool HasMultipleOutputs => OutputImages.Count > 1;
        /// <summary>
        /// Depends on IsBusy as well as the inputs, but is only re-raised when InputImages changes.
        /// </summary>
        public bool ShowPlaceholder => !HasInputImages && !IsBusy;

        private string _statusText;
        public string StatusText
        {
            get => _statusText;
            set => Set(nameof(StatusText), ref _statusText, value);
        }

        private string _sessionId;
        public string SessionId
        {
            get => _sessionId;
            set => Set(nameof(SessionId), ref _sessionId, value);
        }

        // Commands
        public SimpleCommand LoadImagesCommand;
        public SimpleCommand RemoveSelectedInputCommand;
        public SimpleCommand ClearInputsCommand;
        public SimpleCommand ProcessCommand;
        public SimpleCommand CancelCommand;
        public SimpleCommand SaveImageCommand;
        public SimpleCommand SaveAllImagesCommand;
        public SimpleCommand CopyImageCommand;
        public SimpleCommand PreviousOutputCommand;
        public SimpleCommand NextOutputCommand;
        public SimpleCommand ResetCommand;

        public AIPhotoOpsPageViewModel(
            ICustomEvent customEvent,
            Services.IAIPhotoOpsService aiPhotoOpsService)
        {
            this.customEvent = customEvent;
            this.aiPhotoOpsService = aiPhotoOpsService;
            UseLocalDispather = true;
            // Each instance starts with its own session id, which is sent with every processing
            // request until ResetCommand replaces it.
            SessionId = Guid.NewGuid().ToString();
            StatusText = Extension.Translate("AIPhotoOps_Ready").IfEmptyUse("AI PhotoOps - Describe what you want to do with your images");

            // The Has/Show flags are computed properties, so collection changes must raise them
            // explicitly for bindings to refresh.
            InputImages.CollectionChanged += (s, e) =>
            {
                RaisePropertyChanged(nameof(HasInputImages));
                RaisePropertyChanged(nameof(ShowPlaceholder));
            };
            OutputImages.CollectionChanged += (s, e) =>
            {
                RaisePropertyChanged(nameof(HasMultipleOutputs));
                RaisePropertyChanged(nameof(OutputIndexDisplay));
                RaisePropertyChanged(nameof(CanGoPrevious));
                RaisePropertyChanged(nameof(CanGoNext));
            };

            // Runs last so every command field is assigned before the constructor returns.
            InitCommands();
        }

        private void InitCommands()
        {
            LoadImagesCommand = new SimpleCommand(async _ =>
            {
                using var op = customEvent.StartOp("AIPhotoOpsPageViewModel_LoadImagesCommand");
                await LoadImagesAsync();
            });

            RemoveSelectedInputCommand = new SimpleCommand(_ =>
            {
                // After removal the first remaining image becomes selected, or null when none is
                // left, which also clears HasSelectedInput.
                if (SelectedInputImage != null)
                {
                    InputImages.Remove(SelectedInputImage);
                    SelectedInputImage = InputImages.FirstOrDefault();
                }
            });

            ClearInputsCommand = new SimpleCommand(_ =>
            {
                // Only inputs are cleared; existing outputs and the current output view stay as
                // they are.
                InputImages.Clear();
                SelectedInputImage = null;
            });

            ProcessCommand = new SimpleCommand(async _ =>
            {
                using var op = customEvent.StartOp("AIPhotoOpsPageViewModel_ProcessCommand");

                // Processing needs at least one input, no run in progress and a prompt that is not
                // blank; otherwise the command returns silently.
                if (!HasInputImages || IsBusy || string.IsNullOrWhiteSpace(UserPrompt))
                    return;

                await ProcessImagesAsync();
            });

            CancelCommand = new SimpleCommand(_ =>
            {
                // Cancels the token passed to the service; the resulting
                // OperationCanceledException is handled in ProcessImagesAsync.
                _cancellationTokenSource?.Cancel();
                RelativeProgress?.Stop();
            });

            SaveImageCommand = new SimpleCommand(async _ =>
            {
                using var op = customEvent.StartOp("AIPhotoOpsPageViewModel_SaveImageCommand");
                // Guards against an empty list or a stale index before indexing OutputImages.
                if (OutputImages.Count == 0 || CurrentOutputIndex >= OutputImages.Count)
                    return;

                var currentOutput = OutputImages[CurrentOutputIndex];
                await SaveSingleImageAsync(currentOutput);
            });

            SaveAllImagesCommand = new SimpleCommand(async _ =>
            {
                using var op = customEvent.StartOp("AIPhotoOpsPageViewModel_SaveAllImagesCommand");
                if (OutputImages.Count == 0)
                    return;

                await SaveAllImagesAsync();
            });

            CopyImageCommand = new SimpleCommand(async _ =>
            {
                using var op = customEvent.StartOp("AIPhotoOpsPageViewModel_CopyImageCommand");
                if (OutputImages.Count == 0 || CurrentOutputIndex >= OutputImages.Count)
                    return;

                var currentOutput = OutputImages[CurrentOutputIndex];
                await CopyImageToClipboardAsync(currentOutput);
            });

            PreviousOutputCommand = new SimpleCommand(_ =>
            {
                if (CanGoPrevious)
                    CurrentOutputIndex--;
            });

            NextOutputCommand = new SimpleCommand(_ =>
            {
                if (CanGoNext)
                    CurrentOutputIndex++;
            });

            ResetCommand = new SimpleCommand(_ =>
            {
                using var op = customEvent.StartOp("AIPhotoOpsPageViewModel_ResetCommand");

                InputImages.Clear();
                OutputImages.Clear();
                SelectedInputImage = null;
                CurrentOutputImageSource = null;
                // Written to the field because the setter would reject 0 right after
                // OutputImages.Clear() (0 is not below a count of 0).
                _currentOutputIndex = 0;
                UserPrompt = string.Empty;
                // A new session id makes the next request start a fresh service session.
                SessionId = Guid.NewGuid().ToString();
                StatusText = Extension.Translate("AIPhotoOps_Ready").IfEmptyUse("AI PhotoOps - Describe what you want to do with your images");
            });
        }

        public override async Task LoadAsync()
        {
            // Only the status text is reset here, inside a busy scope; a failure is tracked and
            // does not propagate.
            using (MakeBusy())
            {
                try
                {
                    StatusText = Extension.Translate("AIPhotoOps_Ready").IfEmptyUse("AI PhotoOps - Describe what you want to do with your images");
                }
                catch (Exception ex)
                {
                    customEvent.TrackError(ex);
                }
            }
        }

        private async Task LoadImagesAsync()
        {
            try
            {
                // The type filter matches the list in IsImageFile, so picked and dropped files
                // accept the same extensions.
                var picker = new FileOpenPicker
                {
                    ViewMode = PickerViewMode.Thumbnail,
                    SuggestedStartLocation = PickerLocationId.PicturesLibrary,
                    FileTypeFilter = { ".jpg", ".jpeg", ".png", ".bmp", ".webp" }
                };

                // Initialize with window handle for WinRT interop
                GlobalApp.Initialize(picker);

                // Files are added one at a time, in the order the picker returns them.
                var files = await picker.PickMultipleFilesAsync();
                if (files != null && files.Count > 0)
                {
                    foreach (var file in files)
                    {
                        await AddInputImageAsync(file);
                    }
                    // Reports InputImages.Count, the size of the whole list rather than the number
                    // of files just picked.
                    StatusText = $"{Extension.Translate("AIPhotoOps_ImagesLoaded").IfEmptyUse("Images loaded")}: {InputImages.Count}";
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a file that cannot be decoded, ends the loop; images
                // already added stay in the list.
                customEvent.TrackError(ex);
                StatusText = "Error: " + ex.Message;
            }
        }

        private async Task AddInputImageAsync(StorageFile file)
        {
            // The whole file is read into memory so the bytes can be reused later without
            // reopening the file.
            using var stream = await file.OpenReadAsync();
            using var memoryStream = new MemoryStream();
            await stream.AsStream().CopyToAsync(memoryStream);
            var imageBytes = memoryStream.ToArray();

            var bitmapImage = new BitmapImage();
            // The bitmap is decoded from a separate stream over the same byte array, so disposing
            // that stream leaves ImageBytes intact.
            using (var ms = new MemoryStream(imageBytes))
            {
                await bitmapImage.SetSourceAsync(ms.AsRandomAccessStream());
            }

            var inputItem = new InputImageItem
            {
                FileName = file.Name,
                FilePath = file.Path,
                ImageBytes = imageBytes,
                Thumbnail = bitmapImage
            };

            // The collection and selection are changed through IOC.RunAtUI because this method
            // also runs from the drop handler.
            IOC.RunAtUI(() =>
            {
                InputImages.Add(inputItem);
                // Only the first image added to an empty selection becomes selected; later
                // additions do not move the selection.
                if (SelectedInputImage == null)
                {
                    SelectedInputImage = inputItem;
                }
            });
        }

        public async Task HandleDropAsync(DataPackageView dataView)
        {
            try
            {
                // Drops without storage items are ignored.
                if (dataView.Contains(StandardDataFormats.StorageItems))
                {
                    var storageItems = await dataView.GetStorageItemsAsync();
                    var loadedCount = 0;

                    foreach (var item in storageItems)
                    {
                        // Folders and files with other extensions are skipped, and loadedCount
                        // counts only accepted files.
                        if (item is StorageFile file && IsImageFile(file))
                        {
                            await AddInputImageAsync(file);
                            loadedCount++;
                        }
                    }

                    if (loadedCount > 0)
                    {
                        StatusText = $"{Extension.Translate("AIPhotoOps_ImagesLoaded").IfEmptyUse("Images loaded")}: {InputImages.Count}";
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are tracked only; unlike LoadImagesAsync, the status text is not changed.
                customEvent.TrackError(ex);
            }
        }

        private bool IsImageFile(StorageFile file)
        {
            // The extension is lowercased, so "Photo.JPG" yields ".jpg" and is accepted.
            var extension = Path.GetExtension(file.Name).ToLowerInvariant();
            var imageExtensions = new[] { ".jpg", ".jpeg", ".png", ".bmp", ".webp" };
            return imageExtensions.Any(ext => extension == ext);
        }

        private async Task ProcessImagesAsync()
        {
            // Entries are added to this dictionary as the run proceeds (Success, Cancelled or
            // Error) and the dictionary is sent once in the finally block.
            var traceEvent = new Dictionary<string, string>
            {
                ["UserPrompt"] = UserPrompt,
                ["SessionId"] = SessionId,
                ["InputCount"] = InputImages.Count.ToString()
            };

            // The busy scope lasts for the whole method, including the output decoding and the
            // finally block.
            using var workingProgress = MakeBusy();

            try
            {
                RelativeProgress?.Start();
                StatusText = Extension.Translate("AIPhotoOps_Processing").IfEmptyUse("Processing images...");
                _cancellationTokenSource = new CancellationTokenSource();

                // Convert input images to file paths for the service
                var inputFilePaths = new List<string>();
                var tempPaths = new List<string>();

                foreach (var inputItem in InputImages)
                {
                    var filePath = inputItem.FilePath;
                    // Items without a source path are written to the system temp folder under
                    // their file name, or a GUID-based .png name, so the service always receives
                    // paths.
                    if (string.IsNullOrEmpty(filePath))
                    {
                        // Create temp file
                        var tempPath = Path.GetTempPath();
                        var tempFileName = inputItem.FileName ?? $"input_{Guid.NewGuid()}.png";
                        filePath = Path.Combine(tempPath, tempFileName);
                        await File.WriteAllBytesAsync(filePath, inputItem.ImageBytes);
                        tempPaths.Add(filePath);
                    }
                    inputFilePaths.Add(filePath);
                }

                // Process images using the service
                var result = await aiPhotoOpsService.ProcessImagesAsync(
                    inputFilePaths,
                    UserPrompt,
                    SessionId,
                    _cancellationTokenSource.Token);

                // Clean up temp files
                foreach (var tempPath in tempPaths)
                {
                    // Deletion errors are swallowed so a locked temp file cannot turn a successful
                    // run into a failure.
                    try { File.Delete(tempPath); } catch { }
                }

                // A run counts as successful only when the service reports success and returns at
                // least one file; anything else becomes an exception handled below.
                if (result.Success && result.OutputFiles.Count > 0)
                {
                    // Clear old outputs
                    OutputImages.Clear();

                    // Add new outputs
                    foreach (var output in result.OutputFiles)
                    {
                        // Each output is decoded from its returned bytes, and those same bytes are
                        // kept for later saving or copying.
                        var bitmap = new BitmapImage();
                        using var ms = new MemoryStream(output.Bytes);
                        await bitmap.SetSourceAsync(ms.AsRandomAccessStream());

                        var outputItem = new OutputImageItem
                        {
                            FileName = output.FileName,
                            FilePath = output.FilePath,
                            ImageBytes = output.Bytes,
                            ContentType = output.ContentType,
                            Thumbnail = bitmap
                        };

                        IOC.RunAtUI(() =>
                        {
                            OutputImages.Add(outputItem);
                        });
                    }

                    // Set directly and announced by hand, because outputs are added through
                    // IOC.RunAtUI and the setter rejects an index beyond the current count.
                    _currentOutputIndex = 0;
                    RaisePropertyChanged(nameof(CurrentOutputIndex));
                    RaisePropertyChanged(nameof(OutputIndexDisplay));
                    RaisePropertyChanged(nameof(CanGoPrevious));
                    RaisePropertyChanged(nameof(CanGoNext));
                    // Shows the first output, e.g. "1 / 2" for a run that returned two images.
                    UpdateCurrentOutputImage();
                    // A message from the service takes precedence over the localized completion
                    // text.
                    StatusText = result.Message ?? Extension.Translate("AIPhotoOps_ProcessingComplete").IfEmptyUse("Processing complete!");
                    traceEvent["Success"] = "true";
                    traceEvent["OutputCount"] = result.OutputFiles.Count.ToString();
                }
                else
                {
                    // Turns a failed or empty result into the same error path as a thrown
                    // exception, so the user sees the status text and a dialog.
                    throw new InvalidOperationException(result.Message ?? "Processing failed");
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is reported in the status only: no error is tracked and no dialog
                // is shown.
                StatusText = Extension.Translate("AIPhotoOps_Cancelled").IfEmptyUse("Processing cancelled");
                traceEvent["Cancelled"] = "true";
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
                StatusText = "Error: " + ex.Message;
                traceEvent["Error"] = ex.Message;

                // The dialog is shown through IOC.RunAtUI rather than awaited here, so the finally
                // block runs without waiting for the user to close it.
                IOC.RunAtUI(async () =>
                {
                    await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(),
                        title: Extension.Translate("AIPhotoOps_ErrorTitle").IfEmptyUse("Error"),
                        ex.Message);
                });
            }
            finally
            {
                RelativeProgress?.Stop();

                // Sent on every outcome, carrying whichever keys the success, cancel or error path
                // added.
                customEvent.TrackEvent("AIPhotoOps_Process", traceEvent);
            }
        }

        private void UpdateCurrentOutputImage()
        {
            // Shows the thumbnail of the current output, or clears the viewer when there is
            // nothing to show at that index.
            if (OutputImages.Count > 0 && CurrentOutputIndex < OutputImages.Count)
            {
                IOC.RunAtUI(() =>
                {
                    CurrentOutputImageSource = OutputImages[CurrentOutputIndex].Thumbnail;
                });
            }
            else
            {
                CurrentOutputImageSource = null;
            }
        }

        private async Task SaveSingleImageAsync(OutputImageItem? output)
        {
            if (output == null) return;

            try
            {
                var picker = new FileSavePicker
                {
                    SuggestedStartLocation = PickerLocationId.PicturesLibrary,
                    DefaultFileExtension = Path.GetExtension(output.FileName) ?? ".png",
                    SuggestedFileName = output.FileName ?? $"processed_image_{DateTime.Now:yyyyMMdd_HHmmss}"
                };
                picker.FileTypeChoices.Add("PNG Image", new List<string> { ".png" });
                picker.FileTypeChoices.Add("JPEG Image", new List<string> { ".jpg" });

                // Initialize with window handle for WinRT interop
                GlobalApp.Initialize(picker);

                var saveFile = await picker.PickSaveFileAsync();
                if (saveFile != null)
                {
                    // Writes the stored bytes unchanged; choosing a different file type in the
                    // dialog does not convert the image.
                    await File.WriteAllBytesAsync(saveFile.Path, output.ImageBytes);
                    StatusText = Extension.Translate("AIPhotoOps_ImageSaved").IfEmptyUse("Image saved successfully");

                    await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(),
                        title: Extension.Translate("AIPhotoOps_TaskCompleted").IfEmptyUse("Completed"),
                        saveFile.Name);
                }
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
                // Errors from the picker or the write are tracked and shown in a dialog; the
                // status text keeps its previous value.
                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(),
                    title: Extension.Translate("AIPhotoOps_ErrorTitle").IfEmptyUse("Error"),
                    ex.Message);
            }
        }

        private async Task SaveAllImagesAsync()
        {
            try
            {
                var picker = new FolderPicker
                {
                    SuggestedStartLocation = PickerLocationId.PicturesLibrary,
                    FileTypeFilter = { "*" }
                };

                // Initialize with window handle for WinRT interop
                GlobalApp.Initialize(picker);

                var folder = await picker.PickSingleFolderAsync();
                if (folder != null)
                {
                    var savedCount = 0;
                    // Outputs are saved in list order, and savedCount also numbers the fallback
                    // names, e.g. the third unnamed output becomes output_3.png.
                    foreach (var output in OutputImages)
                    {
                        var fileName = output.FileName ?? $"output_{savedCount + 1}.png";
                        // GenerateUniqueName gives a new name when a file with that name already
                        // exists in the folder, so existing files are not overwritten.
                        var file = await folder.CreateFileAsync(fileName, CreationCollisionOption.GenerateUniqueName);
                        await File.WriteAllBytesAsync(file.Path, output.ImageBytes);
                        savedCount++;
                    }

                    // Reached only when every output was written; a failure partway goes to the
                    // catch, and files already written stay in the folder.
                    StatusText = $"{Extension.Translate("AIPhotoOps_AllImagesSaved").IfEmptyUse("All images saved")}: {savedCount}";

                    await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(),
                        title: Extension.Translate("AIPhotoOps_TaskCompleted").IfEmptyUse("Completed"),
                        $"{savedCount} {Extension.Translate("AIPhotoOps_FilesSaved").IfEmptyUse("files saved")}");
                }
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(),
                    title: Extension.Translate("AIPhotoOps_ErrorTitle").IfEmptyUse("Error"),
                    ex.Message);
            }
        }

        private async Task CopyImageToClipboardAsync(OutputImageItem? output)
        {
            if (output == null) return;

            try
            {
                // Save to temp file and copy
                var tempPath = Path.GetTempPath();
                // A GUID in the name keeps repeated copies from colliding in the temp folder.
                var tempFilePath = Path.Combine(tempPath, $"AIPhotoOps_{Guid.NewGuid()}.png");
                await File.WriteAllBytesAsync(tempFilePath, output.ImageBytes);

                var file = await StorageFile.GetFileFromPathAsync(tempFilePath);
                var dataPackage = new DataPackage();
                // The clipboard bitmap is a reference to the temp file, which is not deleted here.
                dataPackage.SetBitmap(RandomAccessStreamReference.CreateFromFile(file));
                Clipboard.SetContent(dataPackage);

                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(),
                    title: Extension.Translate("AIPhotoOps_TaskCompleted").IfEmptyUse("Completed"),
                    Extension.Translate("AIPhotoOps_Copied").IfEmptyUse("Image copied to clipboard"));
            }
            catch (Exception ex)
            {
                // Copy failures are tracked only; no dialog or status update follows.
                customEvent.TrackError(ex);
            }
        }
    }
}
