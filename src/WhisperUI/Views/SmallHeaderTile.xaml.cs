/*
 * Exposes the values of a small tile as bindable dependency properties: text, an image path, a
 * link, a source object, a drag-drop flag and a click command. Each public property is a thin
 * wrapper that reads and writes its registered dependency property. Because every registration
 * passes null metadata, an unset property holds its type's default value and no change callback
 * runs. The constructor only loads the XAML, so all of the tile's state lives in these properties.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
namespace WhisperUI;
public sealed partial class SmallHeaderTile:UserControl
{
    /// <summary>
    /// Null metadata means no custom default value and no callback when the value changes.
    /// </summary>
    public static readonly DependencyProperty ClickCommandProperty = DependencyProperty.Register("ClickCommand", typeof(SimpleCommand), typeof(SmallHeaderTile), null);
    /// <summary>
    /// With no metadata, the flag reads false until it is set.
    /// </summary>
    public static readonly DependencyProperty CanDragDropProperty = DependencyProperty.Register("CanDragDrop", typeof(bool), typeof(SmallHeaderTile), null);
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(SmallHeaderTile), null);
    public static readonly DependencyProperty BadgeStringProperty = DependencyProperty.Register("BadgeString", typeof(string), typeof(SmallHeaderTile), null);
    public static readonly DependencyProperty SubtitleProperty = DependencyProperty.Register("Subtitle", typeof(string), typeof(SmallHeaderTile), null);
    public static readonly DependencyProperty ImagePathProperty = DependencyProperty.Register("ImagePath", typeof(string), typeof(SmallHeaderTile), null);
    public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(SmallHeaderTile), null);
    /// <summary>
    /// Typed as object, so any value can be stored here.
    /// </summary>
    public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(object), typeof(SmallHeaderTile), null);
    public static readonly DependencyProperty LinkProperty = DependencyProperty.Register("Link", typeof(string), typeof(SmallHeaderTile), null);
    /// <summary>
    /// This only loads the XAML; the control keeps no state outside its dependency properties.
    /// </summary>
    public SmallHeaderTile()
    {
        InitializeComponent();
    }
    public SimpleCommand ClickCommand
    {
        // Reads go through the dependency property system, so values set by bindings or styles
        // come back here.
        get => (SimpleCommand)GetValue(ClickCommandProperty);
        set => SetValue(ClickCommandProperty, value);
    }
    public bool CanDragDrop
    {
        // Unboxes the stored bool, which is false when the property was never set.
        get => (bool)GetValue(CanDragDropProperty);
        set => SetValue(CanDragDropProperty, value);
    }
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }
    public string BadgeString
    {
        get => (string)GetValue(BadgeStringProperty);
        set => SetValue(BadgeStringProperty, value);
    }
    public string Subtitle
    {
        get => (string)GetValue(SubtitleProperty);
        set => SetValue(SubtitleProperty, value);
    }
    public string ImagePath
    {
        get => (string)GetValue(ImagePathProperty);
        set => SetValue(ImagePathProperty, value);
    }
    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }
    public object Source
    {
        // The value is returned uncast because the property is registered as object.
        get => GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }
    public string Link
    {
        get => (string)GetValue(LinkProperty);
        set => SetValue(LinkProperty, value);
    }
}
