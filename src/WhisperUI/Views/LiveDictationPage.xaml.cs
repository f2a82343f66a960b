/*
 * Code-behind that takes the view model from the container, lets it reach this page's XamlRoot,
 * and runs its LoadAsync each time the page loads.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

public sealed partial class LiveDictationPage : Page
{
    public LiveDictationPageViewModel VM = IOC.Container.GetInstance<LiveDictationPageViewModel>();

    public LiveDictationPage()
    {
        InitializeComponent();
        Loaded += DictationPage_Loaded;

        VM.GetXamlRootCallback = () => this.XamlRoot;
    }

    private async void DictationPage_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }

}
