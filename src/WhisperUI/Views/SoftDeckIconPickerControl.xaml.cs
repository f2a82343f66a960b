/*
 * Lets the user pick a file and shows it as an Image in the Source dependency property.
 * PickImageFileButtonCommand uses a StorageFile parameter or, without one, opens a picker, loads
 * the file into a BitmapImage and raises PropertyChanged with a SoftDeckIconPickerPackage as
 * sender. SetupImageAsync loads a stored path the same way but raises no event. A change to the
 * registered Title property raises PropertyChanged with the control itself as sender, so listeners
 * tell the two cases apart by sender type.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;

namespace WhisperUI;

public sealed partial class SoftDeckIconPickerControl : UserControl,INotifyPropertyChanged
{
    public SimpleCommand PickImageFileButtonCommand;

    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
        nameof(Title),
        typeof(string),
        typeof(SoftDeckIconPickerControl),
        new PropertyMetadata(default(string)));

    public string Title
    {

        get { return (string)GetValue(TitleProperty); }
        set { SetValue(TitleProperty, value); }
    }

    public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
        nameof(Source),
        typeof(object),
        typeof(SoftDeckIconPickerControl),
        new PropertyMetadata(default(object)));

    public object Source
    {

        get { return GetValue(SourceProperty); }
        set { SetValue(SourceProperty, value); }
    }

    public SoftDeckIconPickerControl()
    {
        this.InitializeComponent();
        // Any parameter that is not a StorageFile, including null, is treated as absent and falls
        // back to the picker.
        PickImageFileButtonCommand = new SimpleCommand(async storageFile =>
        {
            var file = storageFile as Windows.Storage.StorageFile;

            if (file == null)
            {
                var picker = new global::Windows.Storage.Pickers.FileOpenPicker();

                picker.ViewMode = global::Windows.Storage.Pickers.PickerViewMode.Thumbnail;
                picker.SuggestedStartLocation = PickerLocationId.PicturesLibrary;
                picker.FileTypeFilter.Add("*");

                GlobalApp.Initialize(picker); // must

                // A cancelled pick returns null, which skips the loading block below.
                file = await picker.PickSingleFileAsync();
            }

            if (file != null && GlobalApp.IsAvailable(file))
            {
                var image = new Image();

                var bitmap = new BitmapImage();

                BitmapSource s = bitmap;
                // The bitmap is filled from a read stream of the file before it is attached to a
                // fresh Image, which then replaces Source.
                await s.SetSourceAsync(await file.OpenReadAsync());

                image.Source = bitmap;

                this.Source = image;

                // The sender is the package rather than the control, and the property name is
                // Title, so a handler must cast the sender to read Path and Image.
                this.PropertyChanged?.Invoke(new SoftDeckIconPickerPackage()
                {
                   Path = file.Path,
                   Image = bitmap,
                }, new PropertyChangedEventArgs(nameof(SoftDeckPluginOpenControl.Title)));
            }
        });

    

        this.RegisterPropertyChangedCallback(SoftDeckPluginOpenControl.TitleProperty, (a, b) =>
        {
            this.PropertyChanged?.Invoke(this,new PropertyChangedEventArgs(nameof(SoftDeckPluginOpenControl.Title)));
        });
    }

    public async Task SetupImageAsync(string path)
    {
        try
        {
            // An empty path, or a file that no longer exists on disk, clears Source instead of
            // throwing.
            if (path.IsNotEmptyItems() && File.Exists(path))
            {
                var file = await StorageFile.GetFileFromPathAsync(path);

                var image = new Image();

                var bitmap = new BitmapImage();

                BitmapSource s = bitmap;
                await s.SetSourceAsync(await file.OpenReadAsync());

                image.Source = bitmap;

                this.Source = image;
            }
            else
            {
                this.Source = null;
            }
        }
        catch (Exception ex)
        {
            // Any failure while opening or decoding the file also leaves Source null, so a bad
            // stored path shows no icon.
            this.Source = null;
        }
    }

    public new event global::System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
}
