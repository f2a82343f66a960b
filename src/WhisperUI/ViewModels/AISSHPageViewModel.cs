/*
 * A view model for a chat-style page where the user's text is turned into a shell command by an AI
 * service, and that command can then be run over SSH. Every command reports its progress by
 * appending SSHChatMessage entries to ChatMessages and calling ScrollToBottomCallback after each
 * append. ConnectCommand toggles IsConnected, which ExecuteCommandCommand requires.
 * GenerateCommandCommand fills GeneratedCommand and ShowCommandPreview, and the execute, copy and
 * cancel commands act on those. Host, port, username and password are read from and written to
 * AppGlobalSettings rather than to local fields.
 */
using dalnefen.Toolkit14;
using System.Collections.ObjectModel;
using Microsoft.UI.Xaml.Media;
using Windows.ApplicationModel.DataTransfer;
using WhisperUI.Services;

namespace WhisperUI
{
	/// <summary>
	/// One chat entry. All members are plain auto-properties with no change notification, so the
	/// commands fill them in once, when the entry is created.
	/// </summary>
	public class SSHChatMessage
	{
		public string Header { get; set; }
		public string Content { get; set; }
		public string Icon { get; set; }
		public SolidColorBrush IconColor { get; set; }
		public SolidColorBrush ContentColor { get; set; }
		public string Timestamp { get; set; }
		/// <summary>
		/// The commands set this to "user", "system" or "assistant". The temporary copy notice
		/// leaves it null.
		/// </summary>
		public string Role { get; set; }
		/// <summary>
		/// These defaults apply unless an entry overrides them. Command and output entries use
		/// Consolas, and output entries also use size 12.
		/// </summary>
		public string FontFamily { get; set; } = "Segoe UI";
		public double FontSize { get; set; } = 14.0;
	}

	public class AISSHPageViewModel : ViewModelBase
	{
		/// <summary>
		/// Each command that starts an operation through this uses the same key format, class name
		/// plus command name, and adds key/value updates such as the input, the host and any error
		/// message.
		/// </summary>
		private readonly ICustomEvent customEvent;
		private readonly IAISSHService sshService;

		public INavigation Navigation { get; }

		/// <summary>
		/// These are public fields rather than properties. They are assigned once, in InitCommands,
		/// from the constructor.
		/// </summary>
		public SimpleCommand GenerateCommandCommand;
		public SimpleCommand ExecuteCommandCommand;
		public SimpleCommand CopyCommandCommand;
		public SimpleCommand CancelCommandCommand;
		public SimpleCommand ClearHistoryCommand;
		public SimpleCommand ConnectCommand;
		/// <summary>
		/// The view sets this callback. The null-conditional calls let the commands run even if it
		/// was never set.
		/// </summary>
		public Action ScrollToBottomCallback;

		public AISSHPageViewModel(INavigation navigation, ICustomEvent customEvent, IAISSHService sshService)
		{
			Navigation = navigation;
			this.customEvent = customEvent;
			this.sshService = sshService;
			UseLocalDispather = false;
			// The collection expression creates an empty ObservableCollection. The commands add
			// entries to and remove entries from this single instance.
			ChatMessages = [];
			InitCommands();
		}

		/// <summary>
		/// This is optional. Every command that calls Start calls Stop in a finally block, so the
		/// progress bar is stopped even when the service throws.
		/// </summary>
		public IRelativeProgressBar RelativeProgress { get; set; }

		private void InitCommands()
		{
			GenerateCommandCommand = new(async _ =>
			{
				// Blank input returns at once, without a busy state, an operation or a message.
				if (UserInput.IsEmptyItems())
					return;

				// Both disposables are released when the lambda exits, whether the try block
				// succeeds or the catch block runs.
				using var _b = MakeBusy();
				using var op = customEvent.StartOp($"{nameof(AISSHPageViewModel)}_{nameof(GenerateCommandCommand)}");

				try
				{
					RelativeProgress?.Start();

					// Add user message
					var userMessage = new SSHChatMessage
					{
						Header = Extension.Translate("AISSH_You"),
						Content = UserInput,
						Icon = "\uE77B",
						IconColor = new SolidColorBrush(Microsoft.UI.Colors.DodgerBlue),
						ContentColor = new SolidColorBrush(Microsoft.UI.Colors.White),
						Timestamp = DateTime.Now.ToString("HH:mm:ss"),
						Role = "user"
					};
					// The user's entry is added before the service call, so it stays in the chat
					// even when generation fails.
					ChatMessages.Add(userMessage);
					ScrollToBottomCallback?.Invoke();

					op.AddUpdate("user_input", UserInput);
					op.AddUpdate("ssh_host", SSHHost);

					// Generate command
					var command = await sshService.GenerateSSHCommandAsync(UserInput, null, null, IsConnected);
					GeneratedCommand = command;
					// The command is only previewed at this point. Nothing runs until
					// ExecuteCommandCommand is invoked.
					ShowCommandPreview = true;

					op.AddUpdate("command_generated", command);

					// The input is cleared only on success. On failure the catch block leaves it
					// in place, so the same text can be sent again.
					UserInput = string.Empty;
				}
				catch (Exception ex)
				{
					ex.TrackError();
					op.AddUpdate("error", ex.Message);
					// The translated format string receives the exception message as its only
					// argument.
					var errorMessage = new SSHChatMessage
					{
						Header = Extension.Translate("AISSH_Error"),
						Content = string.Format(Extension.Translate("AISSH_FailedToGenerateCommand"), ex.Message),
						Icon = "\uE783",
						IconColor = new SolidColorBrush(Microsoft.UI.Colors.Red),
						ContentColor = new SolidColorBrush(Microsoft.UI.Colors.OrangeRed),
						Timestamp = DateTime.Now.ToString("HH:mm:ss"),
						Role = "system"
					};
					ChatMessages.Add(errorMessage);
					ScrollToBottomCallback?.Invoke();
				}
				finally
				{
					RelativeProgress?.Stop();
				}
			});

			ExecuteCommandCommand = new(async _ =>
			{
				if (GeneratedCommand.IsEmptyItems())
					return;

				// This check comes before MakeBusy and StartOp, so an attempt made while not
				// connected only posts an error entry and is never tracked as an operation.
				if (!IsConnected)
				{
					var errorMessage = new SSHChatMessage
					{
						Header = Extension.Translate("AISSH_Error"),
						Content = Extension.Translate("AISSH_PleaseConnectFirst"),
						Icon = "\uE783",
						IconColor = new SolidColorBrush(Microsoft.UI.Colors.Red),
						ContentColor = new SolidColorBrush(Microsoft.UI.Colors.OrangeRed),
						Timestamp = DateTime.Now.ToString("HH:mm:ss"),
						Role = "system"
					};
					ChatMessages.Add(errorMessage);
					ScrollToBottomCallback?.Invoke();
					return;
				}

				using var _b = MakeBusy();
				using var op = customEvent.StartOp($"{nameof(AISSHPageViewModel)}_{nameof(ExecuteCommandCommand)}");

				try
				{
					RelativeProgress?.Start();

					// Add command execution message
					var cmdMessage = new SSHChatMessage
					{
						Header = Extension.Translate("AISSH_Executing"),
						Content = GeneratedCommand,
						Icon = "\uE756",
						IconColor = new SolidColorBrush(Microsoft.UI.Colors.Orange),
						ContentColor = new SolidColorBrush(Microsoft.UI.Colors.Orange),
						Timestamp = DateTime.Now.ToString("HH:mm:ss"),
						FontFamily = "Consolas",
						Role = "system"
					};
					ChatMessages.Add(cmdMessage);
					ScrollToBottomCallback?.Invoke();

					op.AddUpdate("command", GeneratedCommand);

					// The call is awaited for its full result. isError alone chooses the styling
					// of the reply, while exitCode is only recorded on the operation.
					var (exitCode, output, isError) = await sshService.ExecuteRemoteCommandAsync(GeneratedCommand, (text, isErr) =>
					{
					});

					op.AddUpdate("exit_code", exitCode.ToString());
					op.AddUpdate("is_error", isError.ToString());

					// Add output message
					var outputMessage = new SSHChatMessage
					{
						Header = isError ? Extension.Translate("AISSH_Error") : Extension.Translate("AISSH_Output"),
						Content = output.IsEmptyItems() ? Extension.Translate("AISSH_NoOutput") : output,
						Icon = isError ? "\uE783" : "\uE8FB",
						IconColor = new SolidColorBrush(isError ? Microsoft.UI.Colors.Red : Microsoft.UI.Colors.LimeGreen),
						ContentColor = new SolidColorBrush(isError ? Microsoft.UI.Colors.OrangeRed : Microsoft.UI.Colors.LightGray),
						Timestamp = DateTime.Now.ToString("HH:mm:ss"),
						FontFamily = "Consolas",
						FontSize = 12,
						Role = "assistant"
					};
					ChatMessages.Add(outputMessage);
					ScrollToBottomCallback?.Invoke();
				}
				catch (Exception ex)
				{
					ex.TrackError();
					op.AddUpdate("error", ex.Message);
					var errorMessage = new SSHChatMessage
					{
						Header = Extension.Translate("AISSH_ExecutionError"),
						Content = string.Format(Extension.Translate("AISSH_FailedToExecuteCommand"), ex.Message),
						Icon = "\uE783",
						IconColor = new SolidColorBrush(Microsoft.UI.Colors.Red),
						ContentColor = new SolidColorBrush(Microsoft.UI.Colors.OrangeRed),
						Timestamp = DateTime.Now.ToString("HH:mm:ss"),
						Role = "system"
					};
					ChatMessages.Add(errorMessage);
					ScrollToBottomCallback?.Invoke();
				}
				finally
				{
					RelativeProgress?.Stop();
				}
			});

			CopyCommandCommand = new(async _ =>
			{
				// Nothing happens when no command has been generated.
				if (GeneratedCommand.IsNotEmptyItems())
				{
					var package = new DataPackage();
					package.SetText(GeneratedCommand);
					// The command is placed on the system clipboard as plain text in a
					// DataPackage.
					Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(package);

					var copyMessage = new SSHChatMessage
					{
						Header = Extension.Translate("AISSH_Info"),
						Content = Extension.Translate("AISSH_CommandCopied"),
						Icon = "\uE8C8",
						IconColor = new SolidColorBrush(Microsoft.UI.Colors.Gray),
						ContentColor = new SolidColorBrush(Microsoft.UI.Colors.Gray),
						Timestamp = DateTime.Now.ToString("HH:mm:ss")
					};
					ChatMessages.Add(copyMessage);
					ScrollToBottomCallback?.Invoke();
					// The notice is temporary. After about two seconds this exact instance is
					// removed by reference, so entries added during the delay, such as a command's
					// output, stay in the list.
					await Task.Delay(2000);
					ChatMessages.Remove(copyMessage);
				}
			});

			// Discarding the preview also empties GeneratedCommand, so the emptiness checks in the
			// execute and copy commands then make them do nothing.
			CancelCommandCommand = new(async _ =>
			{
				ShowCommandPreview = false;
				GeneratedCommand = string.Empty;
			});

			ClearHistoryCommand = new(async _ =>
			{
				ChatMessages.Clear();
				GeneratedCommand = string.Empty;
				ShowCommandPreview = false;
				UserInput = string.Empty;
				// This also clears the service's conversation history, so later generations start
				// without the earlier exchange.
				sshService.ConversationHelper.ClearHistory();
			});

			ConnectCommand = new(async _ =>
			{
				// The same command toggles the connection. When connected it disconnects and
				// returns without looking at the credentials.
				if (IsConnected)
				{
					// Disconnect
					using var _bd = MakeBusy();
					try
					{
						await sshService.DisconnectAsync();
						// The state is reset only after DisconnectAsync completes. If that call
						// throws, the catch block only tracks the error, and IsConnected stays
						// true.
						IsConnected = false;
						ConnectionStatus = string.Empty;

						var disconnectMessage = new SSHChatMessage
						{
							Header = Extension.Translate("AISSH_Disconnected"),
							Content = Extension.Translate("AISSH_SessionEnded"),
							Icon = "\uE8BB",
							IconColor = new SolidColorBrush(Microsoft.UI.Colors.Gray),
							ContentColor = new SolidColorBrush(Microsoft.UI.Colors.Gray),
							Timestamp = DateTime.Now.ToString("HH:mm:ss"),
							Role = "system"
						};
						ChatMessages.Add(disconnectMessage);
						ScrollToBottomCallback?.Invoke();
					}
					catch (Exception ex)
					{
						ex.TrackError();
					}
					return;
				}

				// Validate credentials
				if (SSHHost.IsEmptyItems() || SSHUsername.IsEmptyItems() || SSHPassword.IsEmptyItems())
				{
					var errorMessage = new SSHChatMessage
					{
						Header = Extension.Translate("AISSH_Error"),
						Content = Extension.Translate("AISSH_PleaseEnterCredentials"),
						Icon = "\uE783",
						IconColor = new SolidColorBrush(Microsoft.UI.Colors.Red),
						ContentColor = new SolidColorBrush(Microsoft.UI.Colors.OrangeRed),
						Timestamp = DateTime.Now.ToString("HH:mm:ss"),
						Role = "system"
					};
					ChatMessages.Add(errorMessage);
					ScrollToBottomCallback?.Invoke();
					return;
				}

				using var _b = MakeBusy();
				using var op = customEvent.StartOp($"{nameof(AISSHPageViewModel)}_{nameof(ConnectCommand)}");

				try
				{
					op.AddUpdate("host", SSHHost);
					op.AddUpdate("port", SSHPort.ToString());
					op.AddUpdate("username", SSHUsername);

					var connectMessage = new SSHChatMessage
					{
						Header = Extension.Translate("AISSH_Connecting"),
						Content = string.Format(Extension.Translate("AISSH_ConnectingTo"), SSHUsername, SSHHost, SSHPort),
						Icon = "\uE703",
						IconColor = new SolidColorBrush(Microsoft.UI.Colors.Orange),
						ContentColor = new SolidColorBrush(Microsoft.UI.Colors.Orange),
						Timestamp = DateTime.Now.ToString("HH:mm:ss"),
						Role = "system"
					};
					ChatMessages.Add(connectMessage);
					ScrollToBottomCallback?.Invoke();

					// SSHPort is a double and is truncated toward zero by the cast; for example,
					// 22.7 is sent as 22.
					var success = await sshService.ConnectAsync(SSHHost, (int)SSHPort, SSHUsername, SSHPassword);

					if (success)
					{
						IsConnected = true;
						ConnectionStatus = $"Connected to {SSHUsername}@{SSHHost}:{SSHPort}";
						op.AddUpdate("connected", "true");

						var successMessage = new SSHChatMessage
						{
							Header = Extension.Translate("AISSH_Connected"),
							Content = string.Format(Extension.Translate("AISSH_SuccessfullyConnected"), SSHUsername, SSHHost, SSHPort),
							Icon = "\uE8FB",
							IconColor = new SolidColorBrush(Microsoft.UI.Colors.LimeGreen),
							ContentColor = new SolidColorBrush(Microsoft.UI.Colors.LimeGreen),
							Timestamp = DateTime.Now.ToString("HH:mm:ss"),
							Role = "system"
						};
						ChatMessages.Add(successMessage);
						ScrollToBottomCallback?.Invoke();
					}
					else
					{
						op.AddUpdate("connected", "false");
						// A false result is turned into an exception, so the catch block below
						// posts the failure entry and records the error. IsConnected stays false
						// in that case.
						throw new Exception("Connection failed");
					}
				}
				catch (Exception ex)
				{
					ex.TrackError();
					op.AddUpdate("error", ex.Message);
					var errorMessage = new SSHChatMessage
					{
						Header = Extension.Translate("AISSH_ConnectionFailed"),
						Content = string.Format(Extension.Translate("AISSH_FailedToConnect"), ex.Message),
						Icon = "\uE783",
						IconColor = new SolidColorBrush(Microsoft.UI.Colors.Red),
						ContentColor = new SolidColorBrush(Microsoft.UI.Colors.OrangeRed),
						Timestamp = DateTime.Now.ToString("HH:mm:ss"),
						Role = "system"
					};
					ChatMessages.Add(errorMessage);
					ScrollToBottomCallback?.Invoke();
				}
			});
		}

		/// <summary>
		/// The value starts as an empty string rather than null, so the emptiness check in
		/// GenerateCommandCommand sees a string.
		/// </summary>
		private string _userInput = string.Empty;
		public string UserInput
		{
			get => _userInput;
			set => Set(nameof(UserInput), ref _userInput, value);
		}

		public string SSHHost
		{
			// A null stored value reads back as an empty string. The same holds for the username
			// and password getters.
			get => AppGlobalSettings.AISSSHHost ?? string.Empty;
			set
			{
				AppGlobalSettings.AISSSHHost = value;
				RaisePropertyChanged(nameof(SSHHost));
			}
		}

		public double SSHPort
		{
			get => AppGlobalSettings.AISSSHPort;
			set
			{
				// The cast truncates toward zero; for example, 2222.9 is stored as 2222. The
				// getter returns the stored int widened to a double.
				AppGlobalSettings.AISSSHPort = (int)value;
				RaisePropertyChanged(nameof(SSHPort));
			}
		}

		public string SSHUsername
		{
			get => AppGlobalSettings.AISSSHUsername ?? string.Empty;
			set
			{
				AppGlobalSettings.AISSSHUsername = value;
				RaisePropertyChanged(nameof(SSHUsername));
			}
		}

		public string SSHPassword
		{
			get => AppGlobalSettings.AISSSHPassword ?? string.Empty;
			set
			{
				AppGlobalSettings.AISSSHPassword = value;
				RaisePropertyChanged(nameof(SSHPassword));
			}
		}

		private bool _isConnected = false;
		/// <summary>
		/// Along with its own notification, this setter raises changes for the three derived
		/// properties below, because they have no setters of their own.
		/// </summary>
		public bool IsConnected
		{
			get => _isConnected;
			set
			{
				Set(nameof(IsConnected), ref _isConnected, value);
				RaisePropertyChanged(nameof(IsNotConnected));
				RaisePropertyChanged(nameof(ConnectButtonText));
				RaisePropertyChanged(nameof(ConnectButtonIcon));
			}
		}

		public bool IsNotConnected => !IsConnected;
		/// <summary>
		/// The label is translated again each time it is read, and it flips with IsConnected.
		/// </summary>
		public string ConnectButtonText => IsConnected ? Extension.Translate("AISSH_Disconnect") : Extension.Translate("AISSH_Connect");
		/// <summary>
		/// These glyphs match the icons used on the disconnected and connecting chat entries.
		/// </summary>
		public string ConnectButtonIcon => IsConnected ? "\uE8BB" : "\uE703";

		private string _connectionStatus = string.Empty;
		public string ConnectionStatus
		{
			get => _connectionStatus;
			set => Set(nameof(ConnectionStatus), ref _connectionStatus, value);
		}

		/// <summary>
		/// This holds the command that is previewed, copied and executed. It is reset to an empty
		/// string by the cancel and clear commands.
		/// </summary>
		private string _generatedCommand = string.Empty;
		public string GeneratedCommand
		{
			get => _generatedCommand;
			set => Set(nameof(GeneratedCommand), ref _generatedCommand, value);
		}

		private bool _showCommandPreview = false;
		public bool ShowCommandPreview
		{
			get => _showCommandPreview;
			set => Set(nameof(ShowCommandPreview), ref _showCommandPreview, value);
		}

		public ObservableCollection<SSHChatMessage> ChatMessages { get; set; }

		/// <summary>
		/// This is the inverse of the base class's IsBusy and is computed on each read.
		/// </summary>
		public bool IsNotBusy => !IsBusy;
	}
}
