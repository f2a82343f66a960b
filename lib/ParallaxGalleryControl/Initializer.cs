using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;

namespace ParallaxGalleryControl;

/// <summary>
/// Raised by the host app when page-level looks change (e.g. the theme brush), so open settings pages can repaint.
/// </summary>
public class InitializerEventHub
{
    public event EventHandler BrushChanged;

    public void RaiseBrushChanged() => BrushChanged?.Invoke(this, EventArgs.Empty);
}

/// <summary>
/// The hooks the host app gives the settings/gallery controls: how to get images, brushes, fonts, UI elements,
/// how to run native handlers, how to translate text and where the settings live.
/// </summary>
public class InitializerOption
{
    /// <summary>Called for each cell / header / search bar the controls create, so the app can restyle it: (name, element, context).</summary>
    public Action<string, UIElement, SetttingsGroupEventArgs> UIElementPassthrough { get; set; }

    /// <summary>Gives an image for a resource name or url (null when the app has none).</summary>
    public Func<string, ImageSource> BitmapImageRequester { get; set; }

    /// <summary>Gives the icon font for an icon entry.</summary>
    public Func<object, FontFamily> FontFamilyRequester { get; set; }

    /// <summary>Gives a named brush, e.g. "CellGroupBackground" or "ForegroundIcon_heart.fill".</summary>
    public Func<string, Brush> BrushRequester { get; set; }

    /// <summary>Background brush of the settings pages.</summary>
    public Func<Brush> PageBrush { get; set; }

    /// <summary>Where the settings values are read and written.</summary>
    public SettingsAccessor DefaultSettingsAccessor { get; set; }

    /// <summary>Translates a key to the user's language.</summary>
    public Func<string, string> Translator { get; set; }

    /// <summary>Runs a named native handler for a settings entry.</summary>
    public Func<string, SetttingsGroupEventArgs, Task<NativeHandlerInvokeResult>> NativeHandlerExecutor { get; set; }

    /// <summary>Builds the settings group behind a "RuntimeConfig" entry.</summary>
    public Func<SetttingsGroupEventArgs, Task<SetttingsGroup>> RuntimeConfigExecutor { get; set; }

    /// <summary>Creates the UI element for an entry of type "UIElement".</summary>
    public Func<SetttingsGroup.Item, UIElement> UIElementGettr { get; set; }

    /// <summary>Icon name (SF Symbols) to glyph code map.</summary>
    public Dictionary<string, string> IconMap { get; set; }

    /// <summary>Icon name (SF Symbols) to glyph code lookup, tried before <see cref="IconMap"/>.</summary>
    public Func<string, string> IconMapGettr { get; set; }

    /// <summary>Transition used when a settings page is opened.</summary>
    public NavigationTransitionInfo PageTransitionInfo { get; set; }

    /// <summary>Global runtime flags ("SlideFrameTransition", "CustomGroup", ...) as "True"/"False".</summary>
    public Dictionary<string, string> RuntimeFlags { get; set; } = new Dictionary<string, string>();

    /// <summary>Page events the host can raise.</summary>
    public InitializerEventHub EventHub { get; set; }

    /// <summary>Name of the platform the controls run on; "Droid" loads more items without waiting for the scroll end.</summary>
    public string Platform { get; set; } = "WinUI";

    /// <summary>Width used to render bit strips (set by the app).</summary>
    public Func<double> BitsRenderWidth { get; set; }

    /// <summary>Width used to render bit strips (set by the controls themselves when the app gives none).</summary>
    public Func<double> BitsRenderWidthInternal { get; set; }
}

/// <summary>Start-up entry of the control library.</summary>
public static class Initializer
{
    public static InitializerOption CurrentOption { get; private set; } = new InitializerOption();

    /// <summary>Lets the app fill in the options; they apply to all controls created afterwards.</summary>
    public static void Run(Action<InitializerOption> configure)
    {
        var option = new InitializerOption();
        configure?.Invoke(option);
        CurrentOption = option;
    }
}
