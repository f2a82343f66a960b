/*
 * Two plain data holders pair an image file's name, path and raw bytes with a WinUI BitmapImage
 * thumbnail, and the output kind adds a content type.
 */
namespace WhisperUI
{
    public class InputImageItem
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public byte[] ImageBytes { get; set; }
        /// <summary>
        /// Auto-properties do not link Thumbnail to ImageBytes, so whoever fills an item must set
        /// both.
        /// </summary>
        public Microsoft.UI.Xaml.Media.Imaging.BitmapImage Thumbnail { get; set; }
    }

    public class OutputImageItem
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public byte[] ImageBytes { get; set; }
        public string ContentType { get; set; }
        public Microsoft.UI.Xaml.Media.Imaging.BitmapImage Thumbnail { get; set; }
    }
}
