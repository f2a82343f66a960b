/*
 * Page code-behind that takes its view model from the container and gives it a callback returning
 * this page's XamlRoot. It recolours accent controls when the window reports a colour change,
 * loads the view model shortly after the page loads, and adds the paths of dropped files to the
 * view model's input list.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
namespace WhisperUI;

public sealed partial class FasterWhisperPage : Page
{
    /// <summary>
    /// Resolved at field initialisation, so the constructor can subscribe to its WindowAccessor
    /// right away.
    /// </summary>
    public FasterWhisperPageViewModel VM = IOC.Container.GetInstance<FasterWhisperPageViewModel>();

    public FasterWhisperPage()
    {
        this.InitializeComponent();
        this.maintxt.Text = ApplicationShared.UpdateAppName();
        VM.WindowAccessor.ColorChanged += WindowAccessor_ColorChanged;
        this.Loaded += ChatLLMPage_Loaded;
        // XamlRoot is read each time the callback runs, not captured here.
        VM.GetXamlRootCallback = () =>
        {
            return XamlRoot;
        };
    }
    private void WindowAccessor_ColorChanged(object? sender, EventArgs e)
    {
        // 获取当前相应的颜色
        var brushLight = Application.Current.Resources["ToggleButtonBackgroundChecked"] as Brush;
        // If the resource is missing or is not a Brush, nothing is recoloured, including the
        // converter's FalseBrush.
        if (brushLight != null)
        {
            this.cancelBtn.Foreground = brushLight;
            this.ring.Foreground = brushLight;
            this.borderline.BorderBrush = brushLight;
            this.sendBtn.Foreground = brushLight;
            var boolToBrushConverter = this.Resources["BoolToBrushConverter"] as BoolToBrushConverter;
            if (boolToBrushConverter != null)
            {
                boolToBrushConverter.FalseBrush = brushLight;
            }
        }
    }
    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        // The view model load starts 500 ms after Loaded and is handed to IOC.RunAtUI.
        await Task.Delay(500);
        IOC.RunAtUI(async () =>
        {
            await VM.LoadAsync();
        });
    }
    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Any drag is accepted as a link without checking its content; Grid_Drop does the
        // filtering.
        e.AcceptedOperation = DataPackageOperation.Link;
    }
    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();
            if (items.Count > 0)
            {
                if (items.Any(c =>
                {
                    return c.IsOfType(StorageItemTypes.File);
                }))
                {
                    // Once any item is a file, every StorageFile is added and folders are skipped;
                    // both notifications fire after each added path.
                    foreach (var item in items)
                    {
                        if (item is StorageFile file)
                        {
                            VM.InputFiles.Add(file.Path);
                            VM.RaisePropertyChanged(nameof(VM.CanDrop));
                            VM.RaisePropertyChanged(nameof(VM.ReferenceAudioPath));
                        }
                    }
                }
            }
        }
    }
}
