/*
 * Backs a chat-style page where the user describes a task in plain words, gets a generated
 * PowerShell command from IAIPowerShellService, and then runs, copies or discards it. The generate
 * command stores the service's result in GeneratedCommand and turns on ShowCommandPreview. The
 * execute, copy and cancel commands all act on that shared GeneratedCommand value, so generation
 * must come first for them to do anything. Each step appends styled PowerShellChatMessage items to
 * ChatMessages and calls ScrollToBottomCallback. Generate, execute and load are wrapped in
 * MakeBusy and a customEvent operation that records key/value updates.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Microsoft.UI;
using Microsoft.UI.Xaml.Media;
using Windows.ApplicationModel.DataTransfer;
using WhisperUI.Services;

namespace WhisperUI;

/// <summary>
/// One styled entry in the chat list. Only FontFamily and FontSize have real defaults, so the
/// creator sets the other properties; Role is left null for the executing, copy and welcome
/// entries.
/// </summary>
public class PowerShellChatMessage
{
    public string Header { get; set; } = null!;
    public string Content { get; set; } = null!;
    public string Icon { get; set; } = null!;
    public SolidColorBrush IconColor { get; set; } = null!;
    public SolidColorBrush ContentColor { get; set; } = null!;
    /// <summary>
    /// Filled with DateTime.Now formatted as "HH:mm:ss", a 24-hour clock time such as 14:05:09.
    /// </summary>
    public string Timestamp { get; set; } = null!;
    public string FontFamily { get; set; } = "Segoe UI";
    public double FontSize { get; set; } = 14;
    public string Role { get; set; } = null!;
}

public class AIPowerShellPageViewModel : ViewModelBase
{
    private readonly ICustomEvent customEvent;
    private readonly IAIPowerShellService powerShellService;
    public SimpleCommand GenerateCommandCommand;
    public SimpleCommand ExecuteCommandCommand;
    public SimpleCommand CopyCommandCommand;
    public SimpleCommand CancelCommandCommand;
    public SimpleCommand ClearHistoryCommand;
    /// <summary>
    /// Set by the view; every call site uses ?.Invoke, so leaving it null just skips scrolling.
    /// </summary>
    public Action ScrollToBottomCallback;
    public INavigation Navigation { get; }

    /// <summary>
    /// ChatMessages is created empty here before InitCommands, so the command lambdas and LoadAsync
    /// can add to it without a null check.
    /// </summary>
    public AIPowerShellPageViewModel(INavigation navigation, ICustomEvent customEvent, IAIPowerShellService powerShellService)
    {
        Navigation = navigation;
        this.customEvent = customEvent;
        this.powerShellService = powerShellService;
        UseLocalDispather = false;
        ChatMessages = [];
        InitCommands();
    }

    /// <summary>
    /// Optional; generation calls Start and Stop on it through ?., and execution does not touch it.
    /// </summary>
    public IRelativeProgressBar RelativeProgress { get; set; }

    private void InitCommands()
    {
        GenerateCommandCommand = new SimpleCommand(async _ =>
        {
            // Nothing is added, sent or logged when the input counts as empty under IsEmptyItems.
            if (UserInput.IsEmptyItems())
                return;

            using (MakeBusy())
            using (var op = customEvent.StartOp("AIPowerShellPageViewModel_GenerateCommandCommand"))
            {
                // Stop is in the finally block, so the progress bar ends whether generation
                // succeeds or throws.
                RelativeProgress?.Start();
                try
                {
                    // Add user message
                    var userMessage = new PowerShellChatMessage
                    {
                        Header = "You",
                        Content = UserInput,
                        Icon = "\uE77B", // Contact icon
                        IconColor = new SolidColorBrush(Colors.DodgerBlue),
                        ContentColor = new SolidColorBrush(Colors.White),
                        Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                        Role = "user"
                    };
                    // The user's entry is shown before the awaited service call, so it appears
                    // even if generation later fails.
                    ChatMessages.Add(userMessage);
                    ScrollToBottomCallback?.Invoke();

                    op.AddUpdate("user_input", UserInput);

                    // Generate command
                    var command = await powerShellService.GeneratePowerShellCommandAsync(UserInput);
                    // The command is only staged for preview here; nothing runs until
                    // ExecuteCommandCommand is invoked.
                    GeneratedCommand = command;
                    ShowCommandPreview = true;

                    op.AddUpdate("command_generated", command);
                    // Input is cleared only on success; when the service throws, UserInput keeps
                    // the text and the error entry is added below it.
                    UserInput = string.Empty;
                }
                catch (Exception e)
                {
                    e.TrackError();
                    op.AddUpdate("error", e.Message);

                    var errorMessage = new PowerShellChatMessage
                    {
                        Header = "Error",
                        Content = $"Failed to generate command: {e.Message}",
                        Icon = "\uE783", // Error icon
                        IconColor = new SolidColorBrush(Colors.Red),
                        ContentColor = new SolidColorBrush(Colors.OrangeRed),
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
            }
        });

        ExecuteCommandCommand = new SimpleCommand(async _ =>
        {
            // Runs only when a generated command is staged, for example after a successful
            // generate and before a cancel.
            if (GeneratedCommand.IsEmptyItems())
                return;

            using (MakeBusy())
            using (var op = customEvent.StartOp("AIPowerShellPageViewModel_ExecuteCommandCommand"))
            {
                try
                {
                    // Add generated command message
                    var commandMessage = new PowerShellChatMessage
                    {
                        Header = "Generated Command",
                        Content = GeneratedCommand,
                        Icon = "\uE756", // Console icon
                        IconColor = new SolidColorBrush(Colors.Green),
                        ContentColor = new SolidColorBrush(Colors.LightGreen),
                        Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                        FontFamily = "Consolas",
                        FontSize = 13,
                        Role = "assistant"
                    };
                    ChatMessages.Add(commandMessage);
                    ScrollToBottomCallback?.Invoke();

                    // The preview is hidden as soon as the command is echoed into the chat, before
                    // the run begins.
                    ShowCommandPreview = false;

                    op.AddUpdate("command", GeneratedCommand);
                    // RunAsAdmin is read here and again when passed to the service, so its value
                    // at invocation time picks both the header text and how the command is run.
                    op.AddUpdate("run_as_admin", RunAsAdmin.ToString());

                    // Add executing message
                    var executingMessage = new PowerShellChatMessage
                    {
                        Header = RunAsAdmin ? "Executing (Administrator)" : "Executing",
                        Content = "Running command...",
                        Icon = "\uE768", // Play icon
                        IconColor = new SolidColorBrush(Colors.Orange),
                        ContentColor = new SolidColorBrush(Colors.White),
                        Timestamp = DateTime.Now.ToString("HH:mm:ss")
                    };
                    // A temporary placeholder entry that is removed by reference once the awaited
                    // run returns.
                    ChatMessages.Add(executingMessage);
                    ScrollToBottomCallback?.Invoke();

                    var outputBuilder = new StringBuilder();
                    // The service returns a tuple of exit code, output text and a third element
                    // that is discarded here.
                    var (exitCode, output, _) = await powerShellService.ExecutePowerShellCommandAsync(GeneratedCommand, RunAsAdmin, (line, isErr) =>
                    {
                        outputBuilder.AppendLine(line);
                    });

                    // Remove executing message
                    ChatMessages.Remove(executingMessage);

                    // Add result message
                    var resultMessage = new PowerShellChatMessage
                    {
                        Header = exitCode == 0 ? "Output" : "Error Output",
                        Content = output.IsEmptyItems() ? "(No output)" : output,
                        Icon = exitCode == 0 ? "\uE73E" : "\uE783", // CheckMark or Error icon
                        IconColor = new SolidColorBrush(exitCode == 0 ? Colors.Green : Colors.Red),
                        ContentColor = new SolidColorBrush(exitCode == 0 ? Colors.LightGray : Colors.OrangeRed),
                        Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                        FontFamily = "Consolas",
                        FontSize = 12,
                        Role = "system"
                    };
                    ChatMessages.Add(resultMessage);
                    ScrollToBottomCallback?.Invoke();

                    op.AddUpdate("exit_code", exitCode.ToString());
                    op.AddUpdate("output_length", output.Length.ToString());

                    // Clear generated command
                    GeneratedCommand = string.Empty;
                }
                catch (Exception e)
                {
                    e.TrackError();
                    op.AddUpdate("error", e.Message);

                    var errorMessage = new PowerShellChatMessage
                    {
                        Header = "Execution Error",
                        Content = $"Failed to execute command: {e.Message}",
                        Icon = "\uE783", // Error icon
                        IconColor = new SolidColorBrush(Colors.Red),
                        ContentColor = new SolidColorBrush(Colors.OrangeRed),
                        Timestamp = DateTime.Now.ToString("HH:mm:ss"),
                        Role = "system"
                    };
                    ChatMessages.Add(errorMessage);
                    ScrollToBottomCallback?.Invoke();

                    // On failure the preview is hidden and the command is dropped, so the user has
                    // to generate again.
                    ShowCommandPreview = false;
                    GeneratedCommand = string.Empty;
                }
            }
        });

        CopyCommandCommand = new SimpleCommand(async _ =>
        {
            // Does nothing when no command is staged, so the clipboard is left unchanged.
            if (GeneratedCommand.IsNotEmptyItems())
            {
                var dataPackage = new DataPackage();
                dataPackage.SetText(GeneratedCommand);
                Clipboard.SetContent(dataPackage);

                // Show feedback
                var copyMessage = new PowerShellChatMessage
                {
                    Header = "Info",
                    Content = "Command copied to clipboard",
                    Icon = "\uE8C8", // Copy icon
                    IconColor = new SolidColorBrush(Colors.Gray),
                    ContentColor = new SolidColorBrush(Colors.Gray),
                    Timestamp = DateTime.Now.ToString("HH:mm:ss")
                };
                // The feedback entry is added to the chat and then taken out after a delay.
                ChatMessages.Add(copyMessage);
                ScrollToBottomCallback?.Invoke();

                // After 2000 ms the exact entry object is removed. The class does not override
                // Equals, so Remove matches this instance even if other entries were added during
                // the wait.
                await Task.Delay(2000);
                ChatMessages.Remove(copyMessage);
            }
        });

        // Discards the staged command without adding a chat entry; ChatMessages and UserInput are
        // left unchanged.
        CancelCommandCommand = new SimpleCommand(async _ =>
        {
            ShowCommandPreview = false;
            GeneratedCommand = string.Empty;
        });

        // Resets both the visible chat and the page state. It also calls ClearHistory on the
        // service's ConversationHelper, so the visible list and that helper are cleared together.
        ClearHistoryCommand = new SimpleCommand(async _ =>
        {
            ChatMessages.Clear();
            GeneratedCommand = string.Empty;
            ShowCommandPreview = false;
            UserInput = string.Empty;
            powerShellService.ConversationHelper.ClearHistory();
        });
    }

    #region Properties

    private string _userInput = string.Empty;
    /// <summary>
    /// Each property setter goes through the base Set with its own name, so the bound view sees
    /// updates made from the command lambdas.
    /// </summary>
    public string UserInput
    {
        get => _userInput;
        set => Set(nameof(UserInput), ref _userInput, value);
    }

    private string _generatedCommand = string.Empty;
    public string GeneratedCommand
    {
        get => _generatedCommand;
        set => Set(nameof(GeneratedCommand), ref _generatedCommand, value);
    }

    private bool _showCommandPreview;
    public bool ShowCommandPreview
    {
        get => _showCommandPreview;
        set => Set(nameof(ShowCommandPreview), ref _showCommandPreview, value);
    }

    private bool _runAsAdmin;
    public bool RunAsAdmin
    {
        get => _runAsAdmin;
        set => Set(nameof(RunAsAdmin), ref _runAsAdmin, value);
    }

    private ObservableCollection<PowerShellChatMessage> _chatMessages;
    public ObservableCollection<PowerShellChatMessage> ChatMessages
    {
        get => _chatMessages;
        set => Set(nameof(ChatMessages), ref _chatMessages, value);
    }

    /// <summary>
    /// Derived from IsBusy on each read; it has no backing field or Set call of its own.
    /// </summary>
    public bool IsNotBusy => !IsBusy;

    #endregion

    /// <summary>
    /// Adds the welcome entry inside MakeBusy; each call appends another copy, so calling it twice
    /// shows two welcome entries.
    /// </summary>
    public override async Task LoadAsync()
    {
        using (MakeBusy())
        using (var op = customEvent.StartOp("AIPowerShellPageViewModel_LoadAsync"))
        {
            var welcomeMessage = new PowerShellChatMessage
            {
                Header = "AI PowerShell Assistant",
                Content = "Welcome! I'll help you manage your Windows system using PowerShell.\n\nDescribe what you want to do in plain English, and I'll generate the PowerShell commands for you.\n\nExamples:\n• \"List all running services\"\n• \"Get disk space usage\"\n• \"Find files larger than 100MB\"\n• \"Show network connections\"\n\nToggle 'Run as Administrator' if you need elevated privileges.",
                Icon = "\uE946", // Info icon
                IconColor = new SolidColorBrush(Colors.CornflowerBlue),
                ContentColor = new SolidColorBrush(Colors.LightGray),
                Timestamp = DateTime.Now.ToString("HH:mm:ss")
            };
            // No ScrollToBottomCallback call follows this add, unlike the additions made by the
            // commands.
            ChatMessages.Add(welcomeMessage);
        }
    }
}
