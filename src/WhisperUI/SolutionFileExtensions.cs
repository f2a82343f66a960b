/*
 * Adds a project to a solution by running "dotnet sln add" and printing the command's output and
 * error text to the console.
 */
using System.Diagnostics;

namespace WhisperUI;

public static class SolutionFileExtensions
{
    public static void AddProjectToSolution(this string solutionFilePath, string projectFilePath)
    {
        // 执行 dotnet CLI 命令将项目添加到解决方案
        var processStartInfo = new ProcessStartInfo
        {
            FileName = "dotnet",
            ArgumentList = { "sln", solutionFilePath ?? string.Empty, "add", projectFilePath ?? string.Empty },
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true
        };

        var process = new Process
        {
            StartInfo = processStartInfo
        };
        process.Start();

        // Output is read to the end before WaitForExit so the child is not stalled on a full
        // redirected pipe. The exit code is not read, so failures show only in the printed error
        // text.
        var output = process.StandardOutput.ReadToEnd();
        var error = process.StandardError.ReadToEnd();

        process.WaitForExit();

        Console.WriteLine("Output:");
        Console.WriteLine(output);

        Console.WriteLine("Errors:");
        Console.WriteLine(error);
    }
}
