/*
 * Builds an OCR screen entirely in code: a language list, pick, extract and copy buttons with a
 * progress ring, a status line, an image preview and a read-only result box, all inside a
 * ScrollViewer that accepts drops. Picking or dropping an image stores its path in imagePath.
 * ExtractAsync sends that path, with the selected language, to the OCR service and writes the
 * returned text to the result box. The service comes from a factory in the container; when it is
 * null, both language loading and extraction do nothing.
 */
using System;
using System.Linq;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;
using Windows.ApplicationModel.DataTransfer;
using WhisperUI.Services;

namespace WhisperUI;

/// <summary>
/// Root page of the AI OCR app: pick (or drop) an image, choose the language, read its text with the OCR service
/// (<see cref="IOCRServiceFactory"/>) and copy it. Built in code; the app has no XAML for it.
/// </summary>
public sealed class AIOCRPage : Page
{
    private readonly IOCRService ocrService;
    private readonly ICustomEvent customEvent;
    private readonly ComboBox languageBox = new() { Header = "Language", MinWidth = 200 };
    private readonly Image preview = new() { MaxHeight = 320, Stretch = Microsoft.UI.Xaml.Media.Stretch.Uniform };
    private readonly TextBox resultBox = new() { AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, IsReadOnly = true, MinHeight = 200 };
    private readonly ProgressRing ring = new() { IsActive = false };
    private readonly TextBlock statusText = new();
    private string imagePath;

    public AIOCRPage()
    {
        customEvent = IOC.Container.GetInstance<ICustomEvent>();
        // If the factory is null, or Create returns null, ocrService stays null; the Loaded
        // handler and ExtractAsync both check for that.
        ocrService = IOC.Container.GetInstance<IOCRServiceFactory>()?.Create();

        var pickButton = new Button { Content = "Pick image" };
        pickButton.Click += async (s, e) =>
        {
            var picker = new Windows.Storage.Pickers.FileOpenPicker
            {
                ViewMode = Windows.Storage.Pickers.PickerViewMode.Thumbnail,
                SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.PicturesLibrary
            };
            foreach (var type in new[] { ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".tif", ".tiff", ".webp" })
            {
                picker.FileTypeFilter.Add(type);
            }
            GlobalApp.Initialize(picker);
            var file = await picker.PickSingleFileAsync();
            // A cancelled pick returns null and leaves the current image in place.
            if (file != null)
            {
                SetImage(file.Path);
            }
        };

        var readButton = new Button { Content = "Extract text", Style = Application.Current?.Resources["AccentButtonStyle"] as Style };
        readButton.Click += async (s, e) => await ExtractAsync();

        var copyButton = new Button { Content = "Copy" };
        copyButton.Click += (s, e) =>
        {
            // Nothing is copied when there is no result text, so the clipboard keeps its earlier
            // content.
            if (!string.IsNullOrEmpty(resultBox.Text))
            {
                var package = new DataPackage();
                package.SetText(resultBox.Text);
                Clipboard.SetContent(package);
            }
        };

        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
        buttons.Children.Add(pickButton);
        buttons.Children.Add(readButton);
        buttons.Children.Add(copyButton);
        buttons.Children.Add(ring);

        var panel = new StackPanel { Spacing = 12, Padding = new Thickness(24) };
        panel.Children.Add(languageBox);
        panel.Children.Add(buttons);
        panel.Children.Add(statusText);
        panel.Children.Add(preview);
        panel.Children.Add(resultBox);

        var root = new ScrollViewer { Content = panel, AllowDrop = true };
        // Drops are accepted as Link; the handler uses only the dropped file's path.
        root.DragOver += (s, e) => e.AcceptedOperation = DataPackageOperation.Link;
        root.Drop += async (s, e) =>
        {
            if (e.DataView.Contains(StandardDataFormats.StorageItems))
            {
                var items = await e.DataView.GetStorageItemsAsync();
                // Only the first dropped item is considered, and only if it is a file; its
                // extension is not checked against the picker's list.
                if (items.FirstOrDefault() is Windows.Storage.StorageFile file)
                {
                    SetImage(file.Path);
                }
            }
        };
        Content = root;

        Loaded += async (s, e) =>
        {
            // The list is filled only once; a later Loaded finds items already present and
            // returns.
            if (ocrService == null || languageBox.Items.Count > 0)
            {
                return;
            }
            try
            {
                var languages = await ocrService.GetSupportedLanguagesAsync();
                foreach (var language in languages)
                {
                    languageBox.Items.Add(language);
                }
                // Preselects "eng" when the service offers it, otherwise the first language, which
                // is null for an empty list.
                languageBox.SelectedItem = languages.Contains("eng") ? "eng" : languages.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // A failed language query is only reported, so the list stays empty and
                // ExtractAsync falls back to "eng".
                customEvent?.TrackError(ex);
            }
        };
    }

    private void SetImage(string path)
    {
        // A new image clears the earlier result and shows the file name as status.
        imagePath = path;
        preview.Source = new BitmapImage(new Uri(path));
        resultBox.Text = string.Empty;
        statusText.Text = System.IO.Path.GetFileName(path);
    }

    private async System.Threading.Tasks.Task ExtractAsync()
    {
        if (ocrService == null || string.IsNullOrEmpty(imagePath))
        {
            return;
        }
        ring.IsActive = true;
        statusText.Text = "Reading text...";
        try
        {
            // Falls back to "eng" when no language is selected, for example when loading the list
            // failed.
            var language = languageBox.SelectedItem as string ?? "eng";
            resultBox.Text = await ocrService.ExtractTextFromImageAsync(imagePath, language);
            statusText.Text = System.IO.Path.GetFileName(imagePath);
        }
        catch (Exception ex)
        {
            customEvent?.TrackError(ex);
            // On failure the result box keeps its earlier text and the status line shows the
            // exception message.
            statusText.Text = $"Error: {ex.Message}";
        }
        finally
        {
            // The ring stops on success and on failure alike.
            ring.IsActive = false;
        }
    }
}
