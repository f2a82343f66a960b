/*
 * Drives the download list page: it picks which of the download manager's item collections to
 * show, tracks the selection and sort choice, and offers commands that start, pause or stop the
 * selected downloads or open the add-new page. LoadAsync chooses the collection from Number and
 * assigns it to Items. It runs again when the notification center reports a user accepting or
 * logging out, and when the download manager reports an added item. The start, pause and stop
 * commands each pair an action with a can-execute predicate that applies the same state filter to
 * SelectedItems.
 */
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using Microsoft.UI.Dispatching;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using TPlayer.Services;
using Windows.Media.Core;
using Windows.Media.Playback;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using WhisperUI;
using TPlayer.Views;

namespace TPlayer;

public class DLItemsPageViewModel : ViewModelBase
{
    private readonly IMovieLocalizer _movieLocalizer;
    private readonly IDownloadManager downloadManager;
    private readonly ITheFileItemService _theFileItemService;
    private readonly IMemCacheIDGroup memCacheIDGroup;
    private readonly IUserNotificationCenter userNotificationCenter;
    private readonly IIMDbIItemStore<IMovieBasic> _store;
    private readonly ISPIMDbService sPIMDbService;

    public DLItemsPageViewModel(ICustomEvent customEvent,
        IMovieLocalizer movieLocalizer,
        IDownloadManager downloadManager,
        ITheFileItemService theFileItemService,
        IMemCacheIDGroup memCacheIDGroup,
        IUserNotificationCenter userNotificationCenter,
        IIMDbIItemStore<IMovieBasic> store,
        WhisperUI.INavigation navigation,
        ISPIMDbService sPIMDbService)
    {
        base.UseLocalDispather = true;
        InitCommands();
        this.CustomEvent = customEvent;
        _movieLocalizer = movieLocalizer;
        this.downloadManager = downloadManager;
        _theFileItemService = theFileItemService;
        this.memCacheIDGroup = memCacheIDGroup;
        this.userNotificationCenter = userNotificationCenter;
        _store = store;
        this.Navigation = navigation;
        this.sPIMDbService = sPIMDbService;

        // Each of these three events reruns LoadAsync, which reselects the collection for the
        // current Number.
        this.userNotificationCenter.UserAccepted += async (a, b) => await this.LoadAsync();
        this.userNotificationCenter.UserLogOut += async (a, b) => await this.LoadAsync();
        this.downloadManager.Added += DownloadManager_Added;
    }

    private async void DownloadManager_Added(object sender, string e)
    {
        // LoadAsync catches its own exceptions, so none escape this void handler.
        await this.LoadAsync();
    }

    public IHomePageDetail PageDetail { get; set; }
    public XamlCommand<string> SelectSortCommand;
    public XamlCommand<string> PauseCommand;
    public XamlCommand<string> StartCommand;
    public XamlCommand<string> DeleteCommand;
    public XamlCommand<string> StopCommand;
    public SimpleCommand AddNewCommand;
    void InitCommands()
    {
        StartCommand = new XamlCommand<string>(async param =>
        {
            // Only downloads in state "waiting" or "stopped" are started; the rest of the
            // selection is skipped.
            var items = this.SelectedItems?.OfType<IDLItem>()?.Where(x => x.State == "waiting" || x.State == "stopped")?.ToArray();
            if (items.IsNotEmptyItems())
            {
                foreach (var item in items)
                {
                    // Items start one after another, each awaited before the next.
                    await item.StartAsync();
                }
            }
        }, this, new[] { nameof(this.SelectedItems) }, new Func<object, bool>[] { c =>
        {
            // Uses the same filter as the action, so the command is available only when some
            // selected download is waiting or stopped; a null selection gives false.
            return this.SelectedItems?.OfType<IDLItem>()?.Where(x => x.State == "waiting" || x.State == "stopped")?.IsNotEmptyItems() ?? false;
        } });

        PauseCommand = new XamlCommand<string>(async param =>
        {
            // Pausing applies only to downloads in state "active".
            var items = this.SelectedItems?.OfType<IDLItem>()?.Where(x => x.State == "active")?.ToArray();
            if (items.IsNotEmptyItems())
            {
                foreach (var item in items)
                {
                    await item.PauseAsync();
                }
            }
        }, this, new[] { nameof(this.SelectedItems) }, new Func<object, bool>[] { c =>
         {
             return this.SelectedItems?.OfType<IDLItem>()?.Where(x => x.State == "active")?.IsNotEmptyItems() ?? false;
         } });

        DeleteCommand = new XamlCommand<string>(async param =>
        {
            // Every selected download, whatever its state, gets StopAsync.
            var items = this.SelectedItems?.OfType<IDLItem>()?.ToArray();
            if (items.IsNotEmptyItems())
            {
                foreach (var item in items)
                {
                    await item.StopAsync();
                }
            }
        }, this, new[] { nameof(this.SelectedItems) }, new Func<object, bool>[] { c =>
        {
            // Enabled whenever the selection holds any download.
            return this.SelectedItems?.OfType<IDLItem>().IsNotEmptyItems() ?? false;
        } });

        this.StopCommand = new XamlCommand<string>(async param =>
        {
            var items = this.SelectedItems?.OfType<IDLItem>()?.ToArray();
            if (items.IsNotEmptyItems())
            {
                foreach (var item in items)
                {
                    await item.StopAsync();
                }
            }
        }, this, new[] { nameof(this.SelectedItems) }, new Func<object, bool>[] { c =>
        {
            // Enabled only if some selected download is not already "stopped", yet the action
            // calls StopAsync on every selected one, stopped ones included.
            return this.SelectedItems?.OfType<IDLItem>()?.Where(x => x.State != "stopped")?.IsNotEmptyItems() ?? false;
        } });

        SelectSortCommand = new XamlCommand<string>(async param =>
        {
            // Enum.TryParse here is case-sensitive and also accepts numeric strings; an empty or
            // unparsable parameter leaves SortBy as it was.
            if (param.IsNotEmptyItems() && Enum.TryParse(param, out DownloadListSortBy sortType))
            {
                this.SortBy = sortType;
            }
        });

        AddNewCommand = new SimpleCommand(async _ =>
        {
            this.Navigation.Navigate(typeof(DLAddNewPage));
        });
    }

    public object SelectedItem
    {
        get { return _item; }
        set { Set(ref _item, value); }
    }

    public DownloadListSortBy SortBy
    {
        get { return _sortby; }
        set { Set(ref _sortby, value); }
    }

    public ObservableCollection<IDLItem> Items
    {
        get { return _item2; }
        set { Set(ref _item2, value); }
    }

    public IDLItem[] SelectedItems
    {
        get { return _item3; }
        set { Set(ref _item3, value); }
    }

    public ObservableCollection<IPromoteAppItem> PromoteAppItems
    {
        get { return _apps; }
        set { Set(ref _apps, value); }
    }

    /// <summary>
    /// Read by LoadAsync: 0, 1 and 2 map to Items0, Items1 and Items2, while null or any other
    /// value keeps Items.
    /// </summary>
    public int? Number { get; set; }
    public ICustomEvent CustomEvent { get; }
    public WhisperUI.INavigation Navigation { get; }
    public DispatcherQueue DispatcherQueue { get; set; }

    public override async Task LoadAsync()
    {
        try
        {
            this.IsBusy = true;

            // The scope from StartOp stays open until the end of the try block, covering both the
            // view tracking and the collection choice.
            using var _ = this.CustomEvent.StartOp(nameof(DLItemsPageViewModel) + "_LoadAsync");
            {
                CustomEvent.TrackView(CustomPageViewNames.DLItemsPage);

                ObservableCollection<IDLItem> items = this.downloadManager.Items;
                // Only the check that matches Number replaces the default, so Number = 1 ends with
                // Items1.
                if (this.Number == 0) items = this.downloadManager.Items0;
                if (this.Number == 1) items = this.downloadManager.Items1;
                if (this.Number == 2) items = this.downloadManager.Items2;

                this.Items = items;
            }
        }
        catch (Exception ex)
        {

        }
        finally
        {
            // IsBusy is cleared even when loading fails, since exceptions are caught above and not
            // rethrown.
            this.IsBusy = false;
        }
    }

    /// <summary>
    /// _item backs SelectedItem, _item2 Items, _item3 SelectedItems and _apps PromoteAppItems.
    /// </summary>
    private object _item;
    private DownloadListSortBy _sortby;
    private ObservableCollection<IDLItem> _item2;
    private IDLItem[] _item3;
    private ObservableCollection<IPromoteAppItem> _apps;
}
