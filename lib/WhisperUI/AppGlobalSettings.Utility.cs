namespace WhisperUI;

public static partial class AppGlobalSettings
{
    /// <summary>Server of the runtime configs (settings pages' JSON) that RuntimeService refreshes.</summary>
    public static string RuntimeConfigHost { get => Get("https://config.example"); set => Set(value); }
}
