/*
 * Starts a local aria2c process as the download backend and publishes its JSON-RPC address in
 * GlobalApp.Host. If a service wrapper exists (a custom port is set) and is installed, only the
 * address is set and nothing is launched. Otherwise it picks a port (the custom one or a free one)
 * and rewrites the aria2 config file's rpc-listen-port, rpc-secret and dir. It then launches
 * aria2c with that config and starts a watcher task that kills the process after CancelAsync
 * cancels its token. The download manager is initialised last. Every launch attempt is reported
 * through TrackEvent with whatever fields were gathered before it ended.
 */
using dalnefen.Toolkit14;
using Windows.ApplicationModel;

namespace WhisperUI.HttpStartServers;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Windows.Storage;
using static System.SystemExtension;

public class DownloaderHttpStartServer : IHttpStartServer
{
    /// <summary>
    /// Null until StartServerAsync launches aria2c; CancelAsync sets it back to null once the
    /// process has exited.
    /// </summary>
    private Process? _process; /* aria2 process */
    private Task? _task;
    /// <summary>
    /// Created anew for each launch; cancelling it makes the watcher task kill _process.
    /// </summary>
    private CancellationTokenSource? CancellationTokenSource;
    
    public void Dispose()
    {
    }

    public Inssm GetCreateNssm()
    {
        string portString = AppGlobalSettings.HttpStartServerCustomPort;
        if(portString !=null && int.TryParse(portString, out int port))
        {
            string listenUrl = $"http://{host}:{port}";
            return new serviceworker(AppGlobalSettings.HttpStartServerServiceName,aria2c, $"--urls {listenUrl}");
        }
        else
        {
            return null;
        }
        
    }

    private string appxFolder => NativeResource.appxFolder;
    
    private string aria2c
    {
        get
        {
            //aria2
            return Path.Combine(appxFolder, "aria2", "aria2c.exe");
        }
    }
    
    /// <summary>
    /// Cancels the watcher, then checks up to 10 times, one second apart, for the process to exit.
    /// If it is still running after about ten seconds, _process is left set.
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

            if (AppGlobalSettings.HttpStartServerAnyIP)
            {
                return "0.0.0.0";
            }
            else
            {
                return "localhost";
            }
        }
    }
    public async Task TryStartAsync(Action<SystemProcessRunner.ProcessRunnerResult> callback)
    {
        // Waits a second before checking IsActiveAsync. If that reports an active server, no
        // service is started.
        await Task.Delay(1000);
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

    public async Task StartServerAsync()
    {
        Inssm nssm = GetCreateNssm();
        // With an installed service, only Host is set. No process is launched and the download
        // manager is not initialised on this path.
        if ((nssm != null)
            && await nssm.IsInstalledAsync())
        {
            string portString = AppGlobalSettings.HttpStartServerCustomPort;
            if (portString != null && int.TryParse(portString, out int port))
            {
                GlobalApp.Host = $"http://{host}:{port}/jsonrpc".Replace("0.0.0.0", "localhost");
            }

            return;
        }

        // A new process starts only when none is tracked or the tracked one has exited, so
        // repeated calls while aria2c runs do nothing.
        if (_process == null || _process.HasExited)
        {
            var log = IOC.Container.GetInstance<ICustomEvent>();
            Dictionary<string, string> dics = new Dictionary<string, string>();
            try
            {
                (string configPath, _, string savePath) = FileSystemService.Aria2cLocations;
                // Also stores the chosen port in GlobalApp.RpcPort.
                var (randomPort, isGenerated) = GetListenPortIsGenerated();
                // Host is set before the skip check, so even a skipped launch leaves Host pointing
                // at the chosen port.
                GlobalApp.Host = $"http://{host}:{randomPort}/jsonrpc".Replace("0.0.0.0", "localhost");

                // A generated port is not checked. With a configured port, an active server
                // reported by IsActiveAsync skips the launch, and only "Skipped" is logged.
                if (!isGenerated)
                {
                    // grap default aria2 port
                    if (await WhisperUITools.IsActiveAsync())
                    {
                        dics["Skipped"] = bool.TrueString;
                        return;
                    }
                }
                

                // The config file is rewritten in place on every launch. ModifyValueByKey only
                // replaces keys already in the file, so a missing key is not added.
                var modifyResult = File.ReadAllText(configPath);
               
                modifyResult = ModifyValueByKey(modifyResult, "rpc-listen-port", randomPort.ToString());
                // The process will require GlobalApp.RpcSecret from RPC clients.
                modifyResult = ModifyValueByKey(modifyResult, "rpc-secret", GlobalApp.RpcSecret);

                // The download folder is chosen in this order: the saved folder first, then the
                // user's Downloads folder from UserDataPaths, then savePath from Aria2cLocations.
                string folderPath = await GlobalApp.GetFutureAccessListFolderAsync("UseSaveLocation");
                if (folderPath.IsNotEmptyItems())
                {
                    modifyResult = ModifyValueByKey(modifyResult, "dir", folderPath);
                }
                else
                {
                    string downloadPath;
                    try
                    {
                        downloadPath = UserDataPaths.GetDefault().Downloads;
                    }
                    catch (Exception)
                    {
                        downloadPath = null; // unpackaged: no UserDataPaths, the download folder of Aria2cLocations
                    }
                    if (downloadPath.IsEmptyItems())
                    {
                        downloadPath = savePath;
                    }
                    
                    modifyResult = ModifyValueByKey(modifyResult, "dir", downloadPath);
                }

                File.WriteAllText(configPath, modifyResult);

                // Only --conf-path is passed; port, secret and folder all come from the file
                // written above.
                var startInfo = new ProcessStartInfo
                {
                    FileName = aria2c,
                    Arguments = "--conf-path=" + configPath,

                };
                dics["FileName"] = startInfo.FileName;
                dics["ArgumentList"] = startInfo.Arguments;
                dics["WhisperDisplayCLI"] = $"{AppGlobalSettings.WhisperDisplayCLI}";
                
                // The console window is hidden unless WhisperDisplayCLI is on.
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
                CancellationToken token = CancellationTokenSource.Token;

                // The watcher checks the token once a second. After cancellation it kills whatever
                // _process refers to at that moment.
                _task = Task.Run(async () =>
                {
                    while (!token.IsCancellationRequested)
                    {
                        await Task.Delay(1000);
                    }
                    _process.Kill();
                });

                // "Start" is recorded only after the process has launched. The finally block logs
                // the dictionary even after an early return or an exception.
                dics["Start"] = bool.TrueString;
                var downloadManager = IOC.Container.GetInstance<IDownloadManager>();
                await downloadManager.InitAsync();
            }
            finally
            {
                log.TrackEvent("StartServer", dics);
            }
        }
    }

    /// <summary>
    /// A parseable custom port wins and is reported as not generated; otherwise PortHelper supplies
    /// a free port. GlobalApp.RpcPort is updated either way.
    /// </summary>
    private (int randomPort, bool isGenerated) GetListenPortIsGenerated()
    {
        string portString =  AppGlobalSettings.HttpStartServerCustomPort;
        if(portString !=null && int.TryParse(portString, out int port))
        {
            GlobalApp.RpcPort = port.ToString();
            return (port, false);
        }

        int inUsePort = PortHelper.GetTCPPortAvailable();
        GlobalApp.RpcPort = inUsePort.ToString();
        return (inUsePort, true);
    }

    /// <summary>
    /// The pattern key=(.+) captures up to the end of the line, because . does not match a newline,
    /// and every match is replaced. For example, "rpc-listen-port=6800" with "16800" becomes
    /// "rpc-listen-port=16800".
    /// </summary>
    private string ModifyValueByKey(string content, string key, string newValue)
    {
        var regex = new Regex(key + "=(.+)");
        return  regex.Replace(content, key + "=" + newValue);
    }
}
