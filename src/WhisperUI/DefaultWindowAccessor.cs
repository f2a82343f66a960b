/*
 * Shares a window width and the system accent colour across the app. Each Width assignment raises
 * WindowChanged, even when the value is unchanged. Colours are read from and written to
 * application-wide resources.
 */
using dalnefen.Toolkit14;
using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI;

namespace WhisperUI;

public class DefaultWindowAccessor : IWindowAccessor
{
    public event EventHandler<EventArgs>? WindowChanged;
    public event EventHandler? ColorChanged;

    private double width;

    public double Width
    {
        get => width;
        set
        {
            width = value;
            WindowChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public global::Windows.UI.Color GetSystemAccentColor()
    {
        // The cast throws when the resource is missing or is not a Color.
        return (global::Windows.UI.Color)Microsoft.UI.Xaml.Application.Current.Resources["SystemAccentColor"];
    }

    public void SetSystemAccentColor(global::Windows.UI.Color color)
    {
        Microsoft.UI.Xaml.Application.Current.Resources["SystemAccentColor"] = color;
        // Checked toggle buttons are restyled along with the accent, using accent backgrounds and
        // white text. ColorChanged fires last, so listeners see all three resources updated.
        Microsoft.UI.Xaml.Application.Current.Resources["ToggleButtonBackgroundChecked"] = new Microsoft.UI.Xaml.Media.SolidColorBrush(color);
        Microsoft.UI.Xaml.Application.Current.Resources["ToggleButtonForegroundChecked"] = new Microsoft.UI.Xaml.Media.SolidColorBrush(Colors.White);
        ColorChanged?.Invoke(this, EventArgs.Empty);
    }
}
