using Microsoft.UI.Xaml.Controls;

namespace ParallaxGalleryControl;

/// <summary>The gallery control of the library (pages keep a reference to it; no caller uses its members yet).</summary>
public partial class ParallaxGallery : UserControl
{
}
