/*
 * Code-behind for a page that connects a view model, taken from the IOC container, to two looping,
 * muted video players, a range selector and drag-and-drop zones, then loads that view model once
 * the page has appeared. The constructor gives the view model its players, callbacks that switch
 * each player's transport controls on or off, a XamlRoot getter and a progress bar. It also hides
 * the photo drop area in some app variants. Dropped storage items go to the photo or the video add
 * routine, depending on which zone received them.
 */
using Microsoft.UI.Xaml.Controls;
using ParallaxGalleryControl;
using System;
using Microsoft.UI.Xaml.Navigation;
using Windows.Media.Editing;
using Windows.Media.Transcoding;
using Windows.Media.Core;
using Windows.Storage;
using Windows.System;
using Windows.Media.MediaProperties;
using Microsoft.UI.Windowing;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using System.Threading.Tasks;
using Whisper.net;
using Microsoft.UI.Dispatching;
using Windows.Media.Playback;


namespace WhisperUI
{
    public sealed partial class FaceFusionPage : Page
    {
        /// <summary>
        /// Resolved as a field initializer, so it already exists when the constructor runs its
        /// wiring below.
        /// </summary>
        public StableDiffusionPageViewModel VM =  IOC.Container.GetInstance<StableDiffusionPageViewModel>();
        public FaceFusionPage()
        {
            InitializeComponent();

            this.Loaded += ChatLLMPage_Loaded;

            // Each new page builds fresh players and assigns them to the view model, overwriting
            // whatever players it held before.
            VM.VideoPlayer = new Windows.Media.Playback.MediaPlayer();
            VM.VideoPlayer.IsLoopingEnabled = true;
            VM.VideoPlayer.IsMuted = true;
            mediaPlayer.SetMediaPlayer(VM.VideoPlayer);
            // These callbacks let the view model turn transport controls on or off without
            // referencing the page's elements.
            VM.DisplayVideoTransportCallback = () => mediaPlayer.AreTransportControlsEnabled= true;
            VM.HideVideoTransportCallback = () => mediaPlayer.AreTransportControlsEnabled = false;
            VM.OutputVideoPlayer = new Windows.Media.Playback.MediaPlayer();
            VM.OutputVideoPlayer.IsLoopingEnabled = true;
            VM.OutputVideoPlayer.IsMuted = true;
            mediaPlayerOutput.SetMediaPlayer(VM.OutputVideoPlayer);
            VM.DisplayOutputVideoTransportCallback = () => mediaPlayerOutput.AreTransportControlsEnabled = true;
            VM.HideOutputVideoTransportCallback = () => mediaPlayerOutput.AreTransportControlsEnabled = false;

            // The hover hint is attached only when the app is not the iOS build.
            if (!AppGlobalSettings.IsIOSApp)
            {
                usePromptBtn.PointerEntered += (s, e) =>
                {
                    usePromptNewTopicText.Visibility = Visibility.Visible;
                };
                usePromptBtn.PointerExited += (s, e) =>
                {
                    usePromptNewTopicText.Visibility = Visibility.Collapsed;
                };
            }
            VM.GetXamlRootCallback = () =>
            {
                return this.XamlRoot;
            };
            VM.RelativeProgress = rbar;
            // The range selector is built in code from the view model and the page resources, then
            // placed in its grid.
            var rangeSelector = WinUIControlsExtension.GetRangeSelector(VM, Resources);
            rangeSelectorGrid.Children.Add(rangeSelector);

            // In the colorizer variant, the drop hint text changes and the photo drop grid is
            // hidden. The enhancer variant below only hides the grid.
            if(AppGlobalSettings.IsPhotoVideoColorizerApp)
            {
                pickphotostb.Text = "PhotoColorizer_DragDropPhotosHere".Translate();
                dragDropSectionPhotosGrid.Visibility = Visibility.Collapsed;
            }
            if(AppGlobalSettings.IsAIPhotoVideoEnhancerApp)
            {
                dragDropSectionPhotosGrid.Visibility = Visibility.Collapsed;
            }
        }

        private void Grid_DragOver(object sender, Microsoft.UI.Xaml.DragEventArgs e)
        {
            // Any drag is accepted as Link; the content is checked only on drop.
            e.AcceptedOperation = DataPackageOperation.Link;
        }

        private async void Grid_Drop(object sender, Microsoft.UI.Xaml.DragEventArgs e)
        {
            if (e.DataView.Contains(StandardDataFormats.StorageItems))
            {
                var items = await e.DataView.GetStorageItemsAsync();
                if (items.Count > 0)
                {
                    foreach (var item in items)
                    {
                        // The sender identifies the drop zone. Items dropped on any other element
                        // are ignored, and each item is awaited in order.
                        if(sender == dragDropSectionPhotos)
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
        private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading starts half a second after Loaded and is then dispatched to the UI thread.
            await Task.Delay(500);
            IOC.RunAtUI(async () =>
            {
                await VM.LoadAsync();
            });
        }
    }
}
