/*
 * Holds one thumbnail entry: a url declared non-null and an optional width.
 */
namespace WhisperUI
{
    public class YtDlpThumbnail
    {

        public string url { get; set; } = null!;
        public int? width { get; set; }
    }
}
