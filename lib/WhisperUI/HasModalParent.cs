using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>A page that hosts modal overlays (cast menu, pickers) in a panel of its own.</summary>
public interface HasModalParent
{
    /// <summary>The children of the panel modal overlays are added to.</summary>
    UIElementCollection TheModalParent { get; set; }
}
