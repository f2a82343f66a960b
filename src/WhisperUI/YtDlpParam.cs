/*
 * Parameter bag for a YtDlp operation. It holds the Url, console and info-JSON flags, playlist and
 * episode data, an encoding, the XamlRoot, a callback for YtDlpItemViewModel and an optional
 * cancellation token.
 */
using Microsoft.UI.Xaml;
using Newtonsoft.Json.Linq;

namespace WhisperUI
{
    public class YtDlpParam
    {
        public string Url { get; set; }

        public bool DisplayConsole { get; set; }
        public bool WriteInfoJSON { get; set; }
        public string? PlaylistID { get; set; }
        public PodcastEpisodeListItem[] Episodes { get; set; }
        /// <summary>
        /// Serializes Info again on every read instead of caching the text.
        /// </summary>
        public string JsonInfo => Info.ToJSONString(true, true);
        public JObject Info { get; set; }
        public System.Text.Encoding Encoding { get; set; }
        /// <summary>
        /// Required with init, so every object initializer has to set it and it cannot change
        /// afterwards.
        /// </summary>
        public required XamlRoot Source { get; init; }
        public Action<YtDlpItemViewModel> Callback { get; set; }
        /// <summary>
        /// Null means the caller supplied no cancellation token.
        /// </summary>
        public CancellationToken? Token { get; set; }
    }
    public class PodcastEpisodeListItem
    {
        public int episodeNum { get; set; }

        public string? title { get; set; }

        public string? pubDate { get; set; }
    }
}
