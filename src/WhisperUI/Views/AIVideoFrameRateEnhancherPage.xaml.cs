/*
 * Connects a view model from the IOC container to this page's controls. The constructor fills the
 * quality and target-FPS choices and gives the view model a XamlRoot getter, the progress bar and
 * a callback that routes media players to the two video views. Loaded starts a delayed load of the
 * view model. Unloaded detaches both handlers, runs the cancel command and clears the page
 * references the view model holds.
 */
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Newtonsoft.Json;
using System;
using System.IO.Compression;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Media.Core;
using Windows.Media.Playback;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using WinRT;
using WinRT.Interop;
using static System.Net.WebRequestMethods;
using Page = Microsoft.UI.Xaml.Controls.Page;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace WhisperUI
{
    /// <summary>
    /// 可用于自身或导航至 Frame 内部的空白页。
    /// </summary>
    public sealed partial class AIVideoFrameRateEnhancherPage : Page
    {
        public AIVideoFrameRateEnhancherPageViewModel VM = IOC.Container.GetInstance<AIVideoFrameRateEnhancherPageViewModel>();
        public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();

        private async Task InitializeAsync()
        {
            // Waits 500 ms after Loaded, then passes VM.LoadAsync to IOC.RunAtUI. InitializeAsync
            // does not await the load itself.
            await Task.Delay(500);
            IOC.RunAtUI(async () =>
            {
                await VM.LoadAsync();
            });
        }

        public AIVideoFrameRateEnhancherPage()
        {
            InitializeComponent();
            qualityComboBox.ItemsSource = new[] { LocalizationUI.AIVideoFrameRateEnhancher_QualityFast.Translate(), LocalizationUI.AIVideoFrameRateEnhancher_QualityBalanced.Translate(), LocalizationUI.AIVideoFrameRateEnhancher_QualityHigh.Translate() };
            // Target frame rates are offered as strings, so any numeric use has to parse the
            // selected text.
            targetFPSComboBox.ItemsSource = new[] { "30", "60", "120", "144" };

            this.Loaded += AIVideoFrameRateEnhancherPage_Loaded;
            this.Unloaded += AIVideoFrameRateEnhancherPage_Unloaded;

            VM.GetXamlRootCallback = () => this.XamlRoot;
            VM.RelativeProgress = this.rbar;
            // The flag picks the view: true goes to originalVideoPlayer and false to
            // enhancedVideoPlayer.
            VM.SetMediaPlayerCallback = (mediaPlayer, isOriginal) =>
            {
                if (isOriginal)
                {
                    this.originalVideoPlayer.SetMediaPlayer(mediaPlayer);
                }
                else
                {
                    this.enhancedVideoPlayer.SetMediaPlayer(mediaPlayer);
                }
            };

            // >= Uno5.
            if (AppGlobalSettings.IsUno5App)
            {
                ThemeColorVM.GetXamlRootCallback = () => this.XamlRoot;
                // RGB triples for the page background in each theme, applied through
                // BrushCallback.
                ThemeColorVM.DarkThemeColor = (41, 43, 48);
                ThemeColorVM.LightThemeColor = (219, 219, 219);
                ThemeColorVM.BrushCallback = (c) => { this.Background = c; };

                ThemeColorVM.ReloadThemeColor();
            }
        }

        private async void AIVideoFrameRateEnhancherPage_Loaded(object sender, RoutedEventArgs e)
        {
            await InitializeAsync();
        }

        private void AIVideoFrameRateEnhancherPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // Both handlers are removed, so if this instance loads again InitializeAsync does not
            // run.
            this.Unloaded -= AIVideoFrameRateEnhancherPage_Unloaded;
            this.Loaded -= AIVideoFrameRateEnhancherPage_Loaded;

            // Skipped when CancelCommand is null.
            VM.CancelCommand?.Execute(null);
            // The page's progress bar and XamlRoot getter are released from the view model.
            VM.RelativeProgress = null;
            VM.GetXamlRootCallback = null;
        }
    }
}
