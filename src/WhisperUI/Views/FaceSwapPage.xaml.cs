/*
 * Code-behind for a page that connects a shared view model to three media players, two
 * drag-and-drop areas and a range selector, then loads the view model after a short delay. The
 * constructor creates each muted, looping player and attaches it to its XAML element. It also
 * gives the view model callbacks for switching transport controls and for getting the page's
 * XamlRoot. Items dropped on the photo or video area go to the matching view-model method. After
 * the page has loaded, the view model's LoadAsync is started on the UI thread.
 */
using ComputeSharp;
using Microsoft.Psi.Audio;
using Microsoft.UI;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.Windows.ApplicationModel.WindowsAppRuntime;
using ParallaxGalleryControl;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using WinUIEx;
using static WhisperUI.FaceSwapPage;

namespace WhisperUI
{
    public sealed partial class FaceSwapPage : Page
    {
        /// <summary>
        /// Resolved from the IOC container while the page is being built, so the constructor can
        /// assign players and callbacks onto it.
        /// </summary>
        public StableDiffusionPageViewModel VM = IOC.Container.GetInstance<StableDiffusionPageViewModel>();

        public FaceSwapPage()
        {
            this.InitializeComponent();
            // Loading waits for the Loaded event because XamlRoot, which GetXamlRootCallback
            // returns, is null until the page is in the visual tree.
            this.Loaded += ChatLLMPage_Loaded;

            VM.InputVideoPlayer = new Windows.Media.Playback.MediaPlayer();
            VM.InputVideoPlayer.IsLoopingEnabled = true;
            VM.InputVideoPlayer.IsMuted = true;
            mediaPlayerInput.SetMediaPlayer(VM.InputVideoPlayer);

            VM.VideoPlayer = new Windows.Media.Playback.MediaPlayer();
            VM.VideoPlayer.IsLoopingEnabled = true;
            VM.VideoPlayer.IsMuted = true;
            mediaPlayer.SetMediaPlayer(VM.VideoPlayer);
            // The view model holds the player but not the element, so it can turn this element's
            // transport controls on or off only through these callbacks.
            VM.DisplayVideoTransportCallback = () =>
            {
                mediaPlayer.AreTransportControlsEnabled = true;
            };
            VM.HideVideoTransportCallback = () =>
            {
                mediaPlayer.AreTransportControlsEnabled = false;
            };
            VM.OutputVideoPlayer = new Windows.Media.Playback.MediaPlayer();
            VM.OutputVideoPlayer.IsLoopingEnabled = true;
            VM.OutputVideoPlayer.IsMuted = true;
            mediaPlayerOutput.SetMediaPlayer(VM.OutputVideoPlayer);
            VM.DisplayOutputVideoTransportCallback = () =>
            {
                mediaPlayerOutput.AreTransportControlsEnabled = true;
            };
            VM.HideOutputVideoTransportCallback = () =>
            {
                mediaPlayerOutput.AreTransportControlsEnabled = false;
            };
            // The hover hint for the prompt button is wired up only when IsIOSApp is false.
            if (!AppGlobalSettings.IsIOSApp)
            {
                this.usePromptBtn.PointerEntered += (s, e) =>
                {
                    usePromptNewTopicText.Visibility = Visibility.Visible;
                };
                this.usePromptBtn.PointerExited += (s, e) =>
                {
                    usePromptNewTopicText.Visibility = Visibility.Collapsed; ;
                };
            }
            VM.GetXamlRootCallback = () =>
            {
                return this.XamlRoot;
            };

            // Passes the rbar element to the view model to use as its relative progress display.
            VM.RelativeProgress = rbar;
            this.rangeSelectorGrid.Children.Add(WinUIControlsExtension.GetRangeSelector(VM, this.Resources));

            // The colorizer build changes the drop-area text and hides the photo drop area, and
            // the enhancer build also hides it.
            if (AppGlobalSettings.IsPhotoVideoColorizerApp)
            {
                pickphotostb.Text = nameof(R.PhotoColorizer_DragDropPhotosHere).Translate();
                dragDropSectionPhotosGrid.Visibility = Visibility.Collapsed;
            }
            if (AppGlobalSettings.IsAIPhotoVideoEnhancerApp)
            {
                dragDropSectionPhotosGrid.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Accepting Copy for any drag lets the Drop event fire on both areas, and Grid_Drop does
        /// the filtering.
        /// </summary>
        private void Grid_DragOver(object sender, DragEventArgs e)
        {
            e.AcceptedOperation = Windows.ApplicationModel.DataTransfer.DataPackageOperation.Copy;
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
                        // The sender decides which drop area the items go to. Each item is awaited
                        // in turn, so items are added in drop order.
                        if (sender == dragDropSectionPhotos)
                        {
                            await VM.TryAddPhotoStorageItem(item);
                        }
                        else if (sender == dragDropSectionVideo)
                        {
                            await VM.TryAddStorageItem(item);
                        }
                    }
                }
            }
        }

        private async Task LoadAfterDelayAsync()
        {
            // Waits 500 ms after Loaded before starting the view model's load.
            await Task.Delay(500);

            // Hands the load to IOC.RunAtUI so that LoadAsync runs on the UI thread after the
            // delay.
            IOC.RunAtUI(async () =>
            {
                await VM.LoadAsync();
            });

        }

        private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
        {
            await LoadAfterDelayAsync();
        }
    }
}
