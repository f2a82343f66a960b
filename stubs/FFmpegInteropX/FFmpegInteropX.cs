// Stand-in for the FFmpegInteropX package (not served by NuGet here): FFmpegInteropLogging, LogLevel,
// ILogProvider and FFmpegMediaSource, only the members the project calls. Media information (duration,
// video/audio streams) comes from the `ffprobe` program, run through CliWrap; playback items are built on
// Windows.Media.Core.MediaSource, which plays the formats Windows itself decodes.
using System.Globalization;
using System.Text;
using System.Text.Json;
using CliWrap;
using CliWrap.Buffered;
using Windows.Media.Core;
using Windows.Media.Playback;
using Windows.Storage.Streams;

namespace FFmpegInteropX
{
    /// <summary>FFmpeg log levels (values as in libavutil).</summary>
    public enum LogLevel
    {
        Panic = 0,
        Fatal = 8,
        Error = 16,
        Warning = 24,
        Info = 32,
        Verbose = 40,
        Debug = 48,
        Trace = 56,
    }

    /// <summary>Receives FFmpeg log lines.</summary>
    public interface ILogProvider
    {
        void Log(LogLevel level, string message);
    }

    /// <summary>Routes the log output of the FFmpeg tools to an <see cref="ILogProvider"/>.</summary>
    public static class FFmpegInteropLogging
    {
        private static ILogProvider? provider;
        private static LogLevel level = LogLevel.Info;

        public static void SetLogLevel(LogLevel logLevel) => level = logLevel;

        public static void SetLogProvider(ILogProvider logProvider) => provider = logProvider;

        internal static LogLevel Level => level;

        internal static string FFmpegLogLevelName => level switch
        {
            LogLevel.Panic => "panic",
            LogLevel.Fatal => "fatal",
            LogLevel.Error => "error",
            LogLevel.Warning => "warning",
            LogLevel.Info => "info",
            LogLevel.Verbose => "verbose",
            LogLevel.Debug => "debug",
            _ => "trace",
        };

        internal static void Log(LogLevel messageLevel, string message)
        {
            if (provider is { } p && messageLevel <= level && !string.IsNullOrWhiteSpace(message))
            {
                p.Log(messageLevel, message);
            }
        }
    }

    /// <summary>Information about one video stream of a media source.</summary>
    public sealed class VideoStreamInfo
    {
        public int Index { get; init; }
        public string Name { get; init; } = string.Empty;
        public string Language { get; init; } = string.Empty;
        public string CodecName { get; init; } = string.Empty;
        public int PixelWidth { get; init; }
        public int PixelHeight { get; init; }
        public double FramesPerSecond { get; init; }
        public long Bitrate { get; init; }
    }

    /// <summary>Information about one audio stream of a media source.</summary>
    public sealed class AudioStreamInfo
    {
        public int Index { get; init; }
        public string Name { get; init; } = string.Empty;
        public string Language { get; init; } = string.Empty;
        public string CodecName { get; init; } = string.Empty;
        public int Channels { get; init; }
        public int SampleRate { get; init; }
        public long Bitrate { get; init; }
    }

    /// <summary>A media file or stream, probed with ffprobe, that can be played through a MediaPlaybackItem.</summary>
    public sealed class FFmpegMediaSource : IDisposable
    {
        private readonly string? uri;
        private readonly IRandomAccessStream? stream;

        private FFmpegMediaSource(string? uri, IRandomAccessStream? stream)
        {
            this.uri = uri;
            this.stream = stream;
        }

        public TimeSpan Duration { get; private set; }

        public IReadOnlyList<VideoStreamInfo> VideoStreams { get; private set; } = Array.Empty<VideoStreamInfo>();

        public IReadOnlyList<AudioStreamInfo> AudioStreams { get; private set; } = Array.Empty<AudioStreamInfo>();

        /// <summary>The default (first) video stream, or null for audio-only media.</summary>
        public VideoStreamInfo? CurrentVideoStream => VideoStreams.FirstOrDefault();

        /// <summary>The default (first) audio stream, or null.</summary>
        public AudioStreamInfo? CurrentAudioStream => AudioStreams.FirstOrDefault();

        /// <summary>The container format name that ffprobe reports (e.g. "mov,mp4,m4a,3gp,3g2,mj2").</summary>
        public string FormatName { get; private set; } = string.Empty;

        /// <summary>Path of the ffprobe program; a bare name is looked up on PATH.</summary>
        public static string FFprobePath { get; set; } = "ffprobe";

        /// <summary>Opens a file path or URL.</summary>
        public static async Task<FFmpegMediaSource> CreateFromUriAsync(string uri)
        {
            ArgumentException.ThrowIfNullOrEmpty(uri);
            var source = new FFmpegMediaSource(uri, null);
            var json = await RunProbeAsync(uri, null).ConfigureAwait(false);
            source.Read(json);
            return source;
        }

        /// <summary>Opens a stream (its content is piped to ffprobe).</summary>
        public static async Task<FFmpegMediaSource> CreateFromStreamAsync(IRandomAccessStream stream)
        {
            ArgumentNullException.ThrowIfNull(stream);
            var source = new FFmpegMediaSource(null, stream);
            stream.Seek(0);
            var json = await RunProbeAsync("pipe:0", stream.CloneStream().AsStreamForRead()).ConfigureAwait(false);
            source.Read(json);
            return source;
        }

        /// <summary>A playback item for the whole media.</summary>
        public MediaPlaybackItem CreateMediaPlaybackItem() => new(CreateMediaSource());

        /// <summary>A playback item that plays <paramref name="duration"/> from <paramref name="startTime"/>.</summary>
        public MediaPlaybackItem CreateMediaPlaybackItem(TimeSpan startTime, TimeSpan duration)
            => new(CreateMediaSource(), startTime, duration);

        private MediaSource CreateMediaSource()
        {
            if (stream is not null)
            {
                stream.Seek(0);
                return MediaSource.CreateFromStream(stream, string.Empty);
            }
            var target = Uri.TryCreate(uri, UriKind.Absolute, out var u) ? u : new Uri(Path.GetFullPath(uri!));
            return MediaSource.CreateFromUri(target);
        }

        private static async Task<string> RunProbeAsync(string input, Stream? stdin)
        {
            var command = Cli.Wrap(FFprobePath)
                .WithArguments(new[]
                {
                    "-v", FFmpegInteropLogging.FFmpegLogLevelName,
                    "-print_format", "json",
                    "-show_format", "-show_streams",
                    "-i", input,
                })
                .WithValidation(CommandResultValidation.None);
            if (stdin is not null)
            {
                command = command.WithStandardInputPipe(PipeSource.FromStream(stdin));
            }

            var result = await command.ExecuteBufferedAsync(Encoding.UTF8).ConfigureAwait(false);
            foreach (var line in result.StandardError.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                // Every line ffprobe writes to standard error is passed on at the configured
                // level, because its real severity is not known here, whereas the library hands
                // the provider each FFmpeg message with that message's own level.
                FFmpegInteropLogging.Log(FFmpegInteropLogging.Level, line);
            }

            if (result.ExitCode != 0)
            {
                FFmpegInteropLogging.Log(LogLevel.Error, $"ffprobe exited with code {result.ExitCode} for {input}");
                throw new InvalidOperationException($"ffprobe could not open '{input}': {result.StandardError.Trim()}");
            }
            return result.StandardOutput;
        }

        private void Read(string json)
        {
            using var doc = JsonDocument.Parse(string.IsNullOrWhiteSpace(json) ? "{}" : json);
            var root = doc.RootElement;

            if (root.TryGetProperty("format", out var format))
            {
                FormatName = GetString(format, "format_name");
                if (ParseDouble(GetString(format, "duration")) is double seconds)
                {
                    Duration = TimeSpan.FromSeconds(seconds);
                }
            }

            var videos = new List<VideoStreamInfo>();
            var audios = new List<AudioStreamInfo>();
            if (root.TryGetProperty("streams", out var streams) && streams.ValueKind == JsonValueKind.Array)
            {
                foreach (var s in streams.EnumerateArray())
                {
                    var type = GetString(s, "codec_type");
                    var tags = s.TryGetProperty("tags", out var t) ? t : default;
                    var language = tags.ValueKind == JsonValueKind.Object ? GetString(tags, "language") : string.Empty;
                    var title = tags.ValueKind == JsonValueKind.Object ? GetString(tags, "title") : string.Empty;
                    int index = s.TryGetProperty("index", out var idx) && idx.TryGetInt32(out var i) ? i : 0;
                    long bitrate = (long)(ParseDouble(GetString(s, "bit_rate")) ?? 0);

                    if (type == "video")
                    {
                        videos.Add(new VideoStreamInfo
                        {
                            Index = index,
                            Name = title,
                            Language = language,
                            CodecName = GetString(s, "codec_name"),
                            PixelWidth = s.TryGetProperty("width", out var w) && w.TryGetInt32(out var wi) ? wi : 0,
                            PixelHeight = s.TryGetProperty("height", out var h) && h.TryGetInt32(out var hi) ? hi : 0,
                            FramesPerSecond = ParseRate(GetString(s, "avg_frame_rate")) ?? ParseRate(GetString(s, "r_frame_rate")) ?? 0,
                            Bitrate = bitrate,
                        });
                    }
                    else if (type == "audio")
                    {
                        audios.Add(new AudioStreamInfo
                        {
                            Index = index,
                            Name = title,
                            Language = language,
                            CodecName = GetString(s, "codec_name"),
                            Channels = s.TryGetProperty("channels", out var c) && c.TryGetInt32(out var ci) ? ci : 0,
                            SampleRate = (int)(ParseDouble(GetString(s, "sample_rate")) ?? 0),
                            Bitrate = bitrate,
                        });
                    }

                    if (Duration == TimeSpan.Zero && ParseDouble(GetString(s, "duration")) is double streamSeconds)
                    {
                        Duration = TimeSpan.FromSeconds(streamSeconds);
                    }
                }
            }
            VideoStreams = videos;
            AudioStreams = audios;
        }

        private static string GetString(JsonElement element, string name)
        {
            if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out var value))
            {
                return value.ValueKind switch
                {
                    JsonValueKind.String => value.GetString() ?? string.Empty,
                    JsonValueKind.Number => value.GetRawText(),
                    _ => string.Empty,
                };
            }
            return string.Empty;
        }

        private static double? ParseDouble(string text)
            => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : null;

        private static double? ParseRate(string text)
        {
            var parts = text.Split('/');
            if (parts.Length == 2 && ParseDouble(parts[0]) is double n && ParseDouble(parts[1]) is double d && d != 0)
            {
                return n / d;
            }
            return ParseDouble(text);
        }

        public void Dispose()
        {
            stream?.Dispose();
        }
    }
}
