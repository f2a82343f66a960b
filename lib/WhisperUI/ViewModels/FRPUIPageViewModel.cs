/*
 * Launches and stops a single external frpc process. Start builds the command line from the quoted
 * config path plus any trimmed user text, and hides the console window unless a global setting
 * asks for it. It keeps the Process in a field that Stop later kills; a Start while that process
 * is still running does nothing. Every launch attempt sends a telemetry event with the file name
 * and arguments, whether it succeeded or threw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;

namespace WhisperUI;

/// <summary>
/// The FRP client page (FRPUIPage): runs frpc with the bundled frpc.toml; the text box takes extra frpc arguments.
/// The start button (<see cref="DownloadNowCommand"/>) starts frpc, Cancel (<see cref="CloseCommand"/>) stops it.
/// The page is busy while frpc starts: its panel (with Cancel) hides while busy.
/// </summary>
[Singleton]
public class FRPUIPageViewModel : ViewModelBase
{
    private readonly ICustomEvent customEvent;
    private string _queryText;
    /// <summary>
    /// The one process this page controls; it is null before the first start, after a failed start
    /// and after Stop.
    /// </summary>
    private Process _process;

    public FRPUIPageViewModel(ICustomEvent customEvent)
    {
        this.customEvent = customEvent;

        DownloadNowCommand = new XamlCommand<string>(_ => Start());
        CloseCommand = new XamlCommand<string>(_ =>
        {
            Stop();
            // Cancel also empties the argument box.
            QueryText = string.Empty;
        });
    }

    public Func<XamlRoot> GetXamlRootCallback;

    public XamlCommand<string> DownloadNowCommand;

    public XamlCommand<string> CloseCommand;

    /// <summary>
    /// Extra frpc command line arguments.
    /// </summary>
    public string QueryText
    {
        get => _queryText;
        set => Set(ref _queryText, value);
    }

    void Start()
    {
        if (_process != null && !_process.HasExited)
        {
            return;
        }

        // The busy scope and the telemetry operation end as soon as the process is launched, not
        // when frpc exits.
        using var busy = MakeBusy();
        var dict = new Dictionary<string, string>();
        using var op = customEvent.StartOp(nameof(FRPUIPageViewModel) + "_Start");
        try
        {
            // The config path is quoted so that a folder containing spaces stays one argument.
            var arguments = $"-c \"{NativeResource.frpctoml}\"";
            if (!string.IsNullOrWhiteSpace(QueryText))
            {
                arguments += " " + QueryText.Trim();
            }
            var startInfo = new ProcessStartInfo
            {
                FileName = NativeResource.frpcexe,
                Arguments = arguments,
                WorkingDirectory = NativeResource.frpfolder,
            };
            if (!AppGlobalSettings.WhisperDisplayCLI)
            {
                startInfo.CreateNoWindow = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            }
            // These are filled before launching, so the event in finally still carries the command
            // line when Start throws. It carries an empty dictionary if the failure comes earlier.
            dict["FileName"] = startInfo.FileName;
            dict["Arguments"] = startInfo.Arguments;

            _process = new Process { StartInfo = startInfo };
            _process.Start();
        }
        catch (Exception ex)
        {
            customEvent.TrackError(ex);
            // The field is cleared so the next Start launches afresh instead of checking HasExited
            // on a process that never ran.
            _process = null;
        }
        finally
        {
            customEvent.TrackEvent("FRPUI_Start", dict);
        }
    }

    void Stop()
    {
        try
        {
            // Only a running process is killed. Errors, such as the process exiting in between,
            // are tracked and swallowed, and the field is cleared either way.
            if (_process != null && !_process.HasExited)
            {
                _process.Kill();
            }
        }
        catch (Exception ex)
        {
            customEvent.TrackError(ex);
        }
        _process = null;
    }
}
