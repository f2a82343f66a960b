using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using dalnefen.Toolkit14;

namespace WhisperUI.HttpStartServers;

/// <summary>
/// Global hotkeys through the bundled hotkey helper (hotkey\hotkey.exe): it is started with the hotkeys to watch
/// (a JSON file of <see cref="HotkeyConfig"/>, "--config") and a control url ("--urls"), and writes the
/// <see cref="HotkeyConfig.Signal"/> of a pressed hotkey as a line on its output, raised here as <see cref="SignalReceived"/>.
/// </summary>
public class HotKeyHttpStartServerMini : IHttpStartServer, IDisposable
{
    public static HotKeyHttpStartServerMini Instance;

    private Process _process;
    private HotkeyConfig[] _configs = Array.Empty<HotkeyConfig>();
    private string _configFile;

    public HotKeyHttpStartServerMini()
    {
        Instance = this;
    }

    /// <summary>
    /// One global hotkey: virtual key code, modifier flags (MOD_ALT 1, MOD_CONTROL 2, MOD_SHIFT 4, MOD_WIN 8),
    /// whether to beep when pressed, and the signal name reported.
    /// </summary>
    public class HotkeyConfig
    {
        public int Key { get; set; }

        public int[] ModifierKeys { get; set; } = Array.Empty<int>();

        public bool Beep { get; set; }

        public string Signal { get; set; }
    }

    /// <summary>
    /// The <see cref="HotkeyConfig.Signal"/> of the hotkey pressed.
    /// </summary>
    public event EventHandler<string> SignalReceived;

    public string Host { get; private set; }

    /// <summary>
    /// The hotkeys to watch; takes effect on the next <see cref="StartServerAsync"/>.
    /// </summary>
    public void SetCustomConfigs(HotkeyConfig[] configs)
    {
        _configs = configs ?? Array.Empty<HotkeyConfig>();
    }

    public Inssm GetCreateNssm() => null;

    public Task TryStartAsync(Action<SystemProcessRunner.ProcessRunnerResult> callback) => Task.CompletedTask;

    public Task CancelAsync()
    {
        Dispose();
        return Task.CompletedTask;
    }

    public async Task StartServerAsync()
    {
        if (_process != null && !_process.HasExited)
        {
            return;
        }

        var customEvent = IOC.Container.GetInstance<ICustomEvent>();
        var dict = new Dictionary<string, string>();
        try
        {
            var port = PortHelper.GetTCPPortAvailable();
            Host = $"http://localhost:{port}";

            _configFile = Path.Combine(Path.GetTempPath(), $"hotkey_{port}.json");
            await File.WriteAllTextAsync(_configFile, JsonSerializer.Serialize(_configs));

            var startInfo = new ProcessStartInfo
            {
                FileName = NativeResource.hotkeyapi,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            startInfo.ArgumentList.Add("--urls");
            startInfo.ArgumentList.Add(Host);
            startInfo.ArgumentList.Add("--config");
            startInfo.ArgumentList.Add(_configFile);
            dict["FileName"] = startInfo.FileName;
            dict["ArgumentList"] = string.Join(" ", startInfo.ArgumentList);
            dict["Hotkeys"] = string.Join(";", _configs.Select(c => $"{c.Signal}:{c.Key}+{string.Join("|", c.ModifierKeys ?? Array.Empty<int>())}"));

            _process = new Process { StartInfo = startInfo };
            _process.OutputDataReceived += (a, b) =>
            {
                var line = b.Data?.Trim();
                if (!string.IsNullOrEmpty(line) && _configs.Any(c => string.Equals(c.Signal, line, StringComparison.OrdinalIgnoreCase)))
                {
                    SignalReceived?.Invoke(this, line);
                }
            };
            _process.Start();
            _process.BeginOutputReadLine();
            dict["Start"] = bool.TrueString;
        }
        finally
        {
            customEvent?.TrackEvent("StartServer", dict);
        }
    }

    public void Dispose()
    {
        var process = _process;
        _process = null;
        if (process != null)
        {
            try
            {
                if (!process.HasExited && Host != null)
                {
                    using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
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
        try
        {
            if (_configFile != null && File.Exists(_configFile))
            {
                File.Delete(_configFile);
            }
        }
        catch (Exception)
        {
        }
    }
}
