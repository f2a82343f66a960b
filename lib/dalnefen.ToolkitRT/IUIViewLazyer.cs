using Microsoft.UI.Xaml;

namespace dalnefen.ToolkitRT;

/// <summary>A view created on first use (and cached unless NoCache).</summary>
public interface IUIViewLazyer
{
    string Id { get; }
    bool NoCache { get; set; }
    UIElement CreateView { get; }
    dalnefen.Toolkit14.IIndicator Indicator { get; set; }
}
