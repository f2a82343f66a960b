/*
 * Holds an icon's path together with its loaded bitmap image.
 */
using Microsoft.UI.Xaml.Media.Imaging;

namespace WhisperUI;



public class SoftDeckIconPickerPackage
{
    public string Path { get; set; }
    public BitmapImage Image { get; set; }
}
