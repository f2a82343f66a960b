namespace WhisperUI;

public static partial class AppGlobalSettings
{
    /// <summary>Host of the cloud video generator the AI video creator posts its prompt to ({host}/api/AIVideo/Generate).</summary>
    public static string AIVideoCreatorHost { get => Get("https://videogen.example"); set => Set(value); }

    /// <summary>Host of the cloud image generator ImagineIt (cloud mode) and AITinyBanana post their prompt to ({host}/api/AIImage/Generate).</summary>
    public static string AIImageHost { get => Get("https://images.example"); set => Set(value); }

    /// <summary>Host of the cloud image generator the AI photo generator posts its prompt to ({host}/api/AIImage/Generate).</summary>
    public static string AIPhotoGeneratorHost { get => Get("https://imagegen.example"); set => Set(value); }

    /// <summary>Host of the cloud photo editor AIPhotoOpsService posts the user's request to ({host}/api/PhotoOps/Generate, GetImages).</summary>
    public static string AIPhotoOpsHost { get => Get("https://photoops-api.example"); set => Set(value); }

    /// <summary>Host of the cloud frame-rate enhancer the AI video frame-rate enhancer posts to ({host}/api/AIVideo/Generate?app=enhanceframerate).</summary>
    public static string AIVideoFrameRateEnhancherHost { get => Get("https://ixrevik.net"); set => Set(value); }
}
