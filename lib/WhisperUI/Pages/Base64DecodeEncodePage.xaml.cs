/*
 * Shows the Base64 view model, which is set as DataContext so the XAML bindings resolve against
 * it, and turns a dropped file into binary input.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;

namespace WhisperUI;

/// <summary>
/// The Base64 encoder / decoder (<see cref="Base64DecodeEncodePageViewModel"/>); a dropped file is taken as binary input.
/// </summary>
public sealed partial class Base64DecodeEncodePage : Page
{
    public Base64DecodeEncodePageViewModel VM = IOC.Container.GetInstance<Base64DecodeEncodePageViewModel>();

    public Base64DecodeEncodePage()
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
            // Only the first dropped item is read, and only if it is a file; its whole content is
            // loaded into memory and passed on with its name.
            if (items.FirstOrDefault() is StorageFile file)
            {
                VM.SetBinaryInput(await File.ReadAllBytesAsync(file.Path), file.Name);
            }
        }
    }
}
