using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;

namespace WhisperUI;

/// <summary>
/// The magnet link tool (<see cref="MagnetIOPageViewModel"/>): parses a magnet link, info hash or .torrent file and
/// builds a magnet link from the hash, name, size and trackers. A dropped .torrent file is read like a picked one.
/// </summary>
public sealed partial class MagnetIOPage : Page
{
    public MagnetIOPageViewModel VM = IOC.Container.GetInstance<MagnetIOPageViewModel>();

    public MagnetIOPage()
    {
        this.InitializeComponent();
        DataContext = VM;
    }

    private void Root_DragOver(object sender, DragEventArgs e)
    {
        e.AcceptedOperation = DataPackageOperation.Copy;
    }

    private async void Root_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();
            if (items.FirstOrDefault() is StorageFile file && file.FileType.Equals(".torrent", StringComparison.OrdinalIgnoreCase))
            {
                await VM.LoadTorrentFileAsync(file);
            }
        }
        else if (e.DataView.Contains(StandardDataFormats.Text))
        {
            VM.MagnetLinkInput = (await e.DataView.GetTextAsync())?.Trim();
            VM.ParseMagnetLink();
        }
    }
}
