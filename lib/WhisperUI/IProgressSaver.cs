namespace WhisperUI;

/// <summary>Remembers playback positions by key (implemented by ProgressSaver).</summary>
public interface IProgressSaver
{
    void ClearAll();
    void SaveProgress(TimeSpan ts, string key);
    TimeSpan GetProgress(string key);
}
