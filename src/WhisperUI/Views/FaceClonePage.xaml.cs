using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Pickers;

namespace WhisperUI
{
    public sealed partial class FaceClonePage : Page
    {
        /// <summary>
        /// View model resolved from the IOC container; the constructor hands it players, callbacks
        /// and the progress bar so it can drive this page's controls.
        /// </summary>
        public StableDiffusionPageViewModel VM = IOC.Container.GetInstance<StableDiffusionPageViewModel>();


        public FaceClonePage()
        {
            // Must run first: the named elements used below (mediaPlayer, usePromptBtn, rbar and
            // others) exist only after the XAML is loaded.
            this.InitializeComponent();
            this.Loaded += ChatLLMPage_Loaded;

            // Input and output videos each get their own looping, muted player, attached to a
            // separate player element so the view model can set sources and playback on them.
            this.VM.VideoPlayer = new Windows.Media.Playback.MediaPlayer();
            this.VM.VideoPlayer.IsLoopingEnabled = true;
            this.VM.VideoPlayer.IsMuted = true;
            this.mediaPlayer.SetMediaPlayer(this.VM.VideoPlayer);

            // Lets the view model switch the input player's transport controls on or off without
            // holding a reference to the element.
            VM.DisplayVideoTransportCallback = () => this.mediaPlayer.AreTransportControlsEnabled = true;
            VM.HideVideoTransportCallback = () => this.mediaPlayer.AreTransportControlsEnabled = false;

            this.VM.OutputVideoPlayer = new Windows.Media.Playback.MediaPlayer();
            this.VM.OutputVideoPlayer.IsLoopingEnabled = true;
            this.VM.OutputVideoPlayer.IsMuted = true;
            this.mediaPlayerOutput.SetMediaPlayer(this.VM.OutputVideoPlayer);

            VM.DisplayOutputVideoTransportCallback = () => this.mediaPlayerOutput.AreTransportControlsEnabled = true;
            VM.HideOutputVideoTransportCallback = () => this.mediaPlayerOutput.AreTransportControlsEnabled = false;


            // The hover hints for both buttons are wired only when the app is not running as the
            // iOS build.
            if (!AppGlobalSettings.IsIOSApp)
            {
                this.usePromptBtn.PointerEntered += (s, e) =>
                {
                    this.usePromptNewTopicText.Visibility = Visibility.Visible;
                };
                this.usePromptBtn.PointerExited += (s, e) =>
                {
                    this.usePromptNewTopicText.Visibility = Visibility.Collapsed;
                };
            }

            if (!AppGlobalSettings.IsIOSApp)
            {
                this.resetBtn.PointerEntered += (s, e) =>
                {
                    this.resetNewTopicText.Visibility = Visibility.Visible;
                };
                this.resetBtn.PointerExited += (s, e) =>
                {
                    this.resetNewTopicText.Visibility = Visibility.Collapsed;
                };
            }

            // Evaluated on each call, so the view model gets whatever XamlRoot the page has at
            // that moment.
            VM.GetXamlRootCallback = () =>
            {
                return this.XamlRoot;
            };


            this.VM.RelativeProgress = this.rbar;
        }


        private void Grid_DragOver(object sender, DragEventArgs e)
        {
            // Accepting Link lets the drop happen; if AcceptedOperation stays None, Drop is not
            // raised.
            e.AcceptedOperation = Windows.ApplicationModel.DataTransfer.DataPackageOperation.Link;
        }

        private async void Grid_Drop(object sender, DragEventArgs e)
        {
            // Drops without storage items, such as plain text, are ignored.
            if (e.DataView.Contains(Windows.ApplicationModel.DataTransfer.StandardDataFormats.StorageItems))
            {
                // Get the file that is being dropped.
                var items = await e.DataView.GetStorageItemsAsync();

                if (items.Count > 0)
                {
                    foreach (var item in items)
                    {
                        // Both drop zones share this handler, and the sender routes each item to
                        // the photo or video method; a sender matching neither zone adds nothing.
                        if (sender == this.dragDropSectionPhotos)
                            await this.VM.TryAddPhotoStorageItem(item);
                        else if (sender == this.dragDropSectionVideo)
                            await this.VM.TryAddStorageItem(item);
                    }
                }

             
            }
        }

        private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Waits half a second after Loaded, then queues LoadAsync on the UI thread; this
            // handler does not await the queued load.
            await Task.Delay(500);


            IOC.RunAtUI(async () =>
            {
                await this.VM.LoadAsync();
            });


        }

        /// <summary>
        /// Same delay-then-load sequence as the Loaded handler.
        /// </summary>
        private async Task LoadViewModelDelayedAsync()
        {
            await Task.Delay(500);

            IOC.RunAtUI(async () =>
            {
                await this.VM.LoadAsync();
            });
        }
    }
}
