/*
 * Page that shows the view model's tool list in its grid view and loads it for the group received
 * through navigation. The view model comes from the container and is given a callback that returns
 * this page's XamlRoot.
 */
using Microsoft.UI;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using static dalnefen.Toolkit14.SetttingsGroup;

namespace WhisperUI;

public sealed partial class PDFHomePage : Page
{
    string _group;
    public PDFHomePageViewModel VM = IOC.Container.GetInstance<PDFHomePageViewModel>();
    public PDFHomePage()
    {
        this.InitializeComponent();
        this.Loaded += PDFHomePage_Loaded;
        VM.GetXamlRootCallback = () => this.XamlRoot;
    }
    private async void PDFHomePage_Loaded(object sender, RoutedEventArgs e)
    {
        gv.ItemsSource = VM.Tools;
        // _group stays null when navigation passed no string parameter.
        await VM.LoadAsync(_group);
    }
    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        if (e.Parameter is string group)
        _group = group;
    }
}
