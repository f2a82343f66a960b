/*
 * Builds the shell page's navigation: LoadAsync fills MenuItems according to the app flags,
 * creates one Frame per menu title, selects the first item, hands its frame to the shared
 * Navigation service and then starts the HTTP server. CanGoBack follows the current frame and is
 * refreshed on every navigation. BackRequested tries Navigation first and falls back to the main
 * window's root frame.
 */
using dalnefen.Toolkit14;
using System.Collections.ObjectModel;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI
{
	public class HeicShellPageViewModel : ViewModelBase
	{
		public ObservableCollection<MenuItem> MenuItems = new ObservableCollection<MenuItem>();
		/// <summary>
		/// Frames are keyed by the translated menu title, so the lookup in LoadAsync must use the
		/// same Title strings.
		/// </summary>
		public Dictionary<string, Frame> Frames = new Dictionary<string, Frame>();
		readonly IPlatformFeature _platformFeature;
		readonly ISPIMDbService sPIMDbService;
		readonly IMemCacheIDGroup memCacheIDGroup;
		readonly IUserNotificationCenter userNotificationCenter;
		readonly IDeviceTunnel _deviceTunnel;
		readonly IUserManagement userManagement;
		readonly IAppSettings appSettings;
		readonly IHttpStartServer httpStartServer;
		readonly ICustomEvent customEvent;
		public INavigation Navigation { get; }
		public IDownloadManager DownloadManager { get; }
		public Action<UIElement> AddNewCallback { get; set; }
		public Grid AddNewGrid { get; set; }
		public HeicShellPageViewModel( INavigation navigation, IHttpStartServer httpStartServer, ICustomEvent customEvent,  IDownloadManager downloadManager)
		{
			this.UseLocalDispather=true;
			InitCommands();
			Navigation=navigation;

			this.httpStartServer=httpStartServer;
			this.customEvent=customEvent;
			this.DownloadManager=downloadManager;
		}



		public SimpleCommand ProfileCommand;
		public SimpleCommand SignCommand;

		void InitCommands()
		{
			ProfileCommand=new SimpleCommand(async (p) =>
			{
			});

			SignCommand=new SimpleCommand(async (p) =>
			{
			});
		}

		object _item;
		public object SelectedItem
		{
			get
			{
				return _item;
			}
			set
			{
				Set("SelectedItem", ref _item, value);
			}
		}
		ObservableCollection<ActionItem> _actionMenus;
		public ObservableCollection<ActionItem> ActionMenus
		{
			get
			{
				return _actionMenus;
			}
			set
			{
				Set("ActionMenus", ref _actionMenus, value);
			}
		}
		Frame _frame;
		public Frame Frame
		{
			get
			{
				return _frame;
			}
			set
			{
				Set("Frame", ref _frame, value);
			}
		}

		// Called by HeicShellPage once it is loaded: fills the menu.
		public async void StartCallback() => await LoadAsync();

		public override async Task LoadAsync()
		{
			// The busy scope and the tracked operation both cover the server start, so the page
			// stays busy until StartServerAsync finishes.
			using (MakeBusy())
			{
				using (customEvent.StartOp("HeicShellPageViewModel_LoadAsync"))
				{
					// For a HEIC studio app that is not the app generator the menu becomes Viewer,
					// Conversion, Settings; for the app generator it becomes the single viewer
					// entry pointing at AppMakerPage.
					if (AppGlobalSettings.IsHeicStudioApp)
					{
						MenuItems.Add(new MenuItem()
						{
							ID=Guid.NewGuid().ToString(),
							Title=Extension.Translate("HeicStudio_Code_Viewer"),
							Key=Extension.Translate("HeicStudio_Code_Viewer"),
							PageType=typeof(HeicHomePage)
						});
					}

					if (AppGlobalSettings.IsAppGeneratorApp)
					{
						MenuItems.Add(new MenuItem()
						{
							ID=Guid.NewGuid().ToString(),
							Title=Extension.Translate("HeicStudio_Code_Viewer"),
							Key=Extension.Translate("HeicStudio_Code_Viewer"),
							PageType=typeof(AppMakerPage)
						});
					}

					if (!AppGlobalSettings.IsAppGeneratorApp)
					{
						MenuItems.Add(new MenuItem()
						{
							ID=Guid.NewGuid().ToString(),
							Title=Extension.Translate("HeicStudio_Code_Conversion"),
							Key=Extension.Translate("HeicStudio_Code_Conversion"),
							PageType=typeof(HeicConversionPage)
						});


						MenuItems.Add(new MenuItem()
						{
							ID=Guid.NewGuid().ToString(),
							Title=Extension.Translate("IXREVIK_UIElement_Settings"),
							Key=Extension.Translate("IXREVIK_UIElement_Settings"),
							PageType=typeof(SettingsPage)
						});
					}

					SelectedItem=MenuItems.FirstOrDefault();

					// Frames are created only on the first load; later loads reuse the existing
					// frames and keep their navigation history.
					if (Frames.Count==0)
					{
						foreach (var item in MenuItems)
						{
							Frame f = new Frame();
							// Raising CanGoBack after each navigation keeps a bound back button in
							// step with the frame's history.
							f.Navigated+=(a, b) => RaisePropertyChanged(nameof(CanGoBack));
							Frames.Add(item.Title, f);
						}
					}
					Frame=Frames[MenuItems.FirstOrDefault().Title];
					// Pointing Navigation.AppFrame at this frame makes later Navigation calls,
					// including TryGoBack, act on the selected menu's frame.
					Navigation.AppFrame=Frame;
					await httpStartServer.StartServerAsync();
				}
			}
		}

		public bool CanGoBack
		{
			get
			{
				if (Frame!=null&&Frame.CanGoBack)
				{
					return true;
				}
				return false;
			}
		}

		public event EventHandler MenuSelected;

		public void BackRequested(object sender, object args)
		{
			if (!Navigation.TryGoBack())
			{

				// Fallback for when the shell frame has no history: the window's own root frame is
				// stepped back if it can be.
				if (App.MainWindow.Content is Frame frame)
				{
					if (frame.CanGoBack)
					{
						frame.GoBack();
					}

				}
			}
		}

	}
}
