/*
 * Launches a local HTTP API process on a free localhost port, keeps its URL in Host and exposes
 * the most recently constructed object through the static Instance. StartServerAsync launches only
 * when no process exists or the previous one has exited. With UseGPU it first tries an elevated
 * shell launch and falls back once to a plain launch if that throws. A background task polls a
 * cancellation token every second and kills the process once cancelled, while Dispose asks the
 * server to stop over HTTP. A "StartServer" telemetry event is sent whether the launch succeeds or
 * throws.
 */
using dalnefen.Toolkit14;
using System.Diagnostics;
using System.Net.WebSockets;
using WhisperUI.HttpStartServers;

namespace WhisperUI.HttpStartServers
{
    public class XChatGPTHttpStartServerMini : IHttpStartServer, IDisposable
    {
        public string Host;

        public static XChatGPTHttpStartServerMini Instance;
        public XChatGPTHttpStartServerMini()
        {
            Instance = this;
        }

        Process _process;
        Task _task;
        CancellationTokenSource CancellationTokenSource;

        public void Dispose()
        {
            // Any error from the shutdown request is swallowed, so Dispose does not throw when the
            // server is already gone or unreachable.
            try
            {
                if (_process != null)
                {
                    System.Net.WebClient client = new System.Net.WebClient();
                    client.DownloadString(Host + "/api/control/shutdown");
                }
            }
            catch (Exception ex)
            {
            }
        }
        public Inssm GetCreateNssm()
        {
            return null;
        }

        /// <summary>
        /// Only delegates to Dispose, so it completes synchronously.
        /// </summary>
        public async Task CancelAsync()
        {
            Dispose();
        }

        public bool UseGPU { get; set; }

        public async Task TryStartAsync(Action<SystemProcessRunner.ProcessRunnerResult> callback)
        {
        }

        public async Task StartServerAsync()
        {
            if (_process == null || _process.HasExited)
            {
                var customEvent = IOC.Container.GetInstance<ICustomEvent>();
                var telemetryProperties = new Dictionary<string, string>();
                try
                {
                    // The port is picked before the launch and passed to the process through
                    // --urls.
                    var port = PortHelper.GetTCPPortAvailable();
                    var host = $"http://localhost:{port}";
                    Host = host;
                    // Starts true only when UseGPU is set, so the elevated attempt happens at most
                    // once per call.
                    bool retry = UseGPU;
                    while (true)
                    {
                        var startInfo = new ProcessStartInfo
                        {
                            FileName = NativeResource.llamaapi,
                            Arguments = "--urls " + host
                        };
                        if (retry)
                        {
                            // The runas verb needs UseShellExecute, and shell execution cannot
                            // redirect output, so both redirections are turned off.
                            startInfo.Verb = "runas";
                            startInfo.UseShellExecute = true;
                            startInfo.RedirectStandardOutput = false;
                            startInfo.RedirectStandardError = false;
                        }

                        telemetryProperties["FileName"] = startInfo.FileName;
                        telemetryProperties["ArgumentList"] = startInfo.Arguments;
                        telemetryProperties["WhisperDisplayCLI"] = AppGlobalSettings.WhisperDisplayCLI.ToString();
                        telemetryProperties["IHttpStartServer"] = GetType().Name;
                        // The console window is hidden only when no debugger is attached and
                        // WhisperDisplayCLI is off.
                        if (!Debugger.IsAttached && AppGlobalSettings.WhisperDisplayCLI == false)
                        {
                            startInfo.CreateNoWindow = true;
                            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        }
                        _process = new Process();
                        _process.StartInfo = startInfo;
                        try
                        {
                            _process.Start();
                            break;
                        }
                        catch (Exception ex)
                        {
                            // A failed elevated attempt, such as a declined elevation prompt,
                            // retries once without elevation. A failed plain attempt clears
                            // _process so a later call can try again, then rethrows.
                            if (retry)
                            {
                                retry = false;
                                continue;
                            }
                            else
                            {
                                _process = null;
                                throw;
                            }
                        }
                    }
                    CancellationTokenSource = new CancellationTokenSource();
                    var token = CancellationTokenSource.Token;

                    // Checks the token once per second, so the process is killed up to about a
                    // second after cancellation.
                    _task = Task.Run(async () =>
                    {
                        while (!token.IsCancellationRequested)
                        {
                            await Task.Delay(1000);
                        }
                        _process.Kill();
                    });


                    // Reached only after a successful launch, so the event carries Start only in
                    // that case.
                    telemetryProperties["Start"] = true.ToString();
                }
                finally
                {

                    // Sent from finally, so failed launches are reported too, with the file name
                    // and arguments already recorded.
                    customEvent.TrackEvent("StartServer", telemetryProperties);
                }
            }
        }
    }
}
