/*
 * Drives a page where the user picks a local video, sends it to a remote endpoint with a target
 * frame rate and quality, previews the original and returned videos, and saves or copies the
 * result. Commands built in InitCommands route into LoadVideoFile, EnhanceVideoFrameRateAsync,
 * SaveEnhancedVideoAsync, CopyEnhancedVideoAsync and Reset. An enhancement run stores the raw
 * bytes in a cache under keys built from SessionId, then posts the session id and settings, and
 * expects video bytes back. Those bytes go to a temp file whose path Save and Copy reuse.
 * SessionId, the two MediaPlayer instances and that path are the shared state, renewed on load and
 * cleared by Reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Windows.ApplicationModel.DataTransfer;
using Windows.Media.Playback;
using Windows.Media.Core;
using Windows.Storage;
using Windows.Storage.Pickers;
using WhisperUI.Services;

namespace WhisperUI;

[Singleton]
public class AIVideoFrameRateEnhancherPageViewModel : ViewModelBase
{
	/// <summary>
	/// Read on every use, so a changed host setting applies to the next request; TrimEnd keeps a
	/// host configured with a trailing slash from producing a doubled slash before the api path.
	/// The query already holds one parameter, so more are appended with &amp;.
	/// </summary>
	private static string API_ENDPOINT => AppGlobalSettings.AIVideoFrameRateEnhancherHost.TrimEnd('/') + "/api/AIVideo/Generate?app=enhanceframerate";
	/// <summary>
	/// 1200 seconds, used both as the HttpClient timeout and as the timeoutSeconds query value sent
	/// to the server.
	/// </summary>
	private const int DEFAULT_TIMEOUT_SECONDS = 20 * 60; // 20 minutes

	readonly ICustomEvent customEvent;
	/// <summary>
	/// Replaced on each enhancement run; CancelCommand cancels whichever one is current, and its ?.
	/// call tolerates null before the first run.
	/// </summary>
	private CancellationTokenSource _cancellationTokenSource;
	/// <summary>
	/// Temp-file path of the last successful result; Save and Copy return early while it is null or
	/// the file is gone.
	/// </summary>
	private string _enhancedVideoPath;
	private string _originalVideoPath;
	private MediaPlayer _originalMediaPlayer;
	private MediaPlayer _enhancedMediaPlayer;
	private string _sessionId;

	/// <summary>
	/// Supplies the XamlRoot for every dialog and is invoked without a null check, so the view must
	/// set it before any command can show a dialog.
	/// </summary>
	public Func<Microsoft.UI.Xaml.XamlRoot> GetXamlRootCallback;
	public string SessionId
	{
		get => _sessionId;
		set => Set(ref _sessionId, value);
	}
	public IRelativeProgressBar RelativeProgress { get; set; }
	public ReportAIControl ReportAI { get; set; }
	/// <summary>
	/// Hands a player to the view: true marks the original-video player, false the enhanced one,
	/// and a null player clears that slot.
	/// </summary>
	public Action<MediaPlayer, bool> SetMediaPlayerCallback { get; set; }
	public SimpleCommand BrowseVideoCommand;
	public SimpleCommand EnhanceCommand;
	public SimpleCommand CancelCommand;
	public SimpleCommand SaveVideoCommand;
	public SimpleCommand CopyVideoCommand;
	public SimpleCommand ResetCommand;

	private string _videoPath;

	public string VideoPath
	{
		get => _videoPath;
		set => Set(ref _videoPath, value);
	}

	/// <summary>
	/// Index into the FPS options 30, 60, 120, 144 (valid 0..3); the default 1 selects 60.
	/// </summary>
	private int _selectedFPSIndex = 1;
	public int SelectedFPSIndex
	{
		get => _selectedFPSIndex;
		set => Set(ref _selectedFPSIndex, value);
	}

	/// <summary>
	/// Index into fast, balanced, high (valid 0..2); the default 1 selects balanced.
	/// </summary>
	private int _selectedQualityIndex = 1;
	public int SelectedQualityIndex
	{
		get => _selectedQualityIndex;
		set => Set(ref _selectedQualityIndex, value);
	}

	private bool _hasOriginalVideo;
	public bool HasOriginalVideo
	{
		get => _hasOriginalVideo;
		set => Set(ref _hasOriginalVideo, value);
	}

	private bool _hasEnhancedVideo;
	public bool HasEnhancedVideo
	{
		get => _hasEnhancedVideo;
		set => Set(ref _hasEnhancedVideo, value);
	}

	// Computed properties
	public bool CanEnhance => !IsBusy && !string.IsNullOrWhiteSpace(VideoPath) && File.Exists(VideoPath);

	private string _statusText = Extension.Translate("AIVideoFrameRateEnhancher_Ready").IfEmptyUse("Ready to enhance video frame rate");
	public string StatusText
	{
		get => _statusText;
		set => Set(ref _statusText, value);
	}

	public AIVideoFrameRateEnhancherPageViewModel(ICustomEvent customEvent)
	{
		this.customEvent = customEvent;
		UseLocalDispather = true;
		SessionId = Guid.NewGuid().ToString();
		InitCommands();

		// Refresh CanEnhance when the video path or busy state changes
		this.PropertyChanged += (s, e) =>
		{
			// CanEnhance has no backing field, so bindings re-read it only when this handler
			// raises it; File.Exists is not watched, so a deleted file is noticed only on the next
			// VideoPath or IsBusy change.
			if (e.PropertyName == nameof(VideoPath) || e.PropertyName == nameof(IsBusy))
			{
				RaisePropertyChanged(nameof(CanEnhance));
			}
		};
	}

	private void InitCommands()
	{
		BrowseVideoCommand = new SimpleCommand(async _ =>
		{
			using var op = customEvent.StartOp(nameof(AIVideoFrameRateEnhancherPageViewModel) + "_" + nameof(BrowseVideoCommand));
			try
			{
				var picker = new FileOpenPicker
				{
					SuggestedStartLocation = PickerLocationId.VideosLibrary,
					FileTypeFilter = { ".mp4", ".avi", ".mov", ".mkv", ".wmv" }
				};
				GlobalApp.Initialize(picker);

				var file = await picker.PickSingleFileAsync();
				// A dismissed picker returns null, which leaves the current video untouched.
				if (file != null)
				{
					await LoadVideoFile(file);
				}
			}
			catch (Exception ex)
			{
				customEvent.TrackError(ex);
				await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(), "AIVideoFrameRateEnhancher_ErrorTitle".Translate(), ex.Message);
			}
		});

		EnhanceCommand = new SimpleCommand(async _ =>
		{
			using var op = customEvent.StartOp(nameof(AIVideoFrameRateEnhancherPageViewModel) + "_" + nameof(EnhanceCommand));

			// The same command serves as a stop button: invoking it while a run is busy cancels
			// that run instead of starting another.
			if (IsBusy)
			{
				// Cancel current operation
				CancelCommand?.Execute(null);
				return;
			}

			if (string.IsNullOrWhiteSpace(VideoPath) || !File.Exists(VideoPath))
			{
				await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(), "AIVideoFrameRateEnhancher_ErrorTitle".Translate(), Extension.Translate("AIVideoFrameRateEnhancher_NoVideo"));
				return;
			}

			await EnhanceVideoFrameRateAsync();
		});

		CancelCommand = new SimpleCommand(_ =>
		{
			_cancellationTokenSource?.Cancel();
			// Stops the progress bar at once; the running task also stops it in its finally block
			// when the cancellation surfaces.
			RelativeProgress?.Stop();
		});

		SaveVideoCommand = new SimpleCommand(async _ =>
		{
			using var op = customEvent.StartOp(nameof(AIVideoFrameRateEnhancherPageViewModel) + "_" + nameof(SaveVideoCommand));
			await SaveEnhancedVideoAsync();
		});

		CopyVideoCommand = new SimpleCommand(async _ =>
		{
			using var op = customEvent.StartOp(nameof(AIVideoFrameRateEnhancherPageViewModel) + "_" + nameof(CopyVideoCommand));
			await CopyEnhancedVideoAsync();
		});

		ResetCommand = new SimpleCommand(_ =>
		{
			using var op = customEvent.StartOp(nameof(AIVideoFrameRateEnhancherPageViewModel) + "_" + nameof(ResetCommand));
			Reset();
		});
	}

	private async Task LoadVideoFile(Windows.Storage.StorageFile file)
	{
		try
		{
			using (MakeBusy())
			{
				VideoPath = file.Path;
				_originalVideoPath = file.Path;
				// Each loaded file gets a fresh session id, so its cache keys and request Key
				// differ from a previous file's.
				SessionId = Guid.NewGuid().ToString();

				// Create media source and player for original video
				var mediaSource = MediaSource.CreateFromStorageFile(file);
				// The original player is created once and reused; only its Source changes per
				// file.
				if (_originalMediaPlayer == null)
				{
					_originalMediaPlayer = new MediaPlayer();
				}
				_originalMediaPlayer.Source = mediaSource;

				SetMediaPlayerCallback?.Invoke(_originalMediaPlayer, true);

				HasOriginalVideo = true;
				// A result from the previous file no longer matches this input, so the enhanced
				// flag is cleared, though _enhancedVideoPath still names the old temp file.
				HasEnhancedVideo = false;
				StatusText = Extension.Translate("AIVideoFrameRateEnhancher_VideoLoaded").IfEmptyUse("Video loaded. Ready to enhance frame rate.");
			}
		}
		catch (Exception ex)
		{
			customEvent.TrackError(ex);
			// Clearing VideoPath also drops CanEnhance through the PropertyChanged handler.
			VideoPath = string.Empty;
			HasOriginalVideo = false;
			await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(), Extension.Translate("AIVideoFrameRateEnhancher_ErrorTitle"), ex.Message);
		}
	}

	private async Task EnhanceVideoFrameRateAsync()
	{
		var targetFPSOptions = new[] { "30", "60", "120", "144" };
		var qualityOptions = new[] { "fast", "balanced", "high" };

		// With the default indexes 1 and 1 this yields "60" and "balanced". These lookups run
		// before the try block, so an index outside the arrays throws out of the method instead of
		// reaching the catch handlers.
		var targetFPS = targetFPSOptions[SelectedFPSIndex];
		var quality = qualityOptions[SelectedQualityIndex];

		// Prepare dict for tracking
		var dict = new Dictionary<string, string>
		{
			["VideoPath"] = VideoPath,
			["TargetFPS"] = targetFPS,
			["Quality"] = quality,
			["SessionId"] = SessionId
		};

		using (MakeBusy())
		{
			try
			{
				HasEnhancedVideo = false;
				RelativeProgress?.Start();
				StatusText = Extension.Translate("AIVideoFrameRateEnhancher_Enhancing").IfEmptyUse($"Enhancing video to {targetFPS} FPS...");
				// Its token covers the file read, the POST and the temp-file write, but not the
				// token fetch or the two cache writes.
				_cancellationTokenSource = new CancellationTokenSource();

				var token = await IxreVikApiTokenService.GetApiTokenAsync();
				// A null or empty token ends the run through the general catch, which logs it and
				// shows an error dialog.
				if (string.IsNullOrEmpty(token))
				{
					throw new InvalidOperationException("Failed to obtain API token");
				}

				using var httpClient = new HttpClient();
				// When this timeout elapses HttpClient throws TaskCanceledException, a subclass of
				// OperationCanceledException, so a timeout lands in the cancelled branch rather
				// than the error branch.
				httpClient.Timeout = TimeSpan.FromSeconds(DEFAULT_TIMEOUT_SECONDS);
				httpClient.DefaultRequestHeaders.Authorization =
					new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

				// Upload video to cache for backend processing
				var gCPGlobalCache = new GCPGlobalCache();
				var cachedFinder = MoviesFinder.FinderServiceX.Create();
				var videoBytes = await File.ReadAllBytesAsync(VideoPath, _cancellationTokenSource.Token);
				// The file key joins the session id with a new GUID in N format (32 hex digits, no
				// dashes), so each run in a session writes a distinct entry, kept for one day.
				var videoCacheKey = $"IXREVIK_AIVideoEnhanceFrameRate_FILE_{SessionId}_{Guid.NewGuid():N}";
				await gCPGlobalCache.SetValueAsync(videoCacheKey, videoBytes, TimeSpan.FromDays(1));

				var videoMetaData = new { Files = new[] { new { CacheKey = videoCacheKey, FileName = Path.GetFileName(VideoPath) } } };
				// The metadata key uses only the session id, so a repeated run in the same session
				// overwrites it; that same session id is sent below as the request Key.
				var videoMetaKey = $"IXREVIK_AIVideoEnhanceFrameRate_MetadataINPUT_{SessionId}";
				await cachedFinder.SetValueAsync(videoMetaKey, videoMetaData.ToJSONString());

				// Call backend API
				var request = new
				{
					Key = SessionId,
					Value = $"targetFPS={targetFPS};quality={quality}"
				};

				// With the defaults the body is {"Key":"<session
				// id>","Value":"targetFPS=60;quality=balanced"}.
				var json = System.Text.Json.JsonSerializer.Serialize(request);
				var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");

				var response = await httpClient.PostAsync(
					$"{API_ENDPOINT}&timeoutSeconds={DEFAULT_TIMEOUT_SECONDS}",
					content,
					_cancellationTokenSource.Token);

				// The response body goes into the exception message, which the general catch logs
				// and shows to the user.
				if (!response.IsSuccessStatusCode)
				{
					var responseContent = await response.Content.ReadAsStringAsync();
					throw new Exception($"API returned {response.StatusCode}: {responseContent}");
				}

				// Handle response based on content type
				var contentType = response.Content.Headers.ContentType?.MediaType;
				if (contentType?.StartsWith("video/") == true)
				{
					// Response is raw video bytes
					var enhancedVideoBytes = await response.Content.ReadAsByteArrayAsync();

					// Save enhanced video temporarily
					var tempVideoPath = Path.Combine(Path.GetTempPath(), $"aivideoframerate_{Guid.NewGuid()}_enhanced.mp4");

					// A GUID in the temp file name keeps runs from overwriting each other's
					// output; the .mp4 extension is fixed whatever video subtype was returned.
					await File.WriteAllBytesAsync(tempVideoPath, enhancedVideoBytes, _cancellationTokenSource.Token);
					_enhancedVideoPath = tempVideoPath;

					// The preview is loaded on the UI thread without being awaited, so the flag
					// and status below are set before the player has its source.
					IOC.RunAtUI(async () =>
					{
						// Load enhanced video for preview
						var mediaSource = MediaSource.CreateFromStorageFile(
							await Windows.Storage.StorageFile.GetFileFromPathAsync(tempVideoPath));

						if (_enhancedMediaPlayer == null)
						{
							_enhancedMediaPlayer = new MediaPlayer();
						}
						_enhancedMediaPlayer.Source = mediaSource;

						// Notify about enhanced video media player
						SetMediaPlayerCallback?.Invoke(_enhancedMediaPlayer, false);
					});

					HasEnhancedVideo = true;
					StatusText = Extension.Translate("AIVideoFrameRateEnhancher_CompletedSuccessfully").IfEmptyUse($"Frame rate enhanced to {targetFPS} FPS successfully");
					// Success fields join the request fields already in dict; TargetFPS and
					// Quality are rewritten with the same values.
					dict["Success"] = "true";
					dict["EnhancedVideoSize"] = enhancedVideoBytes.Length.ToString();
					dict["TargetFPS"] = targetFPS;
					dict["Quality"] = quality;
				}
				else
				{
					// Unexpected response format
					var responseContent = await response.Content.ReadAsStringAsync();
					throw new Exception($"Unexpected response type: {contentType}. Response: {responseContent}");
				}
			}
			catch (OperationCanceledException)
			{
				// Reached on user cancellation and on HttpClient timeout; no dialog is shown here.
				StatusText = Extension.Translate("AIVideoFrameRateEnhancher_Cancelled").IfEmptyUse("Enhancement cancelled");
				dict["Cancelled"] = "true";
			}
			catch (Exception ex)
			{
				customEvent.TrackError(ex);
				StatusText = $"Error: {ex.Message}";
				dict["Error"] = ex.Message;
				// The dialog is posted to the UI thread without waiting, so the finally block and
				// the end of the busy scope do not wait for the user to close it.
				IOC.RunAtUI(async () =>
				{
					await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(), Extension.Translate("AIVideoFrameRateEnhancher_ErrorTitle"), ex.Message);
				});
			}
			finally
			{
				// Runs on success, cancellation and error alike, so the progress bar stops and one
				// telemetry event is sent per run that reaches the try.
				RelativeProgress?.Stop();

				// Log the operation
				customEvent.TrackEvent("AIVideoFrameRateEnhancher_Enhance", dict);
			}
		}
	}

	private async Task SaveEnhancedVideoAsync()
	{
		// Invoking Save before any successful run returns silently.
		if (string.IsNullOrEmpty(_enhancedVideoPath) || !File.Exists(_enhancedVideoPath))
		{
			return;
		}

		try
		{
			// The suggested name stamps local time as yyyyMMdd_HHmmss, so successive saves default
			// to different names.
			var picker = new FileSavePicker
			{
				SuggestedFileName = $"AIVideoFrameRateEnhancher_{DateTime.Now:yyyyMMdd_HHmmss}.mp4"
			};
			picker.FileTypeChoices.Add("MP4 Video", new List<string> { ".mp4" });

			GlobalApp.Initialize(picker);

			var file = await picker.PickSaveFileAsync();
			if (file != null)
			{
				var resultFile = await Windows.Storage.StorageFile.GetFileFromPathAsync(_enhancedVideoPath);
				// Copies the temp result over the chosen file; the temp file stays in place, so it
				// can be saved or copied again.
				await resultFile.CopyAndReplaceAsync(file);

				StatusText = Extension.Translate("AIVideoFrameRateEnhancher_VideoSaved").IfEmptyUse("Enhanced video saved successfully");
				await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(), Extension.Translate("AIVideoFrameRateEnhancher_TaskCompleted"), file.Name);
			}
		}
		catch (Exception ex)
		{
			customEvent.TrackError(ex);
			await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(), Extension.Translate("AIVideoFrameRateEnhancher_ErrorTitle"), ex.Message);
		}
	}

	private async Task CopyEnhancedVideoAsync()
	{
		if (string.IsNullOrEmpty(_enhancedVideoPath) || !File.Exists(_enhancedVideoPath))
		{
			return;
		}

		try
		{
			var dataPackage = new DataPackage();
			var file = await Windows.Storage.StorageFile.GetFileFromPathAsync(_enhancedVideoPath);
			dataPackage.SetStorageItems(new[] { file });
			// The clipboard holds the temp file as a storage item, not its bytes, so pasting needs
			// that file to still exist.
			Clipboard.SetContent(dataPackage);
			await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(), Extension.Translate("AIVideoFrameRateEnhancher_TaskCompleted"), Extension.Translate("AIVideoFrameRateEnhancher_Copied"));
		}
		catch (Exception ex)
		{
			// Copy failures are only tracked; unlike Save, no dialog is shown.
			customEvent.TrackError(ex);
		}
	}

	private void Reset()
	{
		VideoPath = string.Empty;
		_originalVideoPath = null;
		_enhancedVideoPath = null;
		HasOriginalVideo = false;
		HasEnhancedVideo = false;
		// A fresh session id keeps the next run's cache keys apart from the cleared video's.
		SessionId = Guid.NewGuid().ToString();
		StatusText = Extension.Translate("AIVideoFrameRateEnhancher_Ready").IfEmptyUse("Ready to enhance video frame rate");

		// Clear media players
		if (_originalMediaPlayer != null)
		{
			// Source is cleared before the reference is dropped, and the view gets a null player;
			// when no player exists the callback is skipped.
			_originalMediaPlayer.Source = null;
			_originalMediaPlayer = null;
			SetMediaPlayerCallback?.Invoke(null, true);
		}

		if (_enhancedMediaPlayer != null)
		{
			_enhancedMediaPlayer.Source = null;
			_enhancedMediaPlayer = null;
			SetMediaPlayerCallback?.Invoke(null, false);
		}
	}

	public override async Task LoadAsync()
	{
		using (MakeBusy())
		{
			try
			{
				// Each page load starts a new session and restores the ready text, leaving any
				// loaded video and players as they were.
				SessionId = Guid.NewGuid().ToString();
				StatusText = Extension.Translate("AIVideoFrameRateEnhancher_Ready").IfEmptyUse("Ready to enhance video frame rate");
			}
			catch (Exception ex)
			{
				customEvent.TrackError(ex);
			}
		}
	}
}
