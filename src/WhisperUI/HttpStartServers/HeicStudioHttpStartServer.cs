/*
 * Launches the packaged heifapi executable as a local HTTP backend and records its address in
 * GlobalApp.Host. Debug mode only sets Host to the debug port. An installed service wrapper (only
 * when a custom port parses) gets Host set and is started if IsActiveAsync reports nothing
 * running. Otherwise heifapi.exe is started directly with --urls, and a background task kills it
 * once CancelAsync cancels the token. Each direct launch attempt is reported through TrackEvent.
 */
namespace WhisperUI.HttpStartServers;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Windows.ApplicationModel;

public class HeicStudioHttpStartServer : IHttpStartServer
{
    /// <summary>
    /// Set when heifapi.exe is started directly; reset to null by CancelAsync after it exits.
    /// </summary>
    private Process? _process; /* heifapi process */
    private Task? _task;
    private CancellationTokenSource? CancellationTokenSource;
    public void Dispose()
    {
    }

    /// <summary>
    /// Null unless the custom port setting parses as an integer; the wrapper receives the same
    /// --urls argument as a direct launch.
    /// </summary>
    public Inssm GetCreateNssm()
    {
        var portString = AppGlobalSettings.HttpStartServerCustomPort;
        if(portString !=null && int.TryParse(portString, out int port))
        {
            string listenUrl = $"http://{host}:{port}";
            return new serviceworker(AppGlobalSettings.HttpStartServerServiceName, llamaapi, $"--urls {listenUrl}");
        }
        else
        {
            return null;
        }
    }

    private static string appxFolder => NativeResource.appxFolder;
    
    private string llamaapi
    {
        get
        {
            // Despite its name, the llamaapi property resolves heifapi\heifapi.exe under the
            // package folder.
            return Path.Combine(appxFolder, "heifapi", "heifapi.exe");
        }
    }
    
    /// <summary>
    /// Cancelling the token triggers the kill in the watcher task; the loop then waits at most ten
    /// one-second intervals for exit.
    /// </summary>
    public async Task CancelAsync()
    {
        CancellationTokenSource?.Cancel();
        for (int i = 0; i < 10; i++)
        {
            if (_process == null || _process.HasExited)
            {
                _process = null;
                break;
            }
            await Task.Delay(1000);
        }
    }

    private string host
    {
        get
        {

            if(AppGlobalSettings.HttpStartServerAnyIP)
            {
                return "0.0.0.0";
            }   
            else
            {
                return "localhost";
            }
        }
    }
  
    /// <summary>
    /// Returns without starting anything when IsActiveAsync reports an active server.
    /// </summary>
    public async Task TryStartAsync(Action<SystemProcessRunner.ProcessRunnerResult> callback)
    {
        if (await WhisperUITools.IsActiveAsync())
        {
            return;
        }
    
        var nssm =GetCreateNssm();
        if (nssm != null)
        {
            await nssm.Start(callback);
        }
    }
    
    public async Task StartServerAsync()
    {
        if(AppGlobalSettings.WhisperDebug)
        {
            GlobalApp.Host = $"http://{host}:{GetDebugPort()}";
            return;
        }

        var nssm = GetCreateNssm();
        if((nssm != null)
           && await nssm.IsInstalledAsync())
        {
            var portString = AppGlobalSettings.HttpStartServerCustomPort;
            if(portString !=null && int.TryParse(portString, out int port))
            {
                GlobalApp.Host = $"http://{host}:{port}".Replace("0.0.0.0","localhost");
            }

            // Starts the installed service only when nothing is reported active; the callback is
            // empty.
            if(!await WhisperUITools.IsActiveAsync())
            {
                await TryStartAsync(async (t) =>
                {

                });
            }

            return;
        }

        // No launch when a tracked process is still running.
        if (_process == null || _process.HasExited)
        {
            var log = IOC.Container.GetInstance<ICustomEvent>();
            Dictionary<string, string> dics = new Dictionary<string, string>();
            try
            {
                var (randomPort, isGenerated) = GetListenPortIsGenerated();
                var listenUrl = $"http://{host}:{randomPort}";
                GlobalApp.Host = listenUrl.Replace("0.0.0.0","localhost");
                // The active-server check is made only for a configured port; a match sets
                // "Skipped" and returns before launching.
                if(!isGenerated)
                {
                    // grap default heifapi port
                    if (await WhisperUITools.IsActiveAsync())
                    {
                        dics["Skipped"] = bool.TrueString;
                        return;
                    }
                }
                
                var startInfo = new ProcessStartInfo
                {
                    FileName =llamaapi,
                    Arguments = $"--urls {listenUrl}",
                };
                dics["FileName"] = startInfo.FileName;
                dics["ArgumentList"] = startInfo.Arguments;
                dics["WhisperDisplayCLI"] = $"{AppGlobalSettings.WhisperDisplayCLI}";
                
                if (!AppGlobalSettings.WhisperDisplayCLI)
                {
                    startInfo.CreateNoWindow = true;
                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                }
                
                var process = new Process
                {
                    StartInfo = startInfo
                };
                process.Start();
                _process = process;
                CancellationTokenSource = new CancellationTokenSource();
                var token = CancellationTokenSource.Token;

                // Watcher task: checks the token every second, then kills the tracked process.
                _task = Task.Run(async () =>
                {
                    while (!token.IsCancellationRequested)
                    {
                        await Task.Delay(1000);
                    }
                    _process.Kill();
                });

                dics["Start"] = bool.TrueString;
            }
            finally
            {
                // Reports FileName, ArgumentList, WhisperDisplayCLI and Start or Skipped,
                // whichever were set before the block ended.
                log.TrackEvent("StartServer", dics);
            }
        }
    }

    /// <summary>
    /// Returns the configured port with false, or a free TCP port with true.
    /// </summary>
    private (int port, bool isGenerated) GetListenPortIsGenerated()
    {
        var portString = AppGlobalSettings.HttpStartServerCustomPort;
        if(portString !=null && int.TryParse(portString, out int port))
        {
            return (port, false);
        }
        
        return (PortHelper.GetTCPPortAvailable(), true);
    }

    /// <summary>
    /// Custom port when it parses, else 5107.
    /// </summary>
    internal static int GetDebugPort()
    {
        var portString = AppGlobalSettings.HttpStartServerCustomPort;
        if (portString != null && int.TryParse(portString, out int port))
        {
            return port;
        }
        return 5107;
    }
}
