/*
 * Runs dictation-style speech recognition through the Windows speech API. TranscribeAsync makes up
 * to ten attempts, and each one rebuilds the recognizer for the system speech language and runs
 * one recognition pass. The first pass that succeeds returns a fixed marker string.
 * InitializeRecognizer disposes the previous recognizer first, so the shared field holds only one
 * recognizer and its StateChanged subscription at a time.
 */
using dalnefen.Toolkit14;
using Microsoft.Windows.AppLifecycle;
using System.Text;
using Windows.Foundation;
using Windows.Globalization;
using Windows.Graphics.Imaging;
using Windows.Media.Ocr;
using Windows.Media.SpeechRecognition;
using Windows.Storage;
using Windows.Storage.Streams;
using WinRT;

namespace Apps.ChatGPT.Services;

public class WinRTListenClient : IListenClient
{
    private readonly ICustomEvent customEvent;
    /// <summary>
    /// Compared against an exception's HResult after a cast to uint, because HResult is a signed
    /// int and this value is above int.MaxValue.
    /// </summary>
    private static uint HResultPrivacyStatementDeclined = 0x80045509;
    private SpeechRecognizer? speechRecognizer;
    private IAsyncOperation<SpeechRecognitionResult> recognitionOperation;
    private Windows.ApplicationModel.Resources.Core.ResourceContext speechContext;

    public WinRTListenClient(ICustomEvent customEvent)
    {
        this.customEvent = customEvent;
    }
    public async Task<bool> CreateNewSession(string sessionId)
    {
        return true;
    }
    private async Task InitializeRecognizer(Language recognizerLanguage)
    {
        // Disposing first unhooks and releases any previous recognizer, so repeated initialization
        // never stacks StateChanged handlers.
        this.Dispose();
        speechRecognizer = new SpeechRecognizer(recognizerLanguage);
        speechRecognizer.StateChanged += this.SpeechRecognizer_StateChanged;
        SpeechRecognitionTopicConstraint topicConstraint = new SpeechRecognitionTopicConstraint(SpeechRecognitionScenario.Dictation, "dictation");
        speechRecognizer.Constraints.Add(topicConstraint);
        // Constraints have to be compiled before RecognizeAsync can use the dictation topic.
        await speechRecognizer.CompileConstraintsAsync();
        speechRecognizer.UIOptions.AudiblePrompt = "Dictate a phrase or sentence...";
        speechRecognizer.UIOptions.ExampleText = WhisperUI.Extension.Translate("DictationUIOptionsExampleText");
        speechRecognizer.UIOptions.IsReadBackEnabled = false;
        speechRecognizer.UIOptions.ShowConfirmation = false;
    }
    public event EventHandler<string> OnHypothesis;
    private async void SpeechRecognizer_StateChanged(SpeechRecognizer sender, SpeechRecognizerStateChangedEventArgs args)
    {

    }
    private async Task<string?> RecognizeWithoutUIDictationGrammarAsync()
    {
        try
        {
            this.recognitionOperation = this.speechRecognizer.RecognizeAsync();
            var speechRecognitionResult = await this.recognitionOperation;
            // Both tests must pass: a Success status with Rejected confidence still falls through
            // and returns null.
            if (speechRecognitionResult.Status == SpeechRecognitionResultStatus.Success && speechRecognitionResult.Confidence != SpeechRecognitionConfidence.Rejected)
            {
                return "signal received";
            }
        }
        catch (TaskCanceledException exception)
        {
        }
        catch (Exception exception)
        {
            var hr = exception.HResult;
            if ((uint)hr == HResultPrivacyStatementDeclined)
            {

            }
        }
        return null;
    }
    public void Dispose()
    {
        if (speechRecognizer != null)
        {
            speechRecognizer.StateChanged -= this.SpeechRecognizer_StateChanged;
            speechRecognizer.Dispose();
            // Setting the field to null makes a second Dispose call do nothing.
            speechRecognizer = null;
        }
    }
    public async Task<string> TranscribeAsync(string wavFile, CancellationToken cancellationToken)
    {
        using var op = customEvent.StartOp("IListenClient_WinRTListenClient_TranscribeAsync");
        var sbAll = new StringBuilder();
        // Cancellation is checked only between attempts, not during one. If all ten attempts
        // return null, ten recognizers are built in turn and the builder's contents are returned.
        for (int i = 0; i < 10 && !cancellationToken.IsCancellationRequested; i++)
        {
            await this.InitializeRecognizer(SpeechRecognizer.SystemSpeechLanguage);
            var text = await this.RecognizeWithoutUIDictationGrammarAsync();
            if(text== "signal received")
            {
                return text;
            }
        }
        return sbAll.ToString();
    }
}
