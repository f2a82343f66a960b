/*
 * Turns text into speech through Azure text-to-speech and saves the audio to a temporary file.
 * CreateNewSession gets an access token and picks the first voice with an English locale from a
 * bundled speaker list. SpeekAsync then wraps the prompt in SSML for that voice and returns the
 * file path, or null when no audio comes back.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Concurrent;
using WhisperUI;
using dalnefen.Toolkit14;

namespace Apps.ChatGPT.Services;

public class AzureSpeechService(ICustomEvent customEvent) : ISpeechClient
{
    SpeakerWAV speakerWAV;
    AzureTTSAuthentication azureTTSAuthentication;
    readonly ICustomEvent customEvent = customEvent;

    public string SessionID { get; set; }

    /// <summary>
    /// Any exception while getting the token or loading voices is swallowed and reported only as
    /// false.
    /// </summary>
    public async Task<bool> CreateNewSession(string sessionId)
    {
        try
        {
            this.azureTTSAuthentication = new AzureTTSAuthentication("YOUR_AZURE_SPEECH_KEY");
            await this.azureTTSAuthentication.GetAccessTokenAsync();

            var list = NativeResource.ttsspeakersjson.FromJSONObject<SpeakerWAV[]>().Where(c => c.Locale.StartsWith("en-")).ToList();
            this.speakerWAV = list.FirstOrDefault();
            SessionID = sessionId;
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    public void Dispose()
    {
        
    }

    public async Task<string> SpeekAsync(string prompt, CancellationToken cancellationToken)
    {
        using var __ = this.customEvent.StartOp(nameof(ISpeechClient)+"_"+nameof(AzureSpeechService)+"_"+nameof(this.SpeekAsync));
        var st = this.speakerWAV;
        // Escaping the prompt keeps characters such as < and & from breaking the SSML markup.
        string xml = $"""
                <speak version='1.0' xml:lang='{st.Locale}'>
                    <voice xml:lang='{st.Locale}' xml:gender='{st.Gender}' name='{st.ShortName}'>
                    {System.Security.SecurityElement.Escape(prompt)}
                    </voice>
                </speak>
                """;

        byte[] resultVoiceBin = await this.azureTTSAuthentication.SpeakVoicesAsync(xml);
        if (resultVoiceBin.IsNotEmptyItems())
        {
            // The file is left on disk, and the caller receives its path.
            var tmp = Path.GetTempFileName();
            File.WriteAllBytes(tmp, resultVoiceBin);
            return tmp;
        }
        return null;
    }
}
