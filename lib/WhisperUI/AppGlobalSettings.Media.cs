namespace WhisperUI;

public static partial class AppGlobalSettings
{
    /// <summary>Host of the cloud video generator the AI video creator posts its prompt to ({host}/api/AIVideo/Generate).</summary>
    public static string AIVideoCreatorHost { get => Get("https://videogen.example"); set => Set(value); }

    /// <summary>Host of the cloud image generator ImagineIt (cloud mode) and AITinyBanana post their prompt to ({host}/api/AIImage/Generate).</summary>
    public static string AIImageHost { get => Get("https://images.example"); set => Set(value); }
}
