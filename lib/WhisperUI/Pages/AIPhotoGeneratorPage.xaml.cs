/*
 * Hosts the AI photo generator view model and forwards UI actions to it: style preset clicks,
 * aspect-ratio radio buttons, history item clicks and dropped input images. The view model also
 * receives the progress bar and a callback that returns the page's XamlRoot.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;

namespace WhisperUI;

/// <summary>
/// Root page of the AI Photo Generator app: write a prompt, pick a style, aspect ratio and quality (and an optional
/// input image), generate the image and save or copy it.
/// </summary>
public sealed partial class AIPhotoGeneratorPage : Page
{
    /// <summary>
    /// Extensions are compared after lower-casing, so upper-case file names also match.
    /// </summary>
    private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".webp" };

    public AIPhotoGeneratorPageViewModel VM { get; }

    public AIPhotoGeneratorPage()
    {
        VM = IOC.Container.GetInstance<AIPhotoGeneratorPageViewModel>();
        InitializeComponent();

        VM.GetXamlRootCallback = () => XamlRoot;
        VM.RelativeProgress = relativeProgressBar;
        VM.RelativeProgress.MinDuration = TimeSpan.FromSeconds(45);

        Loaded += Page_Loaded;
    }

    private async void Page_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }

    private void StylePreset_Click(object sender, RoutedEventArgs e)
    {
        if ((sender as FrameworkElement)?.DataContext is StylePresetItem preset)
        {
            VM.SelectStylePreset(preset.Key);
        }
    }

    private void AspectRatio_Checked(object sender, RoutedEventArgs e)
    {
        // All three flags are set from the one sender, so the checked button's flag becomes true
        // and the other two become false.
        VM.IsAspectRatio1x1 = sender == ratio1x1;
        VM.IsAspectRatio16x9 = sender == ratio16x9;
        VM.IsAspectRatio9x16 = sender == ratio9x16;
    }

    private void HistoryItem_Click(object sender, RoutedEventArgs e)
    {
        if ((sender as FrameworkElement)?.DataContext is ImageHistoryItem item)
        {
            // The item is passed as its index in ImageHistory; IndexOf gives -1 if the item is no
            // longer in the list.
            VM.SelectHistoryItemCommand?.Execute(VM.ImageHistory.IndexOf(item));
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
            // Uses the first dropped file with an image extension; folders and other files are
            // ignored, and when none match, nothing is loaded.
            var file = items.OfType<StorageFile>().FirstOrDefault(f => ImageExtensions.Contains(Path.GetExtension(f.Path).ToLowerInvariant()));
            if (file != null)
            {
                await VM.LoadInputImageAsync(file);
            }
        }
    }
}
