using Windows.Storage;

namespace DORTAREL.Toolkit.Std;

/// <summary>Writes ID3 tags (title, album, track, year, artists, genres, cover art) into an audio file.</summary>
public interface ID3Writer
{
    Task UpdateID3Async(StorageFile file, string artworkUrl, string title, string album, string trackNumber, string year, string[] performers, string[] genres);
}
