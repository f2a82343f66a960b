/*
 * Code-behind that connects a view model to this page's video player, logs, progress bar and
 * drag-and-drop area. The constructor gives the view model callbacks to read mpff's video
 * position, dispose mpff on reset, scroll the log view and fetch the XamlRoot. It also hands the
 * view model a muted, looping MediaPlayer and the rbar control. Dropped storage items are passed
 * one by one to VM.TryAddStorageItem. Half a second after the page loads, VM.LoadAsync is run
 * through IOC.RunAtUI.
 */
using CommunityToolkit.WinUI.UI.Controls;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;

namespace WhisperUI
{
    public sealed partial class VideoUpscalerPage : Page
    {
        /// <summary>
        /// Both view models are resolved from the IOC container by field initializers, so they
        /// exist before the constructor body and InitializeComponent run.
        /// </summary>
        public StableDiffusionPageViewModel VM = IOC.Container.GetInstance<StableDiffusionPageViewModel>();
        public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();

        public VideoUpscalerPage()
        {
			this.InitializeComponent();
            this.Loaded += ChatLLMPage_Loaded;

            VM.PositionCallback = () =>
            {
                return mpff.VideoPosition;
            };

            VM.ResetCallback = () =>
            {
                mpff.Dispose();
            };

            // After each log addition, scrolller is moved to its full scrollable height so the
            // newest entry stays in view.
            VM.LogsAddedCallback = () =>
            {
                scrolller.ScrollToVerticalOffset(scrolller.ScrollableHeight);
            };

            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                usePromptBtn.Visibility = Visibility.Collapsed;
            }

            // Hover hints are wired only outside iOS; there the hint texts keep whatever
            // visibility the XAML gives them.
            if(AppGlobalSettings.IsIOSApp == false)
            {
                resetBtn.PointerEntered += (s, e) =>
                {
                    resetNewTopicText.Visibility = Visibility.Visible;
                };

                resetBtn.PointerExited += (s, e) =>
                {
                    resetNewTopicText.Visibility = Visibility.Collapsed;
                };

                usePromptBtn.PointerEntered += (s, e) =>
                {
                    usePromptNewTopicText.Visibility = Visibility.Visible;
                };

                usePromptBtn.PointerExited += (s, e) =>
                {
                    usePromptNewTopicText.Visibility = Visibility.Collapsed;
                };
            }

            // Both the root grid and the drop section accept drops and share handlers, so a file
            // dropped on either ends up in Grid_Drop.
            rootGrid.AllowDrop = true;
            rootGrid.DragOver += this.Grid_DragOver;
            rootGrid.Drop += this.Grid_Drop;
            dragDropSection.AllowDrop = true;
            dragDropSection.DragOver += this.Grid_DragOver;
            dragDropSection.Drop += this.Grid_Drop;
            // The player is created and attached to mediaPlayer here, before any view model
            // callback can use it.
            VM.VideoPlayer = new Windows.Media.Playback.MediaPlayer();
            VM.VideoPlayer.IsLoopingEnabled = true;
            this.VM.VideoPlayer.IsMuted = true;

            mediaPlayer.SetMediaPlayer(VM.VideoPlayer);
            VM.RelativeProgress = rbar;

            VM.GetXamlRootCallback = () =>
            {
                return this.XamlRoot;
            };

            // Only on Uno 5 does the page background follow the theme; ReloadThemeColor runs after
            // the XamlRoot callback, both colors and the brush callback are assigned.
            if (AppGlobalSettings.IsUno5App)
            {
                this.ThemeColorVM.GetXamlRootCallback = () =>
            {
                return this.XamlRoot;
            };
                this.ThemeColorVM.DarkThemeColor = new(41, 43, 48);
                this.ThemeColorVM.LightThemeColor = new(219, 219, 219);
                this.ThemeColorVM.BrushCallback = (c) => 
                {
                    this.Background = c;
                };
                this.ThemeColorVM.ReloadThemeColor();
            }

            // The range selector is built from the view model and page resources and added in code
            // rather than declared in XAML.
            var control = WinUIControlsExtension.GetRangeSelector(this.VM, this.Resources);

            rangeSelectorGrid.Children.Add(control);
        }

        private void Grid_DragOver(object sender, DragEventArgs e)
        {
            // Copy is offered for any drag, whatever it carries; non-file data is filtered out
            // only when dropped.
            e.AcceptedOperation = DataPackageOperation.Copy;
        }

        private async void Grid_Drop(object sender, DragEventArgs e)
        {
            if (e.DataView.Contains(StandardDataFormats.StorageItems))
            {
                // Items are awaited in order, so each addition finishes before the next begins; an
                // empty drop adds nothing.
                var items = await e.DataView.GetStorageItemsAsync();
                if (items.Count > 0)
                {
                    foreach (var storageItem in items)
                    {
                        await VM.TryAddStorageItem(storageItem);
                    }
                }
            }
        }

        private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
        {
            await this.Loadcv();
        }

        private async Task Loadcv()
        {
            await Task.Delay(500);
            IOC.RunAtUI(async () =>
            {
                await this.VM.LoadAsync();
            });
        }
    }
}
