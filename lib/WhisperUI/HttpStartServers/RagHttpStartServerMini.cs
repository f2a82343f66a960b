/*
 * Runs the rag executable as a child process on a free localhost port and stops it on disposal.
 * StartServerAsync picks the port, stores the address in Host and logs a StartServer event whether
 * or not the start throws, adding Start only when it succeeds. Dispose first asks the server to
 * shut down over HTTP, then kills it if it is still running. CancelAsync just calls Dispose, and
 * the nssm methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using dalnefen.Toolkit14;

namespace WhisperUI.HttpStartServers;

/// <summary>
/// The document search helper (rag\rag.exe) beside the chat servers, at <see cref="Host"/>;
/// stopped with the main window (MainWindow disposes <see cref="Instance"/>).
/// </summary>
public class RagHttpStartServerMini : IHttpStartServer, IDisposable
{
    public static RagHttpStartServerMini Instance;

    private Process _process;

    public RagHttpStartServerMini()
    {
        // The static Instance always points at the most recently constructed object, replacing any
        // earlier one.
        Instance = this;
    }

    public string Host { get; private set; }

    public Inssm GetCreateNssm() => null;

    public Task TryStartAsync(Action<SystemProcessRunner.ProcessRunnerResult> callback) => Task.CompletedTask;

    public Task CancelAsync()
    {
        Dispose();
        return Task.CompletedTask;
    }

    public Task StartServerAsync()
    {
        // A second start while the process is alive does nothing; once it has exited, a new port
        // and process are created.
        if (_process != null && !_process.HasExited)
        {
            return Task.CompletedTask;
        }

        var customEvent = IOC.Container.GetInstance<ICustomEvent>();
        var dict = new Dictionary<string, string>();
        try
        {
            // A fresh free port is picked on each start, so Host changes between runs.
            Host = $"http://localhost:{PortHelper.GetTCPPortAvailable()}";
            var startInfo = new ProcessStartInfo
            {
                FileName = NativeResource.ragapi,
                Arguments = "--urls " + Host,
            };
            if (!Debugger.IsAttached && !AppGlobalSettings.WhisperDisplayCLI)
            {
                startInfo.CreateNoWindow = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            }
            dict["FileName"] = startInfo.FileName;
            dict["ArgumentList"] = startInfo.Arguments;
            _process = Process.Start(startInfo);
            dict["Start"] = bool.TrueString;
        }
        finally
        {
            customEvent?.TrackEvent("StartServer", dict);
        }
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        var process = _process;
        // Clearing the field before stopping makes any later Dispose or CancelAsync return at
        // once.
        _process = null;
        if (process == null)
        {
            return;
        }
        try
        {
            if (!process.HasExited)
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
                // The shutdown request waits about two seconds at most, and any failure is
                // swallowed so the kill below still runs.
                client.GetAsync(Host + "/api/control/shutdown").Wait(TimeSpan.FromSeconds(2));
            }
        }
        catch (Exception)
        {
        }
        try
        {
            if (!process.HasExited)
            {
                process.Kill();
            }
        }
        catch (Exception)
        {
        }
    }
}
