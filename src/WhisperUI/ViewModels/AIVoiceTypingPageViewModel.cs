using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Apps.ChatGPT.Services;
using dalnefen.Toolkit14;
using WhisperUI.HttpStartServers;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.Storage.Pickers;

namespace WhisperUI
{
	public class AIVoiceTypingPageViewModel : ViewModelBase
	{
		public static AIVoiceTypingPageViewModel Instance;

		private readonly ICustomEvent customEvent;
		private readonly IMediaPlayerInstance mediaPlayerInstance;
		private readonly IRecordClient recordClient;
		private readonly IListenClient listenClient;
		private CancellationTokenSource _cancellationTokenSource;
		private HotKeyHttpStartServerMini _hotkeyServer;
		public IRelativeProgressBar RelativeProgress { get; set; }
		public INavigation Navigation { get; }
		public IWindowAccessor WindowAccessor { get; }
		public SimpleCommand ToggleRecordingCommand { get; private set; }
		public SimpleCommand ClearTextCommand { get; private set; }
		public SimpleCommand CopyToClipboardCommand { get; private set; }
		public SimpleCommand SaveToFileCommand { get; private set; }
		public SimpleCommand ExportCommand { get; private set; }
		public SimpleCommand CorrectTextCommand { get; private set; }

		private string _transcribedText = string.Empty;
		public string TranscribedText
		{
			get => _transcribedText;
			set => Set(nameof(TranscribedText), ref _transcribedText, value);
		}

		private bool _isRecording;
		public bool IsRecording
		{
			get => _isRecording;
			set => Set(nameof(IsRecording), ref _isRecording, value);
		}

		private bool _isProcessing;
		public bool IsProcessing
		{
			get => _isProcessing;
			set => Set(nameof(IsProcessing), ref _isProcessing, value);
		}

		private bool _autoPunctuation = true;
		public bool AutoPunctuation
		{
			get => _autoPunctuation;
			set => Set(nameof(AutoPunctuation), ref _autoPunctuation, value);
		}

		private bool _autoCorrect;
		public bool AutoCorrect
		{
			get => _autoCorrect;
			set
			{
				Set(nameof(AutoCorrect), ref _autoCorrect, value);
				SettingService.Set("AutoCorrect", value);
			}
		}

		private bool _clearOnNewRecording;
		public bool ClearOnNewRecording
		{
			get => _clearOnNewRecording;
			set
			{
				Set(nameof(ClearOnNewRecording), ref _clearOnNewRecording, value);
				SettingService.Set("ClearOnNewRecording", value);
			}
		}

		private bool _autoCopyToClipboard;
		public bool AutoCopyToClipboard
		{
			get => _autoCopyToClipboard;
			set
			{
				Set(nameof(AutoCopyToClipboard), ref _autoCopyToClipboard, value);
				SettingService.Set("AutoCopyToClipboard", value);
			}
		}

		private bool _isCorrecting;
		public bool IsCorrecting
		{
			get => _isCorrecting;
			set
			{
				Set(nameof(IsCorrecting), ref _isCorrecting, value);
				RaisePropertyChanged(nameof(CorrectButtonText));
			}
		}

		public string CorrectButtonText => IsCorrecting ? LocalizationUI.AIVoiceTyping_Correcting.DisplayName : LocalizationUI.AIVoiceTyping_Correct.DisplayName;

		// FEATURE: Auto-Type (disabled - write to clipboard instead)
		private const bool FEATURE_AUTO_TYPE_ENABLED = false;
		public bool IsAutoTypeFeatureEnabled => FEATURE_AUTO_TYPE_ENABLED;
		private bool _autoTypeEnabled;
		public bool AutoTypeEnabled
		{
			get => _autoTypeEnabled;
			set
			{
				Set(nameof(AutoTypeEnabled), ref _autoTypeEnabled, value);
				AppGlobalSettings.AIVoiceTypingAutoTypeEnabled = value;
			}
		}

		private bool _recordingTriggeredByHotkey;
		private nint _targetWindow = IntPtr.Zero;


		private bool _hotkeyEnabled;
		public bool HotkeyEnabled
		{
			get => _hotkeyEnabled;
			set
			{
				Set(nameof(HotkeyEnabled), ref _hotkeyEnabled, value);
				AppGlobalSettings.AIVoiceTypingHotkeyEnabled = value;
				if (value)
				{
					_ = StartHotkeyServerAsync();
				}
				else
				{
					StopHotkeyServer();
				}
			}
		}

		private bool _hotkeyCtrl = true;
		public bool HotkeyCtrl
		{
			get => _hotkeyCtrl;
			set
			{
				Set(nameof(HotkeyCtrl), ref _hotkeyCtrl, value);
				AppGlobalSettings.AIVoiceTypingHotkeyCtrl = value;
				RestartHotkeyServerIfEnabled();
			}
		}

		private bool _hotkeyShift;
		public bool HotkeyShift
		{
			get => _hotkeyShift;
			set
			{
				Set(nameof(HotkeyShift), ref _hotkeyShift, value);
				AppGlobalSettings.AIVoiceTypingHotkeyShift = value;
				RestartHotkeyServerIfEnabled();
			}
		}

		private bool _hotkeyAlt = true;
		public bool HotkeyAlt
		{
			get => _hotkeyAlt;
			set
			{
				Set(nameof(HotkeyAlt), ref _hotkeyAlt, value);
				AppGlobalSettings.AIVoiceTypingHotkeyAlt = value;
				RestartHotkeyServerIfEnabled();
			}
		}

		private int _selectedKeyIndex;
		public int SelectedKeyIndex
		{
			get => _selectedKeyIndex;
			set
			{
				Set(nameof(SelectedKeyIndex), ref _selectedKeyIndex, value);
				AppGlobalSettings.AIVoiceTypingHotkeyKey = GetKeyCodeFromIndex(value);
				RestartHotkeyServerIfEnabled();
			}
		}

		public List<string> AvailableKeys { get; } = new List<string>
		{
			"A", "V", "R", "T", "Space",
			"F1", "F2", "F3", "F4", "F5", "F6", "F7", "F8", "F9", "F10", "F11", "F12"
		};

		public string HotkeyDisplayText => GetHotkeyDisplayText();

		private string GetHotkeyDisplayText()
		{
			var parts = new List<string>();
			if (HotkeyCtrl) parts.Add("Ctrl");
			if (HotkeyShift) parts.Add("Shift");
			if (HotkeyAlt) parts.Add("Alt");
			parts.Add(AvailableKeys[SelectedKeyIndex]);
			return string.Join(" + ", parts);
		}

		private int GetKeyCodeFromIndex(int index)
		{
			// Map index to keyCode
			return index switch
			{
				0 => 65,   // A
				1 => 86,   // V
				2 => 82,   // R
				3 => 84,   // T
				4 => 32,   // Space
				5 => 112,  // F1
				6 => 113,  // F2
				7 => 114,  // F3
				8 => 115,  // F4
				9 => 116,  // F5
				10 => 117, // F6
				11 => 118, // F7
				12 => 119, // F8
				13 => 120, // F9
				14 => 121, // F10
				15 => 122, // F11
				16 => 123, // F12
				_ => 65
			};
		}

		private int GetIndexFromKeyCode(int keyCode)
		{
			return keyCode switch
			{
				65 => 0,   // A
				86 => 1,   // V
				82 => 2,   // R
				84 => 3,   // T
				32 => 4,   // Space
				112 => 5,  // F1
				113 => 6,  // F2
				114 => 7,  // F3
				115 => 8,  // F4
				116 => 9,  // F5
				117 => 10, // F6
				118 => 11, // F7
				119 => 12, // F8
				120 => 13, // F9
				121 => 14, // F10
				122 => 15, // F11
				123 => 16, // F12
				_ => 0
			};
		}

		[DllImport("user32.dll")]
		static extern nint GetForegroundWindow();

		public AIVoiceTypingPageViewModel(
			INavigation navigation,
			ICustomEvent customEvent,
			IWindowAccessor windowAccessor,
			IMediaPlayerInstance mediaPlayerInstance,
			IRecordClient recordClient,
			IListenClient listenClient)
		{
			Instance = this;
			this.Navigation = navigation;
			this.customEvent = customEvent;
			this.WindowAccessor = windowAccessor;
			this.mediaPlayerInstance = mediaPlayerInstance;
			this.recordClient = recordClient ?? throw new ArgumentNullException(nameof(recordClient));
			this.listenClient = listenClient ?? throw new ArgumentNullException(nameof(listenClient));
			this.UseLocalDispather = true;

			InitializeCommands();
		}

		private void InitializeCommands()
		{
			ToggleRecordingCommand = new SimpleCommand(async _ =>
			{
				using var __ = customEvent.StartOp(nameof(AIVoiceTypingPageViewModel) + "_ToggleRecordingCommand");
				if (IsRecording)
				{
					await StopRecordingAsync();
				}
				else
				{
					await StartRecordingAsync();
				}
			});

			ClearTextCommand = new SimpleCommand(_ =>
			{
				using var __ = customEvent.StartOp(nameof(AIVoiceTypingPageViewModel) + "_ClearTextCommand");
				TranscribedText = string.Empty;
			});

			CopyToClipboardCommand = new SimpleCommand(async _ =>
			{
				using var __ = customEvent.StartOp(nameof(AIVoiceTypingPageViewModel) + "_CopyToClipboardCommand");
				if (!string.IsNullOrWhiteSpace(TranscribedText))
				{
					var dataPackage = new DataPackage();
					dataPackage.SetText(TranscribedText);
					Clipboard.SetContent(dataPackage);
					await ShowDialogAsync("Text copied to clipboard", null);
				}
			});

			SaveToFileCommand = new SimpleCommand(async _ =>
			{
				using var __ = customEvent.StartOp(nameof(AIVoiceTypingPageViewModel) + "_SaveToFileCommand");
				if (!string.IsNullOrWhiteSpace(TranscribedText))
				{
					var savePicker = new FileSavePicker
					{
						SuggestedStartLocation = PickerLocationId.DocumentsLibrary,
						SuggestedFileName = $"Transcription_{DateTime.Now:yyyyMMdd_HHmmss}"
					};
#if NETCOREAPP
					GlobalApp.Initialize(savePicker);
#endif
					savePicker.FileTypeChoices.Add("Text File", new List<string> { ".txt" });
					savePicker.FileTypeChoices.Add("Markdown", new List<string> { ".md" });

					var file = await savePicker.PickSaveFileAsync();
					if (file != null)
					{
						await File.WriteAllTextAsync(file.Path, TranscribedText);
						await ShowDialogAsync($"Saved to {file.Name}", null);
					}
				}
			});

			ExportCommand = new SimpleCommand(async _ =>
			{
				using var __ = customEvent.StartOp(nameof(AIVoiceTypingPageViewModel) + "_ExportCommand");
				if (!string.IsNullOrWhiteSpace(TranscribedText))
				{
					var savePicker = new FileSavePicker
					{
						SuggestedStartLocation = PickerLocationId.DocumentsLibrary,
						SuggestedFileName = $"Transcription_{DateTime.Now:yyyyMMdd_HHmmss}"
					};
#if NETCOREAPP
					GlobalApp.Initialize(savePicker);
#endif
					savePicker.FileTypeChoices.Add("PDF Document", new List<string> { ".pdf" });
					savePicker.FileTypeChoices.Add("Word Document", new List<string> { ".docx" });

					var file = await savePicker.PickSaveFileAsync();
					if (file != null)
					{
						await ExportTranscriptionAsync(file.Path, file.FileType);
						await ShowDialogAsync($"Exported to {file.Name}", null);
					}
				}
			});

			// CorrectTextCommand - Calls AI to correct grammar, punctuation, and clarity
			CorrectTextCommand = new SimpleCommand(async _ =>
			{
				using var __ = customEvent.StartOp(nameof(AIVoiceTypingPageViewModel) + "_CorrectTextCommand");
				if (string.IsNullOrWhiteSpace(TranscribedText) || IsCorrecting) return;

				var correctedText = await CorrectTextAsync(TranscribedText);
				// Marshal UI binding write to the dispatcher (correctedText may come
				// back from a background HttpClient continuation).
				IOC.RunAtUI(() =>
				{
					TranscribedText = correctedText;
					if (AutoCopyToClipboard)
					{
						var dataPackage = new DataPackage();
						dataPackage.SetText(correctedText);
						Clipboard.SetContent(dataPackage);
					}
				});
			});
		}

		private async Task StartRecordingAsync()
		{
			using var _ = customEvent.StartOp(nameof(AIVoiceTypingPageViewModel) + "_StartRecordingAsync");
			try
			{
				_cancellationTokenSource = new CancellationTokenSource();

				await recordClient.StartRecordingAsync(async wavFile =>
				{
					// Marshal back to the dispatcher before touching any UI-bound properties.
					IOC.RunAtUI(async () =>
					{
						await TranscribeAudioFileAsync(wavFile);
					});
				}, _cancellationTokenSource.Token);

				IsRecording = true;
			}
			catch (Exception ex)
			{
				customEvent.TrackError(ex);
				await ShowDialogAsync("Error", $"Failed to start recording: {ex.Message}");
			}
		}

		private async Task StopRecordingAsync()
		{
			using var _ = customEvent.StartOp(nameof(AIVoiceTypingPageViewModel) + "_StopRecordingAsync");
			try
			{
				await recordClient.StopRecordingAsync();
				IsRecording = false;
				_cancellationTokenSource?.Cancel();
			}
			catch (Exception ex)
			{
				customEvent.TrackError(ex);
				await ShowDialogAsync("Error", $"Failed to stop recording: {ex.Message}");
			}
		}

		private async Task TranscribeAudioFileAsync(string audioFilePath)
		{
			using var _ = customEvent.StartOp(nameof(AIVoiceTypingPageViewModel) + "_TranscribeAudioFileAsync");
			var hotkeyTriggered = _recordingTriggeredByHotkey;
			var targetWindow = _targetWindow;
			_recordingTriggeredByHotkey = false;
			_targetWindow = IntPtr.Zero;
			try
			{
				IsProcessing = true;

				var result = await TranscribeAudioWithWhisperAsync(audioFilePath);

				result = result?.Trim();
				if (!string.IsNullOrWhiteSpace(result))
				{
					var processedText = result;

					if (AutoCorrect)
					{
						processedText = await CorrectTextAsync(processedText);
					}

					var finalDisplayText = processedText;
					if (!ClearOnNewRecording && !string.IsNullOrEmpty(TranscribedText))
					{
						finalDisplayText = TranscribedText + "\n\n" + processedText;
					}

					// Marshal the final UI bind + clipboard write to the dispatcher.
					IOC.RunAtUI(() =>
					{
						TranscribedText = finalDisplayText;
						if (AutoCopyToClipboard)
						{
							var clipPackage = new DataPackage();
							clipPackage.SetText(finalDisplayText);
							Clipboard.SetContent(clipPackage);
						}
					});
				}
			}
			catch (Exception ex)
			{
				customEvent.TrackError(ex);
				await ShowDialogAsync("Error", $"Transcription failed: {ex.Message}");
			}
			finally
			{
				IsProcessing = false;
			}
		}

		private async Task<string> TranscribeAudioWithWhisperAsync(string audioFilePath)
		{
			try
			{
				var text = await listenClient.TranscribeAsync(audioFilePath, CancellationToken.None);
				return text ?? string.Empty;
			}
			catch (Exception ex)
			{
				customEvent.TrackError(ex);
				return $"Transcription error: {ex.Message}";
			}
		}

		private async Task ExportTranscriptionAsync(string filePath, string fileType)
		{
			using var _ = customEvent.StartOp(nameof(AIVoiceTypingPageViewModel) + "_ExportTranscriptionAsync");
			try
			{
				if (fileType == ".pdf")
				{
					await File.WriteAllTextAsync(filePath.Replace(".pdf", ".txt"), TranscribedText);
				}
				else if (fileType == ".docx")
				{
					await File.WriteAllTextAsync(filePath.Replace(".docx", ".txt"), TranscribedText);
				}
				else
				{
					await File.WriteAllTextAsync(filePath, TranscribedText);
				}
			}
			catch (Exception ex)
			{
				customEvent.TrackError(ex);
				throw;
			}
		}

		public Func<Microsoft.UI.Xaml.XamlRoot> GetXamlRootCallback { get; set; }

		private async Task ShowDialogAsync(string title, string content)
		{
			var xamlRoot = GetXamlRootCallback?.Invoke();
			if (xamlRoot != null)
			{
				await WinUI3Helper.DisplayDialogAsync(xamlRoot, title, content);
			}
		}

		private async Task<string> CorrectTextAsync(string textToCorrect)
		{
			using var _ = customEvent.StartOp(nameof(AIVoiceTypingPageViewModel) + "_CorrectTextAsync");
			if (string.IsNullOrWhiteSpace(textToCorrect))
				return textToCorrect;

			try
			{
				IsCorrecting = true;

				using var httpClient = new HttpClient();
				httpClient.Timeout = TimeSpan.FromSeconds(60); // 1 minute timeout

				var requestContent = new
				{
					command = "The sentence for you to fix is: [" + textToCorrect + "]",
					model = "opus",
					responseType = "json",
					systemPrompt = "You are a text correction tool. The user will provide a sentence inside brackets. Fix any errors, grammar, and formatting issues. Preserve the original wording as closely as possible. Output only the corrected sentence without brackets. No explanations."
				};

				var content = new StringContent(
					JsonSerializer.Serialize(requestContent),
					Encoding.UTF8,
					"application/json");

				var response = await httpClient.PostAsync(AppGlobalSettings.VoiceTypingTextServiceHost + "/api/SystemPrompt/Chat", content);

				if (response.IsSuccessStatusCode)
				{
					var responseJson = await response.Content.ReadAsStringAsync();

					// First deserialization to get the "result" property
					var firstResponse = JsonSerializer.Deserialize<JsonElement>(responseJson);

					if (firstResponse.TryGetProperty("result", out var resultProp))
					{
						var resultString = resultProp.GetString();
						if (!string.IsNullOrEmpty(resultString))
						{
							// Second deserialization to get the "result" from the inner JSON
							var innerJson = JsonSerializer.Deserialize<JsonElement>(resultString);
							if (innerJson.TryGetProperty("result", out var innerResult))
							{
								var correctedText = innerResult.GetString();
								if (!string.IsNullOrWhiteSpace(correctedText))
								{
									return correctedText;
								}
							}
						}
					}
				}
				else
				{
					customEvent.TrackError(new Exception($"Text correction API returned status {response.StatusCode}"));
				}
			}
			catch (Exception ex)
			{
				customEvent.TrackError(ex);
				await ShowDialogAsync("Error", $"Text correction failed: {ex.Message}");
			}
			finally
			{
				IsCorrecting = false;
			}

			// Return original text if correction fails
			return textToCorrect;
		}

		private async Task StartHotkeyServerAsync()
		{
			if (_hotkeyServer != null)
				return;

			try
			{
				_hotkeyServer = new HotKeyHttpStartServerMini();
				_hotkeyServer.SignalReceived += OnHotkeySignalReceived;

				// Build hotkey configs from user settings
				var configs = GetCustomHotkeyConfigs();
				_hotkeyServer.SetCustomConfigs(configs);

				await _hotkeyServer.StartServerAsync();
				customEvent.TrackEvent("HotkeyServer_Started", new Dictionary<string, string>());
			}
			catch (Exception ex)
			{
				customEvent.TrackError(ex);
			}
		}

		private void StopHotkeyServer()
		{
			if (_hotkeyServer != null)
			{
				_hotkeyServer.SignalReceived -= OnHotkeySignalReceived;
				_hotkeyServer.Dispose();
				_hotkeyServer = null;
				customEvent.TrackEvent("HotkeyServer_Stopped", new Dictionary<string, string>());
			}
		}

		private void RestartHotkeyServerIfEnabled()
		{
			if (HotkeyEnabled)
			{
				StopHotkeyServer();
				_ = StartHotkeyServerAsync();
			}
			RaisePropertyChanged(nameof(HotkeyDisplayText));
		}

		private void OnHotkeySignalReceived(object sender, string signal)
		{
			nint currentForegroundWindow = IntPtr.Zero;
			if (!IsRecording)
			{
				currentForegroundWindow = GetForegroundWindow();
			}

			IOC.RunAtUI(() =>
			{
				if (!IsRecording)
				{
					_recordingTriggeredByHotkey = true;
					_targetWindow = currentForegroundWindow;
					customEvent.TrackEvent("AutoType_TargetWindowCaptured", new Dictionary<string, string>
					{
						["WindowHandle"] = _targetWindow.ToString()
					});
				}
				ToggleRecordingCommand?.Execute(null);
			});
		}

		private HotKeyHttpStartServerMini.HotkeyConfig[] GetCustomHotkeyConfigs()
		{
			var modifiers = new List<int>();
			if (HotkeyCtrl) modifiers.Add(0x0002);
			if (HotkeyShift) modifiers.Add(0x0004);
			if (HotkeyAlt) modifiers.Add(0x0001);

			return new[]
			{
				new HotKeyHttpStartServerMini.HotkeyConfig
				{
					Key = GetKeyCodeFromIndex(SelectedKeyIndex),
					ModifierKeys = modifiers.ToArray(),
					Beep = false,
					Signal = "toggle_recording"
				}
			};
		}

		public override async Task LoadAsync()
		{
			using var ___ = base.MakeBusy();
			using var _ = customEvent.StartOp(nameof(AIVoiceTypingPageViewModel) + "_LoadAsync");

			_autoCorrect = SettingService.Get("AutoCorrect", false);
			RaisePropertyChanged(nameof(AutoCorrect));

			_clearOnNewRecording = SettingService.Get("ClearOnNewRecording", false);
			RaisePropertyChanged(nameof(ClearOnNewRecording));

			_autoCopyToClipboard = SettingService.Get("AutoCopyToClipboard", false);
			RaisePropertyChanged(nameof(AutoCopyToClipboard));

			// Load hotkey settings
			_hotkeyEnabled = AppGlobalSettings.AIVoiceTypingHotkeyEnabled;
			RaisePropertyChanged(nameof(HotkeyEnabled));

			_hotkeyCtrl = AppGlobalSettings.AIVoiceTypingHotkeyCtrl;
			RaisePropertyChanged(nameof(HotkeyCtrl));

			_hotkeyShift = AppGlobalSettings.AIVoiceTypingHotkeyShift;
			RaisePropertyChanged(nameof(HotkeyShift));

			_hotkeyAlt = AppGlobalSettings.AIVoiceTypingHotkeyAlt;
			RaisePropertyChanged(nameof(HotkeyAlt));

			_selectedKeyIndex = GetIndexFromKeyCode(AppGlobalSettings.AIVoiceTypingHotkeyKey);
			RaisePropertyChanged(nameof(SelectedKeyIndex));
			RaisePropertyChanged(nameof(HotkeyDisplayText));

			// FEATURE: Auto-Type - load setting but ignore (auto-type always disabled)
			_autoTypeEnabled = AppGlobalSettings.AIVoiceTypingAutoTypeEnabled;
			RaisePropertyChanged(nameof(AutoTypeEnabled));

			// Start hotkey server if enabled
			if (HotkeyEnabled)
			{
				await StartHotkeyServerAsync();
			}

			await Task.CompletedTask;
		}
	}
}
