/*
 * Hosts the preview image for the view model. The VideoPath property and the slider forward input
 * to the view model and raise its notifications, which drive probing and frame extraction there.
 * The control listens for ImagePath changes and loads each new frame into imgControl. Dispose
 * clears the image and the view model on the UI thread.
 */
using CommunityToolkit.WinUI.UI.Controls;
using FFmpegInteropX;
using WinRT.Interop;
using Windows.Media.Core;
using Windows.Storage;
using WinUIEx;
using static dalnefen.Toolkit14.ViewModelBase;
using System.ComponentModel;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
namespace WhisperUI;

public sealed partial class MediaPlayerFFControl : UserControl, INotifyPropertyChangedSystem, INotifyPropertyChanged, IDisposable
{
    public MediaPlayerFFControlViewModel VM = IOC.Container.GetInstance<MediaPlayerFFControlViewModel>();

    public event PropertyChangedEventHandler PropertyChanged;

    public MediaPlayerFFControl()
    {
        InitializeComponent();
        VM.GetXamlRootCallback = () => this.XamlRoot;
        VM.PropertyChanged += VM_PropertyChanged;
    }


    public string VideoPath
    {
        get
        {
            return VM.VideoPath;
        }
        set
        {
            VM.VideoPath = value;
            // Raising the name on VM rather than on this control is what fires the view model's
            // handler that probes the video and extracts the first frame.
            VM.RaisePropertyChanged(nameof(VideoPath));
        }
    }

    void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(VM.ImagePath))
        {
            if (VM.ImagePath.IsNotEmptyItems() && File.Exists(VM.ImagePath))
            {
                // The bytes are copied into memory, so the bitmap does not depend on the file,
                // which the view model deletes when the next frame replaces it.
                byte[] imageData = File.ReadAllBytes(VM.ImagePath);
                var bitmapImage = new Microsoft.UI.Xaml.Media.Imaging.BitmapImage();
                bitmapImage.SetSource(new MemoryStream(imageData).AsRandomAccessStream());
                this.imgControl.Source = bitmapImage;
            }
            else
            {
                this.imgControl.Source = null;
            }
        }

    }




    public void Dispose()
    {
        IOC.RunAtUI(() =>
        {
            this.imgControl.Source = null;
            VM.Dispose();
        });
    }

    public TimeSpan VideoPosition
    {
        get
        {

            // Reports the newest pushed position, or zero while the stack is empty.
            if (VM.VideoPosition.TryPeek(out double tick))
            {
                return TimeSpan.FromMilliseconds(tick);
            }
            return TimeSpan.Zero;

        }
    }

    private void Slider_ValueChanged(object sender, RangeBaseValueChangedEventArgs e)
    {
        // The slider value is pushed as milliseconds; the raised name matches the view model's
        // VideoPosition name, so it triggers a new frame extraction.
        VM.VideoPosition.Push(e.NewValue);
        VM.RaisePropertyChanged(nameof(VideoPosition));
    }
}
