/*
 * Gets the DOCX generator view model from the container and forwards page events to it: loading on
 * Loaded, removing a file from an item's button, and adding files dropped on the grid. The page's
 * progress bar is handed to the view model, which drives it from there.
 */
using System;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;

namespace WhisperUI;

/// <summary>
/// Root page of the AI DOCX Generator app: add input files, give instructions, generate the DOCX and save it.
/// </summary>
public sealed partial class AIDOCXGeneratorPage : Page
{
    public AIDOCXGeneratorPageViewModel VM { get; }

    public AIDOCXGeneratorPage()
    {
        VM = IOC.Container.GetInstance<AIDOCXGeneratorPageViewModel>();
        InitializeComponent();

        VM.RelativeProgress = relativeProgressBar;
        VM.RelativeProgress.MinDuration = TimeSpan.FromSeconds(60);

        Loaded += Page_Loaded;
    }

    private async void Page_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }

    private void RemoveFile_Click(object sender, RoutedEventArgs e)
    {
        // The button sits in a list item template, so its DataContext is the InputFileItem to
        // remove; if the command is not set, nothing happens.
        if ((sender as FrameworkElement)?.DataContext is InputFileItem item)
        {
            VM.RemoveFileCommand?.Execute(item);
        }
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        e.AcceptedOperation = DataPackageOperation.Copy;
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();
            // Dropped folders are skipped, and a drop that holds no files adds nothing.
            var files = items.OfType<StorageFile>().ToList();
            if (files.Count > 0)
            {
                await VM.AddFilesAsync(files);
            }
        }
    }
}
