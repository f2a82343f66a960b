/*
 * Code-behind for a chat page that takes its view model from the container and hands it the page's
 * XamlRoot lookup and progress bar. When the window's color changes, the page re-tints its buttons
 * and a converter's false brush with the checked toggle-button brush. Files dropped on the grid
 * are passed one by one to the view model as photos. Loading of the view model is deferred until
 * shortly after the page first loads.
 */
using System;
using System.Linq;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;

using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.ApplicationModel.DataTransfer;
using WhisperUI.Services;
using dalnefen.ScorpioPlayer.Core;
using System.Threading.Tasks;
using ParallaxGalleryControl;
using Microsoft.UI.Text;

namespace WhisperUI
{
	public sealed partial class LLaVAChatPage : Page
	{
		/// <summary>
		/// Resolved at field initialization, so it exists before the constructor body wires it up.
		/// </summary>
		public Llama2ChatPageViewModel VM = IOC.Container.GetInstance<Llama2ChatPageViewModel>();
		public LLaVAChatPage()
		{
			this.InitializeComponent();

			this.maintxt.Text = ApplicationShared.UpdateAppName();

			this.Loaded += ChatLLMPage_Loaded;

			VM.WindowAccessor.ColorChanged += WindowAccessor_ColorChanged;

			// A lambda, so XamlRoot is read when the view model calls it rather than now.
			VM.GetXamlRootCallback = () => this.XamlRoot;

			VM.RelativeProgress = rbar;
		}

		private void WindowAccessor_ColorChanged(object sender, EventArgs e)
		{
			// Only a Brush value triggers the update; anything else leaves the colors unchanged.
			if (Application.Current.Resources["ToggleButtonBackgroundChecked"] is Brush brush)
			{
				this.resetBtn.Background = brush;
				this.sendBtn.Foreground = brush;     
				this.stopBtn.Foreground = brush;  
				this.stopBtn.BorderBrush = brush;

				if (this.Resources["BoolToBrushConverter"] is BoolToBrushConverter converter)
				{
					converter.FalseBrush = brush;
				}
			}
		}

		private void Grid_DragOver(object sender, DragEventArgs e)
		{
			// Link is accepted for every drag so the drop can happen at all; Grid_Drop does the
			// filtering.
			e.AcceptedOperation = DataPackageOperation.Link;
		}

		private async void Grid_Drop(object sender, DragEventArgs e)
		{
			if (e.DataView.Contains(StandardDataFormats.StorageItems))
			{
				var items = await e.DataView.GetStorageItemsAsync();
				if (items.Count > 0)
				{
					// Each add is awaited before the next starts, so items are added in drop
					// order.
					foreach (var item in items)
					{
						await VM.TryAddPhotoStorageItem(item);
					}
				}
			}
		}

		private void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribing keeps a later Loaded event from running LoadAsync a second time.
			this.Loaded -= this.ChatLLMPage_Loaded;
			Task.Run(async () =>
			{
				// After a 500 ms delay off the UI thread, LoadAsync is handed to IOC.RunAtUI.
				await Task.Delay(500);
				IOC.RunAtUI(async () =>
				{
					await VM.LoadAsync();
				});
			});
		}

		private void ResetBtn_PointerEntered(object sender, PointerRoutedEventArgs e)
		{
			this.resetNewTopicText.Visibility = Visibility.Visible;
		}

		private void ResetBtn_PointerExited(object sender, PointerRoutedEventArgs e)
		{
			this.resetNewTopicText.Visibility = Visibility.Collapsed;
		}
	}
}
