using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using WhisperUI.Services;
using Xunit;
using static WhisperUI.Tests.ChatbotJobsTests;

namespace WhisperUI.Tests;

/// <summary>AI SSH and AI PowerShell: the chatbot's one-line command runs on this machine and its output comes back.</summary>
[Collection(StandInServerCollection.Name)]
public class ChatbotJobsShellTests
{
    readonly StandInServerFixture fixture;

    public ChatbotJobsShellTests(StandInServerFixture fixture) => this.fixture = fixture;

    [Fact]
    public async Task SSH_RunsTheGeneratedCommandOnTheHostAndReturnsOutputAndExitStatus()
    {
        using var host = new SshHost();
        Start("AISSH", fixture.BaseUrl);
        var ssh = IOC.Container.GetInstance<IAISSHService>();

        Assert.True(await ssh.ConnectAsync("127.0.0.1", host.Port, SshHost.User, host.Password));
        var command = await ssh.GenerateSSHCommandAsync("print the kernel name with `uname -s`", isConnectedToRemote: true);
        var ok = await ssh.ExecuteRemoteCommandAsync(command);
        var failed = await ssh.ExecuteRemoteCommandAsync(await ssh.GenerateSSHCommandAsync("list `ls /no/such/dir`", isConnectedToRemote: true));
        await ssh.DisconnectAsync();

        // A failing command still returns a result rather than throwing. It carries a non-zero
        // exit code, hasErrors set, and the error text naming the path.
        Assert.Equal("uname -s", command);
        Assert.Equal((0, "Linux", false), (ok.exitCode, ok.output.Trim(), ok.hasErrors));
        Assert.NotEqual(0, failed.exitCode);
        Assert.True(failed.hasErrors);
        Assert.Contains("/no/such/dir", failed.output);
    }

    [Fact]
    public async Task SSH_RefusesAWrongPasswordAndCommandsBeforeConnecting()
    {
        Start("AISSH", fixture.BaseUrl);
        var ssh = IOC.Container.GetInstance<IAISSHService>();
        int port;
        using (var host = new SshHost())
        {
            port = host.Port;
            // With no connection yet, running a command must throw. A wrong password must fail the
            // connect and leave IsConnected false.
            await Assert.ThrowsAsync<InvalidOperationException>(() => ssh.ExecuteRemoteCommandAsync("uname"));
            await Assert.ThrowsAnyAsync<Exception>(() => ssh.ConnectAsync("127.0.0.1", port, SshHost.User, host.Password + "x"));
            Assert.False(ssh.IsConnected);
        }

        // The new server reuses the first server's port but shows a freshly generated key. The
        // connect is expected to fail even with the right password, because that address already
        // presented a different key.
        using var other = new SshHost(port, otherKey: true);   // another machine's key at the same address
        await Assert.ThrowsAnyAsync<Exception>(() => ssh.ConnectAsync("127.0.0.1", port, SshHost.User, other.Password));
        Assert.False(ssh.IsConnected);
    }

    [Fact]
    public async Task PowerShell_RunsTheGeneratedCommandAndKeepsItsOutput()
    {
        UsePowerShellStandIn();
        Start("AIPowerShell", fixture.BaseUrl);
        var ps = IOC.Container.GetInstance<IAIPowerShellService>();

        var command = await ps.GeneratePowerShellCommandAsync("greet with `echo hello from powershell`");
        var ok = await ps.ExecutePowerShellCommandAsync(command);
        // The service also writes the command output to this file in the temp folder.
        var kept = File.ReadAllText(Path.Combine(Path.GetTempPath(), "powershell_output.txt"));
        var failed = await ps.ExecutePowerShellCommandAsync(await ps.GeneratePowerShellCommandAsync("fail with `exit 3`"));

        Assert.Equal((0, "hello from powershell", false), (ok.exitCode, ok.output.Trim(), ok.hasErrors));
        Assert.Contains("hello from powershell", kept);
        Assert.Equal((3, true), (failed.exitCode, failed.hasErrors));
        // The exit code of the failing command must also appear in the exported conversation.
        Assert.Contains("Exit Code: 3", ps.ConversationHelper.ExportConversation());
    }

    [Fact]
    public async Task PowerShell_RefusesAnEmptyRequestAndAnEmptyCommand()
    {
        UsePowerShellStandIn();
        Start("AIPowerShell", fixture.BaseUrl);
        var ps = IOC.Container.GetInstance<IAIPowerShellService>();

        await Assert.ThrowsAsync<ArgumentException>(() => ps.GeneratePowerShellCommandAsync(""));
        await Assert.ThrowsAsync<ArgumentException>(() => ps.ExecutePowerShellCommandAsync(""));
    }

    /// <summary>powershell.exe can't be had here: stubs/PowerShell goes first on PATH.</summary>
    static void UsePowerShellStandIn()
    {
        var dir = Path.Combine(StandInServerFixture.RepoRoot, "stubs", "PowerShell");
        var path = Environment.GetEnvironmentVariable("PATH") ?? "";
        // The check keeps repeated calls in the same test process from prefixing the directory
        // again and again.
        if (!path.StartsWith(dir)) Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
    }

    /// <summary>Debian's sshd on a free loopback port (or the given one), with the tests' host key, kept from run to run as a
    /// machine keeps its own (the app trusts a host's first key), or another made now, and a test account whose password is
    /// set now (AISSHService logs in with a password).</summary>
    sealed class SshHost : IDisposable
    {
        public const string User = "whisperuissh";
        readonly Process sshd;
        public int Port { get; }
        public string Password { get; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// Port 0 lets the system choose a free port. Otherwise the given port is reused, as the
        /// test that swaps host keys does.
        /// </summary>
        public SshHost(int port = 0, bool otherKey = false)
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "chatbotjobs-sshd-" + Guid.NewGuid().ToString("N")[..8])).FullName;
            // The normal key lives under LocalApplicationData, so every run shows the same key at
            // the same address. otherKey makes a throwaway key in the temp directory instead.
            var key = otherKey ? Path.Combine(dir, "host_key") : Path.Combine(Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WhisperUI.Tests")).FullName, "sshd_host_key");
            // Creates the account only if it is missing, and always sets the new random password.
            // /run/sshd is the directory sshd requires before it will start.
            Run("/bin/sh", "-c", $"id -u {User} >/dev/null 2>&1 || useradd -M -d /tmp -s /bin/sh {User}; echo '{User}:{Password}' | chpasswd; mkdir -p /run/sshd");
            if (!File.Exists(key)) Run("ssh-keygen", "-q", "-t", "ed25519", "-N", "", "-f", key);
            // Binding port 0 gives a free port number. The listener is stopped at once so that
            // sshd can take that port.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            File.WriteAllText(Path.Combine(dir, "sshd_config"), $"Port {Port}\nListenAddress 127.0.0.1\nHostKey {key}\nPidFile {dir}/sshd.pid\n" +
                $"PasswordAuthentication yes\nKbdInteractiveAuthentication no\nUsePAM no\nAllowUsers {User}\nStrictModes no\n");
            // -D keeps sshd in the foreground and -e sends its log to stderr. That stream is read
            // and thrown away so the pipe never fills.
            sshd = Process.Start(new ProcessStartInfo("/usr/sbin/sshd", $"-D -e -f {dir}/sshd_config") { RedirectStandardError = true });
            sshd.ErrorDataReceived += (_, _) => { };
            sshd.BeginErrorReadLine();
            // Polls up to 100 times, 100 ms apart, so it waits about ten seconds for sshd to
            // accept connections before giving up.
            for (var i = 0; i < 100; i++, Thread.Sleep(100))
            {
                try
                {
                    using var probe = new TcpClient("127.0.0.1", Port);
                    return;
                }
                catch (SocketException)
                {
                }
            }
            throw new TimeoutException("sshd did not start");
        }

        /// <summary>
        /// Runs a setup command to the end and throws with its stderr when the exit code is
        /// non-zero.
        /// </summary>
        static void Run(string file, params string[] args)
        {
            using var p = Process.Start(new ProcessStartInfo(file, args) { RedirectStandardOutput = true, RedirectStandardError = true });
            p.WaitForExit();
            if (p.ExitCode != 0) throw new InvalidOperationException($"{file} failed: {p.StandardError.ReadToEnd()}");
        }

        public void Dispose()
        {
            // Kill(true) ends sshd and any child processes, then waits for them to exit before
            // disposing.
            sshd.Kill(true);
            sshd.WaitForExit();
            sshd.Dispose();
        }
    }
}
