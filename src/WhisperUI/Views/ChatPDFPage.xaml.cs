/*
 * Connects the page's controls to a chat view model taken from the container. The constructor
 * hooks page load, window color changes and file-list selection, and gives the view model a
 * XamlRoot callback and the progress bar. After that, dropped files, selection changes and color
 * changes all go through that single view model.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;

namespace WhisperUI;

public sealed partial class ChatPDFPage : Page
{
    public Llama2ChatPageViewModel VM = IOC.Container.GetInstance<Llama2ChatPageViewModel>();
    public ChatPDFPage()
    {
        this.InitializeComponent();
        this.Loaded += ChatLLMPage_Loaded;
        VM.WindowAccessor.ColorChanged += WindowAccessor_ColorChanged;
        // A callback rather than a stored value, because XamlRoot stays null until the page is in
        // the visual tree.
        VM.GetXamlRootCallback = () =>
        {
            return XamlRoot;
        };
        VM.RelativeProgress = rbar;
        filesListView.SelectionChanged += FilesListView_SelectionChanged;
     }

    private void FilesListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var lv = sender as ListView;
        if (lv is not null)
        {
            // Each change builds a new snapshot collection instead of editing the old one, so a
            // property-changed notice is raised by hand for bindings to pick up the new instance.
            VM.SelectedFiles = new ObservableCollection<DocumentFileViewModel>(lv.SelectedItems.OfType<DocumentFileViewModel>());
            VM.RaisePropertyChanged(nameof(VM.SelectedFiles));
        }
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Without an accepted operation the drop target refuses the drag and Grid_Drop never
        // fires.
        e.AcceptedOperation = Windows.ApplicationModel.DataTransfer.DataPackageOperation.Link;
    }
    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(Windows.ApplicationModel.DataTransfer.StandardDataFormats.StorageItems))
        {
            var storageItems = await e.DataView.GetStorageItemsAsync();
            if (storageItems.Count > 0)
            {
                foreach (var item in storageItems)
                {
                    // Items are passed one at a time; the view model decides which ones it
                    // accepts.
                    VM.TryAddStorageItem(item);
                }
            }
        }
    }

    private void WindowAccessor_ColorChanged(object sender, System.EventArgs e)
    {
        if (Application.Current.Resources["ToggleButtonBackgroundChecked"] is Brush brush)
        {
            // If the resource is missing or is not a Brush, the colors stay as they were.
            sendBtn.Foreground = brush;
            stopBtn.Foreground = brush;
            stopBtn.BorderBrush = brush;

            if (Resources["BoolToBrushConverter"] is BoolToBrushConverter r2)
            {
                r2.FalseBrush = brush;
            }
        }
    }

    private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
    {
        // Loading waits half a second after Loaded, then LoadAsync is sent to the UI thread.
        await Task.Delay(500);
        IOC.RunAtUI(async () =>
        {
            await VM.LoadAsync();
        });
    }

    private void ResetBtn_PointerEntered(object sender, PointerRoutedEventArgs e)
    {
        // The hint is shown only while the pointer is over the reset button.
        resetNewTopicText.Visibility = Visibility.Visible;
    }

    private void ResetBtn_PointerExited(object sender, PointerRoutedEventArgs e)
    {
        resetNewTopicText.Visibility = Visibility.Collapsed;
    }
}
