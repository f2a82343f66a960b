/*
 * Shows a square swatch at the given size for a color written as underscore-separated decimal red,
 * green and blue values, such as "255_128_0".
 */
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;

namespace WhisperUI
{
    public sealed partial class ColorControl : UserControl
    {
        public string RGB { get; set; }

        public ColorControl(string rgb, double size)
        {
            this.RGB = rgb;
            var rgbs = rgb.Split('_');
            this.InitializeComponent();
            // Alpha is fixed at 255; byte.Parse throws when a part lies outside 0–255, and
            // indexing fails when there are fewer than three parts.
            this.root.Background = new SolidColorBrush(Windows.UI.Color.FromArgb(255, byte.Parse(rgbs[0]), byte.Parse(rgbs[1]), byte.Parse(rgbs[2])));
            this.root.Width = size;
            this.root.Height = size;
        }

        public string SettingKey { get; internal set; }
    }
}
