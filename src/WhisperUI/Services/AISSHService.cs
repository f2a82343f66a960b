/*
 * Connects to an SSH server with SSH.NET, asks a chatbot to turn a user request into a single
 * shell command, and runs commands either on the connected server or as a local cmd.exe or bash
 * process. One conversation helper, created in the constructor, collects prompts, generated
 * commands, connection changes and execution results as messages in call order. It then supplies
 * them, with a limit of 20 conversation messages, as attachments to the next generation request.
 * Both execution paths write their combined stdout and stderr to one temp file, whose existence
 * makes the next GenerateSSHCommandAsync call list a previous output attachment. The remote path
 * needs a successful ConnectAsync first; the generator and the local runner work without a
 * connection.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using dalnefen.Toolkit14;
using Renci.SshNet;

namespace WhisperUI.Services;

/// <summary>
/// Service for AI-powered SSH command generation and execution
/// </summary>
public class AISSHService : IAISSHService
{
    /// <summary>
    /// Each public method opens a named scope from this and disposes it on return; the key/value
    /// details recorded in that method are added to that scope.
    /// </summary>
    private readonly ICustomEvent customEvent;
    /// <summary>
    /// Only GenerateSSHCommandAsync uses it, sending the prompt, system message and attachments in
    /// one completion call.
    /// </summary>
    private readonly IChatbotService chatbotService;
    /// <summary>
    /// Shared by all methods, so messages from connecting, generating and executing end up in one
    /// history that the generator later attaches.
    /// </summary>
    private readonly AIConversationHelper conversationHelper;
    /// <summary>
    /// Null before the first ConnectAsync and after DisconnectAsync, and replaced by each
    /// ConnectAsync; IsConnected and ExecuteRemoteCommandAsync read it, so a null or dropped client
    /// counts as not connected.
    /// </summary>
    private SshClient? sshClient;

    public AISSHService(
        ICustomEvent customEvent,
        IChatbotService chatbotService)
    {
        this.customEvent = customEvent;
        this.chatbotService = chatbotService;
        // The instruction text given here is stored by the helper and later applied to each
        // generation prompt through BuildUserMessageWithInstruction.
        this.conversationHelper = new AIConversationHelper(
            "Write your response into output.txt and upload it using the MCP tool."
        );
    }

    /// <summary>
    /// Gets the shared conversation helper instance
    /// </summary>
    public AIConversationHelper ConversationHelper => conversationHelper;
    
    /// <summary>
    /// Gets whether currently connected to SSH server
    /// </summary>
    public bool IsConnected => sshClient?.IsConnected ?? false;

    /// <summary>
    /// Connects to SSH server
    /// </summary>
    public async Task<bool> ConnectAsync(string host, int port, string username, string password)
    {
        using var op = customEvent.StartOp("AISSHService_ConnectAsync");
        
        try
        {
            // Host, port and username are recorded before connecting; the password is not
            // recorded.
            XamarinExtension.AddUpdate(op, "host", host);
            XamarinExtension.AddUpdate(op, "port", port.ToString());
            XamarinExtension.AddUpdate(op, "username", username);
            
            // Disconnect existing connection
            if (sshClient != null && sshClient.IsConnected)
            {
                // Only a client that is still connected is disconnected and disposed here, before
                // the field is overwritten below.
                sshClient.Disconnect();
                sshClient.Dispose();
            }
            
            // Password authentication with a 30-second connection timeout, so a host that never
            // answers fails after about 30 seconds with an exception that the catch below records
            // and rethrows.
            var connectionInfo = new PasswordConnectionInfo(host, port, username, password);
            connectionInfo.Timeout = TimeSpan.FromSeconds(30);
            
            sshClient = new SshClient(connectionInfo);
            // The host key handler must be attached before Connect, because SSH.NET raises
            // HostKeyReceived during the handshake that Connect performs.
            sshClient.HostKeyReceived += SshKnownHosts.Verify(host, port);
            
            // Run synchronous connect on background thread
            await Task.Run(() => sshClient.Connect());
            
            XamarinExtension.AddUpdate(op, "connected", sshClient.IsConnected.ToString());
            
            // The system message is added only when the client reports connected, and the same
            // flag is the return value.
            if (sshClient.IsConnected)
            {
                conversationHelper.AddMessage("system", $"Connected to SSH server");
            }
            
            return sshClient.IsConnected;
        }
        catch (Exception ex)
        {
            // Failures are recorded and rethrown, so callers get the original exception rather
            // than a false result.
            XamarinExtension.AddUpdate(op, "error", ex.Message);
            XamarinExtension.TrackError(ex);
            throw;
        }
    }

    /// <summary>
    /// Disconnects from SSH server
    /// </summary>
    public async Task DisconnectAsync()
    {
        using var op = customEvent.StartOp("AISSHService_DisconnectAsync");
        
        try
        {
            // With no client, nothing is done and nothing is recorded.
            if (sshClient != null)
            {
                // Disconnect and Dispose are blocking SSH.NET calls, so they run on a pool thread;
                // a client whose connection already dropped is only disposed.
                await Task.Run(() =>
                {
                    if (sshClient.IsConnected)
                    {
                        sshClient.Disconnect();
                    }
                    sshClient.Dispose();
                });
                
                // Cleared after disposal so IsConnected reports false and
                // ExecuteRemoteCommandAsync refuses to run.
                sshClient = null;
                
                XamarinExtension.AddUpdate(op, "disconnected", "true");
                conversationHelper.AddMessage("system", $"Disconnected from SSH server");
            }
        }
        catch (Exception ex)
        {
            // Unlike the other public methods, errors here are recorded but not rethrown; if the
            // background step throws, sshClient is not cleared.
            XamarinExtension.AddUpdate(op, "error", ex.Message);
            XamarinExtension.TrackError(ex);
        }
    }

    /// <summary>
    /// Executes a command on remote SSH server
    /// </summary>
    public async Task<(int exitCode, string output, bool hasErrors)> ExecuteRemoteCommandAsync(
        string command, 
        Action<string, bool>? onOutput = null)
    {
        using var op = customEvent.StartOp("AISSHService_ExecuteRemoteCommandAsync");
        
        try
        {
            // This check runs inside the try, so a missing connection also reaches the catch below
            // and is added to the conversation as a remote execution error.
            if (sshClient == null || !sshClient.IsConnected)
            {
                throw new InvalidOperationException("Not connected to SSH server. Please connect first.");
            }
            
            XamarinExtension.AddUpdate(op, "command", command);
            
            var outputBuilder = new StringBuilder();
            var errorBuilder = new StringBuilder();
            bool hasErrors = false;
            
            // Execute command on background thread
            var cmd = await Task.Run(() =>
            {
                // Execute blocks until the remote command ends or the 5-minute CommandTimeout
                // elapses, so it runs on a pool thread and the finished command object is returned
                // for its result fields.
                var command1 = sshClient.CreateCommand(command);
                command1.CommandTimeout = TimeSpan.FromMinutes(5);
                command1.Execute();
                return command1;
            });
            
            string result = cmd.Result ?? string.Empty;
            string error = cmd.Error ?? string.Empty;
            // A missing exit status becomes -1, which the checks below treat as a failure because
            // it is non-zero.
            int exitCode = cmd.ExitStatus ?? -1;
            
            if (!string.IsNullOrEmpty(result))
            {
                outputBuilder.Append(result);
            }
            
            if (!string.IsNullOrEmpty(error))
            {
                errorBuilder.Append(error);
                // Any stderr text marks the run as having errors even when the exit code is 0.
                hasErrors = true;
            }
            
            // Trigger callbacks
            onOutput?.Invoke(result, false);
            // Output is delivered once, after the command finishes, not streamed: stdout goes to
            // the callback even when empty, stderr only when present and with the flag set to
            // true.
            if (!string.IsNullOrEmpty(error))
            {
                onOutput?.Invoke(error, true);
            }
            
            XamarinExtension.AddUpdate(op, "exit_code", exitCode.ToString());
            XamarinExtension.AddUpdate(op, "has_errors", hasErrors.ToString());
            
            string fullOutput = outputBuilder.ToString();
            // Example: stdout "a" and stderr "b" give "a" followed by a newline, the "--- Errors
            // ---" line and "b"; with no stderr the output is stdout unchanged.
            if (!string.IsNullOrEmpty(errorBuilder.ToString()))
            {
                fullOutput += "\n--- Errors ---\n" + errorBuilder.ToString();
            }
            
            // Save output to file for next iteration
            string outputFilePath = GetOutputFilePath();
            try
            {
                // Writes the same temp file the local runner uses, replacing its previous
                // contents; a write failure is ignored and the result is still returned.
                await File.WriteAllTextAsync(outputFilePath, fullOutput, Encoding.UTF8);
            }
            catch
            {
                // Ignore file save errors
            }
            
            // Record execution result
            string executionResult = hasErrors || exitCode != 0
                ? $"Remote command FAILED - Exit Code: {exitCode}\nOutput:\n{fullOutput}"
                : $"Remote command SUCCESS - Exit Code: {exitCode}\nOutput:\n{fullOutput}";
            
            // Example: exit code 0 with a warning on stderr is recorded as FAILED, because stderr
            // text alone sets the failure flag.
            conversationHelper.AddMessage("system", executionResult);
            
            // The third item is stderr-or-nonzero-exit, not the stderr flag alone, matching the
            // label recorded just above.
            return (exitCode, fullOutput, hasErrors || exitCode != 0);
        }
        catch (Exception ex)
        {
            XamarinExtension.AddUpdate(op, "error", ex.Message);
            // Failures raised in this method, including the connection check, are added to the
            // conversation, then rethrown.
            conversationHelper.AddMessage("system", $"Remote execution error: {ex.Message}");
            XamarinExtension.TrackError(ex);
            throw;
        }
    }
    
    /// <summary>
    /// Generates an SSH command from a user prompt
    /// </summary>
    public async Task<string> GenerateSSHCommandAsync(
        string userPrompt, 
        string? sshHost = null,
        List<(string role, string content)>? chatHistory = null,
        bool isConnectedToRemote = false)
    {
        using var op = customEvent.StartOp("AISSHService_GenerateSSHCommandAsync");
        
        try
        {
            // The prompt check runs before anything is recorded or added to the conversation.
            if (userPrompt.IsEmptyItems())
                throw new ArgumentException("User prompt is required");
            
            XamarinExtension.AddUpdate(op, "user_prompt", userPrompt);
            XamarinExtension.AddUpdate(op, "is_connected_to_remote", isConnectedToRemote.ToString());
            
            // Build intelligent prompt for shell command generation
            string systemMessage = isConnectedToRemote 
                ? @"You are a Linux/Unix shell command generator. You are connected to a remote SSH server.

The previous command execution log is attached as a file (if available).
If conversation history is attached, review previous commands and their results.

Based on this information and the user's request, generate ONLY the shell command that will accomplish their goal.

IMPORTANT RULES:
1. Return ONLY the shell command, nothing else
2. Use standard Linux/Unix shell syntax (bash/sh compatible)
3. Do NOT include explanations, just the command
4. Do NOT use markdown code blocks, just the raw command
5. The command should be a single line (use && or ; for multiple commands)
6. If previous command failed (check attached log), analyze the error and provide a corrected command
7. Consider the conversation history to understand the user's goals
8. Use full paths when referencing files discussed in history
9. For destructive operations (rm, etc.), prefer safe options (-i, --dry-run)
10. Commands will be executed directly on the remote server via SSH"
                : @"You are a Linux/Unix shell command generator. The user is NOT yet connected to a remote SSH server.

The previous command execution log is attached as a file (if available).
If conversation history is attached, review previous commands and their results.

Based on this information and the user's request, generate ONLY the shell command that will accomplish their goal once they connect.

IMPORTANT RULES:
1. Return ONLY the shell command, nothing else
2. Use standard Linux/Unix shell syntax (bash/sh compatible)
3. Do NOT include explanations, just the command
4. Do NOT use markdown code blocks, just the raw command
5. The command should be a single line (use && or ; for multiple commands)
6. If previous command failed (check attached log), analyze the error and provide a corrected command
7. Consider the conversation history to understand the user's goals
8. Use full paths when referencing files discussed in history
9. For destructive operations (rm, etc.), prefer safe options (-i, --dry-run)
10. The user must connect to SSH before executing this command";

            // Add user prompt to conversation history
            conversationHelper.AddMessage("user", userPrompt);
            
            // Build attachments
            string outputFilePath = GetOutputFilePath();
            // The prompt was added just before this, so the current request is part of the history
            // handed over together with the output file path.
            var attachments = await conversationHelper.BuildAttachments(
                outputFilePath, 
                maxConversationMessages: 20
            );
            
            XamarinExtension.AddUpdate(op, "attachments_count", attachments.Count.ToString());
            
            // Build user message WITHOUT the conversation history inline - it's in attachment
            bool hasHistory = conversationHelper.MessageCount > 1;
            // Both flags are evaluated after the prompt was added, so the count threshold of one
            // leaves room for that prompt itself; the output file exists once either execution
            // method has written it.
            bool hasPreviousOutput = File.Exists(outputFilePath);
            
            var userMessageBuilder = new StringBuilder();
            
            // The file list is plain text in the message, while the attachment content comes from
            // BuildAttachments; for example, history without an output file gives the "Attached
            // files:" header, the history line, a blank line, then the request.
            if (hasHistory || hasPreviousOutput)
            {
                userMessageBuilder.AppendLine("Attached files:");
                if (hasHistory)
                {
                    userMessageBuilder.AppendLine($"- conversation_history.txt: Previous conversation context");
                }
                if (hasPreviousOutput)
                {
                    userMessageBuilder.AppendLine($"- previous_ssh_output.txt: Output from last SSH command");
                }
                userMessageBuilder.AppendLine();
            }
            
            userMessageBuilder.AppendLine($"User's request: {userPrompt}");
            
            string userMessage = userMessageBuilder.ToString();
            
            // Add instruction at the beginning
            userMessage = conversationHelper.BuildUserMessageWithInstruction(
                userMessage);
            
            XamarinExtension.AddUpdate(op, "message_length", userMessage.Length.ToString());
            
            // Call chatbot
            string? aiResponse = await chatbotService.SendCompletionAsync(
                userMessage,
                systemMessage: systemMessage,
                attachments: attachments.Count > 0 ? attachments : null
            );
            
            // An empty response skips this block and throws below, so no assistant message is
            // added for it.
            if (aiResponse.IsNotEmptyItems())
            {
                string cleanCommand = aiResponse.Trim();
                
                // Remove markdown code blocks if present
                if (cleanCommand.StartsWith("```"))
                {
                    // Remove opening ```bash or ```sh
                    var lines = cleanCommand.Split('\n');
                    // Example: a response of "```bash", "ls -la", "```" on three lines drops the
                    // first fence line and takes lines until a bare closing fence, leaving "ls
                    // -la"; any text after the closing fence is dropped.
                    cleanCommand = string.Join("\n", lines.Skip(1).TakeWhile(l => !l.Trim().Equals("```")));
                    cleanCommand = cleanCommand.Trim();
                }
                
                // Trimmed again for the unfenced case; only a response that starts with a fence is
                // unwrapped, so fences later in the text remain.
                cleanCommand = cleanCommand.Trim();
                
                XamarinExtension.AddUpdate(op, "command_generated", cleanCommand);
                // The stored message wraps the command with a label, while the caller receives the
                // bare command.
                conversationHelper.AddMessage("assistant", $"Generated SSH command:\n{cleanCommand}");
                
                return cleanCommand;
            }
            
            throw new InvalidOperationException("Empty response from AI service");
        }
        catch (Exception ex)
        {
            XamarinExtension.AddUpdate(op, "error", ex.Message);
            XamarinExtension.TrackError(ex);
            throw;
        }
    }
    
    /// <summary>
    /// Executes an SSH command
    /// </summary>
    public async Task<(int exitCode, string output, bool hasErrors)> ExecuteSSHCommandAsync(
        string command,
        Action<string, bool>? onOutput = null)
    {
        using var op = customEvent.StartOp("AISSHService_ExecuteSSHCommandAsync");
        
        try
        {
            // Unlike ExecuteRemoteCommandAsync, this runs the command as a local process through
            // cmd.exe or bash and does not use sshClient, so it works without a connection.
            if (command.IsEmptyItems())
                throw new ArgumentException("Command cannot be empty");
            
            XamarinExtension.AddUpdate(op, "command", command);
            
            var outputBuilder = new StringBuilder();
            var errorBuilder = new StringBuilder();
            bool hasErrors = false;
            
            // Determine where to write output file
            string outputFilePath = GetOutputFilePath();
            
            // Clear previous output file before execution
            try
            {
                // The old file is removed first, so if the process never starts, no output from an
                // earlier run is left for the next generation call; a failed delete is ignored.
                if (File.Exists(outputFilePath))
                {
                    File.Delete(outputFilePath);
                }
            }
            catch
            {
                // Ignore if we can't delete the file
            }
            
            // Execute the SSH command
            ProcessStartInfo startInfo;
            
            // On Windows the command text follows /c as given; elsewhere it is wrapped in double
            // quotes for bash -c with inner double quotes backslash-escaped, so echo "hi" becomes
            // -c "echo \"hi\"".
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // On Windows, execute through cmd.exe
                startInfo = new ProcessStartInfo
                {
                    FileName = "cmd.exe",
                    Arguments = $"/c {command}",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                };
            }
            else
            {
                // On Unix-like systems, use bash
                startInfo = new ProcessStartInfo
                {
                    FileName = "/bin/bash",
                    Arguments = $"-c \"{command.Replace("\"", "\\\"")}\"",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                };
            }
            
            // Process.Start can return null when no process is started; that case skips the block
            // and reaches the exception after it.
            using var process = Process.Start(startInfo);
            
            if (process != null)
            {
                // Capture output
                process.OutputDataReceived += (sender, e) =>
                {
                    // Null Data marks the end of a stream and empty lines are skipped too, so
                    // blank lines are missing from the captured output; each kept line gets a
                    // trailing newline.
                    if (!string.IsNullOrEmpty(e.Data))
                    {
                        outputBuilder.AppendLine(e.Data);
                        onOutput?.Invoke(e.Data, false);
                    }
                };
                
                process.ErrorDataReceived += (sender, e) =>
                {
                    if (!string.IsNullOrEmpty(e.Data))
                    {
                        errorBuilder.AppendLine(e.Data);
                        // Any stderr line sets the failure flag regardless of the exit code.
                        hasErrors = true;
                        onOutput?.Invoke(e.Data, true);
                    }
                };
                
                // Both handlers are attached before asynchronous reading begins, so they receive
                // every line that is raised.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                
                await process.WaitForExitAsync();
                
                XamarinExtension.AddUpdate(op, "exit_code", process.ExitCode.ToString());
                
                string fullOutput = outputBuilder.ToString();
                string errorOutput = errorBuilder.ToString();
                
                if (!string.IsNullOrEmpty(errorOutput))
                {
                    XamarinExtension.AddUpdate(op, "error_output", errorOutput);
                    // Same format as the remote path, so the generator sees one output layout
                    // whichever method ran.
                    fullOutput += "\n--- Errors ---\n" + errorOutput;
                }
                
                XamarinExtension.AddUpdate(op, "has_errors", hasErrors.ToString());
                XamarinExtension.AddUpdate(op, "output_length", fullOutput.Length.ToString());
                
                // ALWAYS save output to file for next iteration
                try
                {
                    // Unlike the remote path, a write failure is recorded in the scope, though it
                    // is still not rethrown.
                    await File.WriteAllTextAsync(outputFilePath, fullOutput, Encoding.UTF8);
                    XamarinExtension.AddUpdate(op, "output_file_created", "true");
                }
                catch (Exception fileEx)
                {
                    XamarinExtension.AddUpdate(op, "output_file_error", fileEx.Message);
                    // Continue even if we can't write the file
                }
                
                // Record execution result
                string executionResult = hasErrors || process.ExitCode != 0
                    ? $"SSH command execution FAILED - Exit Code: {process.ExitCode}\nOutput:\n{fullOutput}"
                    : $"SSH command execution SUCCESS - Exit Code: {process.ExitCode}\nOutput:\n{fullOutput}";
                
                // Uses the "SSH command execution" wording, which differs from the "Remote
                // command" wording of the remote path.
                conversationHelper.AddMessage("system", executionResult);
                
                return (process.ExitCode, fullOutput, hasErrors || process.ExitCode != 0);
            }
            
            // Reached only when Process.Start returned null.
            throw new InvalidOperationException("Failed to start SSH process");
        }
        catch (Exception ex)
        {
            XamarinExtension.AddUpdate(op, "error", ex.Message);
            // Adds an "Execution error" system message before rethrowing.
            conversationHelper.AddMessage("system", $"Execution error: {ex.Message}");
            XamarinExtension.TrackError(ex);
            throw;
        }
    }
    
    /// <summary>
    /// Gets the path to the temporary output file
    /// </summary>
    private string GetOutputFilePath()
    {
        // Windows uses the temp directory from Path.GetTempPath, other platforms a fixed /tmp
        // path; both execution methods and the generator call this, so they all use the same file.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return Path.Combine(Path.GetTempPath(), "ssh_output.txt");
        }
        else
        {
            return "/tmp/ssh_output.txt";
        }
    }
}
