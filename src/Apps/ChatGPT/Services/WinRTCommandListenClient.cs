/*
 * Wraps the Windows speech recognizer as a listen client constrained to a single command phrase.
 * CreateNewSession builds the recognizer for the system speech language, compiles its constraint
 * and subscribes to continuous-session events. TranscribeAsync starts continuous recognition on
 * that recognizer, and Dispose unsubscribes and releases it. The recognizer field is the state all
 * three share, so CreateNewSession must succeed before TranscribeAsync.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using System.Text;
using Windows.Media.SpeechRecognition;

namespace Apps.ChatGPT.Services;

    
    public class WinRTCommandListenClient : IListenClient
    {

        private static uint HResultPrivacyStatementDeclined = 0x80045509;
        private static uint HResultRecognizerNotFound = 0x8004503a;
        private readonly ICustomEvent customEvent;
        SpeechRecognizer speechRecognizer;
        private Windows.Foundation.IAsyncOperation<Windows.Media.SpeechRecognition.SpeechRecognitionResult> recognitionOperation;
        private Windows.ApplicationModel.Resources.Core.ResourceContext speechContext;
        
        
        public WinRTCommandListenClient(ICustomEvent customEvent)
        {
            this.customEvent = customEvent;
        }

        
        public async Task<bool> CreateNewSession(string sessionId)
        {
            await InitializeRecognizer(SpeechRecognizer.SystemSpeechLanguage);
            // Success means only that no exception occurred during setup: a recognizer whose
            // constraints failed to compile is still kept, so this returns true.
            return speechRecognizer != null;
        }

        private async Task InitializeRecognizer(Windows.Globalization.Language recognizerLanguage)
        {

            try
            {
                // Create an instance of SpeechRecognizer.
                speechRecognizer = new SpeechRecognizer(recognizerLanguage);

                // StateChanged is removed again in Dispose; recognition is limited to the single
                // phrase in the list below, reported under the tag "Message".
                speechRecognizer.StateChanged += SpeechRecognizer_StateChanged;

                // Add a list constraint for use
                // with ContinuousRecognitionSession.
                speechRecognizer.Constraints.Add(
                  new SpeechRecognitionListConstraint(
                    new List<string>() { "Show Message" }, "Message"));

                // Constraints must be compiled before a recognition session can start.
                var compilationResult = await speechRecognizer.CompileConstraintsAsync();

                // Check to make sure that the constraints were in a proper format and the recognizer was able to compile it.
                if (compilationResult.Status == SpeechRecognitionResultStatus.Success)
                {
                      
                    // Listen for when the recognizer finishes listening
                    // because the speech session timed out.

                    speechRecognizer.ContinuousRecognitionSession.Completed +=      
                        ContinuousRecognitionSession_Completed;


                    // Listen for when results are generated.
                    speechRecognizer.ContinuousRecognitionSession.ResultGenerated +=
                        ContinuousRecognitionSession_ResultGenerated;

                    
                }
            }
            catch (Exception)
            {
                // On any failure the recognizer is released and set to null, which
                // CreateNewSession reports as false.
                speechRecognizer?.Dispose();
                speechRecognizer = null;
            }

        }
        private async void ContinuousRecognitionSession_Completed(SpeechContinuousRecognitionSession sender, SpeechContinuousRecognitionCompletedEventArgs args)
        {
        }
        private async void ContinuousRecognitionSession_ResultGenerated(
        SpeechContinuousRecognitionSession sender,
          SpeechContinuousRecognitionResultGeneratedEventArgs args)
        {          
        }

        // Handle hypothesis generated events
        public event EventHandler<string> OnHypothesis;

        private async void SpeechRecognizer_StateChanged(SpeechRecognizer sender, SpeechRecognizerStateChangedEventArgs args)
        {
        } 

        public void Dispose()
        {
            if (speechRecognizer!=null)
            {
                // Handlers are detached before disposal, and the field is cleared, so a second
                // Dispose does nothing.
                speechRecognizer.StateChanged -= SpeechRecognizer_StateChanged;
                speechRecognizer.ContinuousRecognitionSession.Completed -= ContinuousRecognitionSession_Completed;
                speechRecognizer.ContinuousRecognitionSession.ResultGenerated -= ContinuousRecognitionSession_ResultGenerated;
                speechRecognizer.Dispose();
                speechRecognizer = null;
            }
        }

        public async Task<string> TranscribeAsync(string wavFile, CancellationToken cancellationToken)
        {
            // Uses the recognizer from CreateNewSession; the returned text is always an empty
            // string, whatever the session hears.
            await speechRecognizer.ContinuousRecognitionSession.StartAsync();

            return new StringBuilder().ToString();
        }
    }
