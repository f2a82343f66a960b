/*
 * Two view models and several data shapes. RelativeProgressBarViewModel turns TimeSpans into
 * seconds text with two decimals, and it notifies bindings only when UpdateCurrentTime produces
 * new text. DocumentFileViewModel wraps a WinRT StorageFile. Each assignment of WinRTFile raises a
 * change and starts an asynchronous thumbnail search, which tries thumbnail modes in turn until
 * one gives an image. The other classes only have properties: one nests choices, message and
 * content for a JSON response, and one holds voice metadata strings.
 */
namespace WhisperUI
{
    public class RelativeProgressBarViewModel : dalnefen.Toolkit14.ViewModelBase
    {
        /// <summary>
        /// 设定文件播放的所需时间，默认120秒也代表2分钟
        /// </summary>
        public TimeSpan CurrentDuration { get; set; } = TimeSpan.FromSeconds(120);

        /// <summary>
        /// Stores the event object as given; nothing else is set up here.
        /// </summary>
        public RelativeProgressBarViewModel(dalnefen.Toolkit14.ICustomEvent customEvent)
        {
            CustomEvent = customEvent;
        }
        /// <summary>
        /// 显示时间格式化
        /// </summary>
        /// <param name="timeSpan"></param>
        /// <returns></returns>
        public string? DisplayTime(TimeSpan? timeSpan)
        {
            // Null in gives null out. Otherwise the text is total seconds, including minutes and
            // hours, in the current culture, e.g. 90.5 s gives "90.50 s" and 2 minutes gives
            // "120.00 s".
            return timeSpan == null ? null : timeSpan.Value.TotalSeconds.ToString("0.00") + " s";
        }
        public string? Status { get; set; }
        /// <summary>
        /// Setting this directly raises no notification; UpdateCurrentTime is the path that
        /// notifies bindings.
        /// </summary>
        public string? CurrentTime { get; set; }
        /// <summary>
        /// Recomputed on every read, so with the default duration it reads "120.00 s".
        /// </summary>
        public string? DurationTime => DisplayTime(CurrentDuration);
        public dalnefen.Toolkit14.ICustomEvent CustomEvent { get; }
        /// <summary>
        /// 更新显示时间
        /// </summary>
        /// <param name="ts"></param>
        public void UpdateCurrentTime(TimeSpan? ts)
        {
            var v = DisplayTime(ts);
            // A null time leaves CurrentTime untouched. Ticks that format alike, e.g. 1.231 s and
            // 1.234 s both giving "1.23 s", raise no second change, which keeps frequent updates
            // from redrawing bindings.
            if (v != null && !v.IsEqualToInsensitive(CurrentTime))
            {
                CurrentTime = v;
                RaisePropertyChanged(nameof(CurrentTime));
            }
        }
    }
    public class DocumentFileViewModel : dalnefen.Toolkit14.ViewModelBase
    {
        private Windows.Storage.StorageFile _file;
        public DocumentFileViewModel(Windows.Storage.StorageFile file)
        {
            // Goes through the property setter, so building the object already starts thumbnail
            // generation.
            WinRTFile = file;
        }
        private Microsoft.UI.Xaml.Media.Imaging.BitmapImage _thumbnail;
        /// <summary>
        /// WinRT file
        /// </summary>
        public Windows.Storage.StorageFile WinRTFile
        {
            get
            {
                return _file;
            }

            set
            {
                _file = value;
                RaisePropertyChanged(nameof(WinRTFile));
                // Fire-and-forget: the setter returns at the first await, and the image arrives
                // later through the Thumbnail change notification.
                GenerateThumbnail();
            }
        }
        public Microsoft.UI.Xaml.Media.Imaging.BitmapImage Thumbnail
        {
            get { return _thumbnail; }
            set
            {
                _thumbnail = value;
                RaisePropertyChanged(nameof(Thumbnail));
            }
        }
        /// <summary>
        /// .NET IO File
        /// </summary>
        public System.IO.FileInfo File => new(WinRTFile.Path);
        /// <summary>
        /// Tries DocumentsView, VideosView, MusicView, PicturesView, then SingleItem, stopping at
        /// the first non-null thumbnail. Exceptions from any step are swallowed. If every mode
        /// fails, Thumbnail keeps its previous value, which is null for a new object.
        /// </summary>
        private async void GenerateThumbnail()
        {
            bool generated = false;
            try
            {
                var winthumbnail = await WinRTFile.GetThumbnailAsync(Windows.Storage.FileProperties.ThumbnailMode.DocumentsView);
                if (winthumbnail != null)
                {
                    // The flag is set before decoding, so if SetSourceAsync throws, the later
                    // modes are skipped.
                    generated = true;
                    var thumbnail = new Microsoft.UI.Xaml.Media.Imaging.BitmapImage();
                    await thumbnail.SetSourceAsync(winthumbnail);
                    Thumbnail = thumbnail;
                }
            }
            catch (Exception _)
            { }
            try
            {
                // Runs only when the documents-view attempt returned null or threw before setting
                // the flag.
                if (!generated)
                {
                    var winthumbnail = await WinRTFile.GetThumbnailAsync(Windows.Storage.FileProperties.ThumbnailMode.VideosView);
                    if (winthumbnail != null)
                    {
                        generated = true;
                        var thumbnail = new Microsoft.UI.Xaml.Media.Imaging.BitmapImage();
                        await thumbnail.SetSourceAsync(winthumbnail);
                        Thumbnail = thumbnail;
                    }
                }
            }
            catch (Exception _)
            { }
            try
            {
                if (!generated)
                {
                    var winthumbnail = await WinRTFile.GetThumbnailAsync(Windows.Storage.FileProperties.ThumbnailMode.MusicView);
                    if (winthumbnail != null)
                    {
                        generated = true;
                        var thumbnail = new Microsoft.UI.Xaml.Media.Imaging.BitmapImage();
                        await thumbnail.SetSourceAsync(winthumbnail);
                        Thumbnail = thumbnail;
                    }
                }
            }
            catch (Exception _)
            { }
            try
            {
                if (!generated)
                {
                    var winthumbnail = await WinRTFile.GetThumbnailAsync(Windows.Storage.FileProperties.ThumbnailMode.PicturesView);
                    if (winthumbnail != null)
                    {
                        generated = true;
                        var thumbnail = new Microsoft.UI.Xaml.Media.Imaging.BitmapImage();
                        await thumbnail.SetSourceAsync(winthumbnail);
                        Thumbnail = thumbnail;
                    }
                }
            }
            catch (Exception _)
            { }
            try
            {
                if (!generated)
                {
                    // Last fallback; nothing is tried after it.
                    var winthumbnail = await WinRTFile.GetThumbnailAsync(Windows.Storage.FileProperties.ThumbnailMode.SingleItem);
                    if (winthumbnail != null)
                    {
                        generated = true;
                        var thumbnail = new Microsoft.UI.Xaml.Media.Imaging.BitmapImage();
                        await thumbnail.SetSourceAsync(winthumbnail);
                        Thumbnail = thumbnail;
                    }
                }
            }
            catch (Exception _)
            { }
        }
    }
    /// <summary>
    /// Property names are lower case to match JSON keys; the answer text sits at
    /// choices[i].message.content.
    /// </summary>
    public class GroqRootobject
    {
        public Choice[] choices { get; set; }
    }
    public class Choice
    {
        public Message message { get; set; }
    }
    public class Message
    {
        public string? content { get; set; }
    }
    /// <summary>
    /// Metadata for one voice. All fields are nullable strings, except Paths as an array and
    /// RuntimeObj as an untyped object.
    /// </summary>
    public class SpeakerWAV
    {
        public string? Name { get; set; }
        public string? DisplayName { get; set; }
        public string? LocalName { get; set; }
        public string? ShortName { get; set; }
        public string? Gender { get; set; }
        public string? Locale { get; set; }
        public string? LocaleName { get; set; }
        public string? SampleRateHertz { get; set; }
        public string? VoiceType { get; set; }
        public string? Status { get; set; }
        public string? WordsPerMinute { get; set; }
        public string? Path { get; set; }
        public string[]? Paths { get; set; }
        public object? RuntimeObj { get; set; }
    }
}
