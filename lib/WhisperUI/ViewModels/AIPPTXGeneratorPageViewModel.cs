/*
 * Collects input documents, asks the PPTX generator service to build a presentation from them and
 * the typed instructions, and lets the user save the returned bytes. Files enter through the
 * picker or AddFilesAsync, which filters by SupportedExtensions and skips paths already listed.
 * GeneratePPTXAsync passes the listed paths to the service and stores the result in
 * GeneratedPptxBytes, which SaveAsAsync writes to a chosen file. CanGenerate and CanSave are
 * computed from the file list, the result and IsBusy, so a change to any of these raises them
 * again. Failures in each step end up as a translated StatusMessage rather than an escaping
 * exception.
 */
using dalnefen.Toolkit14;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WhisperUI.Services;
using Windows.Storage;
using Windows.Storage.Pickers;

namespace WhisperUI;

/// <summary>
/// View model of the AI PPTX Generator app: collects input files, sends them with the instructions to
/// <see cref="IAIPPTXGeneratorService"/> and saves the PowerPoint presentation it returns.
/// Same form as the DOCX/XLSX/PDF generator view models.
/// </summary>
public class AIPPTXGeneratorPageViewModel : ViewModelBase
{
    /// <summary>
    /// These are the only extensions accepted, compared in lower case; the same list fills the open
    /// picker's filter, so the picker and AddFilesAsync accept the same set.
    /// </summary>
    private static readonly string[] SupportedExtensions =
    {
        ".pdf", ".docx", ".doc", ".txt", ".rtf", ".md",
        ".xlsx", ".xls", ".csv",
        ".pptx", ".ppt",
    };

    private readonly INavigation Navigation;
    private readonly ICustomEvent customEvent;
    private readonly IWindowAccessor WindowAccessor;
    private readonly IAIPPTXGeneratorService pptxGeneratorService;

    private byte[]? _generatedPptxBytes;
    private string _outputFileName = "output.pptx";
    private string _generationInstructions = string.Empty;
    private string _statusMessage = string.Empty;

    public AIPPTXGeneratorPageViewModel(
        INavigation navigation,
        ICustomEvent customEvent,
        IWindowAccessor windowAccessor,
        IAIPPTXGeneratorService pptxGeneratorService)
    {
        Navigation = navigation;
        this.customEvent = customEvent;
        WindowAccessor = windowAccessor;
        this.pptxGeneratorService = pptxGeneratorService;

        InputFiles = new ObservableCollection<InputFileItem>();

        PickFilesCommand = new(async _ => await PickFilesAsync());
        ClearFilesCommand = new(_ => ClearFiles());
        RemoveFileCommand = new(RemoveFile);
        GeneratePPTXCommand = new(async _ => await GeneratePPTXAsync());
        SaveAsCommand = new(async _ => await SaveAsAsync());

        // CanGenerate and CanSave depend on IsBusy but have no setter, so a change of IsBusy must
        // be announced for them here or bound buttons would not follow it.
        PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(IsBusy))
            {
                RaisePropertyChanged(nameof(CanGenerate));
                RaisePropertyChanged(nameof(CanSave));
            }
        };
    }

    public string OutputFileName
    {
        get => _outputFileName;
        set => Set(nameof(OutputFileName), ref _outputFileName, value);
    }

    public string GenerationInstructions
    {
        get => _generationInstructions;
        set => Set(nameof(GenerationInstructions), ref _generationInstructions, value);
    }

    public string StatusMessage
    {
        get => _statusMessage;
        set => Set(nameof(StatusMessage), ref _statusMessage, value);
    }

    public byte[]? GeneratedPptxBytes
    {
        get => _generatedPptxBytes;
        set
        {
            Set(nameof(GeneratedPptxBytes), ref _generatedPptxBytes, value);
            // Clearing or replacing the result also changes HasGeneratedPptx and CanSave, which
            // are computed from these bytes.
            RaisePropertyChanged(nameof(HasGeneratedPptx));
            RaisePropertyChanged(nameof(CanSave));
        }
    }

    public ObservableCollection<InputFileItem> InputFiles { get; }

    /// <summary>
    /// Null-conditional on Count: a null collection gives null, and null &gt; 0 is false.
    /// </summary>
    public bool HasInputFiles => InputFiles?.Count > 0;

    public bool HasGeneratedPptx => GeneratedPptxBytes != null && GeneratedPptxBytes.Length > 0;

    public bool CanGenerate => HasInputFiles && !IsBusy;

    public bool CanSave => HasGeneratedPptx && !IsBusy;

    public IRelativeProgressBar? RelativeProgress { get; set; }

    public SimpleCommand PickFilesCommand { get; }

    public SimpleCommand ClearFilesCommand { get; }

    public XamlCommand<InputFileItem> RemoveFileCommand { get; }

    public SimpleCommand GeneratePPTXCommand { get; }

    public SimpleCommand SaveAsCommand { get; }

    private async Task PickFilesAsync()
    {
        try
        {
            var picker = new FileOpenPicker
            {
                ViewMode = PickerViewMode.List,
                SuggestedStartLocation = PickerLocationId.DocumentsLibrary,
            };
            foreach (var ext in SupportedExtensions)
            {
                picker.FileTypeFilter.Add(ext);
            }

            GlobalApp.Initialize(picker);
            var files = await picker.PickMultipleFilesAsync();
            // A cancelled picker gives no files, which leaves the list and status untouched.
            if (files != null && files.Count > 0)
            {
                await AddFilesAsync(files.ToList());
            }
        }
        catch (Exception ex)
        {
            StatusMessage = string.Format(Extension.Translate("AIPPTXGenerator_ErrorPickingFiles"), ex.Message);
        }
    }

    public async Task AddFilesAsync(List<StorageFile> files)
    {
        try
        {
            foreach (var file in files)
            {
                // Lowercased so that "Slides.PPTX" matches ".pptx" in SupportedExtensions.
                var ext = Path.GetExtension(file.Path).ToLowerInvariant();
                if (!SupportedExtensions.Contains(ext))
                {
                    // The loop goes on after an unsupported file; the FilesReady message set after
                    // the loop replaces this text.
                    StatusMessage = string.Format(Extension.Translate("AIPPTXGenerator_SkippedUnsupportedFile"), file.Name);
                    continue;
                }

                // A path already in the list, in any letter case, is skipped without a message.
                if (InputFiles.Any(f => f.FilePath.Equals(file.Path, StringComparison.OrdinalIgnoreCase)))
                    continue;

                var properties = await file.GetBasicPropertiesAsync();

                // FileType drops the dot and upper-cases the extension, so ".docx" shows as
                // "DOCX"; DisplaySize comes from FormatFileSize.
                var fileItem = new InputFileItem
                {
                    FilePath = file.Path,
                    FileName = file.Name,
                    FileType = ext.TrimStart('.').ToUpperInvariant(),
                    FileSize = (long)properties.Size,
                    DisplaySize = FormatFileSize((long)properties.Size),
                    FileIcon = GetFileIcon(ext)
                };

                // Adding to the bound collection and raising its dependents happens on the UI
                // thread through IOC.RunAtUI.
                IOC.RunAtUI(() =>
                {
                    InputFiles.Add(fileItem);
                    RaisePropertyChanged(nameof(HasInputFiles));
                    RaisePropertyChanged(nameof(CanGenerate));
                });
            }

            StatusMessage = string.Format(Extension.Translate("AIPPTXGenerator_FilesReady"), InputFiles.Count);
        }
        catch (Exception ex)
        {
            StatusMessage = string.Format(Extension.Translate("AIPPTXGenerator_ErrorAddingFiles"), ex.Message);
        }
    }

    private void ClearFiles()
    {
        InputFiles.Clear();
        RaisePropertyChanged(nameof(HasInputFiles));
        RaisePropertyChanged(nameof(CanGenerate));
        // Clearing the inputs also drops the last result, so CanSave turns false.
        GeneratedPptxBytes = null;
        StatusMessage = Extension.Translate("AIPPTXGenerator_FilesCleared");
    }

    private void RemoveFile(InputFileItem file)
    {
        // A null command parameter does nothing.
        if (file == null)
            return;

        InputFiles.Remove(file);
        RaisePropertyChanged(nameof(HasInputFiles));
        RaisePropertyChanged(nameof(CanGenerate));
        StatusMessage = string.Format(Extension.Translate("AIPPTXGenerator_FileRemoved"), file.FileName);
    }

    private async Task GeneratePPTXAsync()
    {
        // Same condition the button binds to: no files, or a run already in progress.
        if (!CanGenerate)
            return;

        // The op is disposed when the method returns, after the finally block has run.
        using var op = customEvent.StartOp(nameof(AIPPTXGeneratorPageViewModel) + "_" + nameof(GeneratePPTXAsync));
        try
        {
            IsBusy = true;
            RelativeProgress?.Start();
            StatusMessage = Extension.Translate("AIPPTXGenerator_Preparing");

            // Paths are taken in list order.
            var filePaths = InputFiles.Select(f => f.FilePath).ToList();
            op.AddUpdate("input_file_count", filePaths.Count.ToString());
            op.AddUpdate("output_filename", OutputFileName);

            StatusMessage = Extension.Translate("AIPPTXGenerator_Generating");

            var result = await pptxGeneratorService.GeneratePPTXAsync(
                filePaths,
                GenerationInstructions,
                OutputFileName
            );

            op.AddUpdate("pptx_size", result.Length.ToString());
            GeneratedPptxBytes = result;
            StatusMessage = Extension.Translate("AIPPTXGenerator_GenerateSuccess");
        }
        catch (Exception e)
        {
            op.AddUpdate("error", e.Message);
            StatusMessage = string.Format(Extension.Translate("AIPPTXGenerator_ErrorGenerating"), e.Message);
            // On failure the previous result is dropped, so an older presentation can't be saved
            // as if it came from this run.
            GeneratedPptxBytes = null;
        }
        finally
        {
            // Runs on success and failure; setting IsBusy false raises CanGenerate and CanSave
            // through the constructor's handler.
            IsBusy = false;
            RelativeProgress?.Stop();
        }
    }

    private async Task SaveAsAsync()
    {
        if (!CanSave)
            return;

        try
        {
            var picker = new FileSavePicker
            {
                SuggestedStartLocation = PickerLocationId.DocumentsLibrary,
                SuggestedFileName = OutputFileName
            };

            picker.FileTypeChoices.Add("PowerPoint Presentation", new List<string> { ".pptx" });

            GlobalApp.Initialize(picker);
            var file = await picker.PickSaveFileAsync();

            if (file is not null)
            {
                // A cancelled dialog returns null and nothing is written; otherwise the whole byte
                // array replaces any file at that path.
                await File.WriteAllBytesAsync(file.Path, GeneratedPptxBytes);
                StatusMessage = string.Format(Extension.Translate("AIPPTXGenerator_FileSaved"), file.Path);
            }
        }
        catch (Exception ex)
        {
            StatusMessage = string.Format(Extension.Translate("AIPPTXGenerator_ErrorSaving"), ex.Message);
        }
    }

    public override async Task LoadAsync()
    {
        await base.LoadAsync();
        StatusMessage = Extension.Translate("AIPPTXGenerator_Ready");
    }

    /// <summary>
    /// Spreadsheet extensions get one glyph, presentation extensions another, and every other
    /// extension a third.
    /// </summary>
    private static string GetFileIcon(string extension)
    {
        return extension.ToLowerInvariant() switch
        {
            ".xlsx" or ".xls" or ".csv" => "\uE9F9",
            ".pptx" or ".ppt" => "\uE8A1",
            _ => "\uE8A5"
        };
    }

    /// <summary>
    /// Divides by 1024 until the value is below 1024 or the unit reaches GB, then prints at most
    /// two decimals: 1536 bytes takes one step to "1.5 KB", 500 stays "500 B", and 2 TB stops at
    /// "2048 GB".
    /// </summary>
    private static string FormatFileSize(long bytes)
    {
        string[] suffix = { "B", "KB", "MB", "GB" };
        int i = 0;
        double dblBytes = bytes;

        while (dblBytes >= 1024 && i < suffix.Length - 1)
        {
            dblBytes /= 1024;
            i++;
        }

        return $"{dblBytes:0.##} {suffix[i]}";
    }
}
