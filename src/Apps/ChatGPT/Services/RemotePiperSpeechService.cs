/*
 * Sends text to the configured speech host's /api/tts/speak endpoint and saves the audio it
 * returns as a temporary WAV file, returning that file's path. The prompt is cleaned and wrapped
 * as JSON. If a voice item is configured and voices.json in the current model folder lists it,
 * that item's model file replaces the default model path. If the item also has several speakers, a
 * speaker id taken from the configured speaker file name is added to the request. CreateNewSession
 * stores the session id sent with each later request.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using WhisperUI;

namespace Apps.ChatGPT.Services;

public class RemotePiperSpeechService : ISpeechClient, IDisposable
{
    private readonly ICustomEvent customEvent;

    public void Dispose()
    {
    }

    /// <summary>
    /// Read on every access, so a changed host setting applies to the next request.
    /// </summary>
    private string _host => AppGlobalSettings.SpeechApiHost;

    public RemotePiperSpeechService(ICustomEvent customEvent)
    {
        this.customEvent = customEvent;
    }

    public async Task<string> SpeekAsync(string prompt, CancellationToken cancellationToken)
    {
        using var vt = customEvent.StartOp("ISpeechClient_RemotePiperSpeechService_SpeekAsync");

        // A fresh id for every call, sent together with the stored SessionID.
        var sid = Guid.NewGuid().ToString();
        // Only the JSON half of the tuple is used here.
        var (_, inputPrompt) = CreateJsonPiperInputString(prompt);
        
        var voiceModelName = AppGlobalSettings.TTSVoiceModelName;
        voiceModelName = string.Empty;
        // Default model path, kept unless a configured voice item resolves to an existing file.
        var modelPath = "./" + "en_GB-alan-medium.onnx";
        if (AppGlobalSettings.TTSFastTTSItem.IsNotEmptyItems())
        {
            var modelFolder = await GPTCommon.GetCurrentModelGPTPathAsync();   
            var jsonFilePath = Path.Combine(modelFolder, "voices.json");
            if (File.Exists(jsonFilePath))
            {
                // Each property value of the voices.json object is deserialized to a FastTTSItem;
                // the property names are ignored and the match is made on key.
                var items = File.ReadAllText(jsonFilePath).FromJObject().Properties().Select(c => c.Value.ToString().FromJSONObject<FastTTSItem>()).ToArray();
                var ff = items.FirstOrDefault(c => c.key == AppGlobalSettings.TTSFastTTSItem);
                if (ff != null && ff.num_speakers > 1 && ff.speaker_id_map != null && ff.speaker_id_map.Count > 0)
                {
                    voiceModelName = AppGlobalSettings.TTSFastTTSItemSpeakerFilePath;
                    // The speaker id is the last underscore-separated part of the file name, e.g.
                    // "voice_3.onnx" gives "3"; a non-numeric part leaves the request text
                    // unchanged.
                    var speaker_id_text = Path.GetFileNameWithoutExtension(voiceModelName).Split('_', StringSplitOptions.None).LastOrDefault();
                    if (speaker_id_text.IsNotEmptyItems() && int.TryParse(speaker_id_text, out var speaker_id))
                    {
                        // Rebuilds the request text with a speaker_id field next to the text.
                        inputPrompt = JsonConvert.SerializeObject(new { text = prompt, speaker_id = speaker_id }, Formatting.None);   
                    }
                }
                // File.Exists returns false for null, so an unmatched item keeps the default model
                // path.
                var fileFullName = ff != null ? Path.Combine(modelFolder, ff.FileName) : null;
                if (File.Exists(fileFullName))
                {
                    modelPath = fileFullName;
                }
            }
        }
        
        var voiceEmotion = AppGlobalSettings.TTSVoiceEmotion;
        // A non-empty assistant voice gender takes the place of the emotion setting in the same
        // request field.
        if (AppGlobalSettings.AssistantVoiceGender.IsNotEmptyItems())
        {
            voiceEmotion = AppGlobalSettings.AssistantVoiceGender;
        }

        var jsonText = await (_host + "/api/tts/speak").PostUrlStringAsync(new Speak(inputPrompt, sid, SessionID, false, modelPath, voiceModelName, voiceEmotion, AppGlobalSettings.TTSVoiceSpeed, FileSystemService.TTSProjectsFolderModels, null, false, AppGlobalSettings.TTSVoiceSpokenLanguage,
            AppGlobalSettings.TTSForceCPU, AppGlobalSettings.TTSAccessToken).ToJSONString());
        // The token is checked only after the request completes; a cancelled call then returns
        // null.
        if (jsonText.IsNotEmptyItems() && !cancellationToken.IsCancellationRequested)
        {
            var vv = jsonText.FromJSONObject<JObject>().ToJSONString();
            if (vv.IsNotEmptyItems())
            {
                var aa = vv?.FromJSONObject(new { path = string.Empty })?.path;
                if (aa.IsNotEmptyItems())
                {
                    // With a debugger attached and the returned path present on this machine, that
                    // file is returned as is.
                    if (Debugger.IsAttached && File.Exists(aa))
                    {
                        return aa;
                    }
                    // Otherwise path carries base64 of compressed audio, which is decoded and
                    // decompressed into a new temporary .wav file.
                    var bytes = CompressionHelper.Decompress(aa.FromBase64ToBytes());
                    var outputFile = SystemExtension.GetTmpFileWithExtension("wav");
                    File.WriteAllBytes(outputFile, bytes);
                    return outputFile;
                }
            }
        }
        return null;
    }
    public static (string, string) CreateJsonPiperInputString(string prompt)
    {
        // Removes asterisks and spells out °C, °F and % as words before the text is sent.
        var cleanPromptTxt = prompt.Replace("*", string.Empty).Replace("°C", "degrees Celsius").Replace("%", "percentage").Replace("°F", "degrees Fahrenheit");
        return (cleanPromptTxt, JsonConvert.SerializeObject(new { text = cleanPromptTxt }, Formatting.None));
    }
    public string SessionID { get; set; }

    public async Task<bool> CreateNewSession(string sessionId)
    {
        SessionID = sessionId;
        // Success means only that the version endpoint returned non-empty text.
        var jsonText = await (_host + "/api/tts/version").GetUrlStringAsync();
        return jsonText.IsNotEmptyItems();
    }
}
