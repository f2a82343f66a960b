/*
 * Turns a chosen media file into a voice sample: TryCreateVoiceAsync passes SelectedItem, the
 * FFmpeg executable and the span from StartTime to EndTime to Voice, converts that span to a
 * temporary PCM wav, and moves the wav into the voice-clone folder under a name built from
 * VoiceName. The constructor stores the injected services, publishes itself through the static
 * Instance and builds the commands before any view binds to it.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Windows.Media.Core;
using WhisperUI.Apps.Downloader;
using MediaSource = Windows.Media.Core.MediaSource;

namespace WhisperUI;
public partial class TTSCreateVoiceControlViewModel : ViewModelBase
{
	public TTSCreateVoiceControlViewModel(INavigation navigation, ICustomEvent customEvent, IWindowAccessor windowAccessor, IMediaPlayerInstance mediaPlayerInstance)
	{
		Instance = this;
		Navigation = navigation;
		this.customEvent = customEvent;
		WindowAccessor = windowAccessor;
		MediaPlayerInstance = mediaPlayerInstance;
		UseLocalDispather = true;
		InitCommands();
	}
	public INavigation Navigation { get; }
	public IWindowAccessor WindowAccessor { get; }
	public IMediaPlayerInstance MediaPlayerInstance { get; }
	public string StartTime { get; set; } = "00:00:00";
	public string EndTime { get; set; } = "00:00:20";
	private readonly ICustomEvent customEvent;

	public Func<XamlRoot> GetXamlRootCallback;
	string _item;

	public string SelectedItem
	{
		get { return _item; }
		set { Set(ref _item, value); }
	}

	bool _isResponding;
	public bool IsResponding
	{
		get { return _isResponding; }
		set { Set(ref _isResponding, value); }
	}
	bool _isReady;
	public bool IsReady
	{
		get { return _isReady; }
		set { Set(ref _isReady, value); }
	}
	public string VoiceName { get; set; }
	public override async Task LoadAsync() 
	{
		using (MakeBusy())
		{
			using (customEvent.StartOp($"{nameof(TTSCreateVoiceControlViewModel)}_{nameof(LoadAsync)}"))
			{

			}
		}
	}

	public async Task TryCreateVoiceAsync()
	{
		// Nothing happens unless all four values pass IsNotEmptyItems, and in that case
		// IsResponding is left unchanged.
		if (VoiceName.IsNotEmptyItems() && SelectedItem.IsNotEmptyItems() 
			&& StartTime.IsNotEmptyItems() && EndTime.IsNotEmptyItems())
		{
			try
			{
				using (customEvent.StartOp($"{nameof(TTSCreateVoiceControlViewModel)}_{nameof(TryCreateVoiceAsync)}"))
				{
					var id = Guid.NewGuid().ToString();

					var ipath = new Voice(SelectedItem,NativeResource.FFmpegExecutable,StartTime,EndTime); 
					string opath = await CLIToolBox.ConverToPCMAsync(ipath.path,SystemExtension.GetTmpFileWithExtension("wav"), ipath.start, ipath.end);
					if(opath.IsNotEmptyItems())
					{
                        // File.Move throws when a voice with the same cleaned name already exists;
                        // the catch records it through TrackError and the converted wav stays at
                        // its temporary path.
                        File.Move(opath, Path.Combine(FileSystemService.TTSProjectsFolderVoiceClone, SubhubPageItemViewModel.GetValidFileName(VoiceName) + ".wav"));
                    }
                }
			}
			catch (Exception e)
			{
				customEvent.TrackError(e);
			}
			finally
			{
				// Runs on success and on failure, and resets IsResponding on the UI thread.
				IOC.RunAtUI(() => IsResponding = false);
			}
		}
	}
}
