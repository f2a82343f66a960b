// Stand-in for the SharpCast package (Google Cast sender, not served by NuGet here): Player,
// MovieMediaMetadata and StreamType, only the members the project calls. It speaks the Cast v2 protocol
// for real: a TLS connection to the receiver, length-prefixed protobuf CastMessage frames carrying JSON
// payloads on the connection/heartbeat/receiver/media namespaces.
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;

namespace SharpCast
{
    public enum StreamType
    {
        None,
        Buffered,
        Live,
    }

    /// <summary>Metadata of a movie (Cast metadataType 1).</summary>
    public class MovieMediaMetadata
    {
        public string? Title { get; set; }
        public string? SubTitle { get; set; }
        public string? Studio { get; set; }
        public IList<string> Images { get; set; } = new List<string>();

        internal JsonObject ToJson()
        {
            var json = new JsonObject { ["metadataType"] = 1 };
            if (Title is not null) json["title"] = Title;
            if (SubTitle is not null) json["subtitle"] = SubTitle;
            if (Studio is not null) json["studio"] = Studio;
            if (Images.Count > 0) json["images"] = new JsonArray(Images.Select(u => (JsonNode)new JsonObject { ["url"] = u }).ToArray());
            return json;
        }
    }

    /// <summary>A connection to one Cast receiver.</summary>
    public sealed class Player : IDisposable
    {
        private const string SenderId = "sender-0";
        private const string ReceiverId = "receiver-0";
        private const string ConnectionNs = "urn:x-cast:com.google.cast.tp.connection";
        private const string HeartbeatNs = "urn:x-cast:com.google.cast.tp.heartbeat";
        private const string ReceiverNs = "urn:x-cast:com.google.cast.receiver";
        private const string MediaNs = "urn:x-cast:com.google.cast.media";

        private readonly string host;
        private readonly int port;
        private readonly SemaphoreSlim writeLock = new(1, 1);
        private readonly object statusGate = new();
        private TcpClient? tcp;
        private SslStream? stream;
        private CancellationTokenSource? readLoop;
        private int requestId;
        private string? transportId;
        private JsonObject? lastReceiverStatus;

        public Player(string host, int port = 8009)
        {
            this.host = host;
            this.port = port <= 0 ? 8009 : port;
        }

        public bool IsConnected => tcp?.Connected == true && stream is not null;

        /// <summary>The last RECEIVER_STATUS the receiver sent.</summary>
        public JsonObject? ReceiverStatus
        {
            get { lock (statusGate) return lastReceiverStatus; }
        }

        /// <summary>The last MEDIA_STATUS the receiver sent.</summary>
        public JsonObject? MediaStatus { get; private set; }

        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(10);

        public void Connect()
        {
            if (IsConnected) return;
            tcp = new TcpClient();
            tcp.Connect(host, port);
            // Cast receivers present self-signed certificates.
            stream = new SslStream(tcp.GetStream(), false, (_, _, _, _) => true);
            stream.AuthenticateAsClient(host);
            Send(ConnectionNs, ReceiverId, new JsonObject { ["type"] = "CONNECT" });
            readLoop = new CancellationTokenSource();
            var token = readLoop.Token;
            _ = Task.Run(() => ReadLoop(token));
        }

        /// <summary>Asks the receiver for its status (answered with RECEIVER_STATUS).</summary>
        public void GetStatus()
        {
            EnsureConnected();
            Send(ReceiverNs, ReceiverId, new JsonObject { ["type"] = "GET_STATUS", ["requestId"] = NextRequestId() });
        }

        /// <summary>Starts <paramref name="appId"/> on the receiver and connects to its session.</summary>
        public void LaunchApp(string appId)
        {
            EnsureConnected();
            transportId = null;
            Send(ReceiverNs, ReceiverId, new JsonObject { ["type"] = "LAUNCH", ["appId"] = appId, ["requestId"] = NextRequestId() });

            var deadline = DateTime.UtcNow + Timeout;
            while (DateTime.UtcNow < deadline)
            {
                if (FindTransportId(appId) is { } id)
                {
                    transportId = id;
                    Send(ConnectionNs, id, new JsonObject { ["type"] = "CONNECT" });
                    return;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException($"The receiver did not start application {appId}.");
        }

        /// <summary>Loads <paramref name="uri"/> into the running application.</summary>
        public void Load(Uri uri, string contentType, MovieMediaMetadata metadata, bool autoplay = true, StreamType streamType = StreamType.Buffered)
        {
            EnsureConnected();
            var destination = transportId ?? throw new InvalidOperationException("No application is running; call LaunchApp first.");
            var media = new JsonObject
            {
                ["contentId"] = uri.ToString(),
                ["contentType"] = contentType,
                ["streamType"] = streamType switch { StreamType.Live => "LIVE", StreamType.None => "NONE", _ => "BUFFERED" },
            };
            if (metadata is not null) media["metadata"] = metadata.ToJson();
            Send(MediaNs, destination, new JsonObject
            {
                ["type"] = "LOAD",
                ["requestId"] = NextRequestId(),
                ["media"] = media,
                ["autoplay"] = autoplay,
            });
        }

        public void Close()
        {
            try
            {
                if (IsConnected)
                {
                    if (transportId is { } id) Send(ConnectionNs, id, new JsonObject { ["type"] = "CLOSE" });
                    Send(ConnectionNs, ReceiverId, new JsonObject { ["type"] = "CLOSE" });
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                Dispose();
            }
        }

        public void Dispose()
        {
            readLoop?.Cancel();
            stream?.Dispose();
            tcp?.Dispose();
            stream = null;
            tcp = null;
            transportId = null;
        }

        private void EnsureConnected()
        {
            if (!IsConnected) Connect();
        }

        private int NextRequestId() => Interlocked.Increment(ref requestId);

        private string? FindTransportId(string appId)
        {
            var status = ReceiverStatus;
            if (status?["status"]?["applications"] is JsonArray apps)
            {
                foreach (var app in apps)
                {
                    if ((string?)app?["appId"] == appId && (string?)app?["transportId"] is { } id)
                        return id;
                }
            }
            return null;
        }

        private void Send(string ns, string destination, JsonObject payload)
        {
            var s = stream ?? throw new InvalidOperationException("Not connected.");
            var frame = CastMessage.Encode(SenderId, destination, ns, payload.ToJsonString());
            writeLock.Wait();
            try
            {
                s.Write(frame);
                s.Flush();
            }
            finally
            {
                writeLock.Release();
            }
        }

        private void ReadLoop(CancellationToken token)
        {
            var header = new byte[4];
            try
            {
                while (!token.IsCancellationRequested && stream is { } s)
                {
                    s.ReadExactly(header);
                    int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                    var body = new byte[length];
                    s.ReadExactly(body);
                    var (source, ns, payload) = CastMessage.Decode(body);
                    if (payload is null) continue;
                    JsonObject? json;
                    try { json = JsonNode.Parse(payload) as JsonObject; }
                    catch (System.Text.Json.JsonException) { continue; }
                    var type = (string?)json?["type"];

                    if (ns == HeartbeatNs && type == "PING")
                    {
                        Send(HeartbeatNs, source ?? ReceiverId, new JsonObject { ["type"] = "PONG" });
                    }
                    else if (ns == ReceiverNs && type == "RECEIVER_STATUS")
                    {
                        lock (statusGate) lastReceiverStatus = json;
                    }
                    else if (ns == MediaNs && type == "MEDIA_STATUS")
                    {
                        MediaStatus = json;
                    }
                    else if (ns == ConnectionNs && type == "CLOSE")
                    {
                        if (source == transportId) transportId = null;
                    }
                }
            }
            catch (Exception e) when (e is IOException or ObjectDisposedException or EndOfStreamException or InvalidOperationException)
            {
                // Connection closed.
            }
        }

        /// <summary>The protobuf CastMessage frame (protocol_version 0, string payload).</summary>
        private static class CastMessage
        {
            public static byte[] Encode(string source, string destination, string ns, string payload)
            {
                using var body = new MemoryStream();
                WriteVarintField(body, 1, 0); // protocol_version = CASTV2_1_0
                WriteStringField(body, 2, source);
                WriteStringField(body, 3, destination);
                WriteStringField(body, 4, ns);
                WriteVarintField(body, 5, 0); // payload_type = STRING
                WriteStringField(body, 6, payload);
                var bytes = body.ToArray();
                var frame = new byte[bytes.Length + 4];
                frame[0] = (byte)(bytes.Length >> 24);
                frame[1] = (byte)(bytes.Length >> 16);
                frame[2] = (byte)(bytes.Length >> 8);
                frame[3] = (byte)bytes.Length;
                bytes.CopyTo(frame, 4);
                return frame;
            }

            public static (string? Source, string? Namespace, string? Payload) Decode(byte[] body)
            {
                string? source = null, ns = null, payload = null;
                int pos = 0;
                while (pos < body.Length)
                {
                    ulong key = ReadVarint(body, ref pos);
                    int field = (int)(key >> 3);
                    int wire = (int)(key & 7);
                    if (wire == 0)
                    {
                        ReadVarint(body, ref pos);
                    }
                    else if (wire == 2)
                    {
                        int len = (int)ReadVarint(body, ref pos);
                        if (field is 2 or 4 or 6)
                        {
                            var text = Encoding.UTF8.GetString(body, pos, len);
                            if (field == 2) source = text;
                            else if (field == 4) ns = text;
                            else payload = text;
                        }
                        pos += len;
                    }
                    else
                    {
                        break; // no other wire types in CastMessage
                    }
                }
                return (source, ns, payload);
            }

            private static void WriteVarint(Stream s, ulong value)
            {
                while (value >= 0x80)
                {
                    s.WriteByte((byte)(value | 0x80));
                    value >>= 7;
                }
                s.WriteByte((byte)value);
            }

            private static void WriteVarintField(Stream s, int field, ulong value)
            {
                WriteVarint(s, (ulong)(field << 3));
                WriteVarint(s, value);
            }

            private static void WriteStringField(Stream s, int field, string value)
            {
                var bytes = Encoding.UTF8.GetBytes(value);
                WriteVarint(s, (ulong)((field << 3) | 2));
                WriteVarint(s, (ulong)bytes.Length);
                s.Write(bytes);
            }

            private static ulong ReadVarint(byte[] data, ref int pos)
            {
                ulong result = 0;
                int shift = 0;
                while (true)
                {
                    byte b = data[pos++];
                    result |= (ulong)(b & 0x7F) << shift;
                    if ((b & 0x80) == 0) return result;
                    shift += 7;
                }
            }
        }
    }
}
