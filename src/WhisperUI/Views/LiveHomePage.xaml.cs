/*
 * Page code-behind that resolves its view model from the container, lets it read the page's
 * XamlRoot, and starts its load once, half a second after the page first loads.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System;
using System.Threading.Tasks;

namespace WhisperUI;

public sealed partial class LiveHomePage : Page
{
    public LiveHomePageViewModel VM = IOC.Container.GetInstance<LiveHomePageViewModel>();

    public LiveHomePage()
    {
        InitializeComponent();

        if (AppGlobalSettings.IsWhisperUIApp)
            logotop.Visibility = Visibility.Collapsed;

        Loaded += DictationPage_Loaded;

        VM.GetXamlRootCallback = () => XamlRoot;
    }

    private void DictationPage_Loaded(object sender, RoutedEventArgs e)
    {
        // Unsubscribing here makes the load start only on the first Loaded event, even if the page
        // is loaded again later.
        Loaded -= DictationPage_Loaded;

        _ = Task.Run(async () =>
        {
            await Task.Delay(500);
            IOC.RunAtUI(async () => await VM.LoadAsync());
        });
    }
}
