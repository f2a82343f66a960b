/*
 * Collects document files from the user, sends their paths to an AI PDF generation service to
 * build one PDF, and lets the user save the returned bytes. Files come in through PickFilesAsync
 * or AddFilesAsync, are filtered by extension and de-duplicated by path, and are stored in
 * InputFiles. Generation reads those paths together with GenerationInstructions and
 * OutputFileName, then keeps the result in GeneratedPdfBytes until SaveAsAsync writes it to a
 * location the user picks. The IsBusy and GeneratedPdfBytes setters announce the derived
 * CanGenerate, CanSave and HasGeneratedPdf flags, and StatusMessage reports each step and every
 * caught error.
 */
using dalnefen.Toolkit14;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WhisperUI.Services;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace WhisperUI;

public class AIPDFGeneratorPageViewModel : ViewModelBase
{
    private readonly INavigation Navigation;
    private readonly ICustomEvent customEvent;
    private readonly IWindowAccessor WindowAccessor;
    private readonly IAIPDFGeneratorService pdfGeneratorService;

    private bool _isBusy;
    private byte[]? _generatedPdfBytes;
    private string _outputFileName = "output.pdf";
    private string _generationInstructions = string.Empty;
    private string _statusMessage = string.Empty;

    public AIPDFGeneratorPageViewModel(
        INavigation navigation,
        ICustomEvent customEvent,
        IWindowAccessor windowAccessor,
        IAIPDFGeneratorService pdfGeneratorService)
    {
        Navigation = navigation;
        this.customEvent = customEvent;
        WindowAccessor = windowAccessor;
        this.pdfGeneratorService = pdfGeneratorService;

        InputFiles = new ObservableCollection<InputFileItem>();

        // The async handlers catch their own exceptions and report them through StatusMessage, so
        // these lambdas do not need their own error handling.
        PickFilesCommand = new SimpleCommand(async x => await PickFilesAsync());
        ClearFilesCommand = new SimpleCommand(x => ClearFiles());
        RemoveFileCommand = new XamlCommand<InputFileItem>(RemoveFile);
        GeneratePDFCommand = new SimpleCommand(async x => await GeneratePDFAsync());
        SaveAsCommand = new SimpleCommand(async x => await SaveAsAsync());
    }

    public string OutputFileName
    {
        get => _outputFileName;
        set => Set(ref _outputFileName, value);
    }

    public string GenerationInstructions
    {
        get => _generationInstructions;
        set => Set(ref _generationInstructions, value);
    }

    public string StatusMessage
    {
        get => _statusMessage;
        set => Set(ref _statusMessage, value);
    }

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            // CanGenerate and CanSave are computed from IsBusy rather than stored, so bound
            // controls only refresh if they are announced here.
            Set(ref _isBusy, value);
            RaisePropertyChanged(nameof(CanGenerate));
            RaisePropertyChanged(nameof(CanSave));
        }
    }

    public byte[]? GeneratedPdfBytes
    {
        get => _generatedPdfBytes;
        set
        {
            // Announcing HasGeneratedPdf and CanSave here makes storing or clearing a result
            // enable or disable saving straight away.
            Set(ref _generatedPdfBytes, value);
            RaisePropertyChanged(nameof(HasGeneratedPdf));
            RaisePropertyChanged(nameof(CanSave));
        }
    }

    public ObservableCollection<InputFileItem> InputFiles { get; }
    /// <summary>
    /// If InputFiles were null, null &gt; 0 would evaluate to false, so this gives false instead of
    /// throwing.
    /// </summary>
    public bool HasInputFiles => InputFiles?.Count > 0;
    public bool HasGeneratedPdf => GeneratedPdfBytes != null && GeneratedPdfBytes.Length > 0;

    public bool CanGenerate => HasInputFiles && !IsBusy && !string.IsNullOrWhiteSpace(OutputFileName);
    public bool CanSave => HasGeneratedPdf && !IsBusy;

    public IRelativeProgressBar? RelativeProgress { get; set; }

    public SimpleCommand PickFilesCommand { get; }
    public SimpleCommand ClearFilesCommand { get; }
    public XamlCommand<InputFileItem> RemoveFileCommand { get; }
    public SimpleCommand GeneratePDFCommand { get; }
    public SimpleCommand SaveAsCommand { get; }

    public override async Task LoadAsync()
    {
        await base.LoadAsync();
        StatusMessage = "Ready to generate PDF from your files";
    }

    private async Task PickFilesAsync()
    {
        try
        {
            var openPicker = new FileOpenPicker();
            openPicker.FileTypeFilter.Add(".pdf");
            openPicker.FileTypeFilter.Add(".docx");
            openPicker.FileTypeFilter.Add(".doc");
            openPicker.FileTypeFilter.Add(".txt");
            openPicker.FileTypeFilter.Add(".rtf");
            openPicker.FileTypeFilter.Add(".md");

            // WinUI desktop pickers need an owner window handle; without this initialization the
            // pick call fails.
            nint hwnd = WindowNative.GetWindowHandle(GlobalApp.Window as Window);
            InitializeWithWindow.Initialize(openPicker, hwnd);

            var files = await openPicker.PickMultipleFilesAsync();
            // A cancelled pick yields an empty list, which the count check treats as nothing to
            // add.
            if (files != null && files.Count > 0)
            {
                await AddFilesAsync(files.ToList());
            }
        }
        catch (Exception ex)
        {
            StatusMessage = $"Error picking files: {ex.Message}";
        }
    }

    public async Task AddFilesAsync(List<StorageFile> files)
    {
        try
        {
            // This is the same extension set as the picker filter, and it is checked again because
            // this method is public and may receive files from any caller.
            var supportedExtensions = new[] { ".pdf", ".docx", ".doc", ".txt", ".rtf", ".md" };

            foreach (var file in files)
            {
                // The extension is lowercased so a name like REPORT.PDF still matches ".pdf".
                var extension = Path.GetExtension(file.Path).ToLowerInvariant();

                if (!supportedExtensions.Contains(extension))
                {
                    StatusMessage = $"Skipped unsupported file: {file.Name}";
                    continue;
                }

                // Check if file already exists
                if (InputFiles.Any(f => f.FilePath.Equals(file.Path, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }

                // The size is read from the file's basic properties and cast from an unsigned
                // value to long for storage and formatting.
                var fileInfo = await file.GetBasicPropertiesAsync();
                // FileType drops the dot and uppercases the extension, so ".docx" becomes "DOCX".
                var fileItem = new InputFileItem
                {
                    FilePath = file.Path,
                    FileName = file.Name,
                    FileType = extension.TrimStart('.').ToUpperInvariant(),
                    FileSize = (long)fileInfo.Size,
                    DisplaySize = FormatFileSize((long)fileInfo.Size),
                    FileIcon = GetFileIcon(extension)
                };

                // The add and its change notices run together through IOC.RunAtUI, so
                // HasInputFiles and CanGenerate are announced along with the new item.
                IOC.RunAtUI(() =>
                {
                    InputFiles.Add(fileItem);
                    RaisePropertyChanged(nameof(HasInputFiles));
                    RaisePropertyChanged(nameof(CanGenerate));
                });
            }

            // This count covers every file in the collection, not just the ones added in this
            // call.
            StatusMessage = $"{InputFiles.Count} file(s) ready for PDF generation";
        }
        catch (Exception ex)
        {
            StatusMessage = $"Error adding files: {ex.Message}";
        }
    }

    private void RemoveFile(InputFileItem? file)
    {
        // A null argument is ignored. Removing the last file sets the status back to the initial
        // ready text.
        if (file != null)
        {
            InputFiles.Remove(file);
            RaisePropertyChanged(nameof(HasInputFiles));
            RaisePropertyChanged(nameof(CanGenerate));

            if (InputFiles.Count > 0)
            {
                StatusMessage = $"{InputFiles.Count} file(s) ready for PDF generation";
            }
            else
            {
                StatusMessage = "Ready to generate PDF from your files";
            }
        }
    }

    private void ClearFiles()
    {
        InputFiles.Clear();
        RaisePropertyChanged(nameof(HasInputFiles));
        RaisePropertyChanged(nameof(CanGenerate));
        StatusMessage = "Ready to generate PDF from your files";
    }

    private async Task GeneratePDFAsync()
    {
        // Checked again here because the command can run regardless of whether its bound control
        // is enabled.
        if (!CanGenerate)
            return;

        using (var op = customEvent.StartOp("AIPDFGeneratorPageViewModel_GeneratePDFAsync"))
        {
            try
            {
                // Setting busy turns CanGenerate and CanSave false, which blocks a second run or a
                // save of older bytes while this one is in progress.
                IsBusy = true;
                RelativeProgress?.Start();
                StatusMessage = "Preparing files for PDF generation...";

                // Get file paths
                var filePaths = InputFiles.Select(f => f.FilePath).ToList();
                op.AddUpdate("input_file_count", filePaths.Count.ToString());
                op.AddUpdate("output_filename", OutputFileName);

                StatusMessage = "Generating PDF with AI...";

                // Generate PDF using AIPDFGeneratorService
                var pdfBytes = await pdfGeneratorService.GeneratePDFAsync(filePaths, GenerationInstructions, OutputFileName);

                op.AddUpdate("pdf_size", pdfBytes.Length.ToString());

                // Store PDF bytes for manual save
                GeneratedPdfBytes = pdfBytes;
                StatusMessage = $"PDF generated successfully ({FormatFileSize(pdfBytes.Length)}). Click 'Save As' to save the file.";
            }
            catch (Exception ex)
            {
                op.AddUpdate("error", ex.Message);
                StatusMessage = $"Error generating PDF: {ex.Message}";
                // On failure any earlier result is discarded, so CanSave turns false and older
                // output cannot be saved as if it came from this run.
                GeneratedPdfBytes = null;
            }
            finally
            {
                // This runs on both success and failure, so the page never stays locked and the
                // progress indicator always stops.
                IsBusy = false;
                RelativeProgress?.Stop();
            }
        }
    }

    private async Task SaveAsAsync()
    {
        // CanSave guarantees that GeneratedPdfBytes is non-null and non-empty, which the
        // null-forgiving uses below rely on.
        if (!CanSave)
            return;

        using (var op = customEvent.StartOp("AIPDFGeneratorPageViewModel_SaveAsAsync"))
        {
            try
            {
                var savePicker = new FileSavePicker
                {
                    SuggestedStartLocation = PickerLocationId.DocumentsLibrary,
                    SuggestedFileName = OutputFileName
                };
                GlobalApp.Initialize(savePicker);

                savePicker.FileTypeChoices.Add("PDF Document", new List<string> { ".pdf" });

                // The picker returns null when the user cancels.
                StorageFile? file = await savePicker.PickSaveFileAsync();
                if (file != null)
                {
                    // This writes through the picked path with System.IO, creating the file or
                    // replacing its existing contents.
                    await File.WriteAllBytesAsync(file.Path, GeneratedPdfBytes!);
                    op.AddUpdate("saved_file", file.Path);
                    StatusMessage = $"PDF saved successfully: {file.Name} ({FormatFileSize(GeneratedPdfBytes!.Length)})";
                }
                else
                {
                    // After a cancel the bytes are kept, so the user can choose Save As again
                    // without regenerating.
                    StatusMessage = $"PDF ready ({FormatFileSize(GeneratedPdfBytes!.Length)}). Click 'Save As' to save the file.";
                }
            }
            catch (Exception ex)
            {
                op.AddUpdate("error", ex.Message);
                StatusMessage = $"Error saving PDF: {ex.Message}";
            }
        }
    }

    private string GetFileIcon(string extension)
    {
        // Every case, including the fallback, returns the same glyph string, so all files show the
        // same icon.
        return extension.ToLowerInvariant() switch
        {
            ".pdf" => "\uE8A5",
            ".docx" => "\uE8A5",
            ".doc" => "\uE8A5",
            ".txt" => "\uE8A5",
            ".rtf" => "\uE8A5",
            ".md" => "\uE8A5",
            _ => "\uE8A5"
        };
    }

    /// <summary>
    /// The value is divided by 1024 until it drops below 1024 or reaches GB. For example, 1536
    /// becomes 1.5 with order 1, giving "1.5 KB"; 500 stays "500 B"; sizes beyond GB remain in GB
    /// as a larger number. The format keeps at most two decimals.
    /// </summary>
    private string FormatFileSize(long bytes)
    {
        string[] sizes = { "B", "KB", "MB", "GB" };
        double len = bytes;
        int order = 0;
        while (len >= 1024 && order < sizes.Length - 1)
        {
            order++;
            len = len / 1024;
        }
        return $"{len:0.##} {sizes[order]}";
    }
}

/// <summary>
/// One row per selected file. All its values are filled once in AddFilesAsync: FileSize holds the
/// raw byte count and DisplaySize holds its formatted text.
/// </summary>
public class InputFileItem
{
    public string FilePath { get; set; }
    public string FileName { get; set; }
    public string FileType { get; set; }
    public long FileSize { get; set; }
    public string DisplaySize { get; set; }
    public string FileIcon { get; set; }
}
