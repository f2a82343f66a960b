using Newtonsoft.Json.Linq;

namespace WhisperUI;

/// <summary>
/// The Stable Diffusion, upscaler and FaceFusion screens (StableDiffusionPageViewModel) send their options under the
/// names of their settings (SampleMethod, CFGScale, InputPhotoPath, FaceAnalyserOrder, ...); the command builders in
/// CLIToolBox read the command-line names (sampling, cfgscale, imagedir, FaceFusionFaceAnalyserOrder, ...). Join adds
/// the builder's name next to each screen name that has one, so either sender is understood.
/// </summary>
public static class ScreenOptionKeys
{
    static readonly (string screen, string builder)[] Names =
    {
        ("SampleMethod", "sampling"), ("CFGScale", "cfgscale"), ("NegativePrompt", "negative"), ("Steps", "steps"),
        ("VaeOnCPU", "vaeoncpu"), ("UpscaleModeLatest", "upscale"), ("UpscaleModelPath", "sdmodel"), ("LoRAPath", "loradir"),
        ("InputPhotoPath", "imagedir"), ("ImageMagickPath", "format"), ("ModelName", "model"), ("EnableTTAMode", "enablettamode"),
        ("UpscaleFactor", "scale"), ("VideoPath", "videopath"), ("CutVideo", "cutvideo"), ("StartTime", "start"), ("EndTime", "end"),
        ("TranscodeVideoFormat", "videoformat"), ("TempPath", "temppath"), ("TranscodeAudioEncoder", "audiocodec"),
        ("TranscodeVideoEncoder", "videocodec"), ("OutputFrameRate", "videoframerate"), ("EditVideoTargetSize", "upscaleto"),
        ("EditVideoTargetSizeMode", "upscalemode"), ("FaceFussionFolderPath", "facefusion"), ("FaceDictionaryJson", "facefusionconfig"),
    };

    public static JObject Join(JObject options)
    {
        if (options == null) return null;
        foreach (var (screen, builder) in Names)
        {
            if (options[builder] == null && options[screen] is JToken value && value.Type != JTokenType.Null)
                options[builder] = value;
        }
        // the LoRA folder is handed to sd only when the screen enables LoRA
        if (options["lorafolder"] == null && string.Equals(options["EnableLoRA"]?.ToString(), "true", StringComparison.OrdinalIgnoreCase))
            options["lorafolder"] = options["LoRAPath"];
        return options;
    }

    /// <summary>FaceFusion's settings go as FaceAnalyserOrder, ...; the run.py option table knows them as FaceFusionFaceAnalyserOrder, ...</summary>
    public static JObject JoinFaceFusion(JObject config)
    {
        if (config == null) return null;
        foreach (var p in config.Properties().ToArray())
        {
            if (!p.Name.StartsWith("FaceFusion") && config["FaceFusion" + p.Name] == null)
                config["FaceFusion" + p.Name] = p.Value;
        }
        return config;
    }
}
