/*
 * Collects document files chosen by the user, passes their paths, free-text instructions and an
 * output name to the injected generator service, keeps the returned bytes and writes them to a
 * location picked in a save dialog. Generation has to succeed before saving can happen, because
 * SaveAsAsync returns early until GeneratedDocxBytes holds a non-empty array. Changes to the file
 * list, to IsBusy and to GeneratedDocxBytes each re-raise CanGenerate and CanSave, so bound
 * buttons are re-evaluated. Picking, adding, generating and saving catch exceptions and report
 * them through StatusMessage.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Input;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WhisperUI.Services;
using Windows.Storage;
using Windows.Storage.FileProperties;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace WhisperUI;

/// <summary>
/// Relies on ViewModelBase for Set, RaisePropertyChanged, IsBusy and LoadAsync.
/// </summary>
public class AIDOCXGeneratorPageViewModel : ViewModelBase
{
    private readonly INavigation Navigation;
    /// <summary>
    /// Used only by GenerateDOCXAsync, which opens an operation scope on it and records the input
    /// count, output name, result size or error message.
    /// </summary>
    private readonly ICustomEvent customEvent;
    private readonly IWindowAccessor WindowAccessor;
    private readonly IAIDOCXGeneratorService docxGeneratorService;

    /// <summary>
    /// Stays null until a generation succeeds. It is set back to null when generation throws or
    /// when ClearFiles empties the list.
    /// </summary>
    private byte[]? _generatedDocxBytes;
    /// <summary>
    /// Sent to the service as the output name and offered as the suggested name in the save picker.
    /// </summary>
    private string _outputFileName = "output.docx";
    private string _generationInstructions = string.Empty;
    private string _statusMessage = string.Empty;

    public AIDOCXGeneratorPageViewModel
        (INavigation navigation,
        ICustomEvent customEvent,
        IWindowAccessor windowAccessor,
        IAIDOCXGeneratorService docxGeneratorService
        )
    {
        Navigation = navigation;
        this.customEvent = customEvent;
        WindowAccessor = windowAccessor;
        this.docxGeneratorService = docxGeneratorService;

        InputFiles = new ObservableCollection<InputFileItem>();

        // 注册命令
        PickFilesCommand = new(async _ => await PickFilesAsync());
        ClearFilesCommand = new(_ => ClearFiles());
        RemoveFileCommand = new(RemoveFile);
        GenerateDOCXCommand = new(async _ => await GenerateDOCXAsync());
        SaveAsCommand = new(async _ => await SaveAsAsync());

        // 监听属性变化
        PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(IsBusy))
            {
                RaisePropertyChanged(nameof(CanGenerate));
                RaisePropertyChanged(nameof(CanSave));
            }
        };
    }

    /// <summary>
    /// 输出文件名
    /// </summary>
    public string OutputFileName
    {
        get => _outputFileName;
        set => Set(nameof(OutputFileName), ref _outputFileName, value);
    }

    /// <summary>
    /// 生成指令
    /// </summary>
    public string GenerationInstructions
    {
        get => _generationInstructions;
        set => Set(nameof(GenerationInstructions), ref _generationInstructions, value);
    }

    /// <summary>
    /// 状态消息
    /// </summary>
    public string StatusMessage
    {
        get => _statusMessage;
        set => Set(nameof(StatusMessage), ref _statusMessage, value);
    }

    /// <summary>
    /// 生成的 DOCX 字节数据
    /// </summary>
    public byte[]? GeneratedDocxBytes
    {
        get => _generatedDocxBytes;
        set 
        { 
            Set(nameof(GeneratedDocxBytes), ref _generatedDocxBytes, value);
            // HasGeneratedDocx and CanSave are computed and have no backing fields, so their
            // change must be announced by hand whenever the bytes change.
            RaisePropertyChanged(nameof(HasGeneratedDocx));
            RaisePropertyChanged(nameof(CanSave));
        }
    }

    /// <summary>
    /// 输入文件列表
    /// </summary>
    public ObservableCollection<InputFileItem> InputFiles { get; }

    /// <summary>
    /// 是否有输入文件
    /// </summary>
    public bool HasInputFiles => InputFiles?.Count > 0;

    /// <summary>
    /// 是否已生成 DOCX
    /// </summary>
    public bool HasGeneratedDocx => GeneratedDocxBytes != null && GeneratedDocxBytes.Length > 0;

    /// <summary>
    /// 是否可以生成
    /// </summary>
    public bool CanGenerate => HasInputFiles && !IsBusy;

    /// <summary>
    /// 是否可以保存
    /// </summary>
    public bool CanSave => HasGeneratedDocx && !IsBusy;

    /// <summary>
    /// 相对进度条
    /// </summary>
    public IRelativeProgressBar? RelativeProgress { get; set; }

    /// <summary>
    /// 选择文件命令
    /// </summary>
    public SimpleCommand PickFilesCommand { get; }

    /// <summary>
    /// 清空文件命令
    /// </summary>
    public SimpleCommand ClearFilesCommand { get; }

    /// <summary>
    /// 移除文件命令
    /// </summary>
    public XamlCommand<InputFileItem> RemoveFileCommand { get; }

    /// <summary>
    /// 生成 DOCX 命令
    /// </summary>
    public SimpleCommand GenerateDOCXCommand { get; }

    /// <summary>
    /// 另存为命令
    /// </summary>
    public SimpleCommand SaveAsCommand { get; }

    /// <summary>
    /// 选择文件（支持多选）
    /// </summary>
    private async Task PickFilesAsync()
    {
        try
        {
            // This filter omits .doc and .rtf, although AddFilesAsync accepts them. Files of those
            // types can only arrive through other callers of AddFilesAsync.
            var picker = new FileOpenPicker
            {
                ViewMode = PickerViewMode.List,
                SuggestedStartLocation = PickerLocationId.DocumentsLibrary,
                FileTypeFilter = { ".txt", ".pdf", ".docx", ".md" } // 支持常见文档格式
            };

            // A desktop WinUI picker must be tied to its owner window handle before it is shown.
            var hwnd = WindowNative.GetWindowHandle(GlobalApp.Window as Microsoft.UI.Xaml.Window);
            InitializeWithWindow.Initialize(picker, hwnd);

            var files = await picker.PickMultipleFilesAsync();
            // A cancelled dialog returns an empty list, so nothing is added and the status is left
            // unchanged.
            if (files != null && files.Count > 0)
            {
                await AddFilesAsync(files.ToList());
            }
        }
        catch (Exception ex)
        {
            StatusMessage = string.Format(Extension.Translate("AIDOCXGenerator_ErrorPickingFiles"), ex.Message);
        }
    }

    /// <summary>
    /// 添加文件到列表
    /// </summary>
    public async Task AddFilesAsync(List<StorageFile> files)
    {
        try
        {
            var supportedExtensions = new[] { ".pdf", ".docx", ".doc", ".txt", ".rtf", ".md" };
            
            foreach (var file in files)
            {
                // The extension is lowercased before the check, so a file named "Report.PDF"
                // matches ".pdf".
                var ext = Path.GetExtension(file.Path).ToLowerInvariant();
                if (!supportedExtensions.Contains(ext))
                {
                    StatusMessage = string.Format(Extension.Translate("AIDOCXGenerator_SkippedUnsupportedFile"), file.Name);
                    continue;
                }

                // 检查是否已存在
                if (InputFiles.Any(f => f.FilePath.Equals(file.Path, StringComparison.OrdinalIgnoreCase)))
                    continue;

                // Reached only for files with a supported extension whose path, compared
                // case-insensitively, is not already listed. A duplicate is skipped without any
                // status message.
                var properties = await file.GetBasicPropertiesAsync();
                
                // Example: for ".pdf" with a size of 1536, FileType becomes "PDF" and DisplaySize
                // becomes "1.5 KB".
                var fileItem = new InputFileItem
                {
                    FilePath = file.Path,
                    FileName = file.Name,
                    FileType = ext.TrimStart('.').ToUpperInvariant(),
                    FileSize = (long)properties.Size,
                    DisplaySize = FormatFileSize((long)properties.Size),
                    FileIcon = GetFileIcon(ext)
                };

                // The collection add and its two notifications go through IOC.RunAtUI, so
                // list-bound controls are touched from that dispatcher.
                IOC.RunAtUI(() =>
                {
                    InputFiles.Add(fileItem);
                    RaisePropertyChanged(nameof(HasInputFiles));
                    RaisePropertyChanged(nameof(CanGenerate));
                });
            }

            StatusMessage = string.Format(Extension.Translate("AIDOCXGenerator_FilesReady"), InputFiles.Count);
        }
        catch (Exception ex)
        {
            StatusMessage = string.Format(Extension.Translate("AIDOCXGenerator_ErrorAddingFiles"), ex.Message);
        }
    }

    /// <summary>
    /// 清空文件列表
    /// </summary>
    private void ClearFiles()
    {
        // Clearing the inputs also drops any generated result. Through the GeneratedDocxBytes
        // setter, that disables saving.
        InputFiles.Clear();
        RaisePropertyChanged(nameof(HasInputFiles));
        RaisePropertyChanged(nameof(CanGenerate));
        GeneratedDocxBytes = null;
        StatusMessage = Extension.Translate("AIDOCXGenerator_FilesCleared");
    }

    /// <summary>
    /// 移除特定文件
    /// </summary>
    private void RemoveFile(InputFileItem file)
    {
        // Unlike ClearFiles, this keeps the previously generated bytes, so Save stays available
        // after a file is removed.
        InputFiles.Remove(file);
        RaisePropertyChanged(nameof(HasInputFiles));
        RaisePropertyChanged(nameof(CanGenerate));
        StatusMessage = string.Format(Extension.Translate("AIDOCXGenerator_FileRemoved"), file.FileName);
    }

    /// <summary>
    /// 生成 DOCX 文档
    /// </summary>
    private async Task GenerateDOCXAsync()
    {
        // Repeats the button-state check because the command can still be executed while busy or
        // with an empty list.
        if (!CanGenerate)
            return;

        // The using declaration disposes the operation when the method exits, after the finally
        // block has run.
        using var op = customEvent.StartOp(nameof(AIDOCXGeneratorPageViewModel) + "_" + nameof(GenerateDOCXAsync));
        try
        {
            IsBusy = true;
            RelativeProgress?.Start();
            StatusMessage = Extension.Translate("AIDOCXGenerator_Preparing");

            // ToList copies the paths before the await, so later edits to InputFiles do not change
            // what the service receives.
            var filePaths = InputFiles.Select(f => f.FilePath).ToList();
            op.AddUpdate("input_file_count", filePaths.Count.ToString());
            op.AddUpdate("output_filename", OutputFileName);

            StatusMessage = Extension.Translate("AIDOCXGenerator_Generating");

            var result = await docxGeneratorService.GenerateDOCXAsync(
                filePaths,
                GenerationInstructions,
                OutputFileName
            );

            // If the service returns null, reading Length throws here, and the catch below reports
            // it as a generation error.
            op.AddUpdate("docx_size", result.Length.ToString());
            GeneratedDocxBytes = result;
            StatusMessage = Extension.Translate("AIDOCXGenerator_GenerateSuccess");
        }
        catch (Exception e)
        {
            op.AddUpdate("error", e.Message);
            StatusMessage = string.Format(Extension.Translate("AIDOCXGenerator_ErrorGenerating"), e.Message);
            GeneratedDocxBytes = null;
        }
        finally
        {
            // Setting IsBusy to false fires the constructor's handler, which re-enables Generate
            // and Save where they apply.
            IsBusy = false;
            RelativeProgress?.Stop();
        }
    }

    /// <summary>
    /// 另存为
    /// </summary>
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

            // Offers .docx as the only file type choice.
            picker.FileTypeChoices.Add("Word Document", new List<string> { ".docx" });

            GlobalApp.Initialize(picker);
            var file = await picker.PickSaveFileAsync();
            
            if (file is not null)
            {
                // Writes through System.IO using the picked path. WriteAllBytesAsync replaces any
                // content already in that file.
                await File.WriteAllBytesAsync(file.Path, GeneratedDocxBytes);
                StatusMessage = string.Format(Extension.Translate("AIDOCXGenerator_FileSaved"), file.Path);
            }
        }
        catch (Exception ex)
        {
            StatusMessage = string.Format(Extension.Translate("AIDOCXGenerator_ErrorSaving"), ex.Message);
        }
    }

    public override async Task LoadAsync()
    {
        await base.LoadAsync();
        // Sets the initial status after the base load has completed.
        StatusMessage = Extension.Translate("AIDOCXGenerator_Ready");
    }

    /// <summary>
    /// 获取文件图标
    /// </summary>
    private string GetFileIcon(string extension)
    {
        // Every branch, the default included, returns the same glyph string, so the icon does not
        // depend on the extension.
        return extension.ToLowerInvariant() switch
        {
            ".pdf" => "\uE8A5",
            ".docx" => "\uE8A5",
            ".doc" => "\uE8A5",
            ".txt" => "\uE8A5",
            ".rtf" => "\uE8A5",
            ".md" => "\uE8A5",
            _ => "\uE8A5"        // 默认图标
        };
    }

    /// <summary>
    /// 格式化文件大小
    /// </summary>
    private string FormatFileSize(long bytes)
    {
        string[] suffix = { "B", "KB", "MB", "GB" };
        int i = 0;
        double dblBytes = bytes;

        // Divides by 1024 until the value is below 1024 or the GB unit is reached. For example,
        // 5,000,000,000,000 bytes stops at "4656.61 GB".
        while (dblBytes >= 1024 && i < suffix.Length - 1)
        {
            dblBytes /= 1024;
            i++;
        }

        // The format "0.##" keeps at most two decimals and drops trailing zeros, so 1024 becomes
        // "1 KB" and 1000 stays "1000 B".
        return $"{dblBytes:0.##} {suffix[i]}";
    }
}
