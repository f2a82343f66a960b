// Stand-in for NAudio.WinMM's WaveInEvent off Windows (the package captures through winmm.dll, which only Windows has;
// the build references the package on Windows only). No microphone here: the recorder "hears" the sound file named by
// STANDIN_MICROPHONE_WAV, converted by ffmpeg to the requested format and handed out in 100 ms buffers in real time,
// then silence, until StopRecording. Only the members the project calls.
using System.Diagnostics;

namespace NAudio.Wave
{
    /// <summary>
    /// A background thread replays the PCM that StartRecording decodes in full before the thread
    /// starts, one buffer per BufferMilliseconds paced against a Stopwatch, with zero-filled
    /// buffers once the file runs out. When the loop ends, the thread clears captureThread and
    /// raises RecordingStopped with any exception the loop threw, posted to the
    /// SynchronizationContext captured at construction when there is one.
    /// </summary>
    public class WaveInEvent : IWaveIn
    {
        readonly SynchronizationContext syncContext = SynchronizationContext.Current;
        volatile bool stopping;
        Thread captureThread;

        public WaveFormat WaveFormat { get; set; } = new WaveFormat(8000, 16, 1);

        public int BufferMilliseconds { get; set; } = 100;

        public event EventHandler<WaveInEventArgs> DataAvailable;

        public event EventHandler<StoppedEventArgs> RecordingStopped;

        public void StartRecording()
        {
            if (captureThread != null)
            {
                throw new InvalidOperationException("Already recording");
            }
            var wav = Environment.GetEnvironmentVariable("STANDIN_MICROPHONE_WAV");
            if (string.IsNullOrEmpty(wav) || !File.Exists(wav))
            {
                throw new MmException(MmResult.BadDeviceId, "waveInOpen");
            }
            var pcm = ReadPcm(wav);
            stopping = false;
            captureThread = new Thread(() => Capture(pcm)) { IsBackground = true };
            captureThread.Start();
        }

        /// <summary>The sound file as raw PCM in <see cref="WaveFormat"/>.</summary>
        byte[] ReadPcm(string file)
        {
            var info = new ProcessStartInfo("ffmpeg") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            foreach (var arg in new[] { "-nostdin", "-loglevel", "error", "-i", file, "-f", $"s{WaveFormat.BitsPerSample}le",
                "-ac", WaveFormat.Channels.ToString(), "-ar", WaveFormat.SampleRate.ToString(), "-" })
            {
                info.ArgumentList.Add(arg);
            }
            using var ffmpeg = Process.Start(info)!;
            using var output = new MemoryStream();
            var error = ffmpeg.StandardError.ReadToEndAsync();
            ffmpeg.StandardOutput.BaseStream.CopyTo(output);
            ffmpeg.WaitForExit();
            if (ffmpeg.ExitCode != 0)
            {
                throw new MmException(MmResult.WaveBadFormat, "waveInOpen: " + error.Result);
            }
            return output.ToArray();
        }

        void Capture(byte[] pcm)
        {
            var size = WaveFormat.AverageBytesPerSecond * BufferMilliseconds / 1000 / WaveFormat.BlockAlign * WaveFormat.BlockAlign;
            var clock = Stopwatch.StartNew();
            Exception error = null;
            try
            {
                for (long offset = 0, sent = 0; !stopping; offset += size, sent++)
                {
                    var wait = TimeSpan.FromMilliseconds((sent + 1) * BufferMilliseconds) - clock.Elapsed;
                    if (wait > TimeSpan.Zero)
                    {
                        Thread.Sleep(wait);
                    }
                    var buffer = new byte[size];
                    if (offset < pcm.Length)
                    {
                        Array.Copy(pcm, offset, buffer, 0, Math.Min(size, pcm.Length - offset));
                    }
                    DataAvailable?.Invoke(this, new WaveInEventArgs(buffer, size));
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            captureThread = null;
            if (syncContext == null)
            {
                RecordingStopped?.Invoke(this, new StoppedEventArgs(error));
            }
            else
            {
                syncContext.Post(_ => RecordingStopped?.Invoke(this, new StoppedEventArgs(error)), null);
            }
        }

        public void StopRecording()
        {
            stopping = true;
        }

        public void Dispose()
        {
            StopRecording();
        }
    }
}
