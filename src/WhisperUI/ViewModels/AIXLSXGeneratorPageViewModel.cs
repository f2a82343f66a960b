/*
 * A view model for a page that collects local document files and sends their paths, free-text
 * instructions and an output name to an injected generator service, which returns spreadsheet
 * bytes that the user can then save with a save picker. Picked files go through AddFilesAsync,
 * which filters them by extension, skips repeated paths and adds items through IOC.RunAtUI.
 * GenerateXLSXAsync stores the returned bytes in GeneratedXlsxBytes, which enables saving. IsBusy,
 * set during generation, feeds CanGenerate and CanSave, and a constructor handler re-raises both
 * whenever IsBusy changes. Each status message comes from a translated resource key.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WhisperUI.Services;
using Windows.Storage;
using WinRT.Interop;

namespace WhisperUI
{
public class AIXLSXGeneratorPageViewModel : ViewModelBase
{
	private readonly INavigation Navigation;
	private readonly ICustomEvent customEvent;
	private readonly IWindowAccessor WindowAccessor;
	private readonly IAIXLSXGeneratorService xlsxGeneratorService;
	
	// Generated XLSX data
	private byte[] _generatedXlsxBytes;
	/// <summary>
	/// Used as the save picker's suggested name, and also passed to the generator service.
	/// </summary>
	private string _outputFileName = "output.xlsx";
	private string _generationInstructions = string.Empty;
	private string _statusMessage = string.Empty;

	public AIXLSXGeneratorPageViewModel(INavigation navigation, ICustomEvent customEvent, IWindowAccessor windowAccessor, IAIXLSXGeneratorService xlsxGeneratorService)
	{
		Navigation = navigation;
		this.customEvent = customEvent;
		WindowAccessor = windowAccessor;
		this.xlsxGeneratorService = xlsxGeneratorService;

		// Initialize collections
		InputFiles = new ObservableCollection<InputFileItem>();

		// Initialize commands
		PickFilesCommand = new SimpleCommand(async (_) => await PickFilesAsync());
		ClearFilesCommand = new SimpleCommand((_) => ClearFiles());
		RemoveFileCommand = new XamlCommand<InputFileItem>(RemoveFile);
		GenerateXLSXCommand = new SimpleCommand(async (_) => await GenerateXLSXAsync());
		SaveAsCommand = new SimpleCommand(async (_) => await SaveAsAsync());

		// Subscribe to property changes
		PropertyChanged += (s, e) =>
		{
			if (e.PropertyName == nameof(IsBusy))
			{
				RaisePropertyChanged(nameof(CanGenerate));
				RaisePropertyChanged(nameof(CanSave));
			}
		};
	}

	#region Properties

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

	public byte[] GeneratedXlsxBytes
	{
		get => _generatedXlsxBytes;
		set
		{
			// Set only notifies GeneratedXlsxBytes itself, so the two properties derived from it
			// are raised by hand.
			Set(nameof(GeneratedXlsxBytes), ref _generatedXlsxBytes, value);
			RaisePropertyChanged(nameof(HasGeneratedXlsx));
			RaisePropertyChanged(nameof(CanSave));
		}
	}

	public ObservableCollection<InputFileItem> InputFiles { get; }

	// Computed properties
	public bool HasInputFiles => InputFiles?.Count > 0;
	public bool HasGeneratedXlsx => GeneratedXlsxBytes != null && GeneratedXlsxBytes.Length > 0;
	public bool CanGenerate => HasInputFiles && !IsBusy;
	public bool CanSave => HasGeneratedXlsx && !IsBusy;

	public IRelativeProgressBar? RelativeProgress { get; set; }

	#endregion

	#region Commands

	public SimpleCommand PickFilesCommand { get; }
	public SimpleCommand ClearFilesCommand { get; }
	public XamlCommand<InputFileItem> RemoveFileCommand { get; }
	public SimpleCommand GenerateXLSXCommand { get; }
	public SimpleCommand SaveAsCommand { get; }

	#endregion

	#region Command Implementations

	private async Task PickFilesAsync()
	{
		try
		{
			// Initialize file picker with unpackaged support
			var picker = new Windows.Storage.Pickers.FileOpenPicker();
			picker.ViewMode = Windows.Storage.Pickers.PickerViewMode.List;
			picker.SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.DocumentsLibrary;

			// Add common file types
			picker.FileTypeFilter.Add(".txt");
			picker.FileTypeFilter.Add(".pdf");
			picker.FileTypeFilter.Add(".docx");
			picker.FileTypeFilter.Add(".md");
			picker.FileTypeFilter.Add(".xlsx");
			picker.FileTypeFilter.Add(".xls");
			picker.FileTypeFilter.Add(".csv");

			// Initialize with window handle for unpackaged app
			var hwnd = WinRT.Interop.WindowNative.GetWindowHandle((GlobalApp.Window as Microsoft.UI.Xaml.Window)!);
			WinRT.Interop.InitializeWithWindow.Initialize(picker, hwnd);

			var files = await picker.PickMultipleFilesAsync();

			if (files != null && files.Count > 0)
			{
				await AddFilesAsync(files.ToList());
			}
		}
		catch (Exception ex)
		{
			StatusMessage = string.Format(Extension.Translate("AIXLSXGenerator_ErrorPickingFiles"), ex.Message);
		}
	}

	/// <summary>
	/// This list also accepts .doc and .rtf, which the picker filter does not offer, so callers
	/// passing other files can add them. Extensions are lowercased first, so "REPORT.PDF" is
	/// accepted.
	/// </summary>
	public async Task AddFilesAsync(List<StorageFile> files)
	{
		try
		{
			var supportedExtensions = new[] { ".pdf", ".docx", ".doc", ".txt", ".rtf", ".md", ".xlsx", ".xls", ".csv" };

			foreach (var file in files)
			{
				var extension = Path.GetExtension(file.Path).ToLowerInvariant();
				
				// Skip unsupported file types
				if (!supportedExtensions.Contains(extension))
				{
					StatusMessage = string.Format(Extension.Translate("AIXLSXGenerator_SkippedUnsupportedFile"), file.Name);
					// A skip message is later replaced by the ready count after the loop, unless
					// an exception occurs first.
					continue;
				}

				// Check for duplicates
				if (InputFiles.Any(f => f.FilePath.Equals(file.Path, StringComparison.OrdinalIgnoreCase)))
				{
					continue;
				}

				var fileProperties = await file.GetBasicPropertiesAsync();
				
				var fileItem = new InputFileItem
				{
					FilePath = file.Path,
					FileName = file.Name,
					FileType = extension.TrimStart('.').ToUpperInvariant(),
					FileSize = (long)fileProperties.Size,
					DisplaySize = FormatFileSize((long)fileProperties.Size),
					FileIcon = GetFileIcon(extension)
				};

				// The add and both notifications are handed to IOC.RunAtUI together, so the item
				// and the flags that depend on it change in one step.
				IOC.RunAtUI(() =>
				{
					InputFiles.Add(fileItem);
					RaisePropertyChanged(nameof(HasInputFiles));
					RaisePropertyChanged(nameof(CanGenerate));
				});
			}

			StatusMessage = string.Format(Extension.Translate("AIXLSXGenerator_FilesReady"), InputFiles.Count);
		}
		catch (Exception ex)
		{
			StatusMessage = string.Format(Extension.Translate("AIXLSXGenerator_ErrorAddingFiles"), ex.Message);
		}
	}

	private void ClearFiles()
	{
		InputFiles.Clear();
		RaisePropertyChanged(nameof(HasInputFiles));
		RaisePropertyChanged(nameof(CanGenerate));
		
		// Clear generated XLSX when clearing files
		GeneratedXlsxBytes = null;
		
		StatusMessage = Extension.Translate("AIXLSXGenerator_FilesCleared");
	}

	/// <summary>
	/// Unlike ClearFiles, this leaves GeneratedXlsxBytes untouched, so an earlier result stays
	/// saveable.
	/// </summary>
	private void RemoveFile(InputFileItem file)
	{
		InputFiles.Remove(file);
		RaisePropertyChanged(nameof(HasInputFiles));
		RaisePropertyChanged(nameof(CanGenerate));
		StatusMessage = string.Format(Extension.Translate("AIXLSXGenerator_FileRemoved"), file.FileName);
	}

	private async Task GenerateXLSXAsync()
	{
		// Rejects the call while busy or when the list is empty, even if the command is invoked
		// directly.
		if (!CanGenerate) return;

		// The operation is disposed when the method returns, after the finally block has reset
		// IsBusy.
		using var op = customEvent.StartOp("AIXLSXGeneratorPageViewModel_GenerateXLSXAsync");

		try
		{
			// Setting IsBusy first turns off CanGenerate and CanSave through the constructor
			// handler before any await.
			IsBusy = true;
			RelativeProgress?.Start();

			StatusMessage = Extension.Translate("AIXLSXGenerator_Preparing");

			// Get file paths
			var filePaths = InputFiles.Select(f => f.FilePath).ToList();

			op.AddUpdate("input_file_count", filePaths.Count.ToString());
			op.AddUpdate("output_filename", OutputFileName);

			StatusMessage = Extension.Translate("AIXLSXGenerator_Generating");

			// Generate XLSX via service
			var xlsxBytes = await xlsxGeneratorService.GenerateXLSXAsync(filePaths, GenerationInstructions, OutputFileName);

			op.AddUpdate("xlsx_size", xlsxBytes.Length.ToString());

			// Store the generated XLSX
			GeneratedXlsxBytes = xlsxBytes;

			StatusMessage = Extension.Translate("AIXLSXGenerator_GenerateSuccess");
		}
		catch (Exception ex)
		{
			op.AddUpdate("error", ex.Message);
			StatusMessage = string.Format(Extension.Translate("AIXLSXGenerator_ErrorGenerating"), ex.Message);
			// Clearing the result on failure keeps an older spreadsheet from being saved as if it
			// came from this run.
			GeneratedXlsxBytes = null;
		}
		finally
		{
			// Runs on success and failure alike, so the page never stays busy after an exception.
			IsBusy = false;
			RelativeProgress?.Stop();
		}
	}

	private async Task SaveAsAsync()
	{
		if (!CanSave) return;

		try
		{
			var picker = new Windows.Storage.Pickers.FileSavePicker();
			picker.SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.DocumentsLibrary;
			picker.SuggestedFileName = OutputFileName;
			picker.FileTypeChoices.Add("Excel Spreadsheet", new List<string> { ".xlsx" });

			// Window setup goes through GlobalApp.Initialize here, instead of the explicit handle
			// steps used in PickFilesAsync.
			GlobalApp.Initialize(picker);

			var file = await picker.PickSaveFileAsync();

			// The picker returns null when the user cancels; nothing is written and the status
			// stays as it was.
			if (file != null)
			{
				// Writes by path with File.WriteAllBytesAsync, replacing any existing content of
				// the chosen file.
				await File.WriteAllBytesAsync(file.Path, GeneratedXlsxBytes);
				StatusMessage = string.Format(Extension.Translate("AIXLSXGenerator_FileSaved"), file.Path);
			}
		}
		catch (Exception ex)
		{
			StatusMessage = string.Format(Extension.Translate("AIXLSXGenerator_ErrorSaving"), ex.Message);
		}
	}

	#endregion

	#region Load

	public override async Task LoadAsync()
	{
		await base.LoadAsync();
		StatusMessage = Extension.Translate("AIXLSXGenerator_Ready");
	}

	#endregion

	#region Helper Methods

	/// <summary>
	/// Every extension, including unknown ones, maps to the same glyph; the switch only keeps a
	/// separate arm for each type.
	/// </summary>
	private string GetFileIcon(string extension)
	{
		return extension.ToLowerInvariant() switch
		{
			".pdf" => "\uE8A5",     // Document icon
			".docx" => "\uE8A5",
			".doc" => "\uE8A5",
			".txt" => "\uE8A5",
			".rtf" => "\uE8A5",
			".md" => "\uE8A5",
			".xlsx" => "\uE8A5",
			".xls" => "\uE8A5",
			".csv" => "\uE8A5",
			_ => "\uE8A5"           // Default document icon
		};
	}

	/// <summary>
	/// Divides by 1024 until the value is below 1024 or the unit reaches GB. For example, 1536
	/// gives "1.5 KB", 5,000,000 gives "4.77 MB", 1023 stays "1023 B", and 2 TiB gives "2048 GB".
	/// </summary>
	private string FormatFileSize(long bytes)
	{
		string[] sizes = { "B", "KB", "MB", "GB" };
		double size = bytes;
		int order = 0;
		while (size >= 1024 && order < sizes.Length - 1)
		{
			order++;
			size /= 1024;
		}
		return $"{size:0.##} {sizes[order]}";
	}

	#endregion
}
}
