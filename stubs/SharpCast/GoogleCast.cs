// Stand-in for the GoogleCast package's device discovery (not served by NuGet here): DeviceLocator and
// IReceiver, only the members the project calls. Receivers are found for real with a multicast DNS query
// for _googlecast._tcp.local (PTR → SRV/TXT/A records; the friendly name is the TXT "fn" entry).
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace GoogleCast
{
    /// <summary>A Cast receiver found on the network.</summary>
    public interface IReceiver
    {
        string Id { get; }
        string FriendlyName { get; }
        IPEndPoint IPEndPoint { get; }
    }

    internal sealed class Receiver : IReceiver
    {
        public string Id { get; init; } = string.Empty;
        public string FriendlyName { get; init; } = string.Empty;
        public IPEndPoint IPEndPoint { get; init; } = new(IPAddress.None, 8009);
        public override string ToString() => $"{FriendlyName} ({IPEndPoint})";
    }

    /// <summary>Finds Cast receivers with mDNS.</summary>
    public sealed class DeviceLocator
    {
        private const string ServiceName = "_googlecast._tcp.local";
        private static readonly IPEndPoint MulticastEndPoint = new(IPAddress.Parse("224.0.0.251"), 5353);

        /// <summary>How long to collect answers.</summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(3);

        public async Task<IEnumerable<IReceiver>> FindReceiversAsync()
        {
            var ptr = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var srv = new Dictionary<string, (string Target, int Port)>(StringComparer.OrdinalIgnoreCase);
            var txt = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            var addresses = new Dictionary<string, IPAddress>(StringComparer.OrdinalIgnoreCase);

            using var udp = new UdpClient(AddressFamily.InterNetwork);
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.Client.Bind(new IPEndPoint(IPAddress.Any, 0));
            var query = BuildQuery(ServiceName);
            await udp.SendAsync(query, query.Length, MulticastEndPoint).ConfigureAwait(false);

            using var cts = new CancellationTokenSource(Timeout);
            while (!cts.IsCancellationRequested)
            {
                UdpReceiveResult result;
                try
                {
                    result = await udp.ReceiveAsync(cts.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                try
                {
                    ParseResponse(result.Buffer, ptr, srv, txt, addresses, result.RemoteEndPoint.Address);
                }
                catch (Exception e) when (e is IndexOutOfRangeException or ArgumentException)
                {
                    // A malformed packet: skip it.
                }
            }

            var receivers = new List<IReceiver>();
            foreach (var instance in ptr)
            {
                if (!srv.TryGetValue(instance, out var service)) continue;
                if (!addresses.TryGetValue(service.Target, out var address)) continue;
                txt.TryGetValue(instance, out var properties);
                properties ??= new Dictionary<string, string>();
                receivers.Add(new Receiver
                {
                    Id = properties.GetValueOrDefault("id") ?? instance,
                    FriendlyName = properties.GetValueOrDefault("fn") ?? instance.Split('.')[0],
                    IPEndPoint = new IPEndPoint(address, service.Port),
                });
            }
            return receivers;
        }

        private static byte[] BuildQuery(string name)
        {
            var packet = new List<byte>
            {
                0, 0, // id
                0, 0, // flags: standard query
                0, 1, // questions
                0, 0, 0, 0, 0, 0, // answer/authority/additional counts
            };
            foreach (var label in name.Split('.'))
            {
                var bytes = Encoding.UTF8.GetBytes(label);
                packet.Add((byte)bytes.Length);
                packet.AddRange(bytes);
            }
            packet.Add(0);
            packet.AddRange(new byte[] { 0, 12, 0, 1 }); // PTR, IN
            return packet.ToArray();
        }

        private static void ParseResponse(
            byte[] data,
            HashSet<string> ptr,
            Dictionary<string, (string, int)> srv,
            Dictionary<string, Dictionary<string, string>> txt,
            Dictionary<string, IPAddress> addresses,
            IPAddress sender)
        {
            if (data.Length < 12 || (data[2] & 0x80) == 0) return; // not a response
            int questions = ReadUInt16(data, 4);
            int records = ReadUInt16(data, 6) + ReadUInt16(data, 8) + ReadUInt16(data, 10);
            int pos = 12;
            for (int i = 0; i < questions; i++)
            {
                ReadName(data, ref pos);
                pos += 4;
            }
            for (int i = 0; i < records; i++)
            {
                var name = ReadName(data, ref pos);
                int type = ReadUInt16(data, pos);
                int length = ReadUInt16(data, pos + 8);
                int rdata = pos + 10;
                pos = rdata + length;
                switch (type)
                {
                    case 12: // PTR
                        if (name.Equals(ServiceName, StringComparison.OrdinalIgnoreCase))
                        {
                            int p = rdata;
                            ptr.Add(ReadName(data, ref p));
                        }
                        break;
                    case 33: // SRV: priority, weight, port, target
                        {
                            int p = rdata + 6;
                            srv[name] = (ReadName(data, ref p), ReadUInt16(data, rdata + 4));
                        }
                        break;
                    case 16: // TXT
                        {
                            var properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            int p = rdata;
                            while (p < rdata + length)
                            {
                                int len = data[p++];
                                var entry = Encoding.UTF8.GetString(data, p, len);
                                p += len;
                                int eq = entry.IndexOf('=');
                                if (eq > 0) properties[entry[..eq]] = entry[(eq + 1)..];
                            }
                            txt[name] = properties;
                        }
                        break;
                    case 1: // A
                        if (length == 4)
                            addresses[name] = new IPAddress(data.AsSpan(rdata, 4));
                        break;
                }
            }

            // Answers that name a target without an A record: the sender is the receiver.
            foreach (var (target, _) in srv.Values)
            {
                addresses.TryAdd(target, sender);
            }
        }

        private static int ReadUInt16(byte[] data, int pos) => (data[pos] << 8) | data[pos + 1];

        private static string ReadName(byte[] data, ref int pos)
        {
            var labels = new List<string>();
            int p = pos;
            bool jumped = false;
            for (int guard = 0; guard < 128; guard++)
            {
                int len = data[p];
                if (len == 0)
                {
                    p++;
                    break;
                }
                if ((len & 0xC0) == 0xC0)
                {
                    int target = ((len & 0x3F) << 8) | data[p + 1];
                    if (!jumped) pos = p + 2;
                    jumped = true;
                    p = target;
                    continue;
                }
                labels.Add(Encoding.UTF8.GetString(data, p + 1, len));
                p += len + 1;
            }
            if (!jumped) pos = p;
            return string.Join('.', labels);
        }
    }
}
