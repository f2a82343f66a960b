/*
 * Starts an external program without a shell or a window and collects its standard output and
 * standard error line by line into two separate buffers. Once the process exits, it returns the
 * exit code, both texts and a short message in a ProcessRunnerResult.
 */
using System.Diagnostics;
using System.Text;

namespace dalnefen.Toolkit14;

/// <summary>Runs an external program and collects its exit code and output.</summary>
public class SystemProcessRunner
{
    public class ProcessRunnerResult
    {
        public int ExitCode { get; set; }
        public string Output { get; set; }
        public string Error { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Only exit code zero counts as success; the error text plays no part.
        /// </summary>
        public bool IsSuccess => ExitCode == 0;
    }

    public static async Task<ProcessRunnerResult> RunAsync(string fileName, string arguments, string workingDirectory = null, CancellationToken cancellationToken = default)
    {
        var startInfo = new ProcessStartInfo
        {
            FileName = fileName,
            Arguments = arguments ?? string.Empty,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true,
        };
        if (!string.IsNullOrEmpty(workingDirectory))
        {
            startInfo.WorkingDirectory = workingDirectory;
        }
        var output = new StringBuilder();
        var error = new StringBuilder();
        using var process = new Process { StartInfo = startInfo };
        // e.Data is null when the stream ends, so the check keeps a trailing empty line out of the
        // buffer.
        process.OutputDataReceived += (_, e) => { if (e.Data != null) output.AppendLine(e.Data); };
        process.ErrorDataReceived += (_, e) => { if (e.Data != null) error.AppendLine(e.Data); };
        process.Start();
        // The handlers are attached before Start and reading begins right after it.
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        await process.WaitForExitAsync(cancellationToken);
        // For fileName C:\tools\app.exe and exit code 1 the message reads "app.exe exited with
        // code 1".
        return new ProcessRunnerResult { ExitCode = process.ExitCode, Output = output.ToString(), Error = error.ToString(), Message = $"{Path.GetFileName(fileName)} exited with code {process.ExitCode}" };
    }
}
