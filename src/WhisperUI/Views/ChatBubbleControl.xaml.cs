/*
 * Shows one chat message bubble whose view model comes from the container. The constructor wires
 * three things: the view model's async load on Loaded, hover visibility of the action buttons, and
 * a handler that swaps in an image whenever the view model's ImagePath changes. The Message setter
 * picks which text control is visible.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using System.ComponentModel;
using System;
using System.IO;
using Microsoft.UI.Xaml.Media.Imaging;
using PDFAnalyzer.VectorDB;

namespace WhisperUI;

public sealed partial class ChatBubbleControl : UserControl, INotifyPropertyChangedSystem, INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    public ChatBubbleControlViewModel VM = IOC.Container.GetInstance<ChatBubbleControlViewModel>();

    public ChatBubbleControl()
    {
        this.InitializeComponent();
        // The view model gets the root through a callback, so XamlRoot is read when called rather
        // than captured now.
        this.VM.GetXamlRootCallback = () => { return this.XamlRoot; };

        this.Loaded += this.Control_Loaded;
        bool isUseAction = true;
        // In these three app modes no hover handlers are attached, so the action section keeps
        // whatever visibility the markup gives it.
        if (AppGlobalSettings.IsPixelPioneerApp || AppGlobalSettings.IsStableDiffusionApp || AppGlobalSettings.IsIOSApp)
        {
            isUseAction = false;
        }

        if (isUseAction)
        {
            this.border.PointerEntered += (object s, PointerRoutedEventArgs e) => { this.actionButtonSection.Visibility = Visibility.Visible; };
            this.border.PointerExited += (object s, PointerRoutedEventArgs e) => { this.actionButtonSection.Visibility = Visibility.Collapsed; };
        }

        this.VM.PropertyChanged += this.VM_PropertyChanged;
    }

    private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only ImagePath changes that name an existing file replace the image; otherwise the
        // previous image stays.
        if (e.PropertyName == "ImagePath" && this.VM.ImagePath.IsNotEmptyItems() && File.Exists(this.VM.ImagePath))
        {
            // The whole file is read first, so the file is closed before the bitmap reads from the
            // in-memory stream.
            var bytes = File.ReadAllBytes(this.VM.ImagePath);
            BitmapImage image = new BitmapImage();
            image.SetSource(new MemoryStream(bytes).AsRandomAccessStream());
            this.imgControl.Source = image;
        }
    }

    private async void Control_Loaded(object sender, RoutedEventArgs e)
    {
        // Loaded can fire again if the control is re-added to the tree, so LoadAsync may run more
        // than once.
        await this.VM.LoadAsync();
    }

    public MessageItem Message
    {
        get
        {
            return this.VM.Item;
        }
        set
        {
            this.VM.Item = value;
            // A message with a generator streams its text through asyncText. A null message or one
            // without a generator shows syncText.
            if (value != null && value.MessageGenerator != null)
            {
                this.asyncText.Visibility = Visibility.Visible;
                this.asyncText.TextGenerator = value.MessageGenerator;
                this.asyncText.Start();
                this.syncText.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.syncText.Visibility = Visibility.Visible;
                this.asyncText.Visibility = Visibility.Collapsed;
            }
        }
    }
}
