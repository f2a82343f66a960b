using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>The background behind the main window's pages when UseBackgroundImage is on.</summary>
public sealed partial class HomePageHeaderImage : UserControl
{
    public HomePageHeaderImage()
    {
        InitializeComponent();
    }
}
