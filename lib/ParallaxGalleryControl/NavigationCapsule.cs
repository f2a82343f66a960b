/*
 * Shows a row of buttons, one per item of Items, inside a rounded border, and tracks which item is
 * selected. Assigning Items subscribes to that collection's changes and rebuilds the buttons. A
 * click goes through Select, which stores the item, restyles every button and raises
 * SelectionChanged. Setting SelectedItem from code restyles the buttons without raising the event.
 */
using System.Collections.Specialized;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;

namespace ParallaxGalleryControl;

/// <summary>
/// A pill-shaped bar with one button per menu item; clicking a button selects that item and raises
/// <see cref="SelectionChanged"/> with it.
/// </summary>
public sealed partial class NavigationCapsule : UserControl
{
    /// <summary>
    /// The change callback runs for every new Items value, including null. Through OnItemsChanged
    /// the buttons then follow both a replaced collection and in-place changes of an observable
    /// one.
    /// </summary>
    public static readonly DependencyProperty ItemsProperty =
        DependencyProperty.Register(nameof(Items), typeof(IEnumerable<MenuItem>), typeof(NavigationCapsule),
            new PropertyMetadata(null, (d, e) => ((NavigationCapsule)d).OnItemsChanged(e.OldValue, e.NewValue)));

    private readonly StackPanel _panel;
    private MenuItem _selectedItem;

    public NavigationCapsule()
    {
        _panel = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 4 };
        Content = new Border
        {
            CornerRadius = new CornerRadius(18),
            Padding = new Thickness(4),
            Child = _panel,
        };
    }

    /// <summary>The menu items shown as buttons.</summary>
    public IEnumerable<MenuItem> Items
    {
        get => (IEnumerable<MenuItem>)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    /// <summary>The item whose button was clicked last.</summary>
    public MenuItem SelectedItem
    {
        get => _selectedItem;
        // Selection from code restyles the buttons but raises no SelectionChanged, so a listener
        // that sets this property back cannot start a loop.
        set => Select(value, raise: false);
    }

    public event EventHandler<MenuItem> SelectionChanged;

    private void OnItemsChanged(object oldValue, object newValue)
    {
        // Detaching from the old collection first stops a replaced list from still rebuilding this
        // control when it changes later.
        if (oldValue is INotifyCollectionChanged oldList)
            oldList.CollectionChanged -= Items_CollectionChanged;
        if (newValue is INotifyCollectionChanged newList)
            newList.CollectionChanged += Items_CollectionChanged;
        Rebuild();
    }

    private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

    private void Rebuild()
    {
        // Every change rebuilds all buttons from scratch. _selectedItem is kept, so the highlight
        // survives when the same item instance is still in the list.
        _panel.Children.Clear();
        foreach (var item in Items ?? Enumerable.Empty<MenuItem>())
        {
            var button = new Button
            {
                Content = item.Title,
                Tag = item,
                CornerRadius = new CornerRadius(14),
                Padding = new Thickness(14, 4, 14, 4),
            };
            // The lambda captures this iteration's item, so each button selects its own item and
            // not the last one.
            button.Click += (s, e) => Select(item, raise: true);
            _panel.Children.Add(button);
        }
        UpdateLooks();
    }

    private void Select(MenuItem item, bool raise)
    {
        _selectedItem = item;
        UpdateLooks();
        if (raise && item != null)
            SelectionChanged?.Invoke(this, item);
    }

    private void UpdateLooks()
    {
        foreach (var child in _panel.Children.OfType<Button>())
        {
            // Tag is typed object, so this compares references: an equal but distinct MenuItem
            // instance is not highlighted, and a null selection highlights nothing.
            var selected = child.Tag == _selectedItem && _selectedItem != null;
            child.Opacity = selected ? 1.0 : 0.7;
            child.FontWeight = selected ? Microsoft.UI.Text.FontWeights.SemiBold : Microsoft.UI.Text.FontWeights.Normal;
        }
    }
}
