/*
 * Shows a title and a chevron image. The title comes from a JSON object's Title property through
 * Apply, or defaults to SCORPIO+, and each Apply raises TitleChanged with the new text. Only the
 * parameterless constructor hooks Loaded, where the chevron image is chosen by theme.
 */
using System;
using dalnefen.Toolkit14;
using dalnefen.ScorpioPlayer.Core.NewPlayback;
using ParallaxGalleryControl;
using static System.SystemExtension;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;
using dalnefen.ScorpioPlayer.Core;




namespace WhisperUI;

public sealed partial class DropdownControl : UserControl, IStatusUpdatable, ITitleUpdatable
{
    public event EventHandler<TypedEventArgs<string>>? TitleChanged;


    public DropdownControl(string? json = null)
    {
        this.InitializeComponent();
        // A null json falls through to the default title, and TitleChanged fires here before any
        // caller can have subscribed.
        Apply(json);
    }

    public DropdownControl()
    {
        this.InitializeComponent();
        TextTitle.Text = "SCORPIO+";

        this.Loaded += DropdownControl_Loaded;
    }

    private void DropdownControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (ParallaxGalleryControl.Initializer.CurrentOption.BitmapImageRequester?.Invoke(XamarinExtension.IsDarkTheme() ? "chevron.down.png" : "chevron.down.dark.png") is BitmapImage bitmapImage)
        {
            imgc.Source = bitmapImage;
        }
    }

    public void Apply(string json)
    {
        if (json != null)
        {
            TextTitle.Text = json.FromJSONObject(new { Title = "" })?.Title?.ToString();
        }
        else
        {
            TextTitle.Text = "SCORPIO+";
        }
        TitleChanged?.Invoke(this, new() { Value = TextTitle.Text });
        
    }

}
