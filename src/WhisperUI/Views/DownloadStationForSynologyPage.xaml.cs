/*
 * WinUI page code-behind that resolves its view model from the container, awaits its LoadAsync
 * when the page loads, and calls StopRefreshTimer when it unloads.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

public sealed partial class DownloadStationForSynologyPage : Page
{
    /// <summary>
    /// Field initializers run before the constructor body, so VM is set before InitializeComponent.
    /// </summary>
    public DownloadStationForSynologyPageViewModel VM = IOC.Container.GetInstance<DownloadStationForSynologyPageViewModel>();

    public DownloadStationForSynologyPage()
    {
        InitializeComponent();
        Loaded += DownloadStationForSynologyPage_Loaded;
        Unloaded += DownloadStationForSynologyPage_Unloaded;
    }

    private async void DownloadStationForSynologyPage_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }

    private void DownloadStationForSynologyPage_Unloaded(object sender, RoutedEventArgs e)
    {
        VM.StopRefreshTimer();
    }
}
