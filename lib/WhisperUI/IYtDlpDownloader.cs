using System.Threading.Tasks;

namespace WhisperUI;

/// <summary>
/// Downloads media with yt-dlp (or podcast-dl for the podcast app); implemented by <see cref="YtDlpDownloader"/> and <see cref="PodcastDlDownloader"/>.
/// </summary>
public interface IYtDlpDownloader
{
    /// <summary>
    /// Reads what <paramref name="parameter"/> points at (formats, title, ...) without downloading.
    /// </summary>
    Task CheckDownloadAsync(YtDlpParam parameter);

    /// <summary>
    /// Downloads what <paramref name="parameter"/> points at.
    /// </summary>
    Task NewDownloadAsync(YtDlpParam parameter);
}

/// <summary>
/// Finds a playable trailer among the videos TMDb lists for a title (implemented by <see cref="YoutubeExplodeVideoExtractor"/>).
/// </summary>
public interface IYoutuTubeVideoExtractor
{
    Task<string> GetTrailerUrlAsync(dalnefen.ScorpioPlayer.Core.IMDb.TMDbVideo[] videos);
}
