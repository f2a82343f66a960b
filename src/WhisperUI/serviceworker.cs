/*
 * Controls a Windows service through a separate helper executable. Each public operation picks a
 * free local TCP port and starts the helper with "--urls" pointing at it. It then waits until the
 * helper listens and posts one or more JSON payloads to the helper's "/api/nssm" endpoint. Each
 * payload names the nssm path, service name, executable, arguments and an action, and the helper
 * is killed afterwards. Install, start, stop and the remove operations launch the helper elevated;
 * the installed check does not.
 */
using System.Diagnostics;
using dalnefen.ScorpioPlayer.Core;

namespace WhisperUI
{
    public class serviceworker : Inssm
    {
        private readonly string serviceName;
        private readonly string sourceExe;
        private readonly string args;
        /// <summary>
        /// Set by StartAPI to the most recently launched helper, alongside _theurl; the operations
        /// themselves use the process returned through the out parameter.
        /// </summary>
        private Process _theprocess;
        private string _theurl;
        public serviceworker(string serviceName, string sourceExe, string args)
        {
            this.serviceName = serviceName;
            this.sourceExe = sourceExe;
            this.args = args;
        }
        public async Task Install(Action<dalnefen.Toolkit14.SystemProcessRunner.ProcessRunnerResult> callback)
        {
            // Launched with elevation, so the user may see a consent prompt before the helper
            // starts.
            StartAPI(out string url, out Process _process, true);
            await ListeningAsync(_process, url);
            await (url + "/api/nssm")
                    .PostUrlStringAsync(new Payload(NativeResource.nssmPath, serviceName, sourceExe, args, "install").ToJSONString());
            _process.Kill();
        }
        public async Task<bool> IsInstalledAsync()
        {
            StartAPI(out string url, out Process _process, false);
            await ListeningAsync(_process, url);
            var result = await (url + "/api/nssm")
                .PostUrlStringAsync(new Payload(NativeResource.nssmPath, serviceName, sourceExe, args, "check").ToJSONString());
            _process.Kill();
            // The reply body is the only output; the check reports true when IsNotEmptyItems holds
            // for that reply.
            return result.IsNotEmptyItems();
        }
        private void StartAPI(out string url, out Process _process, bool useAdmin = true)
        {
            int port = PortHelper.GetTCPPortAvailable();
            url = $"http://localhost:{port}";
            var startInfo = new ProcessStartInfo { FileName = NativeResource.serviceworker, Arguments = $"--urls " + url };
            // The helper's window is hidden unless the WhisperDisplayCLI setting asks for it to be
            // shown.
            if (!AppGlobalSettings.WhisperDisplayCLI)
            {
                startInfo.CreateNoWindow = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            }
            if (useAdmin)
            {
                // The "runas" verb only takes effect with UseShellExecute set to true, and shell
                // execution cannot redirect output, so both redirections are turned off.
                startInfo.Verb = "runas";
                startInfo.UseShellExecute = true;
                startInfo.RedirectStandardOutput = false;
                startInfo.RedirectStandardError = false;
            }
            _process = new Process { StartInfo = startInfo };
            _process.Start();
            _theprocess = _process;
            _theurl = url;
        }
        /// <summary>Waits until the started helper listens on its port (or has exited), so that the first post is not refused.</summary>
        private static async Task ListeningAsync(Process process, string url)
        {
            var port = new Uri(url).Port;
            // Polls at most 300 times, 100 ms apart, for about 30 seconds in all. It stops early
            // once the helper has exited or any active TCP listener uses the port. On timeout it
            // returns silently and the post is attempted anyway.
            for (int i = 0; i < 300 && !process.HasExited && !System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(c => c.Port == port); i++)
            {
                await Task.Delay(100);
            }
        }
        /// <summary>
        /// 开启服务
        /// </summary>
        /// <returns></returns>
        public async Task Start(Action<dalnefen.Toolkit14.SystemProcessRunner.ProcessRunnerResult> callback)
        {
            StartAPI(out string url, out Process _process, true);
            await ListeningAsync(_process, url);
            await (url + "/api/nssm")
                    .PostUrlStringAsync(new Payload(NativeResource.nssmPath, serviceName, sourceExe, args, "start").ToJSONString());
            _process.Kill();
        }
        /// <summary>
        /// 停止服务
        /// </summary>
        /// <returns></returns>
        public async Task Stop(Action<dalnefen.Toolkit14.SystemProcessRunner.ProcessRunnerResult> callback)
        {
            StartAPI(out string url, out Process _process, true);
            await ListeningAsync(_process, url);
            await (url + "/api/nssm")
                    .PostUrlStringAsync(new Payload(NativeResource.nssmPath, serviceName, sourceExe, args, "stop").ToJSONString());
            _process.Kill();
        }
        public async Task StopUninstall(Action<dalnefen.Toolkit14.SystemProcessRunner.ProcessRunnerResult> callback)
        {
            StartAPI(out string url, out Process _process, true);
            await ListeningAsync(_process, url);
            // The stop request is awaited before the remove request is sent, so the service is
            // asked to stop before it is removed.
            await (url + "/api/nssm")
                    .PostUrlStringAsync(new Payload(NativeResource.nssmPath, serviceName, sourceExe, args, "stop").ToJSONString());
            await (url + "/api/nssm")
                    .PostUrlStringAsync(new Payload(NativeResource.nssmPath, serviceName, sourceExe, args, "remove").ToJSONString());
            _process.Kill();
        }
        public async Task Uninstall(Action<dalnefen.Toolkit14.SystemProcessRunner.ProcessRunnerResult> callback)
        {
            StartAPI(out string url, out Process _process, true);
            await ListeningAsync(_process, url);
            await (url + "/api/nssm")
                    .PostUrlStringAsync(new Payload(NativeResource.nssmPath, serviceName, sourceExe, args, "remove").ToJSONString());
            _process.Kill();
        }
        /// <summary>
        /// Serialised by ToJSONString as the request body; action takes the values "install",
        /// "check", "start", "stop" or "remove" here.
        /// </summary>
        public record Payload(string nssmPath, string serviceName, string sourceExe, string args, string action);
    }
}
