/*
 * Backs one file entry in the download list, showing the file's size and progress as text and
 * opening DLItemDetailPage with the file as parameter when OpenCommand runs. StartListen starts a
 * one-second timer that re-raises SelectedItem, Progress and Size so bindings pick up changes, and
 * StopListen disposes it.
 */
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using System.Runtime.CompilerServices;
using TPlayer.Views;
using Windows.Media.Core;
using Windows.Media.Playback;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using WinUIEx;
using WhisperUI;

namespace TPlayer;

public class DLItemFileControlViewModel : ViewModelBase
{
    private IDLItemFile _item;
    private readonly IDownloadManager downloadManager;
    private readonly WhisperUI.INavigation navigation;
    private Timer timer;

    public DLItemFileControlViewModel(IDownloadManager downloadManager, WhisperUI.INavigation navigation)
    {
        InitCommands();
        this.downloadManager = downloadManager;
        this.navigation = navigation;
    }
    public WhisperUI.SimpleCommand OpenCommand;

    void InitCommands()
    {
        OpenCommand = new WhisperUI.SimpleCommand(async _ =>
        {
            this.navigation.Navigate(typeof(DLItemDetailPage), this.SelectedItem);
        });
    }


    public IDLItemFile SelectedItem
    {
        get { return _item; }
        set { Set(ref _item, value); }
    }

    public string Size => SelectedItem?.Size.ByteSizeString();

    /// <summary>
    /// Two decimals in the current culture: 7 gives "7.00%", and no file gives "0.00%".
    /// </summary>
    public string Progress => (SelectedItem?.Progress ?? 0).ToString("0.00") + "%";

    public override async Task LoadAsync()
    {
        try
        {

        }
        finally
        {
            this.IsBusy = false;
        }
    }

    public void StartListen()
    {
        // Disposing any earlier timer first keeps a single timer ticking.
        StopListen();
        // The callback runs on a thread-pool thread, once at once and then every second.
        this.timer = new Timer(_ =>
        {
            base.RaisePropertyChanged(nameof(this.SelectedItem));
            base.RaisePropertyChanged(nameof(this.Progress));
            base.RaisePropertyChanged(nameof(this.Size));
        }, null, TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1));
    }

    public void StopListen()
    {
        this.timer?.Dispose();
        this.timer = null;
    }
}
