/*
 * Starts and stops a local Python TTS server process for the app. StartServerAsync first asks any
 * server on the last saved port to shut down, then picks a port and launches ttscli.exe. It
 * records the port and host and starts a background loop that kills the process once CancelAsync
 * cancels its token. CancelAsync then waits up to ten seconds for the exit. A "StartServer" event
 * with the launch details is tracked whether or not the launch completes.
 */
using dalnefen.Toolkit14;
using dalnefen.ScorpioPlayer.Core;
using System.Diagnostics;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace WhisperUI;


public class TTSPythonHttpStartServer : IHttpStartServer, IDisposable, ICanUseGPU
{
    private Process _process;

    public void Dispose()
    {
        try
        {
            // Errors from disposing the shutdown action are ignored.
            disposable?.Dispose();
        }
        catch (Exception e)
        {

        }
    }

    private Task _task;
    CancellationTokenSource CancellationTokenSource;

    public Inssm GetCreateNssm()
    {
        return null;
    }

    public async Task CancelAsync()
    {
        CancellationTokenSource?.Cancel();
        // Polls once a second for up to ten tries. _process is cleared only once it is gone, so it
        // stays set if the process outlives the wait.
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

    string host
    {
        get
        {
            if (!AppGlobalSettings.HttpStartServerAnyIP)
            {
                return "localhost";
            }

            return "0.0.0.0";
        }
    }

    public async Task TryStartAsync(Action<SystemProcessRunner.ProcessRunnerResult> callback)
    {
    }

    public bool UseGPU { get; set; }
    SafeDisposableAction? disposable;
    public async Task StartServerAsync()
    {
        // A running process makes repeated calls do nothing.
        if (_process == null || _process.HasExited)
        {
            var events = IOC.Container.GetInstance<ICustomEvent>()!;
            var dic = new Dictionary<string, string>();

            try
            { 
                // The action sends /shutdown to a server on the port saved by an earlier start,
                // when one is recorded.
                disposable = new SafeDisposableAction(async () =>
                {
                    if (AppGlobalSettings.LastUseTTSPythonPort.IsNotEmptyItems())
                    {
                        await ("http://localhost:" + AppGlobalSettings.LastUseTTSPythonPort + "/shutdown").GetUrlStringAsync();
                    }
                });
                disposable.Dispose();

                // Returning here skips the launch, but the finally block still tracks the event,
                // without the "Start" entry.
                if (AppGlobalSettings.UseStatelessExecutor)
                {
                    return;
                }


                var r = GetListenPortIsGenerated();
                GlobalApp.Host = $"http://{this.host}:{r.port}".Replace("0.0.0.0", "localhost");

                var pi = new ProcessStartInfo
                {
                    FileName = Path.Combine(NativeResource.pythonappfolder, "ttscli.exe"),
                    WorkingDirectory =  NativeResource.pythonappfolder
                };
                pi.ArgumentList.Add("--port");
                pi.ArgumentList.Add(r.port.ToString());
                pi.ArgumentList.Add("--modelsjson");
                pi.ArgumentList.Add(NativeResource.ttspythonmodelsjson);

                dic[nameof(pi.FileName)] = pi.FileName;
                dic[nameof(pi.ArgumentList)] = pi.Arguments;
                dic[nameof(AppGlobalSettings.WhisperDisplayCLI)] = AppGlobalSettings.WhisperDisplayCLI.ToString();

                // The console window stays visible under a debugger or when the display-CLI
                // setting is on.
                if (!Debugger.IsAttached && !AppGlobalSettings.WhisperDisplayCLI)
                {
                    pi.CreateNoWindow = true;
                    pi.WindowStyle = ProcessWindowStyle.Hidden;
                }

             
                var process = new Process { StartInfo = pi };
                process.Start();
                _process = process;

                // Saved so the next start can ask this server to shut down.
                AppGlobalSettings.LastUseTTSPythonPort = r.port.ToString();
                
                CancellationTokenSource = new CancellationTokenSource();
                var token = CancellationTokenSource.Token;

                // Checks the token once a second and kills the process after cancellation.
                _task = Task.Run(async () =>
                {
                    while (!token.IsCancellationRequested)
                    {
                        await Task.Delay(1000);
                    }
                    _process.Kill();

                });



                // Only reached when the launch steps above did not throw.
                dic["Start"] = true.ToString();

            }
            finally
            {
                events.TrackEvent("StartServer", dic);
            }

        }

    }
    /// <summary>
    /// Uses the custom port when the setting parses as an integer, flagged as not generated;
    /// otherwise it picks a free TCP port.
    /// </summary>
    private (int port, bool isGenerated) GetListenPortIsGenerated()
    {
        var customPort = AppGlobalSettings.HttpStartServerCustomPort;
        if (customPort != null && int.TryParse(customPort, out int port))
        {
            return (port, false);
        }
        return (PortHelper.GetTCPPortAvailable(), true);
    }
}
