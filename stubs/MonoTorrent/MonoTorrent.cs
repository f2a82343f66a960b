// Stand-in for the MonoTorrent package (not served by NuGet here): MagnetLink, Torrent, InfoHash, BitField,
// Priority and, in MonoTorrent.Client, TorrentManager with the state/file/statistics members the project
// reads. Magnet links and .torrent files (bencode) are parsed for real; the BitTorrent engine itself (peer
// wire protocol, trackers) is not part of the stand-in: a TorrentManager only keeps state and counters.
using System.Collections;
using System.Security.Cryptography;
using System.Text;

namespace MonoTorrent
{
    /// <summary>Download priority of a file.</summary>
    public enum Priority
    {
        DoNotDownload = 0,
        Lowest = 1,
        Low = 2,
        Normal = 4,
        High = 8,
        Highest = 16,
        Immediate = 32,
    }

    /// <summary>A SHA-1 (v1) or SHA-256 (v2) info hash.</summary>
    public sealed class InfoHash : IEquatable<InfoHash>
    {
        private readonly byte[] hash;

        public InfoHash(byte[] hash)
        {
            ArgumentNullException.ThrowIfNull(hash);
            if (hash.Length != 20 && hash.Length != 32)
                throw new ArgumentException("An info hash is 20 or 32 bytes long.", nameof(hash));
            this.hash = (byte[])hash.Clone();
        }

        public ReadOnlyMemory<byte> Span => hash;

        public string ToHex() => Convert.ToHexString(hash);

        public static InfoHash FromHex(string hex) => new(Convert.FromHexString(hex));

        /// <summary>Parses a 40/64-character hex hash or a 32-character base32 hash.</summary>
        public static bool TryParse(string text, out InfoHash? infoHash)
        {
            infoHash = null;
            if (string.IsNullOrEmpty(text)) return false;
            try
            {
                if (text.Length is 40 or 64)
                {
                    infoHash = FromHex(text);
                    return true;
                }
                if (text.Length == 32)
                {
                    infoHash = new InfoHash(Base32Decode(text));
                    return true;
                }
            }
            catch (FormatException)
            {
            }
            return false;
        }

        private static byte[] Base32Decode(string text)
        {
            const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
            var output = new List<byte>();
            int buffer = 0, bits = 0;
            foreach (char ch in text.ToUpperInvariant())
            {
                int v = alphabet.IndexOf(ch);
                if (v < 0) throw new FormatException("Invalid base32 character.");
                buffer = (buffer << 5) | v;
                bits += 5;
                if (bits >= 8)
                {
                    bits -= 8;
                    output.Add((byte)(buffer >> bits));
                    buffer &= (1 << bits) - 1;
                }
            }
            return output.ToArray();
        }

        public bool Equals(InfoHash? other) => other is not null && hash.AsSpan().SequenceEqual(other.hash);
        public override bool Equals(object? obj) => Equals(obj as InfoHash);
        public override int GetHashCode() => BitConverter.ToInt32(hash, 0);
        public override string ToString() => ToHex();
    }

    /// <summary>Which pieces are present, one bit per piece.</summary>
    public class BitField : IEnumerable<bool>
    {
        private readonly bool[] bits;

        public BitField(int length)
        {
            bits = new bool[length];
        }

        public int Length => bits.Length;

        public int TrueCount => bits.Count(b => b);

        /// <summary>Share of set bits, 0-100.</summary>
        public double PercentComplete => bits.Length == 0 ? 0 : 100.0 * TrueCount / bits.Length;

        public bool AllTrue => bits.All(b => b);

        public bool this[int index]
        {
            get => bits[index];
            set => bits[index] = value;
        }

        public BitField SetAll(bool value)
        {
            Array.Fill(bits, value);
            return this;
        }

        public IEnumerator<bool> GetEnumerator() => ((IEnumerable<bool>)bits).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A file inside a torrent.</summary>
    public interface ITorrentFile
    {
        string Path { get; }
        long Length { get; }
        long OffsetInTorrent { get; }
        int StartPieceIndex { get; }
        int EndPieceIndex { get; }
    }

    /// <summary>A torrent file together with its download state.</summary>
    public interface ITorrentFileInfo : ITorrentFile
    {
        BitField BitField { get; }
        Priority Priority { get; }
        string FullPath { get; }
    }

    /// <summary>A magnet URI (BEP 9): info hash, name, trackers and web seeds.</summary>
    public sealed class MagnetLink
    {
        public MagnetLink(InfoHash infoHash, string? name = null, IList<string>? announceUrls = null, IEnumerable<string>? webSeeds = null, long? size = null)
        {
            InfoHash = infoHash ?? throw new ArgumentNullException(nameof(infoHash));
            Name = name;
            AnnounceUrls = (announceUrls ?? new List<string>()).ToList().AsReadOnly();
            Webseeds = (webSeeds ?? Enumerable.Empty<string>()).ToList().AsReadOnly();
            Size = size;
        }

        public InfoHash InfoHash { get; }
        public string? Name { get; }
        public IList<string> AnnounceUrls { get; }
        public IList<string> Webseeds { get; }
        public long? Size { get; }

        public static MagnetLink Parse(string uri)
            => TryParse(uri, out var link) ? link! : throw new FormatException("Not a valid magnet link.");

        public static bool TryParse(string uri, out MagnetLink? magnetLink)
        {
            magnetLink = null;
            if (string.IsNullOrWhiteSpace(uri) || !uri.StartsWith("magnet:?", StringComparison.OrdinalIgnoreCase))
                return false;

            InfoHash? hash = null;
            string? name = null;
            long? size = null;
            var trackers = new List<string>();
            var seeds = new List<string>();
            foreach (var pair in uri.Substring("magnet:?".Length).Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0) continue;
                var key = pair.Substring(0, eq).ToLowerInvariant();
                var value = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                switch (key)
                {
                    case "xt":
                        if (value.StartsWith("urn:btih:", StringComparison.OrdinalIgnoreCase)
                            && InfoHash.TryParse(value.Substring(9), out var v1))
                            hash ??= v1;
                        else if (value.StartsWith("urn:btmh:1220", StringComparison.OrdinalIgnoreCase)
                            && InfoHash.TryParse(value.Substring(13), out var v2))
                            hash ??= v2;
                        break;
                    case "dn":
                        name = value;
                        break;
                    case "tr":
                        trackers.Add(value);
                        break;
                    case "ws":
                        seeds.Add(value);
                        break;
                    case "xl":
                        if (long.TryParse(value, out var xl)) size = xl;
                        break;
                }
            }

            if (hash is null) return false;
            magnetLink = new MagnetLink(hash, name, trackers, seeds, size);
            return true;
        }

        public string ToV1String()
        {
            var sb = new StringBuilder("magnet:?xt=urn:btih:").Append(InfoHash.ToHex());
            if (!string.IsNullOrEmpty(Name)) sb.Append("&dn=").Append(Uri.EscapeDataString(Name));
            foreach (var tr in AnnounceUrls) sb.Append("&tr=").Append(Uri.EscapeDataString(tr));
            foreach (var ws in Webseeds) sb.Append("&ws=").Append(Uri.EscapeDataString(ws));
            if (Size is long s) sb.Append("&xl=").Append(s);
            return sb.ToString();
        }

        public override string ToString() => ToV1String();
    }

    /// <summary>A .torrent file: name, files, piece layout, trackers and info hash.</summary>
    public sealed class Torrent
    {
        private sealed class TorrentFile : ITorrentFile
        {
            public string Path { get; init; } = string.Empty;
            public long Length { get; init; }
            public long OffsetInTorrent { get; init; }
            public int StartPieceIndex { get; init; }
            public int EndPieceIndex { get; init; }
            public override string ToString() => Path;
        }

        private Torrent()
        {
        }

        public string Name { get; private set; } = string.Empty;
        public InfoHash InfoHash { get; private set; } = null!;
        public IList<ITorrentFile> Files { get; private set; } = Array.Empty<ITorrentFile>();
        public int PieceLength { get; private set; }
        public int PieceCount => PieceLength == 0 ? 0 : (int)((Size + PieceLength - 1) / PieceLength);
        public long Size { get; private set; }
        public IList<IList<string>> AnnounceUrls { get; private set; } = new List<IList<string>>();
        public string Comment { get; private set; } = string.Empty;
        public string CreatedBy { get; private set; } = string.Empty;
        public DateTime CreationDate { get; private set; }
        public bool IsPrivate { get; private set; }

        public static Torrent Load(byte[] data)
            => TryLoad(data, out var torrent) ? torrent! : throw new FormatException("Not a valid .torrent file.");

        public static Torrent Load(string path) => Load(File.ReadAllBytes(path));

        public static bool TryLoad(byte[] data, out Torrent? torrent)
        {
            torrent = null;
            if (data is null || data.Length == 0) return false;
            try
            {
                int pos = 0;
                if (BEncode.Decode(data, ref pos) is not Dictionary<string, object> root)
                    return false;
                if (!root.TryGetValue("info", out var infoObj) || infoObj is not Dictionary<string, object> info)
                    return false;

                var (infoStart, infoEnd) = BEncode.LastInfoSpan;
                // The info hash here is always the SHA-1 of the raw info dictionary bytes, even
                // for a torrent that declares BitTorrent v2. MonoTorrent also derives the SHA-256
                // v2 hash for such torrents.
                var t = new Torrent
                {
                    InfoHash = new InfoHash(SHA1.HashData(data.AsSpan(infoStart, infoEnd - infoStart))),
                    Name = BEncode.Text(info, "name.utf-8") ?? BEncode.Text(info, "name") ?? string.Empty,
                    PieceLength = (int)(BEncode.Number(info, "piece length") ?? 0),
                    Comment = BEncode.Text(root, "comment") ?? string.Empty,
                    CreatedBy = BEncode.Text(root, "created by") ?? string.Empty,
                    IsPrivate = BEncode.Number(info, "private") == 1,
                };
                if (BEncode.Number(root, "creation date") is long created)
                    t.CreationDate = DateTimeOffset.FromUnixTimeSeconds(created).UtcDateTime;

                var files = new List<ITorrentFile>();
                long offset = 0;
                if (info.TryGetValue("files", out var filesObj) && filesObj is List<object> list)
                {
                    foreach (var f in list.OfType<Dictionary<string, object>>())
                    {
                        long length = BEncode.Number(f, "length") ?? 0;
                        var parts = (f.TryGetValue("path.utf-8", out var p8) ? p8 : f.GetValueOrDefault("path")) as List<object>;
                        var path = string.Join('/', (parts ?? new()).Select(x => x is byte[] b ? Encoding.UTF8.GetString(b) : x?.ToString()));
                        files.Add(NewFile(path, length, offset, t.PieceLength));
                        offset += length;
                    }
                }
                else
                {
                    long length = BEncode.Number(info, "length") ?? 0;
                    files.Add(NewFile(t.Name, length, 0, t.PieceLength));
                    offset = length;
                }
                t.Files = files.AsReadOnly();
                t.Size = offset;

                var tiers = new List<IList<string>>();
                if (root.TryGetValue("announce-list", out var al) && al is List<object> tierList)
                {
                    foreach (var tier in tierList.OfType<List<object>>())
                        tiers.Add(tier.OfType<byte[]>().Select(b => Encoding.UTF8.GetString(b)).ToList());
                }
                else if (BEncode.Text(root, "announce") is string announce)
                {
                    tiers.Add(new List<string> { announce });
                }
                t.AnnounceUrls = tiers;

                torrent = t;
                return true;
            }
            catch (Exception e) when (e is FormatException or IndexOutOfRangeException or ArgumentException or OverflowException)
            {
                return false;
            }
        }

        private static TorrentFile NewFile(string path, long length, long offset, int pieceLength)
        {
            int start = pieceLength == 0 ? 0 : (int)(offset / pieceLength);
            int end = pieceLength == 0 ? 0 : (int)(Math.Max(offset, offset + length - 1) / pieceLength);
            return new TorrentFile { Path = path, Length = length, OffsetInTorrent = offset, StartPieceIndex = start, EndPieceIndex = end };
        }

        public override string ToString() => Name;

        /// <summary>Minimal bencode decoder: byte strings, integers, lists and dictionaries.</summary>
        private static class BEncode
        {
            [ThreadStatic] private static (int, int) lastInfoSpan;

            public static (int Start, int End) LastInfoSpan => lastInfoSpan;

            public static object Decode(byte[] data, ref int pos)
            {
                byte c = data[pos];
                if (c == (byte)'i')
                {
                    int end = Array.IndexOf(data, (byte)'e', pos);
                    if (end < 0) throw new FormatException("Unterminated integer.");
                    var value = long.Parse(Encoding.ASCII.GetString(data, pos + 1, end - pos - 1));
                    pos = end + 1;
                    return value;
                }
                if (c == (byte)'l')
                {
                    pos++;
                    var list = new List<object>();
                    while (data[pos] != (byte)'e') list.Add(Decode(data, ref pos));
                    pos++;
                    return list;
                }
                if (c == (byte)'d')
                {
                    pos++;
                    var dict = new Dictionary<string, object>(StringComparer.Ordinal);
                    while (data[pos] != (byte)'e')
                    {
                        var key = Encoding.UTF8.GetString((byte[])Decode(data, ref pos));
                        int valueStart = pos;
                        var value = Decode(data, ref pos);
                        if (key == "info") lastInfoSpan = (valueStart, pos);
                        dict[key] = value;
                    }
                    pos++;
                    return dict;
                }
                if (c >= (byte)'0' && c <= (byte)'9')
                {
                    int colon = Array.IndexOf(data, (byte)':', pos);
                    if (colon < 0) throw new FormatException("Unterminated string length.");
                    int length = int.Parse(Encoding.ASCII.GetString(data, pos, colon - pos));
                    var bytes = data.AsSpan(colon + 1, length).ToArray();
                    pos = colon + 1 + length;
                    return bytes;
                }
                throw new FormatException($"Unexpected bencode token '{(char)c}'.");
            }

            public static string? Text(Dictionary<string, object> d, string key)
                => d.TryGetValue(key, out var v) && v is byte[] b ? Encoding.UTF8.GetString(b) : null;

            public static long? Number(Dictionary<string, object> d, string key)
                => d.TryGetValue(key, out var v) && v is long l ? l : null;
        }
    }
}
