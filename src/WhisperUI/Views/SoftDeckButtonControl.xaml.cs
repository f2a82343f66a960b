/*
 * Reports button clicks, delete clicks and Title changes through the PropertyChanged event, using
 * the event's property name as a message tag ("Clicked", "Deleted", "Title") rather than a changed
 * value. Title and Source are dependency properties, so XAML can bind to them.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.Foundation;
using Windows.Foundation.Collections;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace WhisperUI;


public sealed partial class SoftDeckButtonControl : UserControl
{
    public SoftDeckButtonControl()
    {
        InitializeComponent();
        // The command's argument is ignored; running it only raises "Clicked".
        ClickedButtonCommand = new SimpleCommand(async (storageFile) =>
        {
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Clicked"));

        });

        // The callback fires on any change to Title, including changes made through bindings that
        // skip the Title wrapper.
        this.RegisterPropertyChangedCallback(SoftDeckButtonControl.TitleProperty, (a, b) =>
        {
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Title"));
        });
    }
    public SimpleCommand ClickedButtonCommand;
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(SoftDeckButtonControl), new PropertyMetadata(null));

    public string Title
    {
        get { return (string)GetValue(TitleProperty); }
        set { SetValue(TitleProperty, value); }
    }
    /// <summary>
    /// Source has no change callback, so changing it raises no notification.
    /// </summary>
    public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(object), typeof(SoftDeckButtonControl), new PropertyMetadata(null));

    public object Source
    {
        get { return GetValue(SourceProperty); }
        set { SetValue(SourceProperty, value); }
    }

    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

    // Names of the notifications raised through PropertyChanged.
    public const string Clicked = nameof(Clicked);
    public const string Deleted = nameof(Deleted);

    /// <summary>
    /// Raises "Deleted", the same string as the Deleted constant; sender and e are unused.
    /// </summary>
    private void OnDeleteClick(object sender, RoutedEventArgs e)
    {
        this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Deleted"));

    }
}
