using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>Navigation of the app's main frame.</summary>
public interface INavigation
{
    Frame? AppFrame { get; set; }
    void Navigate(Type page);
    void Navigate(Type page, object p);
    bool TryGoBack();
    void Clear();
}

/// <summary>The main window's size and accent colour.</summary>
public interface IWindowAccessor
{
    event EventHandler<EventArgs>? WindowChanged;
    event EventHandler? ColorChanged;
    double Width { get; set; }
    global::Windows.UI.Color GetSystemAccentColor();
    void SetSystemAccentColor(global::Windows.UI.Color color);
}
