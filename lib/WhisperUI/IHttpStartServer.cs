using System;
using System.Threading.Tasks;
using dalnefen.Toolkit14;

namespace WhisperUI;

/// <summary>
/// The local helper server an app starts beside itself (whisper, llama, stable diffusion, downloader, ... APIs).
/// Registered in <see cref="IOC"/> per app; <see cref="HttpStartServers.NoOpHttpStartServer"/> for apps without one.
/// </summary>
public interface IHttpStartServer : IDisposable
{
    /// <summary>
    /// The Windows service (nssm) wrapper that runs the server as a service, or null when the server cannot run as one.
    /// </summary>
    Inssm GetCreateNssm();

    /// <summary>
    /// Starts the server (or points <see cref="GlobalApp.Host"/> at the already running service).
    /// </summary>
    Task StartServerAsync();

    /// <summary>
    /// Starts the installed service when it is not running.
    /// </summary>
    Task TryStartAsync(Action<SystemProcessRunner.ProcessRunnerResult> callback);

    /// <summary>
    /// Stops the server process started by <see cref="StartServerAsync"/>.
    /// </summary>
    Task CancelAsync();
}

/// <summary>
/// A server installed as a Windows service through nssm (implemented by <see cref="serviceworker"/>).
/// </summary>
public interface Inssm
{
    Task Install(Action<SystemProcessRunner.ProcessRunnerResult> callback);

    Task<bool> IsInstalledAsync();

    Task Start(Action<SystemProcessRunner.ProcessRunnerResult> callback);

    Task Stop(Action<SystemProcessRunner.ProcessRunnerResult> callback);

    Task StopUninstall(Action<SystemProcessRunner.ProcessRunnerResult> callback);

    Task Uninstall(Action<SystemProcessRunner.ProcessRunnerResult> callback);
}
