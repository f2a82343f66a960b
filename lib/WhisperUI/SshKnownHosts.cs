using Renci.SshNet.Common;

namespace WhisperUI;

/// <summary>
/// The SSH and SFTP hosts the app has connected to, each with the host key it showed the first time (known_hosts in
/// the local cache). A new host is trusted on first use; a known host that shows another key is refused, so that the
/// password is never sent to a machine that stands in its place.
/// </summary>
public static class SshKnownHosts
{
    static readonly object Gate = new();

    /// <summary>The HostKeyReceived handler of a client that connects to <paramref name="host"/>:<paramref name="port"/>.</summary>
    public static EventHandler<HostKeyEventArgs> Verify(string host, int port) => (_, e) =>
    {
        var path = Path.Combine(NativeResource.LocalCacheFolder, "known_hosts");
        var (name, key) = ($"[{host}]:{port}", $"{e.HostKeyName} {e.FingerPrintSHA256}");
        lock (Gate)
        {
            var known = File.Exists(path) ? File.ReadLines(path).Select(line => line.Split(' ', 2)).FirstOrDefault(entry => entry[0] == name) : null;
            if (known is null) File.AppendAllLines(path, [$"{name} {key}"]);
            e.CanTrust = known is null || known[1] == key;
        }
    };
}
