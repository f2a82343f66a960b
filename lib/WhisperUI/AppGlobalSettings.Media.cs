namespace WhisperUI;

public static partial class AppGlobalSettings
{
    /// <summary>Host of the cloud video generator the AI video creator posts its prompt to ({host}/api/AIVideo/Generate).</summary>
    public static string AIVideoCreatorHost { get => Get("https://videogen.example"); set => Set(value); }
}
