/*
 * Shows a reload prompt. A click that passes the one-second RateLimitor check under the
 * NoDataControl key hides the button, title and description. It then runs the bound Command,
 * passing the control itself as the parameter.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System.Windows.Input;
using dalnefen.Toolkit14;
namespace WhisperUI;

public sealed partial class NoDataControl : UserControl
{
    public ICommand Command { set; get; }
    public NoDataControl()
    {
        this.InitializeComponent();
        reloadButton.Click += ReloadButton_Click;
    }

    private void ReloadButton_Click(object sender, RoutedEventArgs e)
    {
        if (!RateLimitor.CanEnter(nameof(NoDataControl), TimeSpan.FromSeconds(1)))
        {
            return;
        }
        // These elements are hidden before the command runs, and nothing here shows them again.
        this.reloadButton.Visibility = Visibility.Collapsed;
        this.title.Visibility = Visibility.Collapsed;
        this.desc.Visibility = Visibility.Collapsed;
        this.Command?.Execute(this);
    }
}
