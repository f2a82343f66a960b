/*
 * Declares a tile control whose content comes from dependency properties that the XAML binds to.
 * Link and HideLink have change callbacks that run UpdateLink. UpdateLink shows the link button
 * only for a non-empty link that is not hidden, and sets the button's target from the link text.
 * The constructor runs it once for the default values.
 */
using System.Windows.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>
/// A large tile of the home pages: title, description, an image (Source) and an optional link; a click runs ClickCommand
/// with ContextSource (the tile's item, e.g. PDFHomePage's PDFToolItem) as its parameter.
/// </summary>
public sealed partial class HeaderTile : UserControl
{
    /// <summary>
    /// Registered without metadata, so these properties default to null and have no change
    /// callback.
    /// </summary>
    public static readonly DependencyProperty ClickCommandProperty = DependencyProperty.Register("ClickCommand", typeof(ICommand), typeof(HeaderTile), null);
    public static readonly DependencyProperty ContextSourceProperty = DependencyProperty.Register("ContextSource", typeof(object), typeof(HeaderTile), null);
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(HeaderTile), null);
    public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(HeaderTile), null);
    public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(object), typeof(HeaderTile), null);
    /// <summary>
    /// Both callbacks run UpdateLink, so the button follows whichever of the two properties is set
    /// last.
    /// </summary>
    public static readonly DependencyProperty LinkProperty = DependencyProperty.Register("Link", typeof(string), typeof(HeaderTile), new PropertyMetadata(null, (d, _) => ((HeaderTile)d).UpdateLink()));
    public static readonly DependencyProperty HideLinkProperty = DependencyProperty.Register("HideLink", typeof(bool), typeof(HeaderTile), new PropertyMetadata(false, (d, _) => ((HeaderTile)d).UpdateLink()));

    public HeaderTile()
    {
        InitializeComponent();
        UpdateLink();
    }

    public ICommand ClickCommand { get => (ICommand)GetValue(ClickCommandProperty); set => SetValue(ClickCommandProperty, value); }
    public object ContextSource { get => GetValue(ContextSourceProperty); set => SetValue(ContextSourceProperty, value); }
    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public string Description { get => (string)GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }
    public object Source { get => GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    public string Link { get => (string)GetValue(LinkProperty); set => SetValue(LinkProperty, value); }
    public bool HideLink { get => (bool)GetValue(HideLinkProperty); set => SetValue(HideLinkProperty, value); }

    void UpdateLink()
    {
        if (linkButton == null) return;
        linkButton.Visibility = HideLink || string.IsNullOrEmpty(Link) ? Visibility.Collapsed : Visibility.Visible;
        // A link that is not an absolute URI, such as "about", leaves NavigateUri null while the
        // button stays visible.
        linkButton.NavigateUri = Uri.TryCreate(Link, UriKind.Absolute, out var uri) ? uri : null;
    }
}
