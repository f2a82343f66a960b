/*
 * Uses the Windows speech synthesizer to turn text into a temporary WAV file and returns its path.
 * CreateNewSession must run before SpeekAsync, because it creates the synthesizer that the
 * synthesis step uses, and Dispose releases it.
 */
using System.Runtime.InteropServices.WindowsRuntime;
using dalnefen.Toolkit14;
using Windows.Media.SpeechSynthesis;
using Windows.Storage;
using Windows.Storage.Streams;

namespace Apps.ChatGPT.Services
{
    public class WinRTSpeechService : ISpeechClient, IDisposable
    {
        private readonly ICustomEvent customEvent;
        /// <summary>
        /// Null until CreateNewSession runs; Dispose allows for that with a null check.
        /// </summary>
        private SpeechSynthesizer speechSynthesizer;

        public WinRTSpeechService(ICustomEvent customEvent)
        {
            this.customEvent = customEvent;
        }

        public async Task<bool> CreateNewSession(string sessionId)
        {
            speechSynthesizer = new SpeechSynthesizer();
            return true;
        }

        public void Dispose()
        {
            speechSynthesizer?.Dispose();
        }

        public async Task<string> SpeekAsync(string prompt, CancellationToken cancellationToken)
        {
            using var vt = customEvent.StartOp("ISpeechClient_WinRTSpeechService_SpeekAsync");
            return await SynthesizeToFileAsync(prompt);
        }

        public async Task<string> SynthesizeToFileAsync(string text)
        {
            SpeechSynthesisStream synthesisStream = await speechSynthesizer.SynthesizeTextToStreamAsync(text);
            // GetFileFromPathAsync opens a file that already exists at the temporary path rather
            // than creating one.
            var outputFile = await StorageFile.GetFileFromPathAsync(SystemExtension.GetTmpFileWithExtension("wav"));
            using (var fileStream = await outputFile.OpenAsync(FileAccessMode.ReadWrite))
            using (var outStream = fileStream.AsStreamForWrite())
            using (var inputStream = synthesisStream.AsStreamForRead())
            {
                // Copies the synthesized audio, then flushes both the stream wrapper and the
                // underlying file before the path is returned.
                await inputStream.CopyToAsync(outStream);
                await outStream.FlushAsync();
                await fileStream.FlushAsync();
            }
            return outputFile.Path;
        }
    }
}
