// Stand-in for Microsoft.Psi.Audio (not served by NuGet here): AudioCapture, AudioCaptureConfiguration,
// WaveFormat, AudioBuffer and AcousticFeaturesExtractor (log energy), only what the project calls.
// Capture goes through NAudio's WASAPI capture (the capture endpoints' friendly names are the device
// names) and is converted to the configured PCM format with NAudio's resampler.
using NAudio.CoreAudioApi;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace Microsoft.Psi.Audio
{
    /// <summary>A PCM wave format.</summary>
    public sealed class WaveFormat
    {
        public ushort FormatTag { get; set; } = 1;
        public ushort Channels { get; set; }
        public uint SamplesPerSec { get; set; }
        public uint AvgBytesPerSec { get; set; }
        public ushort BlockAlign { get; set; }
        public ushort BitsPerSample { get; set; }

        public static WaveFormat CreatePcm(int samplingRate, int bitsPerSample, int channels)
        {
            var blockAlign = (ushort)(channels * bitsPerSample / 8);
            return new WaveFormat
            {
                FormatTag = 1,
                Channels = (ushort)channels,
                SamplesPerSec = (uint)samplingRate,
                BitsPerSample = (ushort)bitsPerSample,
                BlockAlign = blockAlign,
                AvgBytesPerSec = (uint)(samplingRate * blockAlign),
            };
        }

        public static WaveFormat Create16BitPcm(int samplingRate, int channels) => CreatePcm(samplingRate, 16, channels);

        public static WaveFormat Create16kHz1Channel16BitPcm() => CreatePcm(16000, 16, 1);

        public override string ToString() => $"{SamplesPerSec} Hz, {BitsPerSample} bit, {Channels} ch";
    }

    /// <summary>A chunk of audio in a given format.</summary>
    public readonly struct AudioBuffer
    {
        public AudioBuffer(byte[] data, WaveFormat format)
        {
            Data = data;
            Format = format;
        }

        public byte[] Data { get; }
        public WaveFormat Format { get; }
        public int Length => Data?.Length ?? 0;
        public TimeSpan Duration => Format is null || Format.AvgBytesPerSec == 0
            ? TimeSpan.Zero
            : TimeSpan.FromSeconds((double)Length / Format.AvgBytesPerSec);
    }

    public sealed class AudioCaptureConfiguration
    {
        /// <summary>Friendly name of the capture device; empty for the default device.</summary>
        public string DeviceName { get; set; } = string.Empty;

        /// <summary>Format of the produced audio.</summary>
        public WaveFormat Format { get; set; } = WaveFormat.Create16kHz1Channel16BitPcm();

        public bool DropOutOfOrderPackets { get; set; }

        public bool OptimizeForSpeech { get; set; }

        /// <summary>Length of each produced buffer.</summary>
        public TimeSpan TargetLatency { get; set; } = TimeSpan.FromMilliseconds(20);
    }

    /// <summary>Captures audio from a device and posts it as <see cref="AudioBuffer"/>s.</summary>
    public sealed class AudioCapture : IProducer<AudioBuffer>, IPipelineComponent, IDisposable
    {
        private readonly AudioCaptureConfiguration configuration;
        private WasapiCapture? capture;
        private BufferedWaveProvider? buffered;
        private IWaveProvider? converted;
        private DateTime lastOriginatingTime;

        public AudioCapture(Pipeline pipeline, AudioCaptureConfiguration configuration)
        {
            this.configuration = configuration ?? new AudioCaptureConfiguration();
            Out = new Emitter<AudioBuffer>(pipeline);
            pipeline.Add(this);
        }

        public Emitter<AudioBuffer> Out { get; }

        /// <summary>Friendly names of the active capture devices.</summary>
        public static string[] GetAvailableDevices()
        {
            try
            {
                using var enumerator = new MMDeviceEnumerator();
                return enumerator.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active)
                    .Select(d => d.FriendlyName)
                    .ToArray();
            }
            catch (Exception e) when (e is System.Runtime.InteropServices.COMException or PlatformNotSupportedException or DllNotFoundException or TypeInitializationException or EntryPointNotFoundException)
            {
                return Array.Empty<string>();
            }
        }

        void IPipelineComponent.Start()
        {
            using var enumerator = new MMDeviceEnumerator();
            // In this stub, OptimizeForSpeech only selects the communications default device and
            // leaves the audio unprocessed, unlike Psi, which pre-processes the captured audio for
            // speech recognition when it is set.
            MMDevice device = string.IsNullOrEmpty(configuration.DeviceName)
                ? enumerator.GetDefaultAudioEndpoint(DataFlow.Capture, configuration.OptimizeForSpeech ? Role.Communications : Role.Console)
                : enumerator.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active)
                    .FirstOrDefault(d => d.FriendlyName == configuration.DeviceName)
                  ?? throw new InvalidOperationException($"Audio capture device '{configuration.DeviceName}' was not found.");

            capture = new WasapiCapture(device);
            buffered = new BufferedWaveProvider(capture.WaveFormat)
            {
                DiscardOnBufferOverflow = true,
                ReadFully = false,
            };

            var target = configuration.Format;
            ISampleProvider samples = buffered.ToSampleProvider();
            if (samples.WaveFormat.Channels != target.Channels)
            {
                samples = target.Channels == 1
                    ? new StereoToMonoSampleProvider(ToStereo(samples)) { LeftVolume = 0.5f, RightVolume = 0.5f }
                    : new MonoToStereoSampleProvider(ToMono(samples));
            }
            if (samples.WaveFormat.SampleRate != target.SamplesPerSec)
            {
                samples = new WdlResamplingSampleProvider(samples, (int)target.SamplesPerSec);
            }
            converted = target.BitsPerSample == 16 ? samples.ToWaveProvider16() : samples.ToWaveProvider();

            capture.DataAvailable += Capture_DataAvailable;
            lastOriginatingTime = DateTime.UtcNow;
            capture.StartRecording();
        }

        private static ISampleProvider ToStereo(ISampleProvider source)
            => source.WaveFormat.Channels == 2 ? source : new MultiplexingSampleProvider(new[] { source }, 2);

        private static ISampleProvider ToMono(ISampleProvider source)
            => source.WaveFormat.Channels == 1 ? source : new MultiplexingSampleProvider(new[] { source }, 1);

        private void Capture_DataAvailable(object? sender, WaveInEventArgs e)
        {
            if (buffered is null || converted is null || e.BytesRecorded == 0) return;
            buffered.AddSamples(e.Buffer, 0, e.BytesRecorded);

            var format = configuration.Format;
            var chunk = new byte[Math.Max(format.BlockAlign, (int)(format.AvgBytesPerSec * configuration.TargetLatency.TotalSeconds) / format.BlockAlign * format.BlockAlign)];
            int read;
            while ((read = converted.Read(chunk, 0, chunk.Length)) > 0)
            {
                var data = chunk.AsSpan(0, read).ToArray();
                var buffer = new AudioBuffer(data, format);
                var now = DateTime.UtcNow;
                var time = lastOriginatingTime + buffer.Duration;
                if (time > now) time = now;
                if (configuration.DropOutOfOrderPackets && time <= lastOriginatingTime) continue;
                lastOriginatingTime = time;
                Out.Post(buffer, time);
            }
        }

        void IPipelineComponent.Stop()
        {
            if (capture is not null)
            {
                capture.DataAvailable -= Capture_DataAvailable;
                try { capture.StopRecording(); } catch { }
                capture.Dispose();
                capture = null;
            }
        }

        public void Dispose() => ((IPipelineComponent)this).Stop();
    }

    /// <summary>
    /// Computes acoustic features of an audio stream; here the log energy of 25 ms frames every 10 ms:
    /// 10·log10 of the sum of squared samples (samples scaled to [-1, 1]).
    /// </summary>
    public sealed class AcousticFeaturesExtractor : IConsumer<AudioBuffer>
    {
        private const double FrameSeconds = 0.025;
        private const double HopSeconds = 0.010;

        private readonly List<float> pending = new();
        private readonly Emitter<float> logEnergy;

        public AcousticFeaturesExtractor(Pipeline pipeline)
        {
            logEnergy = new Emitter<float>(pipeline);
            LogEnergy = new FeatureStream(logEnergy);
            In = new Receiver<AudioBuffer>(OnAudio);
        }

        public Receiver<AudioBuffer> In { get; }

        /// <summary>Log energy per frame.</summary>
        public IProducer<float> LogEnergy { get; }

        private void OnAudio(AudioBuffer buffer, Envelope envelope)
        {
            var format = buffer.Format;
            if (format is null || buffer.Data is null || format.BitsPerSample != 16 || format.Channels == 0) return;

            int rate = (int)format.SamplesPerSec;
            int frame = Math.Max(1, (int)(rate * FrameSeconds));
            int hop = Math.Max(1, (int)(rate * HopSeconds));
            int channels = format.Channels;

            // Mono samples in [-1, 1].
            for (int i = 0; i + 2 * channels <= buffer.Data.Length; i += 2 * channels)
            {
                float sum = 0;
                for (int c = 0; c < channels; c++)
                    sum += BitConverter.ToInt16(buffer.Data, i + 2 * c) / 32768f;
                pending.Add(sum / channels);
            }

            // Emit one value per hop; the last frame ends at the buffer's originating time.
            int frames = pending.Count >= frame ? (pending.Count - frame) / hop + 1 : 0;
            for (int f = 0; f < frames; f++)
            {
                double energy = 0;
                int start = f * hop;
                for (int k = 0; k < frame; k++)
                {
                    double s = pending[start + k];
                    energy += s * s;
                }
                float value = (float)(10 * Math.Log10(Math.Max(energy, 1e-10)));
                var time = envelope.OriginatingTime - TimeSpan.FromSeconds((double)(pending.Count - (start + frame)) / rate);
                logEnergy.Post(value, time);
            }
            if (frames > 0)
            {
                pending.RemoveRange(0, frames * hop);
            }
        }

        private sealed class FeatureStream(Emitter<float> emitter) : IProducer<float>
        {
            public Emitter<float> Out { get; } = emitter;
        }
    }
}
