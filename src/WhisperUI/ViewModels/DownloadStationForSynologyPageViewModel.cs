/*
 * Drives a page that signs in to a Synology NAS web API, lists Download Station tasks, and lets
 * the user add, pause, resume and delete them. Connection settings are bindable properties whose
 * setters persist to AppGlobalSettings; LoadAsync reads them back and auto-connects when address,
 * username and password are all present. Every API call builds its URL with BuildApiUrl, which
 * attaches the session id that LoginAsync stores and LogoutAsync clears. Command handlers call the
 * API wrappers and then RefreshTasksAsync, which rebuilds Downloads and the summary strings on the
 * UI thread. While connected, a 3-second DispatcherTimer repeats that refresh, and API failures
 * become StatusMessage text or empty/false results rather than thrown exceptions.
 */
using System.Collections.ObjectModel;
using Microsoft.UI.Xaml;
using Newtonsoft.Json.Linq;
using dalnefen.Toolkit14;
namespace WhisperUI;
[Singleton]
public class DownloadStationForSynologyPageViewModel : ViewModelBase
{
	readonly INavigation navigation;
	readonly ICustomEvent customEvent;
	/// <summary>
	/// One client, with a 30-second timeout set in the constructor, is reused for every request
	/// this view model makes.
	/// </summary>
	readonly HttpClient httpClient;
	/// <summary>
	/// Null whenever polling is off; StartRefreshTimer and StopRefreshTimer use that null check to
	/// keep at most one timer alive.
	/// </summary>
	DispatcherTimer? _refreshTimer;
	/// <summary>
	/// Set by a successful login and appended as _sid to every later request URL; null before login
	/// and after a successful logout.
	/// </summary>
	string? _sessionId;
	bool _isConnected;
	string _protocol = "http";
	string _nasAddress = "";
	int _port = 5000;
	string _username = "";
	string _password = "";
	string _connectionStatus = "Not connected";
	string _statusMessage = "";
	string _downloadUrl = "";
	ObservableCollection<DownloadTaskItem> _downloads = new();
	string _totalDownloadSpeed = "0 B/s";
	string _activeDownloadsCount = "0 active";

	public DownloadStationForSynologyPageViewModel(INavigation navigation, ICustomEvent customEvent)
	{
		this.navigation = navigation;
		this.customEvent = customEvent;
		httpClient = new HttpClient();
		httpClient.Timeout = TimeSpan.FromSeconds(30);
		UseLocalDispather = true;

		// The command fields are only assigned here, so this call has to stay in the constructor
		// before any view binds to them.
		InitCommands();
	}

	#region Properties

	public string Protocol
	{
		get => _protocol;
		set
		{
			// The port swap below only touches the two default ports. For example, switching to
			// "https" while Port is 5000 gives 5001, but a custom port such as 8443 is left
			// unchanged. Because Port's setter also saves, one protocol change can write settings
			// twice.
			Set(nameof(Protocol), ref _protocol, value);
			// Update default port when protocol changes
			if (value == "https" && Port == 5000)
				Port = 5001;
			else if (value == "http" && Port == 5001)
				Port = 5000;
			SaveSettings();
		}
	}

	public string NasAddress
	{
		get => _nasAddress;
		set
		{
			Set(nameof(NasAddress), ref _nasAddress, value);
			SaveSettings();
		}
	}

	public int Port
	{
		get => _port;
		set
		{
			Set(nameof(Port), ref _port, value);
			SaveSettings();
		}
	}

	public string Username
	{
		get => _username;
		set
		{
			Set(nameof(Username), ref _username, value);
			SaveSettings();
		}
	}

	public string Password
	{
		get => _password;
		set
		{
			Set(nameof(Password), ref _password, value);
			SaveSettings();
		}
	}

	public bool IsConnected
	{
		get => _isConnected;
		set
		{
			// Raised by hand because HasNoDownloads and both connect-button properties are
			// computed from IsConnected and have no setters of their own.
			Set(nameof(IsConnected), ref _isConnected, value);
			RaisePropertyChanged(nameof(HasNoDownloads));
			RaisePropertyChanged(nameof(ConnectButtonIcon));
			RaisePropertyChanged(nameof(ConnectButtonText));
		}
	}

	public string ConnectionStatus
	{
		get => _connectionStatus;
		set => Set(nameof(ConnectionStatus), ref _connectionStatus, value);
	}

	public string StatusMessage
	{
		get => _statusMessage;
		set => Set(nameof(StatusMessage), ref _statusMessage, value);
	}

	public string DownloadUrl
	{
		get => _downloadUrl;
		set => Set(nameof(DownloadUrl), ref _downloadUrl, value);
	}

	public ObservableCollection<DownloadTaskItem> Downloads
	{
		get => _downloads;
		set
		{
			Set(nameof(Downloads), ref _downloads, value);
			RaisePropertyChanged(nameof(HasNoDownloads));
		}
	}

	/// <summary>
	/// False while disconnected, so an empty-list state only appears after a connection has been
	/// made.
	/// </summary>
	public bool HasNoDownloads => IsConnected && (Downloads == null || Downloads.Count == 0);

	public string TotalDownloadSpeed
	{
		get => _totalDownloadSpeed;
		set => Set(nameof(TotalDownloadSpeed), ref _totalDownloadSpeed, value);
	}

	public string ActiveDownloadsCount
	{
		get => _activeDownloadsCount;
		set => Set(nameof(ActiveDownloadsCount), ref _activeDownloadsCount, value);
	}

	public string ConnectButtonIcon => IsConnected ? "\uE8D8" : "\uE703";
	public string ConnectButtonText => IsConnected ? LocalizationUI.DownloadStationForSynology_Disconnect.Translate() : LocalizationUI.DownloadStationForSynology_Connect.Translate();

	#endregion

	#region Commands

	public SimpleCommand ConnectCommand;
	public SimpleCommand AddDownloadCommand;
	public SimpleCommand RefreshCommand;
	public XamlCommand<DownloadTaskItem> PauseResumeCommand;
	public XamlCommand<DownloadTaskItem> DeleteDownloadCommand;

	#endregion

	void InitCommands()
	{
		ConnectCommand = new SimpleCommand(async _ => await ExecuteConnectAsync());
		AddDownloadCommand = new SimpleCommand(async _ => await ExecuteAddDownloadAsync());
		RefreshCommand = new SimpleCommand(async _ => await ExecuteRefreshAsync());
		PauseResumeCommand = new XamlCommand<DownloadTaskItem>(async (item) => await ExecutePauseResumeAsync(item));
		DeleteDownloadCommand = new XamlCommand<DownloadTaskItem>(async (item) => await ExecuteDeleteDownloadAsync(item));
	}

	#region API Methods

	string BuildApiUrl(string api, string method, int version, Dictionary<string, string>? additionalParams = null)
	{
		var baseUrl = $"{Protocol}://{NasAddress}:{Port}";
		var url = $"{baseUrl}/webapi/entry.cgi?api={api}&method={method}&version={version}";

		if (_sessionId.IsNotEmptyItems())
			url += $"&_sid={_sessionId}";

		if (additionalParams != null)
		{
			foreach (var param in additionalParams)
			{
				// Only the extra parameter values are URL-encoded. The keys and the api, method
				// and version parts are inserted exactly as given.
				url += $"&{param.Key}={System.Web.HttpUtility.UrlEncode(param.Value)}";
			}
		}

		return url;
	}

	async Task<bool> LoginAsync()
	{
		using var op = customEvent.StartOp(nameof(DownloadStationForSynologyPageViewModel) + "_" + nameof(LoginAsync));
		try
		{
			StatusMessage = "Connecting to NAS...";

			var url = BuildApiUrl("SYNO.API.Auth", "login", 3);
			// The credentials go in the POST body instead of the query string; only api, method,
			// version and any existing _sid end up in the URL.
			using var form = new FormUrlEncodedContent(new Dictionary<string, string>
			{
				{ "account", Username },
				{ "passwd", Password },
				{ "session", "DownloadStation" },
				{ "format", "cookie" }
			});

			var response = await (await httpClient.PostAsync(url, form)).Content.ReadAsStringAsync();
			var json = JObject.Parse(response);

			if (json["success"]?.Value<bool>() == true)
			{
				// If the reply reports success but has no data.sid, the method still returns true
				// and _sessionId stays null, so later calls go out without _sid.
				_sessionId = json["data"]?["sid"]?.Value<string>();
				op.AddUpdate("login_success", "true");
				return true;
			}
			else
			{
				// When the error object or its code is missing, the code falls back to 0, which
				// GetAuthErrorMessage shows as the generic "code: 0" message.
				var errorCode = json["error"]?["code"]?.Value<int>() ?? 0;
				StatusMessage = GetAuthErrorMessage(errorCode);
				op.AddUpdate("login_error", errorCode.ToString());
				return false;
			}
		}
		catch (Exception ex)
		{
			ex.TrackError();
			op.AddUpdate("login_exception", ex.Message);
			// Network errors, the 30-second timeout and non-JSON replies all end up here and count
			// as a failed login.
			StatusMessage = $"Connection failed: {ex.Message}";
			return false;
		}
	}

	async Task LogoutAsync()
	{
		try
		{
			if (_sessionId.IsNotEmptyItems())
			{
				var url = BuildApiUrl("SYNO.API.Auth", "logout", 1, new Dictionary<string, string>
				{
					{ "session", "DownloadStation" }
				});

				await httpClient.GetStringAsync(url);
				// The id is cleared only after the logout request completes. If it throws,
				// _sessionId is kept even though the caller still marks the page disconnected.
				_sessionId = null;
			}
		}
		catch (Exception ex)
		{
			ex.TrackError();
		}
	}

	async Task<List<DownloadTaskItem>> GetTaskListAsync()
	{
		using var op = customEvent.StartOp(nameof(DownloadStationForSynologyPageViewModel) + "_" + nameof(GetTaskListAsync));
		try
		{
			var url = BuildApiUrl("SYNO.DownloadStation.Task", "list", 1, new Dictionary<string, string>
			{
				{ "additional", "detail,transfer,file" }
			});

			var response = await httpClient.GetStringAsync(url);
			var json = JObject.Parse(response);

			if (json["success"]?.Value<bool>() == true)
			{
				var taskList = new List<DownloadTaskItem>();
				// The task list is read from data.tasks. A missing or non-array value gives an
				// empty list rather than an error.
				var tasks = json["data"]?["tasks"] as JArray;

				if (tasks != null)
				{
					foreach (var task in tasks)
					{
						var item = new DownloadTaskItem
						{
							Id = task["id"]?.Value<string>() ?? "",
							Title = task["title"]?.Value<string>() ?? "Unknown",
							Status = task["status"]?.Value<string>() ?? "unknown"
						};

						// Additional info
						var additional = task["additional"];
						if (additional != null)
						{
							var detail = additional["detail"];
							var transfer = additional["transfer"];

							if (detail != null)
							{
								item.SizeTotal = detail["total_size"]?.Value<long>() ?? 0;
							}

							if (transfer != null)
							{
								item.SizeDownloaded = transfer["size_downloaded"]?.Value<long>() ?? 0;
								item.SpeedDownload = transfer["speed_download"]?.Value<long>() ?? 0;
							}
						}

						// Calculate progress
						if (item.SizeTotal > 0)
						{
							// Progress is a percentage, e.g. 536870912 of 1073741824 bytes gives
							// 50. When the total size is 0 or unknown, Progress stays at its
							// default.
							item.Progress = ((double)item.SizeDownloaded / item.SizeTotal) * 100;
						}

						// Format speed and size
						item.DownloadSpeed = FormatSpeed(item.SpeedDownload);
						item.SizeInfo = $"{FormatSize(item.SizeDownloaded)} / {FormatSize(item.SizeTotal)}";

						taskList.Add(item);
					}
				}

				op.AddUpdate("tasks_count", taskList.Count.ToString());
				return taskList;
			}
			else
			{
				var errorCode = json["error"]?["code"]?.Value<int>() ?? 0;
				op.AddUpdate("list_error", errorCode.ToString());
				// A failed call returns an empty list. RefreshTasksAsync cannot tell this from a
				// NAS with no tasks, so it clears the shown list.
				return new List<DownloadTaskItem>();
			}
		}
		catch (Exception ex)
		{
			ex.TrackError();
			op.AddUpdate("list_exception", ex.Message);
			return new List<DownloadTaskItem>();
		}
	}

	async Task<bool> CreateTaskAsync(string uri)
	{
		using var op = customEvent.StartOp(nameof(DownloadStationForSynologyPageViewModel) + "_" + nameof(CreateTaskAsync));
		try
		{
			// Each call overwrites StatusMessage, so after a batch of URLs the text reflects the
			// last URL tried unless the caller replaces it.
			StatusMessage = "Adding download...";

			// The download URI is passed as an encoded query value on a GET request.
			var url = BuildApiUrl("SYNO.DownloadStation.Task", "create", 1, new Dictionary<string, string>
			{
				{ "uri", uri }
			});

			var response = await httpClient.GetStringAsync(url);
			var json = JObject.Parse(response);

			if (json["success"]?.Value<bool>() == true)
			{
				StatusMessage = "Download added successfully";
				op.AddUpdate("create_success", "true");
				return true;
			}
			else
			{
				var errorCode = json["error"]?["code"]?.Value<int>() ?? 0;
				StatusMessage = GetTaskErrorMessage(errorCode);
				op.AddUpdate("create_error", errorCode.ToString());
				return false;
			}
		}
		catch (Exception ex)
		{
			ex.TrackError();
			op.AddUpdate("create_exception", ex.Message);
			StatusMessage = $"Failed to add download: {ex.Message}";
			return false;
		}
	}

	async Task<bool> PauseTaskAsync(string taskId)
	{
		try
		{
			var url = BuildApiUrl("SYNO.DownloadStation.Task", "pause", 1, new Dictionary<string, string>
			{
				{ "id", taskId }
			});

			var response = await httpClient.GetStringAsync(url);
			var json = JObject.Parse(response);
			// These wrappers report only true or false and leave StatusMessage alone; the command
			// handlers write the user-facing text.
			return json["success"]?.Value<bool>() == true;
		}
		catch (Exception ex)
		{
			ex.TrackError();
			return false;
		}
	}

	async Task<bool> ResumeTaskAsync(string taskId)
	{
		try
		{
			var url = BuildApiUrl("SYNO.DownloadStation.Task", "resume", 1, new Dictionary<string, string>
			{
				{ "id", taskId }
			});

			var response = await httpClient.GetStringAsync(url);
			var json = JObject.Parse(response);
			return json["success"]?.Value<bool>() == true;
		}
		catch (Exception ex)
		{
			ex.TrackError();
			return false;
		}
	}

	async Task<bool> DeleteTaskAsync(string taskId)
	{
		try
		{
			var url = BuildApiUrl("SYNO.DownloadStation.Task", "delete", 1, new Dictionary<string, string>
			{
				{ "id", taskId },
				{ "force_complete", "false" }
			});

			var response = await httpClient.GetStringAsync(url);
			var json = JObject.Parse(response);
			return json["success"]?.Value<bool>() == true;
		}
		catch (Exception ex)
		{
			ex.TrackError();
			return false;
		}
	}

	#endregion

	#region Command Handlers

	async Task ExecuteConnectAsync()
	{
		using var op = customEvent.StartOp(nameof(DownloadStationForSynologyPageViewModel) + "_" + nameof(ExecuteConnectAsync));
		using var busy = MakeBusy();
		try
		{
			// The command acts as a toggle: it logs out when connected and logs in otherwise,
			// matching ConnectButtonText.
			if (IsConnected)
			{
				// Disconnect
						await LogoutAsync();
				IsConnected = false;
				ConnectionStatus = "Disconnected";
				StatusMessage = "Disconnected from NAS";
				// The timer is stopped before the list is cleared, so no later tick can refill
				// Downloads after a disconnect.
				StopRefreshTimer();
				Downloads.Clear();
				op.AddUpdate("action", "disconnect");
				return;
			}

			// Validate inputs
			if (NasAddress.IsEmptyItems())
			{
				StatusMessage = "Please enter NAS address";
				return;
			}

			if (Username.IsEmptyItems())
			{
				StatusMessage = "Please enter username";
				return;
			}

			// Connect
			var success = await LoginAsync();

			if (success)
			{
				IsConnected = true;
				ConnectionStatus = $"Connected to {NasAddress}";
				StatusMessage = "Connected successfully";

				// Load initial data
						await RefreshTasksAsync();

				// Start refresh timer
				StartRefreshTimer();

				op.AddUpdate("action", "connect_success");
			}
			else
			{
				op.AddUpdate("action", "connect_failed");
			}
		}
		catch (Exception ex)
		{
			ex.TrackError();
			op.AddUpdate("error", ex.Message);
			StatusMessage = $"Error: {ex.Message}";
		}
	}

	async Task ExecuteAddDownloadAsync()
	{
		using var op = customEvent.StartOp(nameof(DownloadStationForSynologyPageViewModel) + "_" + nameof(ExecuteAddDownloadAsync));
		using var busy = MakeBusy();
		try
		{
			if (DownloadUrl.IsEmptyItems())
			{
				StatusMessage = "Please enter a URL";
				return;
			}

			// Split by newlines for multiple URLs
			var urls = DownloadUrl.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(u => u.Trim())
				.Where(u => u.IsNotEmptyItems())
				.ToList();

			int successCount = 0;
			// URLs are submitted one at a time, in order. A failure only lowers successCount and
			// does not stop the loop.
			foreach (var url in urls)
			{
				if (await CreateTaskAsync(url))
					successCount++;
			}

			// If at least one URL succeeds, the whole input box is cleared, including lines that
			// failed. If none succeed, the input and the last error message remain.
			if (successCount > 0)
			{
				DownloadUrl = "";
				StatusMessage = $"Added {successCount} download(s)";
				await RefreshTasksAsync();
			}

			op.AddUpdate("urls_added", successCount.ToString());
		}
		catch (Exception ex)
		{
			ex.TrackError();
			op.AddUpdate("error", ex.Message);
			StatusMessage = $"Error adding download: {ex.Message}";
		}
	}

	async Task ExecuteRefreshAsync()
	{
		using var busy = MakeBusy();
		await RefreshTasksAsync();
	}

	async Task ExecutePauseResumeAsync(DownloadTaskItem item)
	{
		if (item == null) return;

		using var busy = MakeBusy();
		try
		{
			bool success;
			// Only the exact status "downloading" is paused. Every other status, including
			// "unknown" from the list mapping, sends a resume request.
			if (item.Status == "downloading")
			{
				success = await PauseTaskAsync(item.Id);
				StatusMessage = success ? "Download paused" : "Failed to pause download";
			}
			else
			{
				success = await ResumeTaskAsync(item.Id);
				StatusMessage = success ? "Download resumed" : "Failed to resume download";
			}

			if (success)
				await RefreshTasksAsync();
		}
		catch (Exception ex)
		{
			ex.TrackError();
			StatusMessage = $"Error: {ex.Message}";
		}
	}

	async Task ExecuteDeleteDownloadAsync(DownloadTaskItem item)
	{
		if (item == null) return;

		using var busy = MakeBusy();
		try
		{
			var success = await DeleteTaskAsync(item.Id);
			if (success)
			{
				StatusMessage = "Download deleted";
				await RefreshTasksAsync();
			}
			else
			{
				StatusMessage = "Failed to delete download";
			}
		}
		catch (Exception ex)
		{
			ex.TrackError();
			StatusMessage = $"Error deleting: {ex.Message}";
		}
	}

	#endregion

	/// <summary>
	/// Fetches the list, then replaces the contents of the existing Downloads collection on the UI
	/// thread. Views bound to Downloads therefore keep the same instance, and the commands and the
	/// timer can all call this method.
	/// </summary>
	async Task RefreshTasksAsync()
	{
		try
		{
			var tasks = await GetTaskListAsync();

			RunAtUI(() =>
			{
				Downloads.Clear();
				foreach (var task in tasks)
				{
					Downloads.Add(task);
				}

				// Update stats
				var totalSpeed = tasks.Sum(t => t.SpeedDownload);
				var activeCount = tasks.Count(t => t.Status == "downloading");

				TotalDownloadSpeed = FormatSpeed(totalSpeed);
				ActiveDownloadsCount = $"{activeCount} active";
				// Clear and Add do not raise HasNoDownloads themselves, so it is raised here once
				// the collection has been rebuilt.
				RaisePropertyChanged(nameof(HasNoDownloads));
			});
		}
		catch (Exception ex)
		{
			ex.TrackError();
		}
	}

	void StartRefreshTimer()
	{
		if (_refreshTimer != null)
			return;

		_refreshTimer = new DispatcherTimer();
		_refreshTimer.Interval = TimeSpan.FromSeconds(3);
		_refreshTimer.Tick += RefreshTimerTick;
		_refreshTimer.Start();
	}

	/// <summary>
	/// async void is required for an event handler. Ticks do nothing while disconnected or while
	/// IsBusy is true.
	/// </summary>
	async void RefreshTimerTick(object? sender, object e)
	{
		if (IsConnected && !IsBusy)
			await RefreshTasksAsync();
	}

	/// <summary>
	/// Also detaches the Tick handler and drops the timer, so a later StartRefreshTimer builds a
	/// fresh one.
	/// </summary>
	public void StopRefreshTimer()
	{
		if (_refreshTimer != null)
		{
			_refreshTimer.Stop();
			_refreshTimer.Tick -= RefreshTimerTick;
			_refreshTimer = null;
		}
	}

	#region Helper Methods

	/// <summary>
	/// Uses 1024-based units. For example, 1536 gives "1.5 KB", 3221225472 gives "3.00 GB", and
	/// anything under 1024 is shown in whole bytes.
	/// </summary>
	string FormatSize(long bytes)
	{
		if (bytes < 1024) return $"{bytes} B";
		if (bytes < 1024 * 1024) return $"{bytes / 1024.0:F1} KB";
		if (bytes < 1024L * 1024 * 1024) return $"{bytes / (1024.0 * 1024):F1} MB";
		return $"{bytes / (1024.0 * 1024 * 1024):F2} GB";
	}

	/// <summary>
	/// Tops out at MB/s, so 2147483648 bytes per second appears as "2048.0 MB/s".
	/// </summary>
	string FormatSpeed(long bytesPerSecond)
	{
		if (bytesPerSecond < 1024) return $"{bytesPerSecond} B/s";
		if (bytesPerSecond < 1024 * 1024) return $"{bytesPerSecond / 1024.0:F1} KB/s";
		return $"{bytesPerSecond / (1024.0 * 1024):F1} MB/s";
	}

	string GetAuthErrorMessage(int errorCode)
	{
		// Maps the error code from a failed login reply to status text. Any unmapped code,
		// including the fallback 0, shows the raw number.
		return errorCode switch
		{
			400 => "Invalid username or password",
			401 => "Account disabled",
			402 => "Permission denied",
			403 => "2-factor authentication required",
			404 => "2-factor authentication failed",
			406 => "OTP code enforced",
			407 => "Max tries reached",
			_ => $"Authentication failed (code: {errorCode})"
		};
	}

	string GetTaskErrorMessage(int errorCode)
	{
		// Used only by CreateTaskAsync; pause, resume and delete failures get fixed messages from
		// their handlers instead.
		return errorCode switch
		{
			400 => "Invalid task",
			401 => "Unknown task type",
			402 => "Invalid destination",
			403 => "Destination does not exist",
			404 => "Invalid task ID",
			405 => "Invalid task action",
			_ => $"Task operation failed (code: {errorCode})"
		};
	}

	/// <summary>
	/// Called from each connection setter and writes all five values every time, not only the one
	/// that changed. Failures are tracked and swallowed.
	/// </summary>
	void SaveSettings()
	{
		try
		{
			AppGlobalSettings.DSFSProtocol = Protocol;
			AppGlobalSettings.DSFSNasAddress = NasAddress;
			AppGlobalSettings.DSFSPort = Port;
			AppGlobalSettings.DSFSUsername = Username;
			AppGlobalSettings.DSFSPassword = Password;
		}
		catch (Exception ex)
		{
			ex.TrackError();
		}
	}

	/// <summary>
	/// Writes the backing fields directly so loading does not go back through the setters. That
	/// avoids SaveSettings writes and the Protocol setter's port swap. Exceptions are swallowed, so
	/// any fields assigned before a failure keep their new values.
	/// </summary>
	void LoadSettings()
	{
		try
		{
			_protocol = AppGlobalSettings.DSFSProtocol ?? "http";
			_nasAddress = AppGlobalSettings.DSFSNasAddress ?? "";
			_port = AppGlobalSettings.DSFSPort;
			_username = AppGlobalSettings.DSFSUsername ?? "";
			_password = AppGlobalSettings.DSFSPassword ?? "";

			RaisePropertyChanged(nameof(Protocol));
			RaisePropertyChanged(nameof(NasAddress));
			RaisePropertyChanged(nameof(Port));
			RaisePropertyChanged(nameof(Username));
			RaisePropertyChanged(nameof(Password));
		}
		catch { }
	}

	#endregion

	/// <summary>
	/// Settings have to be loaded before the credential check below, since that check reads the
	/// properties LoadSettings fills.
	/// </summary>
	public override async Task LoadAsync()
	{
		using var op = customEvent.StartOp(nameof(DownloadStationForSynologyPageViewModel) + "_" + nameof(LoadAsync));
		try
		{
			StatusMessage = "Loading settings...";

			// Load saved settings
			LoadSettings();

			// If all credentials are saved, automatically try to connect
			if (NasAddress.IsNotEmptyItems() && Username.IsNotEmptyItems() && Password.IsNotEmptyItems())
			{
				StatusMessage = "Auto-connecting...";
				op.AddUpdate("auto_connect", "attempting");

				// Small delay to let UI settle
				await Task.Delay(500);

				// Auto-connect
				await ExecuteConnectAsync();

				if (IsConnected)
				{
					op.AddUpdate("auto_connect", "success");
				}
				else
				{
					op.AddUpdate("auto_connect", "failed");
				}
			}
			else
			{
				StatusMessage = "Ready to connect";
				op.AddUpdate("load_complete", "true");
			}
		}
		catch (Exception ex)
		{
			ex.TrackError();
			op.AddUpdate("error", ex.Message);
			StatusMessage = $"Error loading: {ex.Message}";
		}
	}
}
