/*
 * Presents one download item on a detail page, turning its paths, speed, sizes, peer counts,
 * progress and file list into display strings and a row of on/off tiles. StartListen runs a
 * one-second timer that re-announces each display property so bindings re-read them from
 * SelectedItem, announces Files only when its serialized content changes, and rebuilds the tiles
 * when the item's bit string differs from them. StopListen disposes that timer, and a window
 * change from the window accessor forces a tile rebuild.
 */
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using TPlayer.Views;
using Windows.Media.Core;
using Windows.Media.Playback;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using WinUIEx;
using WhisperUI;
using CliWrap;
using CliWrap.Buffered;

namespace TPlayer;

public class DLItemDetailPageViewModel : ViewModelBase
{
    private IDLItem _item;

    /// <summary>
    /// Tiles that mirror the item's Bits string, one per character; the whole collection is
    /// replaced, never edited in place.
    /// </summary>
    private ObservableCollection<TileProgressItem> _bits;
    private readonly IDownloadManager downloadManager;
    private readonly WhisperUI.INavigation navigation;
    private readonly IWindowAccessor windowAccessor;
    private Timer timer;

    public DLItemDetailPageViewModel(IDownloadManager downloadManager, WhisperUI.INavigation navigation, IWindowAccessor windowAccessor)
    {
        InitCommands();
        this.downloadManager = downloadManager;
        this.navigation = navigation;
        this.windowAccessor = windowAccessor;
        this.windowAccessor.WindowChanged += WindowAccessor_WindowChanged;
    }
    private void WindowAccessor_WindowChanged(object sender, EventArgs e)
    {
        // Passing true rebuilds the tiles even when their pattern already matches.
        UpdateBitsCollection(true);
    }
    public WhisperUI.SimpleCommand OpenCommand;

    void InitCommands()
    {
        OpenCommand = new WhisperUI.SimpleCommand(async _ =>
        {
            this.GotoFilesCallback?.Invoke();
        });
    }
    public Action GotoFilesCallback { get; set; }

    public IDLItem SelectedItem
    {
        get { return _item; }
        set { Set(ref _item, value); }
    }

    public ObservableCollection<TileProgressItem> Bits
    {
        get { return _bits; }
        set { Set(ref _bits, value); }
    }

    public string DownloadDir => SelectedItem?.Paths.Item1;

    public string Speed => SelectedItem?.Speed.Item1.PerSec();

    public string Size => ((IDLItemFile)SelectedItem)?.Size.ByteSizeString();

    public string SizeUpload => SelectedItem?.CurrentTransferSize.Item2.ByteSizeString();

    public string SizeDownload => SelectedItem?.CurrentTransferSize.Item1.ByteSizeString();

    public string Count => $"({SelectedItem?.Count ?? 0} Files)";

    public string Peers
    {
        get
        {
            if (this.SelectedItem == null) return string.Empty;
            // Shows Item2 over Item1, so Peers of (10, 3) reads "3/10".
            return $"{this.SelectedItem.Peers.Item2}/{this.SelectedItem.Peers.Item1}";
        }
    }

    /// <summary>
    /// Uses two decimals in the current culture: 42.5 gives "42.50%", and no item gives "0.00%".
    /// </summary>
    public string Progress => (((IDLItemFile)SelectedItem)?.Progress ?? 0).ToString("0.00") + "%";

    public IDLItemFile[] Files
    {
        get
        {
            return SelectedItem?.Files;
        }
    }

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
        // System.Threading.Timer runs this callback on a thread-pool thread, once immediately and
        // then every second.
        this.timer = new Timer(_ =>
        {
            base.RaisePropertyChanged(nameof(this.SelectedItem));
            base.RaisePropertyChanged(nameof(this.DownloadDir));
            base.RaisePropertyChanged(nameof(this.Speed));
            base.RaisePropertyChanged(nameof(this.Progress));
            base.RaisePropertyChanged(nameof(this.Size));
            base.RaisePropertyChanged(nameof(this.SizeUpload));
            base.RaisePropertyChanged(nameof(this.SizeDownload));
            base.RaisePropertyChanged(nameof(this.Count));
            base.RaisePropertyChanged(nameof(this.Peers));

            // Hashing the JSON of Files lets the list be announced only when its content changes;
            // a null list hashes to 0, which equals the starting _lastFilesHash, so nothing is
            // raised for it.
            int newHash = this.Files?.ToJSONString()?.GetStableHashCode() ?? 0;
            if (_lastFilesHash != newHash)
            {
                _lastFilesHash = newHash;
                base.RaisePropertyChanged(nameof(this.Files));
            }

            UpdateBitsCollection();
        }, null, TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1));
    }

    void UpdateBitsCollection(bool force = false)
    {
        // The tiles are read back as a '1'/'0' string and compared with the item's Bits: tiles on,
        // off, on give "101", so Bits of "111" triggers a rebuild.
        if (force || _bits.IsEmptyItems() || new string(_bits?.Select(c => c.IsOn ? '1' : '0').ToArray()) != ((IDLItemFile)this.SelectedItem).Bits)
        {
            // One new tile per character, on only for '1'; the field is set directly, so the raise
            // below announces the change.
            this._bits = new ObservableCollection<TileProgressItem>(((IDLItemFile)this.SelectedItem).Bits.Select(c => new TileProgressItem() { IsOn = c == '1' }));
            base.RaisePropertyChanged(nameof(this.Bits));
        }
    }

    public void StopListen()
    {
        this.timer?.Dispose();
        this.timer = null;
    }

    /// <summary>
    /// Hash of the last announced Files JSON, 0 before any list has been seen.
    /// </summary>
    private int _lastFilesHash = 0;
}
