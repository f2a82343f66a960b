/*
 * Stores playback positions in preferences as seconds under "ProgressSaver_" plus the key; unknown
 * keys read back as zero, and ClearAll does nothing.
 */
namespace WhisperUI;

public class ProgressSaver : IProgressSaver
{
    public void ClearAll()
    {

    }
    public void SaveProgress(TimeSpan ts, string key)
    {
        XamarinExtension.Preferences.Set($"ProgressSaver_{key}", ts.TotalSeconds);
    }
    public TimeSpan GetProgress(string key)
    {
        return TimeSpan.FromSeconds(XamarinExtension.Preferences.Get($"ProgressSaver_{key}", 0.0));
    }
}
