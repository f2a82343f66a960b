/*
 * Records mono audio from the default input device into a temporary WAV file, one session at a
 * time. StartRecordingAsync works as a toggle: it starts a session when none is active and stops
 * the current one otherwise. Sessions end on request, on dispose or after about 30 seconds. The
 * RecordingStopped handler then releases the file and device and passes the file path to the
 * caller's callback.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NAudio.Wave;
using dalnefen.Toolkit14;
using WhisperUI;
namespace Apps.ChatGPT.Services;

public class NAudioRecordClient : IRecordClient, IDisposable
{
    private WaveFileWriter writer;
    private WaveInEvent waveIn;

    private readonly ICustomEvent customEvent;
    private readonly IUnkownFunctions unkownFunctions;
    /// <summary>
    /// Recording state depends only on writer, which is set when a session starts and cleared when
    /// it stops or fails to start.
    /// </summary>
    public bool IsRecording => writer != null;

    public NAudioRecordClient(ICustomEvent customEvent, IUnkownFunctions unkownFunctions)
    {
        this.customEvent = customEvent;
        this.unkownFunctions = unkownFunctions;
    }

    /// <summary>
    /// Returns as soon as capture begins; the file path arrives later through wavFile, once the
    /// device reports that recording stopped.
    /// </summary>
    public async Task StartRecordingAsync(Action<string> wavFile, CancellationToken cancellationToken)
    {
        if (writer == null)
        {
            waveIn = new WaveInEvent();
            waveIn.DataAvailable += (s, a) =>
            {
                writer.Write(a.Buffer, 0, a.BytesRecorded);
                // Caps a session at 30 seconds of audio: 16-bit 16 kHz mono gives 32000 bytes per
                // second, so capture stops after 960000 bytes.
                if (writer.Position > waveIn.WaveFormat.AverageBytesPerSecond * 30)
                {
                    waveIn.StopRecording();
                }
            };
            waveIn.RecordingStopped += async (s, a) =>
            {
                writer?.Dispose();
                unkownFunctions.StopAudioSessionForCurrentDevice();
                if (AppGlobalSettings.XChatGPTUserSpeechEndBeepEnabled)
                {
                    Console.Beep(1000,300);
                }
                var filename = writer.Filename;
                // The callback receives a path only if it is non-empty and the file exists on
                // disk.
                if(filename.IsNotEmptyItems<char>() && File.Exists(filename))
                {
                    wavFile?.Invoke(filename);
                }
                // Clearing writer lets the next StartRecordingAsync call begin a new session
                // instead of stopping.
                writer = null;
                waveIn.Dispose();
            };
            int sampleRate = 16000; // 16 kHz
            int channels = 1; // mono
            waveIn.WaveFormat = new WaveFormat(sampleRate, channels);
            writer = new WaveFileWriter("wav".GetTmpFileWithExtension(), waveIn.WaveFormat);

            if(AppGlobalSettings.XChatGPTUserSpeechStartBeepEnabled && !AppGlobalSettings.IsUno5App)
            {
                Console.Beep();
            }


            try
            {
                waveIn.StartRecording();
            }
            catch
            {
                // If the device fails to start, state is reset before rethrowing so that
                // IsRecording reports false.
                writer.Dispose();
                writer = null;
                waveIn.Dispose();
                throw;
            }
        }
        else
        {
            waveIn.StopRecording();
        }
    }

    public async Task StopRecordingAsync()
    {
        waveIn?.StopRecording();
    }

    public void Dispose()
    {
        // Only requests a stop; cleanup finishes in the RecordingStopped handler.
        waveIn?.StopRecording();
    }
}
