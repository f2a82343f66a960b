/*
 * Shows the titles of one playlist and lets the user pick the playlist, filters and a sort order
 * from pop-up menus. LoadAsync chooses the playlists for the PlaylistType, taking them from a
 * static cache or from the playlist service, and sets CurrentPlaylist. UpdateAsync then turns
 * CurrentPlaylist's comma-separated id list into Items. The id list is filtered by the Filters
 * flags, ordered by the sort service, and its first ids are preloaded into the in-memory basic
 * store. When casting is on, the same ids are also sent to the current device. Each menu command
 * changes Sorts, Filters or CurrentPlaylist and then calls UpdateAsync again.
 */
using SixLabors.ImageSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.Media.Core;
using Windows.Media.Playback;
using Microsoft.UI.Xaml.Controls;
using MediaPlayer = Windows.Media.Playback.MediaPlayer;
using Path = System.IO.Path;
using dalnefen.Toolkit14;
using dalnefen.ScorpioPlayer.Core.IMDb;

namespace WhisperUI;
public class PlaylistPageViewModel : ViewModelBase, IPlaylistsDetail
{
    readonly IPageAccessor _pageAccessor;
    readonly IDeviceTunnel _deviceTunnel;
    readonly ITheFileItemService theFileItemService;
    readonly ISPIMDbService sPIMDbService;
    readonly IAppSettings appSettings;
    public SimpleCommand CurrentPlaylistCommand;
    public SimpleCommand ShowFiltersCommand;
    public SimpleCommand ShowSortsCommand;
    public IContextMenuBuilder Builder { get; set; }

    public PlaylistPageViewModel(IPageAccessor pageAccessor, IDeviceTunnel deviceTunnel, ITheFileItemService theFileItemService,
        INavigation navigation, ICustomEvent customEvent, ISPIMDbService sPIMDbService, IAppSettings appSettings)
    {
        // The commands run only when the user invokes them, so building them before the fields
        // below are assigned is harmless. By then the constructor has finished.
        InitCommands();

        _pageAccessor = pageAccessor;
        _deviceTunnel = deviceTunnel;
        this.theFileItemService = theFileItemService;
        Navigation = navigation;
        CustomEvent = customEvent;
        this.sPIMDbService = sPIMDbService;
        this.appSettings = appSettings;
    }

    void InitCommands()
    {
        // Builds a menu of every SortOption value, labelled with its translated name. Picking an
        // entry replaces Sorts and rebuilds Items. The menu is attached to TheParent, or to the
        // mock main page's parent when TheParent is null, and it spans three grid rows.
        ShowSortsCommand = new SimpleCommand(async _ =>
        {
            var it = Enum.GetValues(typeof(SortOption)).Cast<SortOption>().Select(c => (object)c).ToArray();
            XamarinExtension.BuildMenu(it, async s =>
            {
                if (s is SortOption ss)
                {
                    if (ss == 0)
                    {
                        Sorts = 0;
                    }
                    else
                    {
                        Sorts = ss;
                    }
                    await UpdateAsync();
                }
            }, s => s.ToString().Translate() ?? "", PageAccessor.PlaylistPage.ChangeButton,
            PageAccessor.PlaylistPage.ThePage, "", "", false,  TheParent ?? (MockMainPage.Instance?.TheParent), s => Grid.SetRowSpan(s, 3),
            builder: Builder);
        });

        // Unlike sorts, filters combine. Picking a non-zero flag toggles it with XOR, and picking
        // the zero value clears them all. For example, from None, picking IsMovie gives IsMovie;
        // picking IsMovie again gives None.
        ShowFiltersCommand = new SimpleCommand(async _ =>
        {
            var it = Enum.GetValues(typeof(FilterOption)).Cast<FilterOption>().Select(c => (object)c).ToArray();
            XamarinExtension.BuildMenu(it, async s =>
            {
                if (s is FilterOption ss)
                {
                    if (ss == 0)
                    {
                        Filters = 0;
                    }
                    else
                    {
                        Filters ^= ss;
                    }
                    await UpdateAsync();
                }
            }, s => s.ToString().Translate() ?? "", PageAccessor.PlaylistPage.ChangeButton,
            PageAccessor.PlaylistPage.ThePage, "", "", false,  TheParent ?? (MockMainPage.Instance?.TheParent), s => Grid.SetRowSpan(s, 3),
            builder: Builder);
        });

        // Offers the loaded playlists by their translated Key. When Playlists is null or empty, no
        // menu opens.
        CurrentPlaylistCommand = new SimpleCommand(async _ =>
        {
            if (Playlists.IsNotEmptyItems())
            {
                var it = Playlists.ToArray();
                XamarinExtension.BuildMenu(it, async s =>
                {

                    CurrentPlaylist = s;
                    await UpdateAsync();
                }, s => s.Key.Translate().ToString() ?? "", PageAccessor?.PlaylistPage?.ChangeButton,
                PageAccessor?.PlaylistPage?.ThePage, "", "", false,  TheParent ?? (MockMainPage.Instance?.TheParent), 
                e => Grid.SetRowSpan(e, 3),
                builder: Builder);
            }

        });
    }
    public UIElementCollection TheParent { get; set; }

    string _itemPlaylistType;
    public string PlaylistType
    {
        get => _itemPlaylistType;
        set => Set(nameof(PlaylistType), ref _itemPlaylistType, value);
    }

    IDGroup myVar;
    public IDGroup CurrentPlaylist { get => myVar; set => Set(nameof(CurrentPlaylist), ref myVar, value); }

    IDGroup[] myVars;
    public IDGroup[] Playlists { get => myVars; set => Set(nameof(Playlists), ref myVars, value); }

    object _item;
    public object SelectedItem
    {
        get => _item;
        set => Set(nameof(SelectedItem), ref _item, value);
    }

    FilterOption _filter;
    public FilterOption Filters
    {
        get => _filter;
        set => Set(nameof(Filters), ref _filter, value);
    }

    SortOption _sortOption;
    public SortOption Sorts
    {
        get => _sortOption;
        set => Set(nameof(Sorts), ref _sortOption, value);
    }

    string _backdrop;
    public string Backdrop { get => _backdrop; set => Set(nameof(Backdrop), ref _backdrop, value); }
    ObservableCollection<IItem> _peoples;
    public ObservableCollection<IItem> Items
    {
        get => _peoples;
        set => Set(nameof(Items), ref _peoples, value);
    }
    public INavigation Navigation { get; }

    public ICustomEvent CustomEvent { get; }

    public IPageAccessor PageAccessor => _pageAccessor;

    /// <summary>
    /// This cache is static, so it is shared by every instance and keyed by PlaylistType. A list is
    /// stored only when it is non-empty, so an empty answer is fetched again on the next load.
    /// </summary>
    public static Dictionary<string, IDGroup[]> _memCache = new();
    public override async Task LoadAsync()
    {

        try
        {
            using (CustomEvent.StartOp("PlaylistPageViewModel_LoadAsync"))
            {
                IsBusy = true;
                // Only these three types fetch playlists. "Source" and "SourceGroup" rely on a
                // CurrentPlaylist that was set before LoadAsync runs, and any other type loads
                // nothing.
                if (PlaylistType == "Movies" || PlaylistType == "Series" || PlaylistType == "Production")
                {
                    var key = PlaylistType ?? "";
                    IDGroup[] list = null;
                    if (_memCache.ContainsKey(key))
                    {
                        list = _memCache[key];
                    }
                    else
                    {
                        list = await sPIMDbService.GetPlaylistsAsync(appSettings.UserID, appSettings.ProfileID, PlaylistType);
                        if (list.IsNotEmptyItems())
                        {
                            _memCache[key] = list;
                        }
                    }
                    // For productions, one fixed key is preferred as the starting playlist, and
                    // the first one is used when it is absent. With a null list, CurrentPlaylist
                    // becomes null and UpdateAsync does nothing.
                    if (PlaylistType == "Production")
                    {
                        var disney = list?.FirstOrDefault(c => c.Key == "Walt Disney Pictures");
                        if (disney != null)
                        {
                            CurrentPlaylist = disney;
                        }
                        else
                        {
                            CurrentPlaylist = list?.FirstOrDefault();
                        }
                    }
                    else
                    {
                        CurrentPlaylist = list?.FirstOrDefault();
                    }
                    Playlists = list;
                    await UpdateAsync();
                }

                if (PlaylistType == "Source")
                {
                    // A single source shows only the playlist it was given, so the menu lists just
                    // that one.
                    Playlists = new[] { CurrentPlaylist };
                    await UpdateAsync();
                }

                if(PlaylistType == "SourceGroup")
                {
                    await UpdateAsync();
                }
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Resolved from the IOC container on every read, and cast to the in-memory store type.
    /// </summary>
    InMemoryIMDbMovieBasicStore _basicStore
    {
        get
        {
            return IOC.Container.GetInstance<IIMDbIItemStore<IMovieBasic>>() as InMemoryIMDbMovieBasicStore;
        }
    }

    async Task UpdateAsync()
    {
        try
        {
            if (CurrentPlaylist != null)
            {
                // The movie and series filters read IsTVShow from the basic store. All ids of the
                // playlist are loaded into it first, so that TryRequestItem below can find them.
                if (Filters.HasFlag(FilterOption.IsMovie) || Filters.HasFlag(FilterOption.IsSeries))
                {
                    await _basicStore.UpdateAllAsync(CurrentPlaylist?.Value.Split(','));
                }

                // A set filter keeps an id when any selected flag matches: high-speed, then
                // ScorpioPlus, then movie or series. The chain only reaches the next check when
                // the one before it fails. An id with no match, or with no basic record under the
                // movie or series filters, becomes string.Empty.
                var ids = CurrentPlaylist?.Value.Split(',').Select(c =>
                {
                    if (Filters == FilterOption.None)
                    {
                        return c;
                    }
                    if (Filters.HasFlag(FilterOption.InHighSpeed) && theFileItemService.IsInHighSpeed(c))
                    {
                        return c;
                    }
                    else if (Filters.HasFlag(FilterOption.InScorpioPlus) && theFileItemService.IsInScorpioPlus(c))
                    {
                        return c;
                    }
                    else if (Filters.HasFlag(FilterOption.IsMovie) || Filters.HasFlag(FilterOption.IsSeries))
                    {
                        var bas = _basicStore.TryRequestItem(c);
                        if (Filters.HasFlag(FilterOption.IsMovie) && bas is not null)
                        {
                            if (bas.IsTVShow == false)
                            {
                                return c;
                            }
                        }
                        if (Filters.HasFlag(FilterOption.IsSeries) && bas is not null)
                        {
                            if (bas.IsTVShow == true)
                            {
                                return c;
                            }
                        }
                    }
                    return string.Empty;
                });

                // Keeps only the ids that pass IsNotEmptyItems, which is where the string.Empty
                // entries from the filter are expected to go.
                var its = ids.Where(c => c.IsNotEmptyItems()).ToArray();

                // A sort result replaces the order only when it comes back non-empty. Otherwise
                // the filtered order stays as it was.
                if (Sorts == SortOption.Year)
                {
                    IsBusy = true;
                    string[] sorts = await IMDbService.TrySortByAsync(its, "ByYear");
                    if (sorts.IsNotEmptyItems())
                    {
                        its = sorts;
                    }

                    IsBusy = false;
                }

                if (Sorts == SortOption.IMDb)
                {
                    IsBusy = true;
                    string[] sorts = await IMDbService.TrySortByAsync(its, "ByIMDb");
                    if (sorts.IsNotEmptyItems())
                    {
                        its = sorts;
                    }
                    IsBusy = false;
                }

                if (Sorts == SortOption.Title)
                {
                    IsBusy = true;
                    string[] sorts = await IMDbService.TrySortByAsync(its, "ByTitle");
                    if (sorts.IsNotEmptyItems())
                    {
                        its = sorts;
                    }
                    IsBusy = false;
                }

                // Only the first 30 ids of the final order are preloaded. The remaining items
                // carry just their id.
                await _basicStore.UpdateAllAsync(its.Take(30).ToArray());

                var movs = its.Select(c => new MovieBasic { IMDbId = c }).ToArray();
                // Reports the view together with the current type, filters, sort, playlist name
                // and item count. The count is the number after filtering.
                CustomEvent.TrackView(CustomPageViewNames.VideosPage, new Dictionary<string, string> { 
                    { "PlaylistType", PlaylistType},
                    { "Filters", Filters.ToString() },
                    { "Sorts", Sorts.ToString() },
                    { "PlaylistName", CurrentPlaylist?.Key },
                    { "ItemsCount", movs.Length.ToString() }
                });
                Items = new(movs);
                // Casting needs both the flag and a named device. The tunnel is started before
                // each send, and the payload is the ordered ids joined by commas. For example, ids
                // "a" and "b" give "a,b".
                if (AppGlobalSettings.CastToDevice && !string.IsNullOrEmpty(AppGlobalSettings.CurrentDevice))
                {
                    await _deviceTunnel.StartAsync();
                    await _deviceTunnel.SendAsync(AppGlobalSettings.CurrentDevice, new DeviceCommand { Command = "PlaylistPage", Payload = string.Join(",", its) }.ToJSONString());
                }

                its = null;
            }
        }
        catch (Exception e)
        {
            XamarinExtension.TrackError(e);
        }

    }
}
