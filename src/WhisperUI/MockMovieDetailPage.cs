/*
 * Holds references to a movie detail page and its play and season buttons, without any behaviour.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using WhisperUI;

namespace WhisperUI;
public class MockMovieDetailPage
{
    public FrameworkElement PlayButton { get; set; }
    public FrameworkElement SeasonButton { get; set; }
    public Microsoft.UI.Xaml.Controls.Page ThePage { get; set; }
}
