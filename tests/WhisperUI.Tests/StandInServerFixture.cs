using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using dalnefen.Toolkit14;
using Xunit;

namespace WhisperUI.Tests;

/// <summary>Builds and starts stubs/StandInServer on a free loopback port for the tests of one collection.</summary>
public sealed class StandInServerFixture : IDisposable
{
    readonly Process _process;
    readonly List<IHttpStartServer> _launched = new();

    public string BaseUrl { get; }

    /// <summary>
    /// Walks up from the test binaries to the first folder holding WhisperUI.csproj. It throws once
    /// it passes the file-system root.
    /// </summary>
    public static string RepoRoot
    {
        get
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "WhisperUI.csproj"))) dir = dir.Parent;
            return dir?.FullName ?? throw new DirectoryNotFoundException("WhisperUI.csproj");
        }
    }

    public StandInServerFixture()
    {
        var project = Path.Combine(RepoRoot, "stubs", "StandInServer");
        // A fixed -o path lets the dll be started from a known place below. Run throws if the
        // build fails.
        Run("dotnet", $"build \"{project}\" -v q -o \"{Path.Combine(project, "bin", "standin")}\"");
        // Binding port 0 lets the system choose a free port. The listener is stopped at once so
        // the server can take that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        BaseUrl = $"http://127.0.0.1:{port}";
        _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(project, "bin", "standin", "StandInServer.dll")}\" --urls {BaseUrl}")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        });
        // Output is redirected, and these handlers keep reading it so the server never blocks on a
        // full pipe.
        _process.OutputDataReceived += (_, _) => { };
        _process.ErrorDataReceived += (_, _) => { };
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();
        using var client = new HttpClient();
        // Up to 100 tries, 200 ms apart, about 20 s. Connection errors while the server is
        // starting are ignored.
        for (var i = 0; i < 100; i++)
        {
            try
            {
                if (client.GetAsync(BaseUrl + "/").Result.IsSuccessStatusCode) return;
            }
            catch (Exception)
            {
            }
            Thread.Sleep(200);
        }
        throw new TimeoutException("the stand-in server did not start");
    }

    /// <summary>Starts the chosen app's own local server as its shell or page does (ShellPageViewModel.StartHttpServerAsync:
    /// the program in the install folder, here stubs/StandInServer/standin-server, on a free port; the question about
    /// administrator rights can't open here: the CPU) and waits until it
    /// answers <paramref name="ready"/> at GlobalApp.Host; it is stopped when the tests end.</summary>
    public void Launch(string ready)
    {
        // Both programs point at the same server, so whichever one the app's starter runs, it
        // starts.
        InstallFolder.LinkProgram("llama/llama.exe", Path.Combine(RepoRoot, "stubs", "StandInServer", "standin-server"));
        InstallFolder.LinkProgram("sdapi/sdapi.exe", Path.Combine(RepoRoot, "stubs", "StandInServer", "standin-server"));
        var starter = IOC.Container.GetInstance<IHttpStartServer>();
        // Kept so Dispose can stop every launched server.
        _launched.Add(starter);
        ShellPageViewModel.StartHttpServerAsync(starter, null).Wait();
        // Polls up to 100 × 100 ms, about 10 s, until the ready path gives a non-empty reply.
        for (var i = 0; i < 100 && (GlobalApp.Host + ready).GetUrlStringAsync().Result.IsEmptyItems(); i++) Thread.Sleep(100);
    }

    static void Run(string file, string args)
    {
        using var p = Process.Start(new ProcessStartInfo(file, args) { RedirectStandardOutput = true, RedirectStandardError = true });
        // Output is drained before waiting, for the same pipe reason as above. A non-zero exit
        // throws.
        p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        if (p.ExitCode != 0) throw new InvalidOperationException($"{file} {args} failed");
    }

    public void Dispose()
    {
        // Launched app servers are stopped before the fixture's own process.
        _launched.ForEach(c => c.Dispose());
        try
        {
            // Kill(true) ends the whole process tree. It throws if the process already exited,
            // hence the catch.
            _process.Kill(true);
        }
        catch (Exception)
        {
        }
        _process.Dispose();
    }
}

/// <summary>
/// The attribute and the [Collection] uses share the same constant, so all tests in the collection
/// share one fixture instance.
/// </summary>
[CollectionDefinition(Name)]
public class StandInServerCollection : ICollectionFixture<StandInServerFixture>
{
    public const string Name = "stand-in server";
}
