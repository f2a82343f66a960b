/*
 * Runs a chat page where the user gathers document files, picks some of them and asks questions
 * about them through a local HTTP server, with replies streamed back over a SignalR hub. Files
 * arrive from the picker, from TryAddStorageItem, or by typing a path that exists; Files and
 * SelectedFiles drive which commands are enabled. LoadAsync must finish before chatting: it starts
 * the server once per process and sets IsReady. SendCommand checks the input and the selection,
 * then PromptMessage adds the user's message and calls AskAsync, whose background task posts the
 * request and later replaces the streaming message with the final text.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Humanizer;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.UI.Xaml;
using Windows.Storage;
using Windows.Storage.Pickers;

namespace WhisperUI.Apps.ChatGPT;

public class ChatPDFPageViewModel : ViewModelBase
{
	/// <summary>
	/// Overwritten by every constructor call, so it refers to the most recently built view model.
	/// </summary>
	public static ChatPDFPageViewModel Instance;

	public ObservableCollection<object> Messages = [];

	public ObservableCollection<object> Templates = [];

	public ObservableCollection<DocumentFileViewModel> Files = [];

	public ObservableCollection<DocumentFileViewModel> SelectedFiles = [];

	public XamlCommand<string> OpenSelectedCommand;

	public XamlCommand<string> RemoveSelectedCommand;

	public SimpleCommand ResetCommand;

	public SimpleCommand SendCommand;

	public SimpleCommand StopRespondingCommand;

	public Func<string> GetTextCallback;

	public Action<string> SetTextCallback;

	private string myVar;

	public SimpleCommand PickFileCommand;

	private readonly ICustomEvent customEvent;

	private readonly IHttpStartServer httpStartServer;

	public Func<XamlRoot> GetXamlRootCallback;

	/// <summary>
	/// Assigned by AskAsync's background task only after the hub connection starts, so stopping
	/// earlier does nothing; afterwards it keeps cancelling the last request's sid.
	/// </summary>
	private Action _cancelResponseCallback;

	private object _item;

	private bool _isResponding;

	private bool _isReady;

	/// <summary>
	/// Static, so the server start in LoadAsync happens once per process even when the page's view
	/// model is rebuilt.
	/// </summary>
	private static bool _serverStarted;

	private bool chatInited;

	public string SuggestFile { get; set; }

	/// <summary>
	/// True only while no file is loaded; TryAddStorageItem raises the change after each attempt.
	/// </summary>
	public bool CanDrop => Files.IsEmptyItems();

	public INavigation Navigation { get; }

	public IWindowAccessor WindowAccessor { get; }

	public string InputMessage
	{
		get
		{
			return myVar;
		}
		set
		{
			// An Enter keystroke shows up as a trailing "\r" or "\r\n" and is never stored through
			// Set; the current text is sent instead. Example: "hello" then Enter gives "hello\r",
			// myVar is already "hello", so SendCommand sends "hello".
			if (value.EndsWith('\r') || value.EndsWith("\r\n") || value.EndsWith(Environment.NewLine))
			{
				if (myVar.IsEmptyItems())
				{
					myVar = value?.Trim('\r');
				}

				SendCommand?.Execute(null);

				return;
			}
			Set("InputMessage", ref myVar, value);
		}
	}

	public void TryAddStorageItem(IStorageItem storageItem)
	{
			// Folders and unavailable files are ignored; the change notification below is still
			// raised.
			if (storageItem is StorageFile storageFile && storageFile != null && storageFile.IsAvailable())
			{
				Files.Add(new(storageFile));
			}
		
		RaisePropertyChanged("CanDrop");
	}

	public ChatPDFPageViewModel(INavigation navigation, ICustomEvent customEvent, IWindowAccessor windowAccessor, IHttpStartServer httpStartServer)
	{
		Instance = this;

		Navigation = navigation;

		this.customEvent = customEvent;

		WindowAccessor = windowAccessor;

		this.httpStartServer = httpStartServer;

		UseLocalDispather = true;

		InitCommands();
	}

	private void InitCommands()
	{
		PickFileCommand = new(async (_) =>
		{
			using (MakeBusy())
			{
				FileOpenPicker picker = new()
				{
					ViewMode = PickerViewMode.Thumbnail,
					SuggestedStartLocation = PickerLocationId.DocumentsLibrary
				};

				picker.FileTypeFilter.Add("*");

				// The picker is passed to GlobalApp before it is shown.
				GlobalApp.Initialize(picker);

				IReadOnlyList<StorageFile> files = await picker.PickMultipleFilesAsync();

				if (files.IsNotEmptyItems())
				{
					foreach (StorageFile file in files)
					{
						TryAddStorageItem(file);
					}
				}
			}
		});

		RemoveSelectedCommand = new(_ =>
		{
			using (customEvent.StartOp("ChatPDFPageViewModel_RemoveSelectedCommand"))
			{
				try
				{
					// Copied to an array first because SelectedFiles is cleared before the removal
					// loop runs.
					DocumentFileViewModel[] array = SelectedFiles.ToArray();

					if (array.IsNotEmptyItems())
					{
						SelectedFiles.Clear();

						// A new session id means the next request to the server starts a fresh
						// document session.
						SessionID = Guid.NewGuid().ToString();

						DocumentFileViewModel[] array2 = array;

						for (int i = 0; i < array2.Length; i++)
						{
							DocumentFileViewModel item = array2[i];
							// Matched by path rather than by reference; only the first file with
							// that path is removed.
							DocumentFileViewModel documentFileViewModel = Files.FirstOrDefault((DocumentFileViewModel c) => c.WinRTFile.Path == item.WinRTFile.Path);
							if (documentFileViewModel != null)
							{
								Files.Remove(documentFileViewModel);
							}
						}
					}
				}
				finally
				{
					IsBusy = false;
				}
			}
		}, this, new string[2] { "SelectedFiles", "Files" }, new Func<object, bool>((object c) =>
		{
			// Enabled only when both collections hold items.
			if (Files.IsNotEmptyItems() && SelectedFiles.IsNotEmptyItems())
			{
				return true;
			}
			return false;
		}));

		OpenSelectedCommand = new(async (_) =>
		{
			using IDisposable __ = customEvent.StartOp("ChatPDFPageViewModel_OpenSelectedCommand");

			try
			{
				DocumentFileViewModel[] array = SelectedFiles.ToArray();

				if (array.IsNotEmptyItems())
				{
					DocumentFileViewModel[] array2 = array;

					foreach (DocumentFileViewModel documentFileViewModel in array2)
					{
						// Each selected file is opened in turn, waiting for one before the next.
						await GlobalApp.OpenFileAsync(documentFileViewModel.File.FullName);
					}
				}
			}
			finally
			{
				IsBusy = false;
			}

		}, this, new string[2] { "SelectedFiles", "Files" }, new Func<object, bool>((object c) =>
		{
			if (Files.IsNotEmptyItems() && SelectedFiles.IsNotEmptyItems())
			{
				return true;
			}
			return false;
		}));

		ResetCommand = new(_ =>
		{
			using (customEvent.StartOp("ChatPDFPageViewModel_ResetCommand"))
			{
				try
				{
					// Navigating to a new page and then clearing history keeps Back from returning
					// to the old conversation.
					Navigation.Navigate(typeof(ChatPDFPage));
					Navigation.Clear();
				}
				finally
				{
					IsBusy = false;
				}
			}
		});

		StopRespondingCommand = new(async _ =>
		{
			using (customEvent.StartOp("ChatPDFPageViewModel_StopRespondingCommand"))
			{
				try
				{
					// Only asks the server to cancel; IsResponding is cleared later by AskAsync's
					// finally block.
					_cancelResponseCallback?.Invoke();
				}
				finally
				{
					IsBusy = false;
				}
			}
		});

		SendCommand = new(async _ =>
		{
			using IDisposable _2 = customEvent.StartOp("ChatPDFPageViewModel_SendCommand");
			try
			{
				// Sends are ignored while a reply is still in progress.
				if (!string.IsNullOrEmpty(InputMessage) && !IsResponding)
				{
					var inputMessage = InputMessage;

					var cleanedFilePath = false;

					if (inputMessage.IsNotEmptyItems())
					{
						// Quotes and line breaks are stripped so a pasted path like
						// "\"C:\\docs\\a.pdf\"\r" becomes C:\docs\a.pdf; if that file exists it is
						// added rather than sent as a question.
						var file = inputMessage.Trim().Trim(['"', '\n', '\r']);

						if (file != null && File.Exists(file))
						{
							var suggestedPickedFile = await StorageFile.GetFileFromPathAsync(file);

							if (suggestedPickedFile != null && suggestedPickedFile.IsAvailable())
							{
								TryAddStorageItem(suggestedPickedFile);

								cleanedFilePath = true;
							}
						}
					}

					if (!cleanedFilePath)
					{
						if (Files.IsEmptyItems())
						{
							await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(), Extension.Translate("ChatPDF_NoDocumentLoadedTitle"));

							return;
						}
						else
						{
							if (SelectedFiles.IsEmptyItems())
							{
								if (Files.Count == 1)
								{
									// With exactly one file it is selected automatically;
									// SelectedFiles now becomes the same collection object as
									// Files, so changes to one appear in the other.
									SelectedFiles = Files;
								}

								if (SelectedFiles.IsEmptyItems())
								{
									await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback.Invoke(), Extension.Translate("ChatPDF_NoDocumentSelectedTitle"));

									return;
								}
							}
						}
					}

					// Cleared before prompting so the box empties while the reply is generated.
					InputMessage = string.Empty;

					if (!cleanedFilePath)
					{
						// Input that was consumed as a file path is not sent as a prompt.
						PromptMessage(inputMessage, await GPTCommon.GetCurrentModelGPTPathAsync());
					}

					inputMessage = null;
				}
			}
			finally
			{
				IsBusy = false;
			}
		});
	}

	public void PromptMessage(string message, string path)
	{
		using (customEvent.StartOp("ChatPDFPageViewModel_PromptMessage"))
		{
			try
			{
				if (!string.IsNullOrEmpty(message) && !IsResponding)
				{
					var prompt = message;

					Messages.Add(new MessageItem() { Message = prompt });

					var rmsg = AskAsync(prompt, path);
					// AskAsync returns null on failure, in which case this check fails and only
					// the user's message is shown.
					if (rmsg is WordsIAsyncEnumerable words)
					{
						words.ReadyCallback = () =>
						{
							// Created when the stream signals readiness; it displays the text
							// while the generator produces it.
							MessageItem receivedMessage = new()
							{
								MessageGenerator = rmsg,
								IsSystemMessage = true
							};

							words.FinishedCallback = finalMsg =>
							{
								// Assumes the streaming message is still the last item, and swaps
								// it for a plain message holding the final text.
								Messages.RemoveAt(Messages.Count - 1);
								Messages.Add(new MessageItem
								{
									Message = finalMsg,
									IsSystemMessage = true
								});
							};

							Messages.Add(receivedMessage);
						};
					}
				}
			}
			finally
			{
				IsBusy = false;
			}
		}
	}

	public object SelectedItem
	{
		get { return _item; }
		set { Set(ref _item, value); }
	}

	public bool IsResponding
	{
		get { return _isResponding; }
		set { Set(ref _isResponding, value); }
	}

	public bool IsReady
	{
		get { return _isReady; }
		set { Set(ref _isReady, value); }
	}

	public string SessionID { get; set; }

	public async override Task LoadAsync()
	{
		using var busyState = MakeBusy();

		using (customEvent.StartOp("ChatPDFPageViewModel_LoadAsync"))
		{
			if (!_serverStarted)
			{
				await Llama2ChatPageViewModel.StartHttpServerAsync(httpStartServer, GetXamlRootCallback.Invoke());

				_serverStarted = true;
			}

			var accentColor = WindowAccessor.GetSystemAccentColor();

			// Only the colour channels are replaced; the alpha read from the current accent is
			// kept.
			accentColor.R = 21;
			accentColor.G = 71;
			accentColor.B = 52;

			WindowAccessor.SetSystemAccentColor(accentColor);

			string pathsStr = null;

			// Up to five attempts, 3 seconds apart while the reply stays empty, so waiting tops
			// out at roughly 15 seconds; after a success the later iterations do nothing.
			for (var i = 0; i < 5; i++)
			{
				if (pathsStr.IsEmptyItems())
				{
					pathsStr = await dalnefen.ScorpioPlayer.Core.Extension.GetUrlStringAsync(GlobalApp.Host + "/api/llama/paths");

					if (pathsStr.IsEmptyItems())
					{
						await Task.Delay(TimeSpan.FromSeconds(3));
					}
				}
			}

			SessionID = Guid.NewGuid().ToString();

			var modelPath = await GPTCommon.GetCurrentModelGPTPathAsync();

			// Ready only when both a model path and the server's paths reply are non-empty.
			if (modelPath.IsNotEmptyItems() && pathsStr.IsNotEmptyItems())
			{
				IsReady = true;
			}
		}
	}

	public IAsyncEnumerable<string> AskAsync(string prompt, string path)
	{
		try
		{
			WordsIAsyncEnumerable.WordsIAsyncEnumerator content = new();

			WordsIAsyncEnumerable session = new(content);

			// Humanizer turns the byte count into gigabytes; an 8 GB model file gets the long stop
			// timeout, a 4 GB one the normal timeout.
			if (new FileInfo(path).Length.Bytes().Gigabytes > 7)
			{
				content.StopSeconds = AppGlobalSettings.XChatGPTChatLLMStopSecondsLong;

			}
			else
			{
				content.StopSeconds = AppGlobalSettings.XChatGPTChatLLMStopSeconds;

			}

			IsResponding = true;

			CancellationTokenSource cts = new();

			// Not awaited, so the session is returned to PromptMessage right away while this task
			// does the network work.
			_ = Task.Run(async delegate
			{
				try
				{
					// start SignalR to communicate
					HubConnection connection = new HubConnectionBuilder()
					.WithUrl($"{GlobalApp.Host}/api/chatHub")
						.Build();

					// Hub messages reach every client, so each request tags itself with its own
					// sid and keeps only messages whose user argument matches it.
					var sid = Guid.NewGuid().ToString();

					connection.On<string, string>("ReceiveMessage", delegate (string user, string message)
					{
						if (sid == user)
						{
							content.AddItem(message);
						}
					});

					await connection.StartAsync();

					_cancelResponseCallback = async delegate
					{
						await dalnefen.ScorpioPlayer.Core.Extension.GetUrlStringAsync(GlobalApp.Host + "/api/llama/cancel?sid=" + sid);
					};

					if (AppGlobalSettings.XChatGPTChatLLMModelParamsEnabled)
					{
						new
						{
							AppGlobalSettings.XChatGPTChatLLMModelParamsContextSize,
							AppGlobalSettings.XChatGPTChatLLMModelParamsMainGpu,
							AppGlobalSettings.XChatGPTChatLLMModelParamsGpuLayerCount,
							AppGlobalSettings.XChatGPTChatLLMModelParamsSeed,
							AppGlobalSettings.XChatGPTChatLLMModelParamsUseFp16Memory,
							AppGlobalSettings.XChatGPTChatLLMModelParamsUseMemorymap,
							AppGlobalSettings.XChatGPTChatLLMModelParamsUseMemoryLock,
							AppGlobalSettings.XChatGPTChatLLMModelParamsPerplexity,
							AppGlobalSettings.XChatGPTChatLLMModelParamsThreads,
							AppGlobalSettings.XChatGPTChatLLMModelParamsBatchThreads,
							AppGlobalSettings.XChatGPTChatLLMModelParamsBatchSize,
							AppGlobalSettings.XChatGPTChatLLMModelParamsEmbeddingMode,
							AppGlobalSettings.XChatGPTChatLLMModelParamsMulMatQ,
							AppGlobalSettings.XChatGPTChatLLMModelParamsVocabOnly
						}.ToJSONString();
					}

					// The paths of the selected files are read when the background task reaches
					// this point, not when Send was pressed.
					DocumentBody body = new(path, prompt, SelectedFiles.Select(c => c.File.FullName).ToArray());

					// id carries the conversation-wide SessionID while sid names this single
					// request; the timeout comes from settings.
					var result = await dalnefen.ScorpioPlayer.Core.Extension.PostUrlStringAsync($"{GlobalApp.Host}/api/llama/document?id={SessionID}&sid={sid}",

						body.ToJSONString(), false, TimeSpan.FromSeconds(AppGlobalSettings.XChatGPTChatLLMTimeoutSeconds));

					if (result.IsNotEmptyItems())
					{
						// The reply is a JSON string; it is decoded and handed on the UI thread to
						// the FinishedCallback that PromptMessage set.
						IOC.RunAtUI(delegate
						{
							session.FinishedCallback?.Invoke(result.FromJSONObject<string>());
						});
					}					

					await connection.StopAsync();

					await connection.DisposeAsync();
				}
				catch (Exception ex)
				{
					customEvent.TrackError(ex);
				}
				finally
				{
					// Runs after success or failure, so the page leaves the responding state
					// either way.
					IOC.RunAtUI(delegate
					{
						IsResponding = false;
					});
				}
			});

			return session;
		}
		catch (Exception)
		{
			// Stops in the debugger only when one is attached; otherwise null is returned.
			if (Debugger.IsAttached)
			{
				Debugger.Break();
			}
		}

		return null;
	}
}
