/*
 * A playlist entry for a local file path that carries a concurrent payload dictionary, an optional
 * duration and ShooterHash. The duration is read through FFmpegInteropX, and the file is opened as
 * a WinRT random-access stream.
 */
using System.Collections.Concurrent;

using dalnefen.Toolkit14;

using Microsoft.ML.OnnxRuntimeGenAI;

using MoviesFinder;

using System.Threading.Tasks;

using Windows.Storage;
using Windows.Storage.Streams;

namespace WhisperUI
{
    public class PlaylistItem : IPlayListItem
    {
        readonly string path;
        public string Path => path;

        public PlaylistItem(string path)
        {
            this.Payloads = new(); 
            this.path = path;
        }

        public ConcurrentDictionary<string, object> Payloads { get; }
        public TimeSpan? NaturalDuration { get; set; }
        public string? ShooterHash { get; set; }

        /// <summary>
        /// Stores the FFmpeg-reported duration in NaturalDuration and returns it; a null media
        /// source stores TimeSpan.Zero. An empty or missing path, or any exception, returns
        /// TimeSpan.Zero without changing NaturalDuration.
        /// </summary>
        public async Task<TimeSpan> GetDurationAsync()
        {
            try
            {
                if (this.path.IsNotEmptyItems() && File.Exists(path))
                {

                    this.NaturalDuration = (await FFmpegInteropX.FFmpegMediaSource.CreateFromUriAsync(path))?.Duration ?? TimeSpan.Zero;
                    return NaturalDuration!.Value;
                }
            }
            catch (Exception)
            {
            }

            return TimeSpan.Zero;

        }
        /// <summary>
        /// Contains no await, so it runs synchronously and throws at once if the file is missing.
        /// The caller owns the returned stream.
        /// </summary>
        public async Task<IRandomAccessStream> OpenReadAsync()
        {
            return File.OpenRead(path).AsRandomAccessStream();
        }


    }

}
