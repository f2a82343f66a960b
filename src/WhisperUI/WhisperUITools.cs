/*
 * Helpers that talk to an HTTP service at GlobalApp.Host for Whisper transcription and status
 * checks. Model lookup resolves a file in the models folder, seeding that folder from the bundled
 * Whisper models when needed and falling back to ggml-small.bin. The resolved path travels in a
 * WhisperCPPPayload with language, length and executable settings. UpdateModelInfo pushes those
 * settings in the background and retries while the service is not answering.
 */
using dalnefen.ScorpioPlayer.Core;

using Microsoft.ML.OnnxRuntimeGenAI;
using Microsoft.UI.Xaml;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.Threading.Tasks;
using Windows.Storage;


namespace WhisperUI;

public static class WhisperUITools
{
    static async Task<string> GetCurrentModelAsync(string modelName)
    {

        var currentModel = Path.Combine(AppGlobalSettings.LlamaModelsFolder, modelName);
        ///不存在的时候，先复制一份模型
        if (!File.Exists(currentModel))
        {
            // When the model is missing, the bundled folder's top-level files are copied in if it
            // holds .bin files. They overwrite existing copies, since the empty config sets no
            // OverwriteConfig.
            if (Debugger.IsAttached)
                Debugger.Break();
            var files = Directory.GetFiles(NativeResource.WhisperModelsFolder, "*.bin");
            if (files.IsNotEmptyItems())
            {
                DirectoryCopier.CopyDirectory(NativeResource.WhisperModelsFolder, AppGlobalSettings.LlamaModelsFolder, false, new DirectoryCopier.DirectoryCopierConfig());
            }
        }

        if (File.Exists(currentModel))
        {
            return new FileInfo(currentModel).FullName;
        }
        return null;
    }
    public static async Task<string?> GetCurrentModelAsync()
    {
        // Tries the configured model first, then ggml-small.bin, and returns null if neither
        // exists after seeding.
        string? r = await GetCurrentModelAsync(AppGlobalSettings.WhisperModelName);
        if (r.IsNotEmptyItems())
        {
            return r;
        }
        else
        {
            r = await GetCurrentModelAsync("ggml-small.bin");
            if (r.IsNotEmptyItems())
            {
                return r;
            }
        }

        return null;
    }

    static async Task<string?> TranscribeTheFileAsync(StorageFile file, string? path)
    {
        // An explicit path wins over the StorageFile's path.
        var fileName = path.IfEmptyUse(file?.Path);
        var url = GlobalApp.Host + "/api/whisper/cpp";

        var packet = new WhisperCPPPayload()
        {
            MaxLen = AppGlobalSettings.WhisperSourceMaxLen,
            Language = AppGlobalSettings.WhisperSourceLanguage,
            FileName = fileName,
            ExecutingModel = await GetCurrentModelAsync(),
            WhisperCppExe = NativeResource.WhisperCppMainExe,
            Ffmpeg = NativeResource.FFmpegExecutable
        };
        // Task is sent only when translation is enabled; otherwise the field stays null.
        if (AppGlobalSettings.WhisperTaskTranslate)
        {
            packet.Task = AppGlobalSettings.WhisperTask;
        }
        // The 24-hour timeout lets a long recording finish in a single request. The reply is
        // parsed as a JSON object and re-serialized before it is returned.
        string r = await url.PostUrlStringAsync(packet.ToJSONString(), timeout: TimeSpan.FromHours(24));
        if (r.IsNotEmptyItems())
        {
            var json = r.FromJSONObject<JObject>().ToJSONString(true, true);
            if (json.IsNotEmptyItems())
            {
                return json;
            }
        }
        return null;
    }

    public static async Task<bool> IsActiveAsync()
    {
        var module = "whisper";
        // Example: in the TTS app the probe hits /api/tts/version, and any non-empty reply counts
        // as active.
        if (AppGlobalSettings.IsTTSApp||AppGlobalSettings.IsFasterSpeechStudioApp)
        {
            module = "tts";
        }
        if ((await (GlobalApp.Host + $"/api/{module}/version").GetUrlStringAsync()).IsNotEmptyItems())
        {
            return true;
        }

        return false;
    }

    public static void UpdateModelInfo()
    {
        // Returns at once and works in the background. It makes up to 30 attempts one second
        // apart, about 30 seconds in all, and stops at the first non-empty reply. The payload
        // carries no FileName because it only sets the model and options.
        Task.Run(async () =>
        {
            for (int i = 0; i < 30; i++)
            {
                var model = await GetCurrentModelAsync();
                var url = GlobalApp.Host + "/api/whisper/models/setpath";
                var packet = new WhisperCPPPayload()
                {
                    MaxLen = AppGlobalSettings.WhisperSourceMaxLen,
                    Language = AppGlobalSettings.WhisperSourceLanguage,
                    ExecutingModel = await GetCurrentModelAsync(),
                    WhisperCppExe = NativeResource.WhisperCppMainExe,
                    Ffmpeg = NativeResource.FFmpegExecutable
                };
                if (AppGlobalSettings.WhisperTaskTranslate)
                {
                    packet.Task = AppGlobalSettings.WhisperTask;
                }
                var r = await url.PostUrlStringAsync(packet.ToJSONString());
                if (r.IsNotEmptyItems())
                {
                    break;
                }
                await Task.Delay(1000);
            }
        });

    }

}
