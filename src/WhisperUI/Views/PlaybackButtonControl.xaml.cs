/*
 * Shows playback and copy controls for one file: the constructor passes the item to a view model
 * from the container, and on Loaded the control syncs its play glyph with the casting state,
 * restyles the copy button when the view model reports Copied, then awaits the view model's load.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using System;

namespace WhisperUI
{
	public sealed partial class PlaybackButtonControl : UserControl
    {
		PlaybackButtonControlViewModel VM2 = IOC.Container.GetInstance<PlaybackButtonControlViewModel>();

		public PlaybackButtonControl(dalnefen.Toolkit14.TheFile item)
		{
			this.InitializeComponent();
			VM2.Item = item;
			copyText.Text = "Copy".Translate();
			downloadText.Text = "TT_Download".Translate();
			this.Loaded += PlaybackButtonControl_Loaded;
		}

		public bool IsCasting
		{
			get
			{
				// && binds before ||, so GoogleTV casting alone gives true; otherwise both
				// CastToDevice and a non-empty CurrentDevice are needed.
				return VM2.GoogleTV.IsCasting || AppGlobalSettings.CastToDevice && AppGlobalSettings.CurrentDevice.IsNotEmptyItems();
			}
		}
		void ChangeCastToDevice() 
		{
			if (IsCasting) {
				playIcon.Glyph = ("E957").TryUniCode();
			}
			else
				playIcon.Glyph = ("E768").TryUniCode();
		}

		private void CastManager_IsCastingChanged(object sender, EventArgs e)
		{
			IOC.RunAtUI(() => { ChangeCastToDevice(); });
		}
	

		private async void PlaybackButtonControl_Loaded(object sender, RoutedEventArgs e)
		{
			if (VM2.CastManager != null) {
				ChangeCastToDevice();
				VM2.CastManager.IsCastingChanged += CastManager_IsCastingChanged;
			}
			// Subscribed before LoadAsync, so a Copied change raised during loading still restyles
			// the button.
			VM2.PropertyChanged += (a, b) => {
				if (b.PropertyName == "Copied")
				{
					if (VM2.Copied)
					{
						copyText.Text = "Copied".Translate();
						copyButton.Background = new SolidColorBrush(Colors.Green);
						copyButton.Foreground = new SolidColorBrush(Colors.White);
					}
				}
			};
			await VM2.LoadAsync();
		}
	}
}
