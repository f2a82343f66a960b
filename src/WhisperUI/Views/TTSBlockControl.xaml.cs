/*
 * Shows a TTS message block through a view model taken from the container, hands it the control's
 * XAML root and progress bar, then loads it shortly after the control is loaded.
 */
using CommunityToolkit.WinUI;
using Windows.Foundation;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

public sealed partial class TTSBlockControl : UserControl
{
	public static readonly DependencyProperty TTSItemProperty =
		DependencyProperty.Register(
			nameof(TTSItem),
			typeof(TTSMessageBlock),
			typeof(TTSBlockControl),
			new PropertyMetadata(default(TTSMessageBlock))
			);
	public TTSBlockControlViewModel VM = IOC.Container.GetInstance<
		TTSBlockControlViewModel>();
	public TTSBlockControl()
	{
		this.InitializeComponent();
		Loaded += TTSBlockControl_Loaded;
		// A callback rather than a value, so XamlRoot is read when the view model asks for it.
		VM.GetXamlRootCallback = () => this.XamlRoot;
		VM.RelativeProgress = rbar;
		VM.RelativeProgress.MinDuration = TimeSpan.FromSeconds(2);
		// On the Skia macOS build these hover handlers are not attached.
		if (AppGlobalSettings.IsSkiaMacOSApp == false)
		{
			this.root.PointerEntered += (s, e) => { pauseBtn.Visibility = Visibility.Visible; };
			this.root.PointerExited += (s, e) => { pauseBtn.Visibility = Visibility.Collapsed; };
		}
	}
	async void TTSBlockControl_Loaded(object sender, RoutedEventArgs e)
	{
		if (DataContext is TTSMessageBlock value)
		{
			// Only fills unset values, so an item assigned earlier is kept.
			if (TTSItem == null)
				TTSItem = value;
			if (VM.SelectedItem == null)
				VM.SelectedItem = value;
		}
		// Waits 500 ms off the UI thread, then runs LoadAsync on the UI thread; the task is not
		// awaited.
		_ = Task.Run(async () =>
		{
			await Task.Delay(500);
			IOC.RunAtUI(async () =>
			{
				await VM.LoadAsync();

			});
		});		
	}
	public TTSMessageBlock TTSItem
	{
		get => (TTSMessageBlock)GetValue(TTSItemProperty);
		set
		{
			SetValue(TTSItemProperty, value);
			VM.SelectedItem = value;
		}
	}
}
