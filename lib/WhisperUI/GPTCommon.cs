using System.IO;
using System.Linq;
using System.Threading.Tasks;
using dalnefen.Toolkit14;

namespace WhisperUI;

/// <summary>
/// Finds the model the current app works with (picked in the models page, kept in AppGlobalSettings.WhisperModelName).
/// </summary>
public static class GPTCommon
{
    /// <summary>
    /// The path of the current model: for the TTS apps the voices folder (it holds voices.json);
    /// otherwise the model file dropped on the chat page (AppGlobalSettings.ModelFilePathForLLM) until one is picked
    /// in the models page, else the chosen model file or folder in AppGlobalSettings.LlamaModelsFolder (when it exists) or
    /// <see cref="NativeResource.modelsPath"/>, else the smallest model there;
    /// null when no model is present.
    /// </summary>
    public static Task<string> GetCurrentModelGPTPathAsync()
    {
        return Task.Run(() =>
        {
            var folder = NativeResource.modelsPath;
            if (AppGlobalSettings.IsFasterTTSApp || AppGlobalSettings.IsFasterSpeechStudioApp)
            {
                return folder;
            }
            if (File.Exists(AppGlobalSettings.ModelFilePathForLLM))
            {
                return AppGlobalSettings.ModelFilePathForLLM;
            }
            if (Directory.Exists(AppGlobalSettings.LlamaModelsFolder))
            {
                // the models folder the models page lists and picks from
                folder = AppGlobalSettings.LlamaModelsFolder;
            }
            if (!Directory.Exists(folder))
            {
                return null;
            }
            var name = AppGlobalSettings.WhisperModelName;
            if (!string.IsNullOrEmpty(name))
            {
                var path = Path.Combine(folder, name);
                if (File.Exists(path) || Directory.Exists(path))
                {
                    return path;
                }
            }
            return Directory.GetFiles(folder)
                .Select(c => new FileInfo(c))
                .OrderBy(c => c.Length)
                .Select(c => c.FullName)
                .FirstOrDefault();
        });
    }
}
