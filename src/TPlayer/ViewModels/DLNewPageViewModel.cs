/*
 * Backs the add-download page: SearchOnUI records the query as a tracking event and passes it to
 * the download manager's DownloadAsync with true as the second argument, keeping IsBusy set while
 * that call runs.
 */
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using TPlayer.Services;
using TPlayer.Views;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Media.Core;
using Windows.Media.Playback;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using WhisperUI;
using WhisperUI.Services;

namespace TPlayer;

public class DLNewPageViewModel : ViewModelBase
{
    private readonly IDownloadManager downloadManager;

    public DLNewPageViewModel(ICustomEvent customEvent, IDownloadManager downloadManager, WhisperUI.INavigation navigation)
    {
        base.UseLocalDispather = true;
        this.CustomEvent = customEvent;
        this.downloadManager = downloadManager;
        this.Navigation = navigation;
    }

    public WhisperUI.INavigation Navigation { get; }
    public ICustomEvent CustomEvent { get; }

    public override async Task LoadAsync()
    {
    }
    public Dictionary<string, Microsoft.UI.Xaml.Controls.Frame> Frames = new();

    public async Task SearchOnUI(string query)
    {
        try
        {
            this.IsBusy = true;

            this.CustomEvent.TrackEvent(CustomEventNames.MovieFile_SearchOnUI, new Dictionary<string, string>() { ["Query"] = query });
            // An exception from tracking or downloading is caught and dropped, and the finally
            // block clears IsBusy either way.
            await this.downloadManager.DownloadAsync(query, true);
        }
        catch (Exception) { }
        finally { this.IsBusy = false; }
    }
}
