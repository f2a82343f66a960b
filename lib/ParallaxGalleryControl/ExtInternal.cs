using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Media;

namespace ParallaxGalleryControl;

/// <summary>Small helpers shared by the settings controls.</summary>
public static class ExtInternal
{
    /// <summary>
    /// Text of a translatable entry in the user's language: the app's translator is asked with the key;
    /// when it has no translation the entry's own display text is used.
    /// </summary>
    public static string Translate(ITranslatable item)
    {
        if (item == null) return null;
        var key = item.Key;
        if (!string.IsNullOrEmpty(key) && Initializer.CurrentOption.Translator is { } translator)
        {
            var text = translator(key);
            if (!string.IsNullOrEmpty(text) && text != key)
                return text;
        }
        return string.IsNullOrEmpty(item.DisplayName) ? key : item.DisplayName;
    }

    /// <summary>Text for a translation key in the user's language (the key itself when the app has no translation).</summary>
    public static string Translate(string key)
    {
        if (string.IsNullOrEmpty(key)) return key;
        var text = Initializer.CurrentOption.Translator?.Invoke(key);
        return string.IsNullOrEmpty(text) ? key : text;
    }

    /// <summary>First descendant (depth first) of the given type.</summary>
    public static T FindVisualChild<T>(DependencyObject parent) where T : class
    {
        if (parent == null) return null;
        var count = VisualTreeHelper.GetChildrenCount(parent);
        for (var i = 0; i < count; i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if (child is T found) return found;
            if (FindVisualChild<T>(child) is { } deeper) return deeper;
        }
        return null;
    }

    /// <summary>First descendant (depth first) that is a <typeparamref name="T"/> and also implements <typeparamref name="TInterface"/>.</summary>
    public static T FindVisualChild<T, TInterface>(DependencyObject parent) where T : class where TInterface : class
    {
        if (parent == null) return null;
        var count = VisualTreeHelper.GetChildrenCount(parent);
        for (var i = 0; i < count; i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if (child is T found && child is TInterface) return found;
            if (FindVisualChild<T, TInterface>(child) is { } deeper) return deeper;
        }
        return null;
    }

    /// <summary>Shows a menu with one entry per item under <paramref name="target"/>; picking an entry runs <paramref name="onSelected"/>.</summary>
    public static MenuFlyout BuildMenu<T>(T[] items, Func<T, Task> onSelected, Func<T, string> title, FrameworkElement target)
    {
        var menu = new MenuFlyout();
        foreach (var item in items ?? Array.Empty<T>())
        {
            var entry = new MenuFlyoutItem { Text = title?.Invoke(item) ?? item?.ToString() ?? string.Empty };
            entry.Click += async (s, e) =>
            {
                if (onSelected != null)
                    await onSelected(item);
            };
            menu.Items.Add(entry);
        }
        if (target != null && menu.Items.Count > 0)
            menu.ShowAt(target, new FlyoutShowOptions { Placement = FlyoutPlacementMode.BottomEdgeAlignedRight });
        return menu;
    }
}
