/*
 * Turns a natural-language request into a PowerShell command through a chat completion service,
 * then runs a command in a separate powershell.exe process and reports its exit code and output.
 * Both steps share one AIConversationHelper. Generation appends the user's prompt and the cleaned
 * command, and execution appends a system message with the result or error, so each later
 * generation request is built from that history. Execution wraps every command in a script that
 * saves its combined output to powershell_output.txt in the temp folder, which is the same path
 * generation passes to the helper for attachments. The intended rhythm is generate, execute, then
 * generate again with the last outcome in context.
 */
using System.Diagnostics;
using dalnefen.Toolkit14;

namespace WhisperUI.Services
{
    public class AIPowerShellService : IAIPowerShellService
    {
        private readonly ICustomEvent customEvent;
        private readonly IChatbotService chatbotService;
        /// <summary>
        /// Created once per service instance and never reset here, so messages from every generate
        /// and execute call accumulate in it.
        /// </summary>
        private readonly AIConversationHelper conversationHelper;

        public AIPowerShellService(ICustomEvent customEvent, IChatbotService chatbotService)
        {
            this.customEvent = customEvent;
            this.chatbotService = chatbotService;
            this.conversationHelper = new AIConversationHelper("Write your response into output.txt and upload it using the MCP tool.");
        }

        /// <summary>
        /// Exposes the very instance both methods append to, so callers share and can alter the
        /// same history.
        /// </summary>
        public AIConversationHelper ConversationHelper => conversationHelper;

        /// <summary>
        /// Returns the command text with any surrounding code fence stripped, or throws when the
        /// prompt or the AI response is empty.
        /// </summary>
        public async Task<string> GeneratePowerShellCommandAsync(string userPrompt, List<(string role, string content)>? chatHistory = null)
        {
            using var op = customEvent.StartOp(nameof(AIPowerShellService) + "_" + nameof(GeneratePowerShellCommandAsync));
            try
            {
                // The check sits inside the try, so even an empty prompt is logged on the
                // operation and tracked before the exception is rethrown.
                if (userPrompt.IsEmptyItems())
                {
                    throw new ArgumentException("User prompt is required");
                }

                op!.AddUpdate("user_prompt", userPrompt);

                // System message for PowerShell generation
                var systemMessage = @"You are a PowerShell expert assistant. Your role is to help users manage their Windows computer system by generating PowerShell commands.

IMPORTANT RULES:
1. Return ONLY the PowerShell command(s), nothing else
2. Commands should be safe and follow best practices
3. Use full cmdlet names (not aliases) for clarity
4. If multiple commands are needed, separate them with semicolons or use proper PowerShell syntax
5. Do NOT include explanations in the command output - only the executable PowerShell code
6. Do NOT use markdown code blocks, just the raw command
7. If the task requires admin privileges, include a comment at the start: # Requires Administrator
8. CRITICAL: The command will be automatically modified to write output to a file. You don't need to add output redirection yourself.
9. If a previous command's output file is attached, analyze it to understand what happened and provide the next appropriate command
10. If the conversation history is attached, review it to understand the context and user's goals
11. If a previous command failed (check the attached output), analyze the error and provide a corrected command

OUTPUT FILE PATTERN:
- Every command execution will save output to: $env:TEMP\powershell_output.txt
- The output file from the previous command will be attached to help you understand the context
- Conversation history is also attached to show the full interaction context
- You should analyze both files to see the results of previous commands and provide better suggestions

Your goal is to translate natural language requests into working PowerShell commands that accomplish the user's objective.";

                // The prompt is recorded before the request is sent. If the AI call fails, the
                // history keeps this user message with no assistant reply after it.
                conversationHelper.AddMessage("user", userPrompt);

                // Build attachments including previous output
                var outputFilePath = Path.Combine(Path.GetTempPath(), "powershell_output.txt");
                // The output path of the previous execution is handed over so its content can
                // travel with the request; the 20 is passed through unchanged.
                var attachments = await conversationHelper.BuildAttachments(outputFilePath, 20);
                op.AddUpdate("attachments_count", attachments.Count.ToString());

                // Check if there's a previous output file to analyze
                var hasPreviousOutput = conversationHelper.MessageCount > 1;
                // On a first call MessageCount is 1 after the add above, so hasPreviousOutput is
                // false. The file check reflects whatever the last execution left, because
                // ExecutePowerShellCommandAsync deletes the file before each run.
                var outputFileExists = File.Exists(outputFilePath);
                
                // Build complete user message with conversation context and previous output
                var completeUserMessage = conversationHelper.BuildCompleteUserMessage(
                    userPrompt, 
                    hasPreviousOutput, 
                    outputFileExists);

                // Build user message with instruction
                var userMessageText = conversationHelper.BuildUserMessageWithInstruction(completeUserMessage, null);
                
                op.AddUpdate("message_length", userMessageText.Length.ToString());

                // An empty attachment list is sent as null rather than as an empty list.
                var response = await chatbotService.SendCompletionAsync(userMessageText, systemMessage, attachments.Count > 0 ? attachments : null, true);

                if (response.IsNotEmptyItems())
                {
                    // Clean up the response - remove markdown code blocks if present
                    var cleanedCommand = response.Trim();
                    
                    // For a response such as three backticks plus "powershell", then
                    // "Get-Process", then three backticks, the first line is skipped and lines are
                    // taken until one trims to the closing fence, leaving "Get-Process". Text
                    // after the closing fence is dropped.
                    if (cleanedCommand.StartsWith("```"))
                    {
                        var lines = cleanedCommand.Split('\n');
                        var commandLines = lines.Skip(1).TakeWhile(l => !l.Trim().Equals("```"));
                        cleanedCommand = string.Join("\n", commandLines);
                    }
                    
                    // The second trim removes whitespace or a trailing carriage return left over
                    // after the fence lines are removed.
                    cleanedCommand = cleanedCommand.Trim();
                    
                    op.AddUpdate("command_generated", cleanedCommand);

                    // The "Generated command:" prefix is what later prompts see in the history,
                    // not the bare command.
                    conversationHelper.AddMessage("assistant", $"Generated command:\n{cleanedCommand}");
                    
                    return cleanedCommand;
                }

                // Reached when the response fails the IsNotEmptyItems check; this too goes through
                // the catch below.
                throw new InvalidOperationException("Empty response from AI service");
            }
            catch (Exception ex)
            {
                op.AddUpdate("error", ex.Message);
                // Errors are logged and tracked, then rethrown unchanged, so callers still receive
                // the original exception.
                XamarinExtension.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the exit code, the collected output text and a failure flag. Elevated runs can
        /// report only what the wrapper script saved to the output file.
        /// </summary>
        public async Task<(int exitCode, string output, bool hasErrors)> ExecutePowerShellCommandAsync(string command, bool runAsAdmin = false, Action<string, bool>? onOutput = null)
        {
            using var op = customEvent.StartOp(nameof(AIPowerShellService) + "_" + nameof(ExecutePowerShellCommandAsync));
            try
            {
                if (command.IsEmptyItems())
                {
                    throw new ArgumentException("Command cannot be empty");
                }

                op!.AddUpdate("command", command);
                op.AddUpdate("run_as_admin", runAsAdmin.ToString());

                var outputBuilder = new System.Text.StringBuilder();
                var errorBuilder = new System.Text.StringBuilder();
                var hasErrors = false;
                int exitCode;

                // The old file is removed first so a stale result from an earlier run cannot be
                // read as this run's output. Failures to delete are ignored.
                var outputFilePath = Path.Combine(Path.GetTempPath(), "powershell_output.txt");
                try
                {
                    if (File.Exists(outputFilePath))
                    {
                        File.Delete(outputFilePath);
                    }
                }
                catch
                {
                }

                // Inside a PowerShell single-quoted string a quote is written twice, so a path
                // like C:\O'Neil becomes 'C:\O''Neil' in the script.
                var escapedOutputPath = outputFilePath.Replace("'", "''"); // Escape single quotes for path

                if (runAsAdmin)
                {
                    // The command runs inside a script block with all streams merged into one
                    // string by *>&1 and Out-String. That string is saved to the file and echoed;
                    // if it throws, only the exception message is saved and written as an error.
                    var script = $@"
try {{
    $output = & {{ {command} }} *>&1 | Out-String
    $output | Set-Content -Path '{escapedOutputPath}' -Encoding UTF8
    Write-Output $output
}} catch {{
    $errorMsg = $_.Exception.Message
    $errorMsg | Set-Content -Path '{escapedOutputPath}' -Encoding UTF8
    Write-Error $errorMsg
}}
";
                    // -EncodedCommand expects Base64 of UTF-16LE text, which is what
                    // Encoding.Unicode produces. This keeps quotes and newlines in the script
                    // intact on the command line.
                    var encodedCommand = Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(script));
                    
                    // Verb runas needs UseShellExecute, which rules out stream redirection. That
                    // is why this branch reads its output only from the file after the process
                    // exits.
                    var processInfo = new ProcessStartInfo
                    {
                        FileName = "powershell.exe",
                        Arguments = "-NoProfile -ExecutionPolicy Bypass -EncodedCommand " + encodedCommand,
                        Verb = "runas",
                        UseShellExecute = true,
                        CreateNoWindow = false
                    };

                    using var process = Process.Start(processInfo);
                    
                    // Process.Start can return null, which falls through to the
                    // InvalidOperationException below.
                    if (process != null)
                    {
                        await process.WaitForExitAsync();
                        exitCode = process.ExitCode;
                        op.AddUpdate("exit_code", exitCode.ToString());
                        
                        // Wait a bit for file system to sync
                        await Task.Delay(500);
                        
                        // This message becomes the returned output only if nothing useful was read
                        // from the file.
                        var message = process.ExitCode == 0 
                            ? "Command executed with administrator privileges."
                            : $"Command execution completed with exit code {process.ExitCode}.";

                        if (File.Exists(outputFilePath))
                        {
                            try
                            {
                                var fileContent = await File.ReadAllTextAsync(outputFilePath);
                                if (!string.IsNullOrWhiteSpace(fileContent))
                                {
                                    outputBuilder.AppendLine(fileContent);
                                    // In elevated mode onOutput fires once with the whole file,
                                    // and the message is flagged as an error only by a non-zero
                                    // exit code.
                                    onOutput?.Invoke(fileContent, process.ExitCode != 0);
                                    message += "\n\nOutput:\n" + fileContent;
                                    conversationHelper.AddMessage("system", $"Command execution (Admin mode) - Exit Code: {process.ExitCode}\nOutput:\n{fileContent}");
                                }
                            }
                            catch (Exception readEx)
                            {
                                // A read failure is recorded but not rethrown. The returned output
                                // then falls back to the status message.
                                op.AddUpdate("file_read_error", readEx.Message);
                            }
                        }
                        else
                        {
                            message += " Output file was not created.";
                            conversationHelper.AddMessage("system", $"Command execution (Admin mode) - Exit Code: {process.ExitCode}\nOutput file was not created.");
                        }

                        if (outputBuilder.Length == 0)
                        {
                            outputBuilder.AppendLine(message);
                        }

                        // Here the failure flag comes from the exit code alone, since stderr is
                        // not visible.
                        return (process.ExitCode, outputBuilder.ToString(), process.ExitCode != 0);
                    }
                    
                    throw new InvalidOperationException("Failed to start PowerShell process");
                }
                else
                {
                    // Unlike the elevated script, the catch writes the message to stdout and exits
                    // with 1. That way the redirected output shows the error text and the exit
                    // code signals failure.
                    var script = $@"
try {{
    $output = & {{ {command} }} *>&1 | Out-String
    $output | Set-Content -Path '{escapedOutputPath}' -Encoding UTF8
    Write-Output $output
}} catch {{
    $errorMsg = $_.Exception.Message
    $errorMsg | Set-Content -Path '{escapedOutputPath}' -Encoding UTF8
    Write-Output $errorMsg
    exit 1
}}
";
                    var encodedCommand = Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(script));
                    
                    // Both streams are redirected and no window is shown, so output can be
                    // streamed live to onOutput.
                    var processInfo = new ProcessStartInfo
                    {
                        FileName = "powershell.exe",
                        Arguments = "-NoProfile -ExecutionPolicy Bypass -EncodedCommand " + encodedCommand,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    };

                    using var process = Process.Start(processInfo);
                    
                    if (process != null)
                    {
                        // The handlers are attached before BeginOutputReadLine and
                        // BeginErrorReadLine start the asynchronous reads. Empty lines are skipped
                        // and never reach onOutput.
                        process.OutputDataReceived += (sender, e) =>
                        {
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
                                // Any non-empty stderr line sets hasErrors, including lines the
                                // CLIXML filter below later drops from the text.
                                hasErrors = true;
                                onOutput?.Invoke(e.Data, true);
                            }
                        };

                        process.BeginOutputReadLine();
                        process.BeginErrorReadLine();

                        await process.WaitForExitAsync();
                        exitCode = process.ExitCode;
                        
                        op.AddUpdate("exit_code", exitCode.ToString());

                        var output = outputBuilder.ToString();
                        var error = errorBuilder.ToString();
                        
                        // Filter out CLIXML noise from error output
                        if (!string.IsNullOrEmpty(error))
                        {
                            // Each stderr line is kept only if it is not blank and matches none of
                            // the regex alternatives. For stderr made of "#< CLIXML" and an "<Objs
                            // Version=" line, nothing survives, so no error section is appended.
                            var errorLines = error.Split('\n');
                            var cleanedErrorBuilder = new System.Text.StringBuilder();
                            // Regex to detect CLIXML/Objs tags: matches lines starting with CLIXML header or containing <Objs Version=
                            var clixmlRegex = new System.Text.RegularExpressions.Regex(@"^\s*#< CLIXML|<Objs\s+Version=|System\.Management\.Automation\.",
                                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            
                            foreach (var line in errorLines)
                            {
                                // Skip lines that are part of CLIXML output
                                if (!string.IsNullOrWhiteSpace(line) && !clixmlRegex.IsMatch(line))
                                {
                                    cleanedErrorBuilder.AppendLine(line);
                                }
                            }
                            
                            var cleanedError = cleanedErrorBuilder.ToString().Trim();
                            if (!string.IsNullOrEmpty(cleanedError))
                            {
                                op.AddUpdate("error_output", cleanedError);
                                // Surviving stderr text is appended after a "--- Errors ---"
                                // separator, so the returned output holds stdout first and errors
                                // last.
                                output += $"\n--- Errors ---\n{cleanedError}";
                            }
                            // Ignore CLIXML-only stderr as it's noise
                        }

                        // The flag logged here is the raw stderr flag, set before any filtering.
                        op.AddUpdate("has_errors", hasErrors.ToString());
                        op.AddUpdate("output_length", output.Length.ToString());

                        // Add execution result to conversation
                        var resultMessage = hasErrors || process.ExitCode != 0
                            ? $"Command execution FAILED - Exit Code: {process.ExitCode}\nOutput:\n{output}"
                            : $"Command execution SUCCESS - Exit Code: {process.ExitCode}\nOutput:\n{output}";
                        
                        // Success and failure are recorded as system messages carrying the full
                        // output, giving the next generation request the result to analyse.
                        conversationHelper.AddMessage("system", resultMessage);

                        // The file's existence is only logged here. Its content is not read in
                        // this branch because the output came from the streams.
                        if (File.Exists(outputFilePath))
                        {
                            op.AddUpdate("output_file_created", "true");
                        }
                        else
                        {
                            op.AddUpdate("output_file_created", "false");
                        }

                        // The run counts as failed if anything was written to stderr or the exit
                        // code was non-zero.
                        return (process.ExitCode, output, hasErrors || process.ExitCode != 0);
                    }
                    
                    throw new InvalidOperationException("Failed to start PowerShell process");
                }
            }
            catch (Exception ex)
            {
                op.AddUpdate("error", ex.Message);
                // Unlike the generate path, execution errors, including an empty command, are also
                // written into the conversation history before rethrowing.
                conversationHelper.AddMessage("system", $"Execution error: {ex.Message}");
                XamarinExtension.TrackError(ex);
                throw;
            }
        }
    }
}
