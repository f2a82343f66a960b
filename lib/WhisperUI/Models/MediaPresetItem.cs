namespace WhisperUI;

/// <summary>
/// Kind of the media file picked in the AI Media Toolkit; chooses which presets are shown.
/// </summary>
public enum MediaFileType
{
    Unknown,
    Video,
    Audio,
    Image,
}

/// <summary>
/// A one-click task of the AI Media Toolkit ("Convert MP4", "Normalize", ...); <see cref="CommandKey"/> picks the prompt it fills in.
/// </summary>
public class MediaPresetItem
{
    /// <summary>
    /// Segoe Fluent Icons glyph.
    /// </summary>
    public string Icon { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string CommandKey { get; set; }
}
