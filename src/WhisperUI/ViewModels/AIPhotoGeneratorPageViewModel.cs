/*
 * Backs a page that turns a text prompt into an image through a remote generation endpoint, with
 * an optional style preset, aspect ratio, quality level and input image. The commands built in
 * InitCommands lead to GenerateImageAsync, which runs inside a MakeBusy scope, uploads any input
 * image to a cache, posts the request and decodes the returned bytes into GeneratedImageSource.
 * The busy state drives several derived flags, and a PropertyChanged handler set up in the
 * constructor raises them again. The received bytes sit in _generatedImageBytes, which the save,
 * copy and history-selection commands read and write. Each successful result is also added to a
 * newest-first history that holds at most ten entries.
 */
using System.Collections.ObjectModel;
using Windows.Storage.Pickers;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml.Media.Imaging;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Microsoft.UI.Xaml;
using Windows.Storage.Streams;
using Windows.Storage;
using Windows.ApplicationModel.DataTransfer;
using System.Net.Http.Headers;
using dalnefen.Toolkit14;
using Microsoft.ApplicationInsights.Extensibility.Implementation;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntimeGenAI;
using MonoTorrent;
using Newtonsoft.Json;
using MonoTorrent.Client;
using MoviesFinder;
using ComputeSharp;
using System.Net.NetworkInformation;
using System.Diagnostics;
using Windows.Graphics;
using WinUIEx;
using Microsoft.Psi;
using Windows.Media;
using Microsoft.Psi.Audio;
using Windows.Storage.Streams;
using System.Threading;
using Apps.ChatGPT.Services;
using WhisperUI.Services;
namespace WhisperUI;

[Singleton]
public class AIPhotoGeneratorPageViewModel : ViewModelBase
{
    /// <summary>
    /// Built on each read from the configured host, with trailing slashes removed so the path does
    /// not get a double slash; a host of "x/" gives "x/api/AIImage/Generate".
    /// </summary>
    private static string API_ENDPOINT => AppGlobalSettings.AIPhotoGeneratorHost.TrimEnd('/') + "/api/AIImage/Generate";
    /// <summary>
    /// Used both as the HttpClient timeout and as the timeoutSeconds query value, so the client
    /// waits exactly as long as the server is told: 600 seconds, or ten minutes.
    /// </summary>
    private const int DEFAULT_TIMEOUT_SECONDS = 600;

    /// <summary>
    /// Receives the StartOp scopes opened by each command, the TrackError calls and the
    /// per-generation TrackEvent dictionary.
    /// </summary>
    private readonly ICustomEvent customEvent;
    /// <summary>
    /// A new source is created for each generation, and CancelCommand cancels whichever one is
    /// current; it is null until the first generation runs, which is why the cancel call uses ?.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// Raw bytes of the image on display; save and copy write these bytes, history selection
    /// replaces them and reset sets them to null.
    /// </summary>
    private byte[] _generatedImageBytes;
    /// <summary>
    /// Measures the real elapsed time of a generation, while the dispatcher timer below only
    /// refreshes the displayed text once per second.
    /// </summary>
    private Stopwatch _elapsedTimer;
    private DispatcherTimer _timerUpdateDispatcher;

    // Callback to get XamlRoot from UI (for dialogs)
    public Func<XamlRoot> GetXamlRootCallback;

    // Commands
    public XamlCommand<string> GenerateCommand;
    public SimpleCommand CancelCommand;
    public SimpleCommand SaveImageCommand;
    public SimpleCommand CopyImageCommand;
    public SimpleCommand ResetCommand;
    public SimpleCommand BrowseInputImageCommand;
    public SimpleCommand ClearInputImageCommand;
    public SimpleCommand EnhancePromptCommand;
    public SimpleCommand ToggleFABMenuCommand;
    public SimpleCommand SelectHistoryItemCommand;

    // Progress control reference (set from view)
    public IRelativeProgressBar RelativeProgress { get; set; }

    // Callback when image is loaded
    public Action OnImageGenerated { get; set; }

    // Callback when FAB menu state changes
    public Action OnFABMenuToggled { get; set; }

    // Callback when busy state changes
    public Action OnBusyStateChanged { get; set; }

    #region Properties

    private string _promptText;
    public string PromptText
    {
        get => _promptText;
        set
        {
            // CanGenerate and CanEnhancePrompt both read the prompt, so they are raised on every
            // change.
            Set(ref _promptText, value);
            RaisePropertyChanged(nameof(CanGenerate));
            RaisePropertyChanged(nameof(CanEnhancePrompt));
        }
    }

    /// <summary>
    /// Falls back to "Ready" when the translation is null or empty; the same fallback pattern is
    /// used for every localized string in this class.
    /// </summary>
    private string _statusText = Extension.Translate("AIPhotoGenerator_Ready") is var t && !string.IsNullOrEmpty(t) ? t : "Ready";
    public string StatusText
    {
        get => _statusText;
        set => Set(ref _statusText, value);
    }

    private BitmapImage _generatedImageSource;
    public BitmapImage GeneratedImageSource
    {
        get => _generatedImageSource;
        // HasGeneratedImage and ShowPlaceholder both depend on the image, so both are raised
        // alongside it.
        set { Set(ref _generatedImageSource, value); RaisePropertyChanged(nameof(HasGeneratedImage)); RaisePropertyChanged(nameof(ShowPlaceholder)); }
    }

    /// <summary>
    /// Both flags are false while busy, so neither the previous image nor the placeholder is shown
    /// during a new generation.
    /// </summary>
    public bool HasGeneratedImage => GeneratedImageSource != null && !IsBusy;
    public bool ShowPlaceholder => GeneratedImageSource == null && !IsBusy;

    /// <summary>
    /// Stays true while busy so the generate button can work as a cancel button; GenerateCommand
    /// calls CancelCommand when IsBusy is set.
    /// </summary>
    public bool CanGenerate => !string.IsNullOrWhiteSpace(PromptText) || IsBusy;

    /// <summary>
    /// Enhancing is blocked during a generation and during another enhancement, and also when the
    /// prompt is empty.
    /// </summary>
    public bool CanEnhancePrompt => !string.IsNullOrWhiteSpace(PromptText) && !IsBusy && !IsEnhancing;

    private bool _isEnhancing;
    public bool IsEnhancing
    {
        get => _isEnhancing;
        set { Set(ref _isEnhancing, value); RaisePropertyChanged(nameof(CanEnhancePrompt)); }
    }

    public ObservableCollection<StylePresetItem> StylePresets { get; } = new();
    public ObservableCollection<StylePresetItem> StylePresetsRow2 { get; } = new();

    private string _sessionId;
    public string SessionId
    {
        get => _sessionId;
        set => Set(ref _sessionId, value);
    }

    private string _inputImagePath;
    public string InputImagePath
    {
        get => _inputImagePath;
        // HasInputImage and InputImageDisplayName are derived from the path, so both are raised
        // with it.
        set { Set(ref _inputImagePath, value); RaisePropertyChanged(nameof(HasInputImage)); RaisePropertyChanged(nameof(InputImageDisplayName)); }
    }

    private BitmapImage _inputImageSource;
    public BitmapImage InputImageSource
    {
        get => _inputImageSource;
        set => Set(ref _inputImageSource, value);
    }

    /// <summary>
    /// The file's existence is checked on each read, so a path to a deleted file reports no input
    /// image and GenerateImageAsync skips the upload.
    /// </summary>
    public bool HasInputImage => !string.IsNullOrEmpty(InputImagePath) && System.IO.File.Exists(InputImagePath);
    public string InputImageDisplayName => HasInputImage ? Path.GetFileName(InputImagePath) : (Extension.Translate("AIPhotoGenerator_NoInputImage") is var t2 && !string.IsNullOrEmpty(t2) ? t2 : "No input image (optional)");

    private bool _isFABMenuOpen;
    public bool IsFABMenuOpen
    {
        get => _isFABMenuOpen;
        // The callback runs on every assignment, because it is invoked whether or not Set saw a
        // change.
        set { Set(ref _isFABMenuOpen, value); OnFABMenuToggled?.Invoke(); }
    }

    // Settings
    private string _selectedStyleKey;
    public string SelectedStyleKey
    {
        get => _selectedStyleKey;
        set => Set(ref _selectedStyleKey, value);
    }

    /// <summary>
    /// 1:1 is the default; the three flags are independent, and GetAspectRatio chooses 16:9 first,
    /// then 9:16, then 1:1.
    /// </summary>
    private bool _isAspectRatio1x1 = true;
    public bool IsAspectRatio1x1
    {
        get => _isAspectRatio1x1;
        set => Set(ref _isAspectRatio1x1, value);
    }

    private bool _isAspectRatio16x9;
    public bool IsAspectRatio16x9
    {
        get => _isAspectRatio16x9;
        set => Set(ref _isAspectRatio16x9, value);
    }

    private bool _isAspectRatio9x16;
    public bool IsAspectRatio9x16
    {
        get => _isAspectRatio9x16;
        set => Set(ref _isAspectRatio9x16, value);
    }

    private double _quality = 80;
    public double Quality
    {
        get => _quality;
        // The display text depends on Quality, so it is raised with it.
        set { Set(ref _quality, value); RaisePropertyChanged(nameof(QualityDisplayText)); }
    }

    /// <summary>
    /// 90 or more gives High, 70 up to just under 90 gives Medium, and anything lower gives Low;
    /// the default of 80 gives Medium.
    /// </summary>
    public string QualityDisplayText => Quality >= 90 ? (Extension.Translate("AIPhotoGenerator_QualityHigh") is var qh && !string.IsNullOrEmpty(qh) ? qh : "High") :
                                         Quality >= 70 ? (Extension.Translate("AIPhotoGenerator_QualityMedium") is var qm && !string.IsNullOrEmpty(qm) ? qm : "Medium") : (Extension.Translate("AIPhotoGenerator_QualityLow") is var ql && !string.IsNullOrEmpty(ql) ? ql : "Low");

    // History
    public ObservableCollection<ImageHistoryItem> ImageHistory { get; } = new();
    /// <summary>
    /// Changes to the collection do not update this on their own, so AddToHistory raises it by hand
    /// after each change.
    /// </summary>
    public bool HasHistory => ImageHistory.Count > 0;

    // Timer
    private string _elapsedTimeText = "00:00";
    public string ElapsedTimeText
    {
        get => _elapsedTimeText;
        set => Set(ref _elapsedTimeText, value);
    }

    #endregion

    public AIPhotoGeneratorPageViewModel(ICustomEvent customEvent)
    {
        this.customEvent = customEvent;
        // A fresh session id exists before any command runs; GenerateImageAsync, LoadAsync and
        // ResetCommand each replace it.
        UseLocalDispather = true;
        SessionId = Guid.NewGuid().ToString();

        InitStylePresets();
        InitCommands();
        InitTimer();

        // Subscribe to IsBusy changes to notify the UI
        PropertyChanged += (_, e) =>
        {
            // Every flag that reads IsBusy is raised again here, and OnBusyStateChanged lets the
            // view react to the start and end of a generation.
            if (e.PropertyName == nameof(IsBusy))
            {
                RaisePropertyChanged(nameof(HasGeneratedImage));
                RaisePropertyChanged(nameof(ShowPlaceholder));
                RaisePropertyChanged(nameof(CanGenerate));
                RaisePropertyChanged(nameof(CanEnhancePrompt));
                OnBusyStateChanged?.Invoke();
            }
        };
    }

    private void InitStylePresets()
    {
        // Each preset carries a Key that is sent as the Style telemetry value, a localized label,
        // a glyph and a PromptModifier that is appended to the prompt; there are two rows of three
        // presets.
        StylePresets.Add(new StylePresetItem { Key = "photorealistic", DisplayName = Extension.Translate("AIPhotoGenerator_StylePhoto") is var sp && !string.IsNullOrEmpty(sp) ? sp : "Photo", Glyph = "\uE722", PromptModifier = "photorealistic, high quality photograph, detailed" });
        StylePresets.Add(new StylePresetItem { Key = "anime", DisplayName = Extension.Translate("AIPhotoGenerator_StyleAnime") is var sa && !string.IsNullOrEmpty(sa) ? sa : "Anime", Glyph = "\uE8D4", PromptModifier = "anime style, vibrant colors, Japanese animation" });
        StylePresets.Add(new StylePresetItem { Key = "artistic", DisplayName = Extension.Translate("AIPhotoGenerator_StyleArt") is var sar && !string.IsNullOrEmpty(sar) ? sar : "Art", Glyph = "\uE790", PromptModifier = "artistic, oil painting style, masterpiece" });

        StylePresetsRow2.Add(new StylePresetItem { Key = "3d", DisplayName = Extension.Translate("AIPhotoGenerator_Style3D") is var s3 && !string.IsNullOrEmpty(s3) ? s3 : "3D", Glyph = "\uF158", PromptModifier = "3D render, octane render, highly detailed" });
        StylePresetsRow2.Add(new StylePresetItem { Key = "pixel", DisplayName = Extension.Translate("AIPhotoGenerator_StylePixel") is var sp2 && !string.IsNullOrEmpty(sp2) ? sp2 : "Pixel", Glyph = "\uE80A", PromptModifier = "pixel art style, retro game aesthetic, 8-bit" });
        StylePresetsRow2.Add(new StylePresetItem { Key = "sketch", DisplayName = Extension.Translate("AIPhotoGenerator_StyleSketch") is var ss && !string.IsNullOrEmpty(ss) ? ss : "Sketch", Glyph = "\uED63", PromptModifier = "pencil sketch, hand drawn, black and white" });
    }

    private void InitTimer()
    {
        _elapsedTimer = new Stopwatch();
        _timerUpdateDispatcher = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        // Each tick formats the minute and second parts of the elapsed time, so 75 seconds shows
        // as "01:15".
        _timerUpdateDispatcher.Tick += (_, _) =>
        {
            // Ticks that arrive after the stopwatch stops leave the text frozen at the last value.
            if (_elapsedTimer.IsRunning)
            {
                var elapsed = _elapsedTimer.Elapsed;
                ElapsedTimeText = $"{elapsed.Minutes:D2}:{elapsed.Seconds:D2}";
            }
        };
    }

    private void InitCommands()
    {
        // The predicate repeats the CanGenerate rule, and the name array lists the two properties
        // that rule reads.
        GenerateCommand = new(async (_) =>
        {
            using var op = customEvent.StartOp("AIPhotoGeneratorPageViewModel_GenerateCommand");

            // A press while a generation runs cancels it instead of starting a second one.
            if (IsBusy)
            {
                CancelCommand?.Execute(null);
                return;
            }

            if (string.IsNullOrWhiteSpace(PromptText))
            {
                // An empty prompt shows an error dialog and nothing is sent to the endpoint.
                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(),
                    Extension.Translate("AIPhotoGenerator_ErrorTitle"),
                    Extension.Translate("AIPhotoGenerator_EmptyPrompt"));
                return;
            }

            await GenerateImageAsync(PromptText);
        }, this,
             new[] { nameof(PromptText), nameof(IsBusy) },
             new Func<object, bool>[] { (_) => !string.IsNullOrWhiteSpace(PromptText) || IsBusy });

        CancelCommand = new(_ =>
        {
            // Cancelling makes the pending PostAsync or file read throw
            // OperationCanceledException, which GenerateImageAsync reports as a cancellation.
            _cancellationTokenSource?.Cancel();
            // The progress bar and timer stop at once; the finally block of GenerateImageAsync
            // stops them again, which does no harm.
            RelativeProgress?.Stop();
            StopTimer();
        });

        SaveImageCommand = new(async (_) =>
        {
            using var op = customEvent.StartOp("AIPhotoGeneratorPageViewModel_SaveImageCommand");

            // With no image generated or loaded from history, there is nothing to save and the
            // command does nothing.
            if (_generatedImageBytes == null || _generatedImageBytes.Length == 0)
                return;

            try
            {
                IsFABMenuOpen = false;
                var savePicker = new Windows.Storage.Pickers.FileSavePicker
                {
                    SuggestedFileName = $"AIPhotoGenerator_{DateTime.Now:yyyyMMdd_HHmmss}.png"
                };
                savePicker.FileTypeChoices.Add("PNG Image", new List<string> { ".png" });
                GlobalApp.Initialize(savePicker);

                var file = await savePicker.PickSaveFileAsync();
                if (file is not null)
                {
                    // The bytes are written exactly as the endpoint returned them; only the
                    // suggested name carries the .png extension.
                    await File.WriteAllBytesAsync(file.Path, _generatedImageBytes);
                    StatusText = Extension.Translate("AIPhotoGenerator_ImageSaved") is var sv && !string.IsNullOrEmpty(sv) ? sv : "Image saved successfully";

                    await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(),
                        Extension.Translate("AIPhotoGenerator_TaskCompleted"),
                        file.Name);
                }
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(),
                    Extension.Translate("AIPhotoGenerator_ErrorTitle"),
                    ex.Message);
            }
        });

        CopyImageCommand = new(async (_) =>
        {
            using var op = customEvent.StartOp("AIPhotoGeneratorPageViewModel_CopyImageCommand");

            if (_generatedImageBytes == null || _generatedImageBytes.Length == 0)
                return;

            try
            {
                IsFABMenuOpen = false;
                // The clipboard bitmap comes from a StorageFile, so the bytes are first written to
                // a temp file whose GUID name keeps each copy separate.
                var tempFile = Path.Combine(Path.GetTempPath(), $"AIPhotoGenerator_{Guid.NewGuid()}.png");
                await File.WriteAllBytesAsync(tempFile, _generatedImageBytes);

                var storageFile = await Windows.Storage.StorageFile.GetFileFromPathAsync(tempFile);
                var dataPackage = new DataPackage();
                dataPackage.SetBitmap(RandomAccessStreamReference.CreateFromFile(storageFile));
                Clipboard.SetContent(dataPackage);

                StatusText = Extension.Translate("AIPhotoGenerator_Copied") is var cp && !string.IsNullOrEmpty(cp) ? cp : "Image copied to clipboard";
            }
            catch (Exception ex)
            {
                // Copy failures are only tracked, with no dialog, unlike the save and browse
                // commands.
                customEvent.TrackError(ex);
            }
        });

        ResetCommand = new(_ =>
        {
            using var op = customEvent.StartOp("AIPhotoGeneratorPageViewModel_ResetCommand");

            // Reset clears the prompt, the image, the input image and the style and starts a new
            // session; history, aspect ratio and quality stay as they are.
            IsFABMenuOpen = false;
            PromptText = string.Empty;
            GeneratedImageSource = null;
            _generatedImageBytes = null;
            InputImagePath = null;
            InputImageSource = null;
            SessionId = Guid.NewGuid().ToString();
            StatusText = Extension.Translate("AIPhotoGenerator_Ready") is var rdy && !string.IsNullOrEmpty(rdy) ? rdy : "Ready";

            // Both rows are cleared so that GetSelectedStyleModifier returns null afterwards.
            foreach (var preset in StylePresets)
                preset.IsSelected = false;
            foreach (var preset in StylePresetsRow2)
                preset.IsSelected = false;
            SelectedStyleKey = null;
        });

        BrowseInputImageCommand = new(async (_) =>
        {
            using var op = customEvent.StartOp("AIPhotoGeneratorPageViewModel_BrowseInputImageCommand");

            try
            {
                var picker = new FileOpenPicker
                {
                    SuggestedStartLocation = PickerLocationId.PicturesLibrary,
                    FileTypeFilter = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".webp" }
                };
                GlobalApp.Initialize(picker);

                var file = await picker.PickSingleFileAsync();
                if (file != null)
                {
                    await LoadInputImageAsync(file);
                }
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
                await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(),
                    Extension.Translate("AIPhotoGenerator_ErrorTitle"),
                    ex.Message);
            }
        });

        ClearInputImageCommand = new(_ =>
        {
            using var op = customEvent.StartOp("AIPhotoGeneratorPageViewModel_ClearInputImageCommand");

            InputImagePath = null;
            InputImageSource = null;
            StatusText = Extension.Translate("AIPhotoGenerator_InputImageCleared") is var ic && !string.IsNullOrEmpty(ic) ? ic : "Input image cleared";
        });

        EnhancePromptCommand = new(async (_) =>
        {
            using var op = customEvent.StartOp("AIPhotoGeneratorPageViewModel_EnhancePromptCommand");

            // The IsEnhancing check stops a second enhancement from starting while one is still
            // waiting for a reply.
            if (string.IsNullOrWhiteSpace(PromptText) || IsEnhancing)
                return;

            IsEnhancing = true;
            StatusText = Extension.Translate("AIPhotoGenerator_EnhancingPrompt") is var ep && !string.IsNullOrEmpty(ep) ? ep : "Enhancing prompt with AI...";

            try
            {
                // The selected style's modifier is given to the model as a hint, so the enhanced
                // prompt can include it.
                var selectedStyle = GetSelectedStyleModifier();
                var styleHint = !string.IsNullOrEmpty(selectedStyle) ? $" The user selected style: {selectedStyle}." : "";

                var systemMessage = $@"You are an expert AI image generation prompt engineer. Your task is to enhance the user's simple prompt into a detailed, vivid description that will produce stunning AI-generated images.{styleHint}

Rules:
1. Keep the original intent and subject of the prompt
2. Add artistic details: lighting, atmosphere, composition, colors
3. Add technical quality terms: high resolution, detailed, professional
4. Keep it concise (max 150 words)
5. Return ONLY the enhanced prompt, no explanations
6. Do not add quotation marks around the result";

                // The system message holds the rules and the user's current prompt is sent as the
                // input; an empty or whitespace reply goes to the local fallback below.
                var enhancedPrompt = await GroqGPTClient.InferStaticAsync(systemMessage, PromptText, customEvent);

                if (!string.IsNullOrWhiteSpace(enhancedPrompt))
                {
                    // Clean up any quotes or extra formatting
                    enhancedPrompt = enhancedPrompt.Trim().Trim('"').Trim();
                    // Whitespace is trimmed, then surrounding quotes, then whitespace again; a
                    // reply of ' "a cat at dusk" ' becomes 'a cat at dusk'.
                    PromptText = enhancedPrompt;
                    StatusText = Extension.Translate("AIPhotoGenerator_PromptEnhanced") is var pe1 && !string.IsNullOrEmpty(pe1) ? pe1 : "Prompt enhanced successfully";
                }
                else
                {
                    // Fallback to simple enhancement if AI fails
                    if (!string.IsNullOrEmpty(selectedStyle))
                    {
                        // With Photo selected, "a cat" becomes "a cat, photorealistic, high
                        // quality photograph, detailed".
                        PromptText = $"{PromptText}, {selectedStyle}";
                    }
                    else
                    {
                        // Without a style, a fixed set of quality terms is appended instead.
                        PromptText += ", highly detailed, professional quality, 8K resolution";
                    }
                    StatusText = Extension.Translate("AIPhotoGenerator_PromptEnhanced") is var pe2 && !string.IsNullOrEmpty(pe2) ? pe2 : "Prompt enhanced";
                }
            }
            catch (Exception ex)
            {
                // An exception triggers the same local fallback as an empty reply, so the prompt
                // changes on every enhancement path.
                customEvent.TrackError(ex);

                // Fallback to simple enhancement
                var styleModifier = GetSelectedStyleModifier();
                if (!string.IsNullOrEmpty(styleModifier))
                {
                    PromptText = $"{PromptText}, {styleModifier}";
                }
                else
                {
                    PromptText += ", highly detailed, professional quality, 8K resolution";
                }
                StatusText = Extension.Translate("AIPhotoGenerator_PromptEnhanced") is var pe3 && !string.IsNullOrEmpty(pe3) ? pe3 : "Prompt enhanced";
            }
            finally
            {
                // Cleared in finally so that CanEnhancePrompt turns true again whatever the
                // outcome.
                IsEnhancing = false;
            }
        });

        ToggleFABMenuCommand = new(_ =>
        {
            IsFABMenuOpen = !IsFABMenuOpen;
        });

        SelectHistoryItemCommand = new(indexRaw =>
        {
            // The parameter is parsed from its string form, so either an int or a numeric string
            // works; null, non-numeric or out-of-range values are ignored.
            var indexStr = indexRaw?.ToString();
            if (indexStr != null && int.TryParse(indexStr, out var index) && index >= 0 && index < ImageHistory.Count)
            {
                var item = ImageHistory[index];

                // Load the history item
                _generatedImageBytes = item.ImageBytes;
                // The stored thumbnail is reused as the main image, so nothing has to be decoded
                // again.
                GeneratedImageSource = item.Thumbnail;
                // This restores the prompt the user typed, not the version with the style modifier
                // added, because AddToHistory receives the unmodified prompt.
                PromptText = item.Prompt;
                StatusText = Extension.Translate("AIPhotoGenerator_HistoryItemLoaded") is var hl && !string.IsNullOrEmpty(hl) ? hl : "History item loaded";
                OnImageGenerated?.Invoke();
            }
        });
    }

    public async Task LoadInputImageAsync(StorageFile file)
    {
        // The path is set first, so HasInputImage and the display name update before the bitmap
        // decode, which is handed to IOC.RunAtUI.
        InputImagePath = file.Path;

        IOC.RunAtUI(async () =>
        {
            var bitmap = new BitmapImage();
            using (var stream = await file.OpenAsync(FileAccessMode.Read))
            {
                await bitmap.SetSourceAsync(stream);
            }
            InputImageSource = bitmap;
        });

        StatusText = Extension.Translate("AIPhotoGenerator_InputImageLoaded") is var il && !string.IsNullOrEmpty(il) ? il : "Input image loaded";
    }

    /// <summary>
    /// Selection is exclusive across both rows; a key that matches no preset deselects all of them
    /// but is still stored in SelectedStyleKey.
    /// </summary>
    public void SelectStylePreset(string key)
    {
        foreach (var preset in StylePresets)
            preset.IsSelected = preset.Key == key;
        foreach (var preset in StylePresetsRow2)
            preset.IsSelected = preset.Key == key;
        SelectedStyleKey = key;
    }

    /// <summary>
    /// The first row is checked before the second, and null is returned when nothing is selected,
    /// so callers append no modifier.
    /// </summary>
    private string GetSelectedStyleModifier()
    {
        foreach (var preset in StylePresets)
            if (preset.IsSelected)
                return preset.PromptModifier;

        foreach (var preset in StylePresetsRow2)
            if (preset.IsSelected)
                return preset.PromptModifier;
        return null;
    }

    private string GetAspectRatio()
    {
        // With only IsAspectRatio9x16 set this returns "9:16"; with both wide and tall set, "16:9"
        // wins.
        return IsAspectRatio16x9 ? "16:9" :
               IsAspectRatio9x16 ? "9:16" : "1:1";
    }

    private void StartTimer()
    {
        ElapsedTimeText = "00:00";
        // Restart sets the count back to zero before starting, so each generation is timed from
        // zero.
        _elapsedTimer.Restart();
        _timerUpdateDispatcher.Start();
    }

    private void StopTimer()
    {
        _elapsedTimer.Stop();
        _timerUpdateDispatcher.Stop();
    }

    private void AddToHistory(byte[] imageBytes, string prompt)
    {
        // The bitmap is decoded through IOC.RunAtUI, and the history collection is changed inside
        // that same callback.
        IOC.RunAtUI(async () =>
        {
            var thumbnail = new BitmapImage();
            using var stream = new MemoryStream(imageBytes);
            await thumbnail.SetSourceAsync(stream.AsRandomAccessStream());

            var historyItem = new ImageHistoryItem
            {
                Index = 0,
                Thumbnail = thumbnail,
                ImageBytes = imageBytes,
                Prompt = prompt
            };

            // Add at the beginning (newest first)
            ImageHistory.Insert(0, historyItem);

            // Update indices
            for (int i = 0; i < ImageHistory.Count; i++)
            {
                // Renumbering keeps each Index equal to the item's position, which is the value
                // SelectHistoryItemCommand parses and looks up.
                ImageHistory[i].Index = i;
            }

            // Keep max 10 items
            while (ImageHistory.Count > 10)
            {
                // Entries are dropped from the end, which removes the oldest; an eleventh insert
                // removes the item then at index 10.
                ImageHistory.RemoveAt(ImageHistory.Count - 1);
            }

            RaisePropertyChanged(nameof(HasHistory));
        });
    }

    public override async Task LoadAsync()
    {
        // The busy scope wraps the reset of the session id and status, so the IsBusy-driven flags
        // change while the page loads.
        using (MakeBusy())
            try
            {
                SessionId = Guid.NewGuid().ToString();
                StatusText = Extension.Translate("AIPhotoGenerator_Ready") is var ldr && !string.IsNullOrEmpty(ldr) ? ldr : "Ready";
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
            }
    }

    private async Task GenerateImageAsync(string prompt)
    {
        // Create new session ID for each generation
        SessionId = Guid.NewGuid().ToString();

        // Build the full prompt with style modifier
        var finalPrompt = prompt;
        var styleModifier = GetSelectedStyleModifier();
        if (!string.IsNullOrEmpty(styleModifier))
        {
            // With the Anime preset, "a fox" becomes "a fox, anime style, vibrant colors, Japanese
            // animation"; only this combined text is sent to the endpoint.
            finalPrompt = $"{prompt}, {styleModifier}";
        }

        // This dictionary gathers telemetry for the run; later steps add entries for the input
        // image, success, cancellation or error, and finally sends it.
        var dict = new Dictionary<string, string>
        {
            ["Prompt"] = finalPrompt,
            ["SessionId"] = SessionId,
            ["HasInputImage"] = HasInputImage.ToString(),
            ["AspectRatio"] = GetAspectRatio(),
            ["Quality"] = Quality.ToString(),
            ["Style"] = SelectedStyleKey ?? "none"
        };

        // IsBusy stays true for the whole request, which turns GenerateCommand into cancel and
        // hides the current image until the scope ends.
        using (MakeBusy())
            try
            {
                StartTimer();
                RelativeProgress?.Start();
                StatusText = Extension.Translate("AIPhotoGenerator_Generating") is var gen && !string.IsNullOrEmpty(gen) ? gen : "Generating image...";

                // The token from this source is passed to the file read and the POST, so
                // CancelCommand can stop either one.
                _cancellationTokenSource = new CancellationTokenSource();

                // Get API token from ScorpioXApiTokenService
                var apiToken = await ScorpioXApiTokenService.GetApiTokenAsync();
                // A missing token throws, which the general catch reports in the status text and
                // an error dialog.
                if (string.IsNullOrEmpty(apiToken))
                {
                    throw new InvalidOperationException("Failed to obtain API token");
                }

                string inputImageCacheKey = null;

                // The input image is not sent in the request body; its bytes are stored in a cache
                // under a unique key with a one-day lifetime, and a JSON entry listing that key
                // and the file name is stored under a key built from the session id.
                if (HasInputImage)
                {
                    StatusText = Extension.Translate("AIPhotoGenerator_UploadingInputImage") is var up && !string.IsNullOrEmpty(up) ? up : "Uploading input image...";

                    // 1. Cache the image
                    var cache = new GCPGlobalCache();
                    var finder = FinderServiceX.Create("");

                    var imageBytes = await File.ReadAllBytesAsync(InputImagePath, _cancellationTokenSource.Token);

                    // Generate unique cache key
                    inputImageCacheKey = $"SCORPIOX_AIPhotoGenerator_FILE_{SessionId}_{Guid.NewGuid():N}";

                    // Store actual image in cache
                    await cache.SetValueAsync(inputImageCacheKey, imageBytes, TimeSpan.FromDays(1));

                    // 2. Metadata: only cache key + file name
                    var imageFiles = new[]
                    {
                        new
                        {
                            Key = inputImageCacheKey,
                            Value = Path.GetFileName(InputImagePath)
                        }
                    };

                    var metadataKey = $"SCORPIOX_AIPhotoGenerator_MetadataINPUT_{SessionId}";
                    // The request body below carries only session_id, which is the part of this
                    // metadata key that links it to the upload.
                    await finder.SetValueAsync(metadataKey, new { imageFiles }.ToJSONString());

                    // 3. Record input image details
                    dict["InputImageCacheKey"] = inputImageCacheKey;
                    dict["InputImageFileName"] = Path.GetFileName(InputImagePath);
                    dict["InputImageSize"] = imageBytes.Length.ToString();

                    // The status returns to the generating text once the upload is done.
                    StatusText = Extension.Translate("AIPhotoGenerator_Generating") is var gen2 && !string.IsNullOrEmpty(gen2) ? gen2 : "Generating image...";
                }

                // 4. Call generation endpoint
                using var httpClient = new HttpClient();
                httpClient.Timeout = TimeSpan.FromSeconds(DEFAULT_TIMEOUT_SECONDS);
                httpClient.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue("Bearer", apiToken);

                var requestBody = new
                {
                    prompt = finalPrompt,
                    session_id = SessionId,
                    aspect_ratio = GetAspectRatio(),
                    quality = (int)Quality
                };

                var jsonContent = new StringContent(
                    requestBody.ToJSONString(),
                    System.Text.Encoding.UTF8,
                    "application/json");

                // When HttpClient's own timeout expires it throws TaskCanceledException, an
                // OperationCanceledException, so a timed-out request is also reported as
                // cancelled.
                var response = await httpClient.PostAsync(
                    $"{API_ENDPOINT}?timeoutSeconds={DEFAULT_TIMEOUT_SECONDS}",
                    jsonContent,
                    _cancellationTokenSource.Token);

                if (!response.IsSuccessStatusCode)
                {
                    // The error body is read into the exception message, so the server's
                    // explanation appears in the dialog and the telemetry.
                    var errorContent = await response.Content.ReadAsStringAsync();
                    throw new Exception($"API returned {response.StatusCode}: {errorContent}");
                }

                // Verify response is image
                var contentType = response.Content.Headers.ContentType?.MediaType;
                // A missing content type, or one that is not an image, goes to the else branch and
                // becomes an error that includes the response text.
                if (contentType != null && contentType.StartsWith("image/"))
                {
                    _generatedImageBytes = await response.Content.ReadAsByteArrayAsync();

                    // The bitmap is decoded through IOC.RunAtUI, and the view is told through
                    // OnImageGenerated only after GeneratedImageSource is set.
                    IOC.RunAtUI(async () =>
                    {
                        var bitmap = new BitmapImage();
                        using (var stream = new MemoryStream(_generatedImageBytes))
                        {
                            await bitmap.SetSourceAsync(stream.AsRandomAccessStream());
                        }
                        GeneratedImageSource = bitmap;
                        OnImageGenerated?.Invoke();
                    });

                    // History stores the prompt as the user typed it, without the style modifier.
                    AddToHistory(_generatedImageBytes, prompt);

                    StatusText = Extension.Translate("AIPhotoGenerator_CompletedSuccessfully") is var ok && !string.IsNullOrEmpty(ok) ? ok : "Image generated successfully";

                    dict["Success"] = "true";
                    dict["ImageSize"] = _generatedImageBytes.Length.ToString();
                }
                else
                {
                    var jsonResponse = await response.Content.ReadAsStringAsync();
                    throw new Exception($"Unexpected response type: {contentType}. Response: {jsonResponse}");
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation sets only a status and a telemetry flag, with no dialog.
                StatusText = Extension.Translate("AIPhotoGenerator_Cancelled") is var cn && !string.IsNullOrEmpty(cn) ? cn : "Generation cancelled";
                dict["Cancelled"] = "true";
            }
            catch (Exception ex)
            {
                customEvent.TrackError(ex);
                // Every other failure, such as a missing token, an HTTP error or a wrong content
                // type, ends up here, and its message is shown in the status text.
                StatusText = $"Error: {ex.Message}";
                dict["Error"] = ex.Message;

                // The error dialog is shown through IOC.RunAtUI.
                IOC.RunAtUI(async () =>
                {
                    await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(),
                        Extension.Translate("AIPhotoGenerator_ErrorTitle"),
                        ex.Message);
                });
            }
            finally
            {
                // The timer, the progress bar and the telemetry event are stopped and sent on
                // every outcome, whether success, cancellation or error.
                StopTimer();
                RelativeProgress?.Stop();
                customEvent.TrackEvent("AIPhotoGenerator_Generate", dict);
            }
    }
}
