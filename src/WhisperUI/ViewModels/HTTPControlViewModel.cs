/*
 * Backs the settings panel for a local HTTP file-sharing server: it restores the shared folder,
 * listen IP and port from appSettings, lets the user change each through a folder picker or a
 * small text dialog, and starts or stops an HTTP instance with those values. The BasePath,
 * ListenIP and Port setters write each change back into appSettings, so the UI and the stored
 * settings move together. The dialog commands rely on GetXamlRootCallback being set by the view
 * before they run. IsRunnning is set by the callback handed to HTTP.Start and cleared by
 * StopCommand.
 */
using dalnefen.Toolkit14;
using Windows.Storage.Pickers;
using Windows.Storage;
using System.Collections.Concurrent;
using System.Net;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI
{
	[SingletonAttribute]
	public class HTTPControlViewModel : ViewModelBase
	{
		readonly IHostNavigator hostNavigator;
		readonly ISysTray sysTray;
		readonly ISMSAppSettings appSettings;
		readonly IMessageHub _messageHub;



		HTTP hTTP;
		public Func<XamlRoot> GetXamlRootCallback;
		/// <summary>
		/// The fields must be assigned before the saved values are applied below, because the
		/// BasePath, ListenIP and Port setters write into appSettings and would otherwise
		/// dereference a null field.
		/// </summary>
		public HTTPControlViewModel( IHostNavigator hostNavigator, ISysTray sysTray, ISMSAppSettings appSettings, ICustomEvent customEvent, IMessageHub messageHub)
		{
			InitCommands();
			this.hostNavigator=hostNavigator;
			this.sysTray=sysTray;
			this.appSettings=appSettings;
			this.CustomEvent=customEvent;
			this._messageHub=messageHub;

			// A saved folder is restored only if it still exists on disk; otherwise BasePath stays
			// null and HasBasePath reads false.
			if (appSettings.HTTPBasePath.IsNotEmptyItems()&&Directory.Exists(appSettings.HTTPBasePath))
			{
				BasePath=appSettings.HTTPBasePath;
			}
			if (appSettings.HTTPIP.IsNotEmptyItems())
			{
				ListenIP=appSettings.HTTPIP;
			}
			if (appSettings.HTTPPort.IsNotEmptyItems())
			{
				Port=appSettings.HTTPPort;
			}
		}

		public SimpleCommand PickFolderCommand { get; set; }
		public SimpleCommand StartCommand { get; set; }
		public SimpleCommand StopCommand { get; set; }
		public SimpleCommand ChangeIPCommand { get; set; }
		public SimpleCommand MorePathsCommand { get; set; }
		public SimpleCommand ChangePortCommand { get; set; }
		private void InitCommands()
		{
			PickFolderCommand=new SimpleCommand( async (p) =>
			{
				CustomEvent.TrackEvent("HTTPControlViewModel_PickFolderCommand", new Dictionary<string, string>());
				FolderPicker folderPicker = new FolderPicker();
				folderPicker.SuggestedStartLocation=PickerLocationId.VideosLibrary;
				folderPicker.FileTypeFilter.Add("*");
				// The picker needs a window handle in a desktop app, so it is initialized before
				// PickSingleFolderAsync is awaited.
				folderPicker.CommitButtonText=Extension.Translate("UseAsSharingLocation");
				GlobalApp.Initialize(folderPicker);
				StorageFolder folder=await folderPicker.PickSingleFolderAsync();
				if (folder!=null)
				{
					string f = folder.Path;
					CustomEvent.TrackEvent("TCPIPControlViewModel_PickFolderCommand", new Dictionary<string, string>() {  { "BasePath",  f } });
					BasePath=f;
					// The BasePath setter already raises HasBasePath; this second raise is
					// redundant but harmless.
					RaisePropertyChanged(nameof(HasBasePath));
				}

			});

			MorePathsCommand=new SimpleCommand( async (p) =>
			{
				CustomEvent.TrackEvent("HTTPControlViewModel_MorePathsCommand", new Dictionary<string, string>());
				await GetXamlRootCallback.Invoke().DisplayDialogAsync(Extension.Translate("Code_Input_Listen_IP"),
									new PathsControl()
									, new WinUI3Helper.DialogButtonAction( Extension.Translate("Code_OK"),
									() =>
									{

									}
									, null),
									null,
									null);
			});

			ChangeIPCommand=new SimpleCommand( async (p) =>
			{
				CustomEvent.TrackEvent("HTTPControlViewModel_ChangeIPCommand", new Dictionary<string, string>());
				TextBox tb=new TextBox();
				tb.Text=ListenIP;
				// The OK action runs when the dialog's button is pressed and reads the text box
				// then, so ListenIP changes only after confirmation.
				await GetXamlRootCallback.Invoke().DisplayDialogAsync(Extension.Translate("Code_Input_Listen_IP"),
									tb
									, new WinUI3Helper.DialogButtonAction( Extension.Translate("Code_OK"),
									() =>
									{
										string city = tb.Text;
										if (city
										.IsNotEmptyItems())
										{
											if (IPAddress.TryParse(city, out var ip))
											{
												// Storing ip.ToString() keeps the canonical form of
												// the address, e.g. "0:0:0:0:0:0:0:1" is saved as
												// "::1".
												ListenIP=ip.ToString();
												CustomEvent.TrackEvent("HTTPControlViewModel_ChangeIPCommand", new Dictionary<string, string>() {  { "IP",  ListenIP } });
											}
											else
											{
												Alert(Extension.Translate("Code_Invalid_IP_Format"));
											}
										}
										else
										{
											Alert(Extension.Translate("Code_IP_Address_CannotBe_Null"));
										}
									}
									, null),
									null,
									null);
			});

			ChangePortCommand=new SimpleCommand( async (p) =>
			{
				CustomEvent.TrackEvent("HTTPControlViewModel_ChangePortCommand", new Dictionary<string, string>());
				TextBox tb=new TextBox();
				tb.Text=Port;
				await GetXamlRootCallback.Invoke().DisplayDialogAsync(Extension.Translate("Code_Input_Listen_Port"),
									tb
									, new WinUI3Helper.DialogButtonAction( Extension.Translate("Code_OK"),
									() =>
									{
										string city = tb.Text;
										if (city
										.IsNotEmptyItems())
										{
											// Only whole numbers from 2 through 65534 are
											// accepted; "8080" is stored as "8080", while "0",
											// "65535" or "80a" show the invalid-format alert.
											if (int.TryParse(city, out var port)&&port>1&&port<65535)
											{
												Port=port.ToString();
												CustomEvent.TrackEvent("HTTPControlViewModel_ChangePortCommand", new Dictionary<string, string>() {  { "Port",  Port } });
											}
											else
											{
												Alert(Extension.Translate("Code_Invalid_Port_Format"));
											}
										}
										else
										{
											Alert(Extension.Translate("Code_Port_CannotBe_Null"));
										}
									}
									, null),
									null,
									null);
			});



			// Each start builds a fresh HTTP instance that serves BasePath under the single
			// "Shared" key and reports its running state back through the IsRunnning callback.
			StartCommand=new SimpleCommand( (p) =>
			{
				try
				{
					CustomEvent.TrackEvent("HTTPControlViewModel_StartCommand", new Dictionary<string, string>());
					Dictionary<string, string> paths =new Dictionary<string, string>();
					paths.Add("Shared", BasePath);
					hTTP=new HTTP();
					hTTP.Start(UseCors, _messageHub, appSettings, paths, CustomEvent, (a) => IsRunnning=a, ListenIP, Port);

				}
				catch(Exception ex)
				{
					ex.TrackError();
				}

			});

			StopCommand=new SimpleCommand( async (p) =>
			{
				try
				{
					CustomEvent.TrackEvent("HTTPControlViewModel_StopCommand", new Dictionary<string, string>());
					if (hTTP!=null)
					{
						// IsRunnning is cleared only after StopAsync completes; if it throws, the
						// catch skips the reset and the flag keeps its previous value.
						await hTTP.StopAsync();
					}
					IsRunnning=false;
				}
				catch (Exception ex)
				{
					ex.TrackError();
				}

			});
		}


		public void Alert(string message)
		{


		}
		ConcurrentBag<FileMonitor> fileMonitors = new ConcurrentBag<FileMonitor>();


		bool _useCors;
		public bool UseCors
		{
			get
			{
				return _useCors;
			}
			set
			{
				Set("UseCors", ref _useCors, value);
			}
		}
		bool _IsRunnning;
		public bool IsRunnning
		{
			get
			{
				return _IsRunnning;
			}
			set
			{
				Set("IsRunnning", ref _IsRunnning, value);
			}
		}
		string _basePath;
		public string BasePath
		{
			get
			{
				return _basePath;
			}
			// Besides notifying bindings, each assignment overwrites the stored setting and
			// refreshes HasBasePath, which depends on this value.
			set
			{
				Set("BasePath", ref _basePath, value);
				appSettings.HTTPBasePath=value;
				RaisePropertyChanged(nameof(HasBasePath));
			}
		}
		string _ListenIP;
		public string ListenIP
		{
			get
			{
				return _ListenIP;
			}
			set
			{
				Set("ListenIP", ref _ListenIP, value);
				appSettings.HTTPIP=value;
			}
		}
		string _Port;
		public string Port
		{
			get
			{
				return _Port;
			}
			set
			{
				Set("Port", ref _Port, value);
				appSettings.HTTPPort=value;
			}
		}

		public bool HasBasePath
		{
			get
			{
				// Evaluated on every read, so a folder deleted after it was chosen makes this
				// false the next time HasBasePath is raised.
				return BasePath.IsNotEmptyItems()&&System.IO.Directory.Exists(BasePath);
			}
		}

		public ICustomEvent CustomEvent { get; }

		public override async Task LoadAsync()
		{
			CustomEvent.TrackEvent("HTTPControlViewModel_LoadAsync", new Dictionary<string, string>());
			// Re-raising on load refreshes bindings in case the folder appeared or vanished since
			// the view was last shown.
			RaisePropertyChanged(nameof(HasBasePath));
		}
	}
}
