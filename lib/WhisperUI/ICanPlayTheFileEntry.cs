namespace WhisperUI;

/// <summary>Plays a file entry (link of a title's file) with the app's playback view model.</summary>
public interface ICanPlayTheFileEntry
{
    Task<bool> TryPlayTheFileEntryAsync(PlayEntryRequest req);
}
