using dalnefen.ScorpioPlayer.Core;
using Newtonsoft.Json;

namespace WhisperUI
{
    /// <summary>
    /// A debrid request passed as DownloadRuntimeConfigHandlerContext.Link (and posted to the debrid proxy as JSON):
    /// the magnet/link to resolve, which episode of a season pack, and whether only an instant (cached) link is wanted.
    /// </summary>
    public class DebridDownloadConfig
    {
        public string Link { get; set; }
        public bool FullSeason { get; set; }
        public int Season { get; set; }
        public int Episode { get; set; }
        public bool KeepInstantOnly { get; set; }

        /// <summary>Local content to upload instead of a link (not serialized).</summary>
        [JsonIgnore]
        public INamedRandomAccessStream Stream { get; set; }
    }

    /// <summary>The JSON a debrid handler returns from DownloadAsync: the direct (instant) playback URL, when there is one.</summary>
    public class DebridInstantDownloadResponse
    {
        public string InstantURL { get; set; }
    }

    /// <summary>One file of the Level30 (re-encoded) catalogue of a title (GetLevel30Files).</summary>
    public class Level30Item
    {
        public string FileName { get; set; }
        public long Size { get; set; }
    }
}
