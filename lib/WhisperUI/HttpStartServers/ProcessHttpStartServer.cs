using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using dalnefen.Toolkit14;

namespace WhisperUI
{
    /// <summary>
    /// A local server that can run with administrator rights for GPU use (see ShellPageViewModel.StartHttpServerAsync).
    /// </summary>
    public interface ICanUseGPU
    {
        bool UseGPU { get; set; }
    }
}

namespace WhisperUI.HttpStartServers
{
    /// <summary>
    /// The common way the app's local API servers run (as HeicStudioHttpStartServer, FrpcHttpStartServer do):
    /// "&lt;exe&gt; --urls http://host:port" on the custom port or a free one, <see cref="GlobalApp.Host"/> pointing at it;
    /// with a custom port the server can be installed as a Windows service through nssm (<see cref="serviceworker"/>);
    /// in WhisperDebug mode the server is expected to run already (debug port 5107 or the custom port).
    /// </summary>
    public abstract class ProcessHttpStartServer : IHttpStartServer
    {
        private Process _process;
        private Task _task;
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// The server executable.
        /// </summary>
        protected abstract string ExecutablePath { get; }

        /// <summary>
        /// Command line for the server listening at <paramref name="listenUrl"/>.
        /// </summary>
        protected virtual string GetArguments(string listenUrl) => $"--urls {listenUrl}";

        /// <summary>
        /// Extra environment for the server process.
        /// </summary>
        protected virtual void SetupStartInfo(ProcessStartInfo startInfo, string listenUrl, int port)
        {
        }

        /// <summary>
        /// Start elevated (only <see cref="ICanUseGPU"/> servers with UseGPU set).
        /// </summary>
        protected virtual bool RunAsAdministrator => false;

        protected string Host
        {
            get
            {
                return AppGlobalSettings.HttpStartServerAnyIP ? "0.0.0.0" : "localhost";
            }
        }

        public virtual void Dispose()
        {
            _cancellationTokenSource?.Cancel();
            try
            {
                if (_process != null && !_process.HasExited)
                {
                    _process.Kill();
                }
            }
            catch (Exception)
            {
            }
        }

        public virtual Inssm GetCreateNssm()
        {
            var portString = AppGlobalSettings.HttpStartServerCustomPort;
            if (portString != null && int.TryParse(portString, out int port))
            {
                return new serviceworker(AppGlobalSettings.HttpStartServerServiceName, ExecutablePath, GetArguments($"http://{Host}:{port}"));
            }
            return null;
        }

        public async Task CancelAsync()
        {
            _cancellationTokenSource?.Cancel();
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

        public async Task TryStartAsync(Action<SystemProcessRunner.ProcessRunnerResult> callback)
        {
            if (await WhisperUITools.IsActiveAsync())
            {
                return;
            }
            var nssm = GetCreateNssm();
            if (nssm != null)
            {
                await nssm.Start(callback);
            }
        }

        public virtual async Task StartServerAsync()
        {
            if (AppGlobalSettings.WhisperDebug)
            {
                GlobalApp.Host = $"http://{Host}:{GetDebugPort()}".Replace("0.0.0.0", "localhost");
                return;
            }

            var nssm = GetCreateNssm();
            if (nssm != null && await nssm.IsInstalledAsync())
            {
                var portString = AppGlobalSettings.HttpStartServerCustomPort;
                if (portString != null && int.TryParse(portString, out int port))
                {
                    GlobalApp.Host = $"http://{Host}:{port}".Replace("0.0.0.0", "localhost");
                }
                if (!await WhisperUITools.IsActiveAsync())
                {
                    await TryStartAsync(_ => { });
                }
                return;
            }

            if (_process != null && !_process.HasExited)
            {
                return;
            }

            var log = IOC.Container.GetInstance<ICustomEvent>();
            var dics = new Dictionary<string, string>();
            try
            {
                var (listenPort, isGenerated) = GetListenPortIsGenerated();
                var listenUrl = $"http://{Host}:{listenPort}";
                GlobalApp.Host = listenUrl.Replace("0.0.0.0", "localhost");
                if (!isGenerated && await WhisperUITools.IsActiveAsync())
                {
                    // the server already listens on the custom port
                    dics["Skipped"] = bool.TrueString;
                    return;
                }

                var startInfo = new ProcessStartInfo
                {
                    FileName = ExecutablePath,
                    Arguments = GetArguments(listenUrl),
                };
                if (RunAsAdministrator)
                {
                    startInfo.Verb = "runas";
                    startInfo.UseShellExecute = true;
                }
                else if (!Debugger.IsAttached && !AppGlobalSettings.WhisperDisplayCLI)
                {
                    startInfo.CreateNoWindow = true;
                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                }
                SetupStartInfo(startInfo, listenUrl, listenPort);

                dics["FileName"] = startInfo.FileName;
                dics["ArgumentList"] = startInfo.Arguments;
                dics["WhisperDisplayCLI"] = AppGlobalSettings.WhisperDisplayCLI.ToString();
                dics["IHttpStartServer"] = GetType().Name;

                var process = new Process { StartInfo = startInfo };
                process.Start();
                _process = process;

                _cancellationTokenSource = new CancellationTokenSource();
                var token = _cancellationTokenSource.Token;
                _task = Task.Run(async () =>
                {
                    while (!token.IsCancellationRequested && !process.HasExited)
                    {
                        await Task.Delay(1000);
                    }
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                });

                dics["Start"] = bool.TrueString;
            }
            finally
            {
                log?.TrackEvent("StartServer", dics);
            }
        }

        private static (int port, bool isGenerated) GetListenPortIsGenerated()
        {
            var portString = AppGlobalSettings.HttpStartServerCustomPort;
            if (portString != null && int.TryParse(portString, out int port))
            {
                return (port, false);
            }
            return (PortHelper.GetTCPPortAvailable(), true);
        }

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

    /// <summary>
    /// For apps that run no local server: nothing to start or stop.
    /// </summary>
    public class NoOpHttpStartServer : IHttpStartServer
    {
        public void Dispose()
        {
        }

        public Inssm GetCreateNssm() => null;

        public Task StartServerAsync() => Task.CompletedTask;

        public Task TryStartAsync(Action<SystemProcessRunner.ProcessRunnerResult> callback) => Task.CompletedTask;

        public Task CancelAsync() => Task.CompletedTask;
    }

    /// <summary>
    /// The whisper API (llama.exe host) behind the WhisperUI app; can run elevated for the GPU.
    /// </summary>
    public class WhisperUIHttpStartServer : ProcessHttpStartServer, ICanUseGPU
    {
        public bool UseGPU { get; set; }

        protected override string ExecutablePath => NativeResource.llamaapi;

        protected override bool RunAsAdministrator => UseGPU;
    }

    /// <summary>
    /// The llama API (llama.exe) behind the Code Llama / Azure OpenAI chat apps; can run elevated for the GPU.
    /// </summary>
    public class XChatGPTHttpStartServer : ProcessHttpStartServer, ICanUseGPU
    {
        public bool UseGPU { get; set; }

        protected override string ExecutablePath => NativeResource.llamaapi;

        protected override bool RunAsAdministrator => UseGPU;
    }

    /// <summary>
    /// The stable diffusion API (sdapi) behind the PhotoMaker / VideoMaker apps; can run elevated for the GPU.
    /// </summary>
    public class StableDiffusionHttpStartServer : ProcessHttpStartServer, ICanUseGPU
    {
        public bool UseGPU { get; set; }

        protected override string ExecutablePath => NativeResource.sdapi;

        protected override bool RunAsAdministrator => UseGPU;
    }

    /// <summary>
    /// A local ollama ("ollama serve") with the app's models, runners and temp folders;
    /// AppGlobalSettings.OllamaServerAPI points at it unless the user set a remote server.
    /// </summary>
    public class OllamaHttpStartServer : ProcessHttpStartServer
    {
        protected override string ExecutablePath => NativeResource.ollamaapi;

        protected override string GetArguments(string listenUrl) => "serve";

        protected override void SetupStartInfo(ProcessStartInfo startInfo, string listenUrl, int port)
        {
            startInfo.UseShellExecute = false;
            startInfo.Environment["OLLAMA_HOST"] = $"{Host}:{port}";
            startInfo.Environment["OLLAMA_MODELS"] = NativeResource.modelsPath;
            startInfo.Environment["OLLAMA_RUNNERS_DIR"] = NativeResource.ollama_runners;
            startInfo.Environment["OLLAMA_TMPDIR"] = NativeResource.OllamaTmpFolder;
            var current = AppGlobalSettings.OllamaServerAPI;
            if (string.IsNullOrEmpty(current) || current.StartsWith("http://localhost", StringComparison.OrdinalIgnoreCase))
            {
                AppGlobalSettings.OllamaServerAPI = listenUrl.Replace("0.0.0.0", "localhost");
            }
        }
    }
}
