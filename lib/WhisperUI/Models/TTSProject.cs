using System;

namespace WhisperUI;

/// <summary>
/// A text-to-speech timeline project as saved to its json file: named blocks of text placed on the timeline.
/// </summary>
public class TTSProject
{
    public string ProjectName { get; set; }

    public TTSBlock[] Blocks { get; set; } = Array.Empty<TTSBlock>();

    /// <summary>
    /// Blocks are laid out one after the other instead of at their own start times.
    /// </summary>
    public bool AutoArrange { get; set; }

    /// <summary>
    /// Timeline zoom: pixels per second (HalfTick.TimelineScale, 200 by default).
    /// </summary>
    public double Scale { get; set; } = 200;
}

/// <summary>
/// One spoken text on the TTS timeline.
/// </summary>
public class TTSBlock
{
    public string Message { get; set; }

    public TimeSpan StartTime { get; set; }

    public TimeSpan Duration { get; set; }

    /// <summary>
    /// The generated audio file of this block.
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// Horizontal offset the user dragged the block by on the timeline.
    /// </summary>
    public double TranslateX { get; set; }
}

/// <summary>
/// An opened TTS project: the project and the json file it is saved to.
/// </summary>
public class TTSProjectViewModel
{
    public string Path { get; set; }

    /// <summary>
    /// The folder of the project file (generated audio goes to its "segments" subfolder).
    /// </summary>
    public string Folder => string.IsNullOrEmpty(Path) ? null : System.IO.Path.GetDirectoryName(Path);

    public TTSProject Project { get; set; }
}
