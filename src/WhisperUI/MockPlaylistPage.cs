/*
 * Holds a playlist page, its change button and a BlurParent element collection, without any
 * behaviour.
 */
using Humanizer;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using WhisperUI;
namespace WhisperUI;
public class MockPlaylistPage
{
    public FrameworkElement ChangeButton { get; set; }
    public Microsoft.UI.Xaml.Controls.Page ThePage { get; set; }
    public UIElementCollection BlurParent { get; set; }
}
