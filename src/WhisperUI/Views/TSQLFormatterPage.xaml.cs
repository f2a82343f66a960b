/*
 * WinUI page that gets its view model from the IOC container and makes it the data context for its
 * XAML bindings.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
namespace WhisperUI.Views;
public sealed partial class TSQLFormatterPage : Page
{
    public TSQLFormatterPageViewModel VM { get; }

    public TSQLFormatterPage()
    {
        // VM is resolved before InitializeComponent, so it is already set when the XAML loads.
        VM = IOC.Container.GetInstance<TSQLFormatterPageViewModel>();
        this.InitializeComponent();
        this.DataContext = VM;
    }
}
