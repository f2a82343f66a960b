/*
 * Loading indicator that, on Loaded, fills its image from the cached "loading.png" base64 data or,
 * without it, from built-in bytes. IsActive shows or collapses the control and, depending on
 * platform flags, drives either the rootRing control or the runsb and runsb2 storyboards.
 */
using dalnefen.ScorpioPlayer.Core;
using CommunityToolkit.WinUI.Animations;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Animation;
using SixLabors.ImageSharp;
using Windows.Storage.Streams;
namespace WhisperUI
{
    public sealed partial class ProgressRingControl : UserControl
    {
        bool isActive = false;
        public ProgressRingControl()
        {
            this.InitializeComponent();
            this.Loaded += ProgressRingControl_Loaded;
        }

        private async void ProgressRingControl_Loaded(object sender, RoutedEventArgs e)
        {
            var val = ConstantValues.ImagesCachesRead("loading.png");
            // An empty or missing cache entry falls back to XamarinExtension.ProgressRingBytes.
            if (val != null && val.IsNotEmptyItems() == true)
            {
                XamarinExtension.SetImageSource(image, val.FromBase64ToBytes());
            }
            else
            {
                XamarinExtension.SetImageSource(image, XamarinExtension.ProgressRingBytes);
            }
        }

        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                this.isActive = value;
                if (value == true)
                {
                    this.Visibility = Visibility.Visible;
                }
                else
                {
                    this.Visibility = Visibility.Collapsed;
                }
                // On these platforms the vb element is hidden and rootRing shows and spins with
                // IsActive instead of the storyboards.
                if (AppGlobalSettings.IsMACCATALYSTApp || AppGlobalSettings.IsDroidApp)
                {
                    vb.Visibility = Visibility.Collapsed;
                    rootRing.Visibility = Visibility.Visible;
                    rootRing.IsActive = value;
                }
                else if (value == true)
                {
                    runsb.Begin();
                    runsb2.Begin();
                }
            }
        }
    }
}
