/*
 * Presents one download item to a row view as formatted strings, each computed from SelectedItem
 * on every read. StartListen runs a one-second timer that re-raises change notifications for all
 * of them, so bindings pick up the live values. StopListen disposes the timer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using TPlayer.Views;
using WhisperUI;

namespace TPlayer;

/// <summary>
/// One download task row (DLItemControl): name, piece bits, progress, peers, speed, size and file count,
/// refreshed every second while the row is shown.
/// </summary>
public class DLItemControlViewModel : ViewModelBase
{
    private IDLItem _item;
    private readonly WhisperUI.INavigation navigation;
    /// <summary>
    /// Only one timer exists at a time: StartListen disposes any previous one first, and StopListen
    /// sets this to null so a second stop does nothing.
    /// </summary>
    private Timer timer;

    public DLItemControlViewModel(WhisperUI.INavigation navigation)
    {
        this.navigation = navigation;
        // The command ignores its parameter and does nothing while no item is set.
        OpenCommand = new WhisperUI.SimpleCommand(_ =>
        {
            if (SelectedItem != null)
            {
                this.navigation.Navigate(typeof(DLItemDetailPage), SelectedItem);
            }
        });
    }

    /// <summary>
    /// Opens the detail page of the task.
    /// </summary>
    public WhisperUI.SimpleCommand OpenCommand;

    public IDLItem SelectedItem
    {
        get { return _item; }
        set { Set(ref _item, value); }
    }

    /// <summary>
    /// Progress is read through IDLItemFile, and a null item gives 0. For example, 42.5 is shown as
    /// "42.50%" and no item as "0.00%".
    /// </summary>
    public string Progress => (((IDLItemFile)SelectedItem)?.Progress ?? 0).ToString("0.00") + "%";

    /// <summary>
    /// The pair is shown as Item2/Item1, and the text is empty when there is no item.
    /// </summary>
    public string Peers => SelectedItem == null ? string.Empty : $"{SelectedItem.Peers.Item2}/{SelectedItem.Peers.Item1}";

    /// <summary>
    /// Only Item1 of the speed pair is shown; with no item the text is null.
    /// </summary>
    public string Speed => SelectedItem?.Speed.Item1.PerSec();

    public string Size => ((IDLItemFile)SelectedItem)?.Size.ByteSizeString();

    /// <summary>
    /// With no item this reads "(0 Files)".
    /// </summary>
    public string Count => $"({SelectedItem?.Count ?? 0} Files)";

    public override Task LoadAsync()
    {
        RaiseAll();
        return Task.CompletedTask;
    }

    public void StartListen()
    {
        StopListen();
        // A due time of zero fires the first refresh at once and then every second, on a
        // thread-pool thread.
        timer = new Timer(_ => RaiseAll(), null, TimeSpan.Zero, TimeSpan.FromSeconds(1));
    }

    public void StopListen()
    {
        timer?.Dispose();
        timer = null;
    }

    void RaiseAll()
    {
        // SelectedItem is raised too, so bindings on the item itself re-read even though the
        // reference has not changed.
        RaisePropertyChanged(nameof(SelectedItem));
        RaisePropertyChanged(nameof(Progress));
        RaisePropertyChanged(nameof(Peers));
        RaisePropertyChanged(nameof(Speed));
        RaisePropertyChanged(nameof(Size));
        RaisePropertyChanged(nameof(Count));
    }
}
