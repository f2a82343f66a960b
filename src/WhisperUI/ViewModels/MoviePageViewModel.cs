/*
 * Backs a movie or TV-show detail page. LoadAsync applies the basic record and asks the detail
 * store for the full record. The store's ItemUpdated event then fills the page: seasons, progress,
 * poster and backdrop, info rows, cast, related and collection groups, the trailer lookup and the
 * file search. File searches run in the background and merge their results into Files through
 * AddFiles on the UI thread, which also rebuilds each episode's files and progress. The commands
 * open nested context menus (season, episode, file, access entry) that end in PlaybackVM play
 * calls, and watchlist changes update both the remote list and the in-memory watchlist group.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using dalnefen.ScorpioPlayer.Core;
using NewPlayback = dalnefen.ScorpioPlayer.Core.NewPlayback;
using IMDb = dalnefen.ScorpioPlayer.Core.IMDb;

namespace WhisperUI;

/// <summary>
/// Most bindable properties notify through Set, but CanPlay, Completed, TitleSpecsItem, TrailerUrl
/// and Progress are plain auto-properties. The code raises PropertyChanged for them by hand where
/// the view must see a change.
/// </summary>
public class MoviePageViewModel : ViewModelBase,IHasPictures
{
    public IPageAccessor PageAccessor { get; }
    public INavigation Navigation { get; }
    public ICustomEvent CustomEvent { get; }
    public IGoogleTV GoogleTV { get; }
    public ICastManager CastManager { get; }
    public ISettingsGroupStore SettingsGroupStore { get; }

    /// <summary>
    /// Passed to every BuildMenu call. PlaybackTrailerCommand also checks whether it is an
    /// IPlaybackHandle, so it can play in place instead of navigating.
    /// </summary>
    public IContextMenuBuilder Builder { get; set; }
    public IUIElementPresenter IUIElementPresenter { get; set; }

    /// <summary>
    /// All seven command fields are assigned in InitCommands, which the constructor runs before it
    /// stores any service. The lambdas only read the services when they execute, and by then the
    /// constructor has finished.
    /// </summary>
    public SimpleCommand PlaybackCommand;
    public SimpleCommand PlaybackTrailerCommand;
    public SimpleCommand PlaybackEpisodeCommand;
    public SimpleCommand ChangeSeasonCommand;
    public SimpleCommand MoreCommand;
    public SimpleCommand ToggleWatchlistCommand;
    public SimpleCommand FindResourceCommand;

    /// <summary>
    /// Set to true only in AddFiles, which raises the change notification itself because this
    /// property has no Set call.
    /// </summary>
    public bool CanPlay { get; set; }
    /// <summary>
    /// Key for every store query, event payload and remote call on this page, so it must be
    /// assigned before LoadAsync runs.
    /// </summary>
    public string? IMDbID { get=> _item1; set => Set(nameof(IMDbID), ref _item1, value); }
    public IDGroup? Related { get => _item3; set => Set(nameof(Related), ref _item3, value); }
    public IDGroup? BelongsToCollection { get => _item6; set => Set(nameof(BelongsToCollection), ref _item6, value); }
    public IMovieDetail? ItemDetail { get => _item2; set => Set(nameof(ItemDetail), ref _item2, value); }
    public IMovieBasic? MovieBasic { get => _basic; set => Set(nameof(MovieBasic), ref _basic, value); }
    public string? IMDbTitle { get => _title; set => Set(nameof(IMDbTitle), ref _title, value); }
    public bool IsLiked { get => _isLiked; set => Set(nameof(IsLiked), ref _isLiked, value); }
    public string? ThePoster { get => _theposter; set => Set(nameof(ThePoster), ref _theposter, value); }
    public ObservableCollection<CastItem>? PeoplesItems { get => _peoples; set => Set(nameof(PeoplesItems), ref _peoples, value); }
    public bool Completed { get; set; }
    public ObservableCollection<ActionItem>? ActionMenus { get => _actionMenus; set => Set(nameof(ActionMenus), ref _actionMenus, value); }
    /// <summary>
    /// Assigning an item runs its Action straight away. MenuSelected fires on every assignment,
    /// null included, so a view can clear the selection after each pick.
    /// </summary>
    public ActionItem? CurrentActionMenu
    {
        get => _actionMenu;
        set
        {
             Set(nameof(CurrentActionMenu), ref _actionMenu, value);
            if (value != null)
            {
                value.Action?.Invoke();
            }
            MenuSelected?.Invoke(this, EventArgs.Empty);
        }
    }

    public event EventHandler MenuSelected;


    public ObservableCollection<IInfoItem>? InfoItems { get => _infoItems; set => Set(nameof(InfoItems), ref _infoItems, value); }
    public ObservableCollection<IPictureItem>? Pictures { get => _pictures; set => Set(nameof(Pictures), ref _pictures, value); }
    /// <summary>
    /// Read by the filter in UpdatePictureSource, which flips this flag when no picture matches the
    /// current orientation.
    /// </summary>
    public bool IsPoster
    {
        get => _isPoster;
        set
        {
            Set(nameof(IsPoster), ref _isPoster, value);
        }
    }
    public bool HasTrailer { get => _hasTrailer; set => Set(nameof(HasTrailer), ref _hasTrailer, value); }
    /// <summary>
    /// Prefers the detail title and falls back to the basic title. It has no notification of its
    /// own.
    /// </summary>
    public string? Title => ItemDetail?.Title ?? MovieBasic?.Title;
    public IPictureItem? CurrentItem { get => _currentItem; set => Set(nameof(CurrentItem), ref _currentItem, value); }
    public ObservableCollection<TheFile> Files { get => _files; set => Set(nameof(Files), ref _files, value); }
    /// <summary>
    /// The slice of Files for the current season, or for the current season and episode when
    /// CurrentEpisode is set. It is recomputed in the detail handler, after a season pick and in
    /// the CurrentEpisode setter, but not when AddFiles appends new files.
    /// </summary>
    public TheFile[]? CurrentFiles { get => _curentFiles; set => Set(nameof(CurrentFiles), ref _curentFiles, value); }
    /// <summary>
    /// Resolved from the container when the view model is built. It turns trailer URLs into proxy
    /// links and plays the chosen file entries.
    /// </summary>
    private PlaybackButtonControlViewModel PlaybackVM = IOC.Container.GetInstance<PlaybackButtonControlViewModel>();
    public ObservableCollection<object> Items = new ObservableCollection<object>();
    public bool CanSwitch => Pictures.Where(c => !IsPoster).Count() > 0;

    /// <summary>
    /// Yields label/value rows lazily and nothing at all while ItemDetail is null. The order is
    /// original title, genres, directors, writers, sizes, release year and runtime, and each row
    /// appears only when its source has data. Genre and director names go through the translator.
    /// Genres are joined with commas and the other multi-value rows with new lines. The detail
    /// handler enumerates this once to build InfoItems, so the size row reflects only the files
    /// known at that moment.
    /// </summary>
    public IEnumerable<IInfoItem> GetInfos()
    {
        if (ItemDetail == null)
        {
            yield break;
        }
        if (ItemDetail.OriginalTitle.IsNotEmptyItems())
        {
            yield return new InfoItem
            {
                Key = _localTranslator.Translate("IXREVIK_Code_OriginalTitle"),
                Value = ItemDetail?.OriginalTitle
            };
        }
        var genres = MovieBasic?.Genres;
        if (genres != null && genres.Length != 0)
        {
            yield return new InfoItem
            {
                Key = _localTranslator.Translate("IXREVIK_Code_Genres"),
                Value = string.Join(",", genres.Select(c => _localTranslator.Translate(c)))
            };
        }
        var directors = MovieBasic?.Directors;
        if (directors != null && directors.Length != 0)
        {
            yield return new InfoItem
            {
                Key = _localTranslator.Translate("IXREVIK_Code_Directors"),
                Value = string.Join(Environment.NewLine, directors.Select(c => _localTranslator.Translate(c)))
            };
        }
        // Writers are the cast entries whose CharacterOrRole is exactly "writer"; the comparison
        // is ordinal and case-sensitive.
        var writers = ItemDetail?.Casts?.Where(c => c.CharacterOrRole == "writer")?.Select(c => c.Name)?.ToArray();
        if (writers != null && writers.Length != 0)
        {
            yield return new InfoItem
            {
                Key = _localTranslator.Translate("IXREVIK_Code_Writers"),
                Value = string.Join(Environment.NewLine, writers)
            };
        }
        // Gets each file's quality label from the converter registered under this name. A missing
        // label becomes an empty string, so two files always give two lines.
        Func<TheFile, string?> qualityText = a => FuncConverter.Converters["TheFileQualityTextConverter"].Convert(a, null, null, null)?.ToString();
        var sizes = Files?.Select(c => qualityText(c) ?? "").ToArray();
        if (sizes != null && sizes.Length != 0)
        {
            yield return new InfoItem
            {
                Key = _localTranslator.Translate("IXREVIK_Code_Size"),
                Value = string.Join(Environment.NewLine, sizes)
            };
        }
        if (ItemDetail?.StartYear.HasValue == true)
        {
            if (ItemDetail.StartYear.HasValue)
            {
                yield return new InfoItem
                {
                    Key = _localTranslator.Translate("IXREVIK_Code_Released"),
                    Value = ItemDetail.StartYear.Value.ToString()
                };
            }
        }
        if (ItemDetail?.RuntimeMinutes.HasValue == true)
        {
            if (ItemDetail.RuntimeMinutes.HasValue)
            {
                // The runtime prints as whole minutes with a "min" suffix; a value of 125 shows as
                // "125min".
                yield return new InfoItem
                {
                    Key = _localTranslator.Translate("IXREVIK_Code_Runtime"),
                    Value = $"{ItemDetail.RuntimeMinutes}min"
                };
            }
        }
    }

    /// <summary>
    /// Starts as an empty collection and is only appended to, through AddFiles, which skips names
    /// already present.
    /// </summary>
    ObservableCollection<TheFile> _files = new ObservableCollection<TheFile>();
    private readonly IIMDbIItemStore<IMovieBasic> _basicCache;
    private readonly IIMDbIItemStore<IMovieDetail> _detailCache;
    private readonly ISPIMDbService _sPIMDbService;
    private readonly IMovieLocalizer _movieLocalizer;
    private readonly IYoutuTubeVideoExtractor youtuTubeVideoExtractor;
    private readonly ITheFileItemService theFileItemService;
    private readonly IDeviceTunnel _deviceTunnel;
    private readonly IUserActionService userActionService;
    private readonly IWatchProvider watchProvider;
    private readonly IAppSettings _appSettings;
    private readonly IInstantDebridService instantDebridService;
    private readonly IMemCacheIDGroup _memCacheIDGroup;
    private readonly IGlobalLoading _globalLoading;
    private readonly IIOCProvider _iocProvider;
    private readonly IFeatureFlagProvider _featureFlagProvider;
    private readonly ILocalTranslator _localTranslator;
    private readonly IPlatformDetector _platformDetector;
    private readonly IDeviceSettings _deviceSettings;
    private readonly INativeHandlersAccessor _nativeHandlersAccessor;
    private readonly IIXREVIKHostProvider _hostProvider;
    private IAutoPlayNextService _autoPlayNextService;
    private readonly IMediaPlayerManager _mediaPlayerManager;
    /// <summary>
    /// Set once FindTheFilesAsync sees an active membership with Type of at least 999. Nothing in
    /// this class clears it.
    /// </summary>
    bool _supreme;
    public bool IsSupreme => _supreme;
    public TitleSpecs? TitleSpecsItem { get; set; }
    private WatchProviderItem[]? _wp1;
    public WatchProviderItem[]?  WatchProviderItems
    {
        get => _wp1;
        set
        {
            Set(nameof(WatchProviderItems), ref _wp1, value);
        }
    }
    /// <summary>
    /// Stores the services and subscribes to three events: detail store updates, global loading
    /// changes and watchlist changes. From then on those handlers drive most of the page's state.
    /// </summary>
    public MoviePageViewModel(IPageAccessor pageAccessor, IIMDbIItemStore<IMovieDetail> detailCache, IIMDbIItemStore<IMovieBasic> basicCache, ISPIMDbService sPIMDbService,
        INavigation navigation, ICustomEvent customEvent, IMovieLocalizer movieLocalizer, IYoutuTubeVideoExtractor youtuTubeVideoExtractor, ITheFileItemService theFileItemService,
        IDeviceTunnel deviceTunnel, IGoogleTV googleTV, ICastManager castManager, IPlatformDetector platformDetector,  IDeviceSettings deviceSettings, INativeHandlersAccessor nativeHandlersAccessor, IUserActionService userActionService, IInstantDebridService instantDebridService, 
        IIOCProvider iocProvider, IIXREVIKHostProvider hostProvider, ILocalTranslator localTranslator, IFeatureFlagProvider featureFlagProvider, IMediaPlayerManager mediaPlayerManager, IAutoPlayNextService autoPlayNextService, IWatchProvider watchProvider, IAppSettings appSettings, IMemCacheIDGroup memCacheIDGroup, IGlobalLoading globalLoading, ISettingsGroupStore settingsGroupStore)
    {
        InitCommands();
        PageAccessor = pageAccessor;
        _basicCache = basicCache;
        _autoPlayNextService = autoPlayNextService;
        _iocProvider = iocProvider;
        _hostProvider = hostProvider;
        _nativeHandlersAccessor = nativeHandlersAccessor;
        _detailCache = detailCache;
        _mediaPlayerManager = mediaPlayerManager;
        _sPIMDbService = sPIMDbService;
        _localTranslator = localTranslator;
        _platformDetector = platformDetector;
        _deviceSettings = deviceSettings;
        _featureFlagProvider = featureFlagProvider;
        Navigation = navigation;
        CustomEvent = customEvent;
        _movieLocalizer = movieLocalizer;
        this.youtuTubeVideoExtractor = youtuTubeVideoExtractor;
        this.theFileItemService = theFileItemService;
        _deviceTunnel = deviceTunnel;
        this.instantDebridService = instantDebridService;
        GoogleTV = googleTV;
        CastManager = castManager;
        this.userActionService = userActionService;
        this.watchProvider = watchProvider;
        _appSettings = appSettings;
        _memCacheIDGroup = memCacheIDGroup;
        _globalLoading = globalLoading;
        SettingsGroupStore = settingsGroupStore;
        _detailCache.ItemUpdated += _detailCache_ItemUpdated;
        _globalLoading.IsBusyChanged += _globalLoading_IsBusyChanged;
        this.userActionService.WatchlistChanged += UserActionService_WatchlistChanged;
    }

    /// <summary>
    /// Reacts only to changes for the title on this page; watchlist changes for other ids leave
    /// IsLiked untouched.
    /// </summary>
    private void UserActionService_WatchlistChanged(object? sender, (string imdbId, bool value) e)
    {
        if (e.imdbId == IMDbID)
        {
            IsLiked = e.value;
        }
    }

    /// <summary>
    /// Copies the global busy flag into this page's IsBusy through RunAtUI, so the bound property
    /// is set on the UI thread.
    /// </summary>
    private void _globalLoading_IsBusyChanged(object? sender, EventArgs e)
    {
        RunAtUI(() =>
        {
            IsBusy = _globalLoading.IsBusy;
        });
    }

    /// <summary>
    /// Host used to build the per-user file endpoint in FindTheFilesAsync.
    /// </summary>
    private string? host => "files.example";
    private string? userId => _appSettings.UserID;

    bool isBusyTheFiles;
    /// <summary>
    /// Filled by the background lookups in LoadAsync and in the detail handler. HasTrailer is the
    /// notified property the view binds to.
    /// </summary>
    public string? TrailerUrl { get; set; }
    /// <summary>
    /// Populates the page from the first non-null detail record. The order matters. Progress is
    /// awaited and ItemDetail is assigned before UpdateProgressAndEpisodeFiles, TryShuffleBackdrop,
    /// GetInfos, UpdatePictureSource and UpdateTheFilesForCurrentSeason, because those read
    /// ItemDetail or Progress. If any step throws, the rest is skipped, but the finally block still
    /// clears IsBusy.
    /// </summary>
    private async void _detailCache_ItemUpdated(object sender, NewPlayback.TypedEventArgs<IMovieDetail> e)
    {
        try
        {
            IsBusy = true;
            using (CustomEvent.StartOp("MoviePageViewModel_DetailUpdated"))
            {
                var detail = e.Value;
                // Once ItemDetail has been set, later ItemUpdated events pass through without
                // changing anything.
                if (ItemDetail == null && detail != null)
                {
                    int? lastSeason = null;
                    if (detail.Seasons?.IsNotEmptyItems() == true)
                    {
                        // Stamps every season and episode with this page's id, so later handlers
                        // can trace an episode back to its title.
                        foreach (var s in detail.Seasons)
                        {
                            s.IMDbID = IMDbID;
                            if (s.Episodes?.IsNotEmptyItems() == true)
                            {
                                foreach (var episode in s.Episodes)
                                {
                                    episode.ParentIMDbID = IMDbID;
                                }
                            }
                        }
                    }

                    // At this point Item still holds its earlier value, so Apply is called again
                    // once Extension1 has been parsed into Item below.
                    TitleSpecsItem = TitleSpecs.TryCreate(TitleSpecsItem, _basic, detail);
                    TitleSpecsItem?.Apply(Item?.Actors, Item?.Awards, Item?.BoxOffice);
                    RaisePropertyChanged(nameof(TitleSpecsItem));

                    // Awaited before ItemDetail is assigned. The result feeds lastSeason, the
                    // per-episode progress and the progress prefix in file menu labels.
                    var progress = await _sPIMDbService.GetMyProgressAsync(_appSettings.UserID, _appSettings.ProfileID, detail.IMDbId);
                    Progress = progress;
                    RaisePropertyChanged(nameof(Progress));
                    _movieLocalizer?.Localize(detail);

                    // Extension1 carries a JSON object that is parsed into IMDb.IMDb, with the
                    // title copied over from the detail record.
                    var i = detail.Extension1?.FromJSONObject<IMDb.IMDb>();
                    if(i != null)
                    {
                        i.Title = detail.Title;
                    }
                    Item = i;
                    TitleSpecsItem?.Apply(Item?.Actors, Item?.Awards, Item?.BoxOffice);
                    RaisePropertyChanged(nameof(TitleSpecsItem));
                    // Assigned only after Progress and Item are ready, so the methods called below
                    // read a fully prepared record.
                    ItemDetail = detail;


                    // Runs only when the feature flag is on and no trailer is known yet. It is not
                    // awaited. The background task tries the URL endpoint first and falls back to
                    // the extractor on detail.Videos, then sets HasTrailer on the UI thread.
                    if (TrailerUrl.IsEmptyItems() && _featureFlagProvider.HasFeatureFlag("CanPlayTrailer"))
                    {
                        Task.Run(async () =>
                        {
                            var trailerUrl = await $"https://media.example/cdn/Drive/tls/{IMDbID}.mp4?redirect=false&preferHighSpped=false".GetUrlStringAsync();
                            if (trailerUrl.IsNotEmptyItems())
                            {
                                TrailerUrl = trailerUrl;
                            }
                            if (TrailerUrl.IsEmptyItems() && detail.Videos.IsNotEmptyItems())
                            {
                                var url = await youtuTubeVideoExtractor.GetTrailerUrlAsync(detail.Videos);
                                TrailerUrl = url;
                            }

                            RunAtUI(() =>
                            {
                                HasTrailer = TrailerUrl.IsNotEmptyItems();
                                // A review is requested only when the play counter exactly equals
                                // the threshold. With a threshold of 3, a count of 3 asks once,
                                // and counts of 2 or 4 do not.
                                if (HasTrailer && _deviceSettings.TrailerPlayed == _deviceSettings.TrailerPlayedReview)
                                {
                                    _deviceSettings.RequestReview();
                                }
                            });
                        });
                    }

                    // Must run before the current season is chosen, because it also drops season 0
                    // from detail.Seasons, so season 0 can never become CurrentSeason.
                    UpdateProgressAndEpisodeFiles(detail);

                    // Picks a random picture as the backdrop and falls back to the detail picture
                    // when none has a URL.
                    TryShuffleBackdrop();
                    if (Backdrop.IsEmptyItems())
                    {
                        Backdrop = ItemDetail.PictureUrl;
                    }

                    // Takes the most recently updated progress entry with a positive season.
                    // Entries for season 1 updated at t=5 and season 3 updated at t=9 give 3.
                    lastSeason = progress?.OrderByDescending(c => c.UpdatedAt)?.FirstOrDefault(c => c.Season > 0)?.Season;
                    // lastSeason is nullable, and the comparison is false when it is null, so the
                    // next step is skipped when there is no progress.
                    if (lastSeason > 0)
                    {
                        CurrentSeason = detail.Seasons?.Where(c => c.Season == lastSeason)?.FirstOrDefault();
                    }
                    if (CurrentSeason == null)
                    {
                        // Sorting by season descending and then taking the last item yields the
                        // lowest season; seasons 1, 2 and 3 give season 1.
                        CurrentSeason = detail.Seasons?.OrderByDescending(c => c.Season).LastOrDefault();
                    }

                    // The season's own poster wins. Otherwise the detail picture is used, but only
                    // when no poster is set yet.
                    if (CurrentSeason?.PosterUrl is string s1 && s1.IsNotEmptyItems())
                    {
                        Poster = s1;
                    }
                    else
                    {
                        if (Poster.IsEmptyItems())
                        {
                            Poster = detail.PictureUrl;
                        }
                    }
                    // Built once here from the files known at this point; later AddFiles calls do
                    // not rebuild these rows.
                    InfoItems = new ObservableCollection<IInfoItem>(GetInfos());

                    UpdatePictureSource();

                    // The key is the translated "similar to" label plus " - " and the title; the
                    // value is the related ids joined with commas.
                    if (detail.RelatedIMDbIds.IsNotEmptyItems())
                    {
                        Related = new IDGroup
                        {
                            Key = $"{_localTranslator.Translate("IXREVIK_Code_SimilarTo")}" + " - " + ItemDetail?.Title!,
                            Value = string.Join(",", detail.RelatedIMDbIds)
                        };
                    }
                    if (detail.Collection != null)
                    {
                        BelongsToCollection = new IDGroup
                        {
                            Key = detail.Collection.Name ?? "",
                            Value = string.Join(",", detail.Collection.IMDbs),
                            Payload = detail.Collection
                        };
                    }
                    if (detail.Casts.IsNotEmptyItems())
                    {
                        // Directors come first (true sorts before false in descending order).
                        // Within each group, entries whose poster URL contains "douban" go after
                        // the others.
                        PeoplesItems = new ObservableCollection<CastItem>(detail.Casts.OrderByDescending(c => c.CharacterOrRole == "director").ThenBy(c => c.Poster?.Contains("douban") == true));
                    }

                    // For shows, the shown files are narrowed to the current season; for titles
                    // without seasons, every file is shown.
                    if (CurrentSeason != null)
                    {

                        CurrentFiles = this.Files?.Where(c => c.Season == CurrentSeason.Season).ToArray();
                    }
                    else
                    {
                        CurrentFiles = this.Files?.ToArray();
                    }

                    // Starts the background file search for the current season without waiting for
                    // it.
                    UpdateTheFilesForCurrentSeason();

                    // Passing null makes UpdateActionMenusAsync ask the service for the watchlist
                    // status.
                    await UpdateActionMenusAsync(null);
                    RaisePropertyChanged(nameof(Completed));
                }
            }
        }
        catch (Exception ex)
        {

        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Files come from one of two queries. Active members with Type 999 or higher query with their
    /// user id. When that query is not made, or returns nothing, the per-user endpoint is queried
    /// with the current season. Found files are merged through AddFiles, and one badge is built for
    /// each service that holds any of the files. The badges are appended to detail.WatchProviders,
    /// which is always pushed to WatchProviderItems on the UI thread, even when no files were
    /// found.
    /// </summary>
    private async Task FindTheFilesAsync(IMovieDetail detail)
    {
        TheFile[]? files = null;
        var memberships = await SPIMDbService.GetCachedMyMembershipsAsync(_appSettings.UserID);
        // For example, an active membership of Type 999 qualifies, while an inactive one of Type
        // 1000 does not.
        if (memberships != null && memberships.Any(c => c.Type >= 999 && c.IsActive))
        {
            _supreme = true;
            RaisePropertyChanged(nameof(IsSupreme));
            files = await watchProvider.GetFilesAsync(detail.IMDbId, null, "&uid=" + _appSettings.UserID, CurrentSeason?.Season);
        }
        if (!files.IsNotEmptyItems())
        {
            var myFiles = new List<TheFile>();
            var userFiles = await watchProvider.GetFilesAsync(detail.IMDbId, $"http://{host}/api/users/{userId}", "", CurrentSeason?.Season);
            if (userFiles.IsNotEmptyItems())
            {
                myFiles.AddRange(userFiles);
            }
            if (myFiles.IsNotEmptyItems())
            {
                files = myFiles.ToArray();
            }
        }

        if (files.IsNotEmptyItems())
        {
            AddFiles(files);
            // Each flag is true when at least one file's id is known to that service, and each
            // true flag adds one badge whose logo lives under the default CDN path.
            var inScorpioPlus = files.Any(c => theFileItemService.IsInScorpioPlus(c.IMDbID));
            var inHighSpeed = files.Any(c => theFileItemService.IsInHighSpeed(c.IMDbID));
            var inChromecast = files.Any(c => theFileItemService.IsInChromecast(c.IMDbID));
            var providers = new List<WatchProviderItem>();
            if (inScorpioPlus)
            {
                providers.Add(new WatchProviderItem
                {
                    DisplayPriority = 0,
                    MyProperty = _hostProvider.DefaultCDN + "/dl/img/wp/scorpioplus.png",
                    LogoUrl = _hostProvider.DefaultCDN + "/dl/img/wp/scorpioplus.png",
                    WatchType = "Rent",
                    ProviderName = "SCORPIO+"
                });
            }
            if (inHighSpeed)
            {
                providers.Add(new WatchProviderItem
                {
                    DisplayPriority = 0,
                    MyProperty = _hostProvider.DefaultCDN + "/dl/img/wp/onedrive.png",
                    LogoUrl = _hostProvider.DefaultCDN + "/dl/img/wp/onedrive.png",
                    WatchType = "Rent",
                    ProviderName = "SKYDRIVE"
                });
            }
            if (inChromecast)
            {
                providers.Add(new WatchProviderItem
                {
                    DisplayPriority = 0,
                    MyProperty = _hostProvider.DefaultCDN + "/dl/img/wp/chromecast.png",
                    LogoUrl = _hostProvider.DefaultCDN + "/dl/img/wp/chromecast.png",
                    WatchType = "Rent",
                    ProviderName = "Chromecast"
                });
            }
            if (providers.IsNotEmptyItems())
            {
                // A null provider list counts as empty, so the new badges become the whole list.
                detail.WatchProviders = (detail.WatchProviders ?? new WatchProviderItem[0]).Concat(providers).ToArray();
            }
        }

        RunAtUI(() =>
        {
            WatchProviderItems = detail.WatchProviders;
        });
    }

    /// <summary>
    /// Marks IsBusyTheFiles and every episode of the season current at call time as busy, then
    /// searches in the background. The indexed search runs first, followed by an optional instant
    /// lookup that is unscoped for movies and scoped to the season for shows. For shows it also
    /// registers the two native handlers that search a season or an episode on request.
    /// </summary>
    private void UpdateTheFilesForCurrentSeason()
    {
        IsBusyTheFiles = true;
        // The busy tokens are collected before the task starts, so they belong to the season
        // chosen at this moment even if the user switches seasons meanwhile.
        var disposables = CurrentSeason?.Episodes?.Select(c => c.MakeBusy())?.ToList();
        Task.Run(async () =>
        {
            await FindTheFilesAsync(ItemDetail);
            if (MovieBasic?.IsTVShow != true)
            {
                var de = await instantDebridService.GetSettingsAsync();
                // The instant lookup needs both settings switched on, and either no files yet or
                // the setting that asks to check even when indexed files exist.
                if (de.UseIXREVIK && de.CheckWhenInDetailsPage && (Files.IsEmptyItems() || de.CheckWhenEvenHaveIndexedFile))
                {
                    var results = await instantDebridService.GetTheFilesAsync(IMDbID, new InstantDebridConfig
                    {
                        UseHostedJackett = de.UseHostedJackett,
                        UseHostedResources = de.UseHostedResources,
                        UseHostedSonarr = de.UseHostedSonarr,
                        UseHostedRadarr = de.UseHostedRadarr
                    });
                    if (results.IsNotEmptyItems())
                    {
                        AddFiles(results);
                    }
                }
            }
            else
            {
                // The season handler sets EpisodeIndex to 0 before running FindResourceCommand, so
                // the request carries the season with episode 0. It only acts when the selected
                // item's RuntimeObj is an IExecutable and the payload is a string dictionary
                // holding an "Episode" JSON value, and it brackets the work with the executable's
                // Begin and End.
                _nativeHandlersAccessor.NativeHandlers["ResourcesFindSeason"] = async c =>
                {
                    _deviceSettings.TryVibration();
                    if (c?.SelectedItem?.RuntimeObj is IExecutable executable && c.Payload is Dictionary<string, string> payload)
                    {
                        executable.Begin?.Invoke();
                        var episodeJson = payload.GetStringValueByKey("Episode");
                        if (episodeJson.IsNotEmptyItems())
                        {
                            var episode = episodeJson.FromJSONObject<EpisodeItem>();
                            episode.EpisodeIndex = 0;
                            FindResourceCommand.Execute(episode);
                        }
                        executable.End?.Invoke();
                    }
                    return null;
                };
                // Same as the season handler, except the episode index from the payload is kept,
                // so the search targets that single episode.
                _nativeHandlersAccessor.NativeHandlers["ResourcesFindEpisode"] = async c =>
                {
                    _deviceSettings.TryVibration();
                    if (c?.SelectedItem?.RuntimeObj is IExecutable executable && c.Payload is Dictionary<string, string> payload)
                    {
                        executable.Begin?.Invoke();
                        var episodeJson = payload.GetStringValueByKey("Episode");
                        if (episodeJson.IsNotEmptyItems())
                        {
                            var episode = episodeJson.FromJSONObject<EpisodeItem>();
                            FindResourceCommand.Execute(episode);
                        }
                        executable.End?.Invoke();
                    }
                    return null;
                };
                var de = await instantDebridService.GetSettingsAsync();
                // Counts only files of the current season, or all files when no season is
                // selected, when deciding whether anything indexed exists.
                if (de.UseIXREVIK && de.CheckWhenInDetailsPage &&
                    (Files.Where(c => CurrentSeason == null || c.Season == CurrentSeason?.Season).IsEmptyItems() || de.CheckWhenEvenHaveIndexedFile))
                {
                    var results = await instantDebridService.GetTheFilesAsync(IMDbID, new InstantDebridConfig
                    {
                        UseHostedJackett = de.UseHostedJackett,
                        UseHostedResources = de.UseHostedResources,
                        UseHostedSonarr = de.UseHostedSonarr,
                        UseHostedRadarr = de.UseHostedRadarr,
                        Season = CurrentSeason?.Season ?? 0
                    });
                    if (results.IsNotEmptyItems())
                    {
                        AddFiles(results);
                    }
                }
            }
        }).ContinueWith(c =>
        {
            // Runs once the background work finishes, whether it succeeded or faulted, so the
            // files busy flag and the per-episode busy tokens are released either way.
            IsBusyTheFiles = false;
            disposables?.ForEach(d => d.Dispose());
        });
    }

    /// <summary>
    /// Invoked by MoreCommand after the event is tracked.
    /// </summary>
    public Action MoreCallback { get; set; }

    /// <summary>
    /// Applies only the first basic record whose id matches IMDbID. It localizes the record,
    /// updates the title specs and sets IMDbTitle and TagLineOrPlot. Poster and Backdrop are filled
    /// only when still empty, and ThePoster is set to the backdrop when one exists, otherwise to
    /// the poster.
    /// </summary>
    private void Basic_cache_ItemUpdated(NewPlayback.TypedEventArgs<IMovieBasic> e)
    {
        var basic = e.Value;
        if (MovieBasic == null && basic != null && basic.IMDbId == IMDbID)
        {
            _movieLocalizer?.Localize(basic);
            MovieBasic = basic;
            TitleSpecsItem = TitleSpecs.TryCreate(TitleSpecsItem, basic, ItemDetail);
            TitleSpecsItem?.Apply(Item?.Actors, Item?.Awards, Item?.BoxOffice);
            RaisePropertyChanged(nameof(TitleSpecsItem));
            RaisePropertyChanged(nameof(MovieBasic));
            if (MovieBasic?.Title is string title)
            {
                IMDbTitle = title;
                // SelectText receives the first sentence of the tag line and then the first
                // sentence of the plot, in that order.
                TagLineOrPlot = TagLineOrPlot.SelectText(new[]
                {
                    MovieBasic?.TagLine.TakeFirstSentence(),
                    MovieBasic.Plot?.TakeFirstSentence()
                });
            }
            var current = MovieBasic;
            if (current != null)
            {
                if (Poster.IsEmptyItems() && current.PosterUrl.IsNotEmptyItems())
                {
                    Poster = current.PosterUrl;
                }
                if (Backdrop.IsEmptyItems() && current.PictureUrl.IsNotEmptyItems())
                {
                    Backdrop = current.PictureUrl;
                }
            }
            ThePoster = Backdrop ?? Poster;
        }
    }

    private void InitCommands()
    {
        ChangeSeasonCommand = new SimpleCommand(async _ =>
        {
            // RateLimitor.CanEnter gates the command by key with a one-second window; when it
            // refuses, the command returns without doing anything.
            if (!RateLimitor.CanEnter("MoviePageViewModelChangeSeasonCommand", TimeSpan.FromSeconds(1)))
            {
                return;
            }
            this.CustomEvent.TrackEvent(CustomEventNames.MovieDetailPageChangeSeasonPicking, new Dictionary<string, string>
            {
                ["IMDbId"] = IMDbID
            });
            // Offers the seasons in ascending order, anchored on the season button. A pick sets
            // CurrentSeason and starts a new file search, switches to the season poster (or the
            // detail poster), reshuffles the backdrop and narrows CurrentFiles to the files
            // already known for that season.
            this.BuildMenu(ItemDetail.Seasons.OrderBy(c => c.Season).ToArray(), async s =>
            {
                this.CustomEvent.TrackEvent(CustomEventNames.MovieDetailPageSeasonPicked, new Dictionary<string, string>
                {
                    ["IMDbId"] = IMDbID,
                    ["Season"] = s.Season.ToString()
                });
                CurrentSeason = s;
                UpdateTheFilesForCurrentSeason();
                if (CurrentSeason?.PosterUrl is string s1 && s1.IsNotEmptyItems())
                {
                    Poster = s1;
                }
                else
                {
                    Poster = ItemDetail?.PosterUrl;
                }
                TryShuffleBackdrop();
                if (CurrentSeason != null)
                {
                    CurrentFiles = Files?.Where(c => c.Season == CurrentSeason.Season).ToArray();
                }
            }, c =>
            {
                // The label is passed through the translator as "Season N", for example "Season
                // 2".
                return _localTranslator.Translate($"Season {c.Season}");
            }, this.PageAccessor.CurrentMovieDetailPage.SeasonButton, this.PageAccessor.CurrentMovieDetailPage.ThePage, "", "", false, MovieDetailPage.Instance?.TheModalParent, rightTapped: true, showOnClick: true, Builder: Builder, IUIElementPresenter: IUIElementPresenter);
        });

        MoreCommand = new SimpleCommand(async _ =>
        {
            this.CustomEvent.TrackEvent(CustomEventNames.MovieDetailPageMoreInfo, new Dictionary<string, string>
            {
                ["IMDbId"] = IMDbID
            });
            MoreCallback?.Invoke();
        });

        // Looks up instant resources for one episode, or for a season when EpisodeIndex is 0. Only
        // EpisodeItem payloads do anything. Found files are merged through AddFiles, and a
        // CurrentSeason change is raised so the episode list refreshes.
        FindResourceCommand = new SimpleCommand(async payload =>
        {
            try
            {
                IsBusyTheFiles = true;
                if (payload is EpisodeItem episode)
                {
                    if (episode != null && IMDbID != null)
                    {
                        // An episode parsed from a native handler payload is a new object. The
                        // lookup swaps in the bound instance with the same season and index, so
                        // MakeBusy shows on the item the view displays.
                        var episode1 = CurrentSeason?.Episodes?.FirstOrDefault(c => c.EpisodeIndex == episode.EpisodeIndex && c.Season == episode.Season);
                        if (episode1 != null && episode1 != episode)
                        {
                            episode = episode1;
                        }
                        using (var d = episode.MakeBusy())
                        {
                            var de = await instantDebridService.GetSettingsAsync();
                            if (de.UseIXREVIK)
                            {
                                CustomEvent.TrackEvent(CustomEventNames.MovieDetailPageClickResourcesEpisode, new Dictionary<string, string>
                                {
                                    ["IMDbId"] = IMDbID,
                                    ["Episode"] = episode.EpisodeIndex.ToString(),
                                    ["Season"] = episode.Season.ToString()
                                });
                                var results = await instantDebridService.GetTheFilesAsync(IMDbID, new InstantDebridConfig
                                {
                                    UseHostedJackett = de.UseHostedJackett,
                                    UseHostedResources = de.UseHostedResources,
                                    UseHostedSonarr = de.UseHostedSonarr,
                                    UseHostedRadarr = de.UseHostedRadarr,
                                    Season = episode.Season,
                                    Episode = episode.EpisodeIndex
                                });

                                if (results.IsNotEmptyItems())
                                {

                                    AddFiles(results);
                                    RaisePropertyChanged(nameof(CurrentSeason));
                                }
                            }
                        }
                    }
                    return;
                }
            }
            finally
            {
                IsBusyTheFiles = false;
            }
        });

        // Removes the title when it is liked and adds it otherwise. After an add attempt, the
        // instant lookup runs with the current season if the settings ask for it, whether or not
        // the add succeeded.
        ToggleWatchlistCommand = new SimpleCommand(async _ =>
        {
            if (IsLiked)
            {
                CustomEvent.TrackEvent(CustomEventNames.MovieDetailPageRemoveWatchList, new Dictionary<string, string>
                {
                    ["IMDbId"] = IMDbID
                });
                await RemoveWatchListAsync();
            }
            else
            {
                CustomEvent.TrackEvent(CustomEventNames.MovieDetailPageAddWatchList, new Dictionary<string, string>
                {
                    ["IMDbId"] = IMDbID
                });
                await AddWatchListAsync();
                var de = await instantDebridService.GetSettingsAsync();
                if (de.UseIXREVIK && de.CheckWhenAddToWatchlist)
                {
                    if (Files.IsEmptyItems() || de.CheckWhenEvenHaveIndexedFile)
                    {
                        try
                        {
                            IsBusyTheFiles = true;
                            var results = await instantDebridService.GetTheFilesAsync(IMDbID, new InstantDebridConfig
                            {
                                UseHostedJackett = de.UseHostedJackett,
                                UseHostedResources = de.UseHostedResources,
                                UseHostedSonarr = de.UseHostedSonarr,
                                UseHostedRadarr = de.UseHostedRadarr,
                                Season = CurrentSeason?.Season ?? 0
                            });
                            if (results.IsNotEmptyItems())
                            {
                                AddFiles(results);
                            }
                        }
                        finally
                        {
                            IsBusyTheFiles = false;
                        }
                    }


                }
            }
        });

        // Shares its rate-limit key with PlaybackCommand, so a trailer tap and a play tap fall in
        // the same one-second window. The play counter goes up on every accepted tap, even when
        // there is no trailer URL.
        PlaybackTrailerCommand = new SimpleCommand(async _ =>
        {
            if (!RateLimitor.CanEnter("MoviePageViewModelPlaybackCommand", TimeSpan.FromSeconds(1)))
            {
                return;
            }
            _deviceSettings.TryVibration();
            _deviceSettings.TrailerPlayed++;
            if (TrailerUrl.IsNotEmptyItems())
            {
                CustomEvent.TrackEvent(CustomEventNames.MoveDetailPageTrailer, new Dictionary<string, string>
                {
                    ["IMDbId"] = IMDbID
                });
                var trailerUrl = await PlaybackVM.TryUseProxyLinkAsync(TrailerUrl);
                var p = typeof(IPlaybackHint);
                var arg = new TrailerPlaybackHint
                {
                    MovieDetail = this.ItemDetail,
                    Size = await trailerUrl.TestUrlSizeAsync(),
                    Url = trailerUrl
                };
                // typeof(IPlaybackHint) is passed as the target, either to the builder's own
                // player or to page navigation, together with the trailer hint.
                if (this.Builder is IPlaybackHandle handle)
                {
                    handle.Play(p, arg);
                }
                else
                {
                    this.PageAccessor.Navigate(p, arg);
                }
            }
        });

        // Acts only on EpisodeItem payloads and only when the detail has seasons.
        // EpisodeItemSelected returns as soon as its menu or search has started, so IsBusy is
        // cleared almost at once.
        PlaybackEpisodeCommand = new SimpleCommand(async cmd =>
        {
            try
            {
                if (!RateLimitor.CanEnter("MoviePageViewModelPlaybackEpisodeCommand", TimeSpan.FromSeconds(1)))
                {
                    return;
                }
                if (cmd is EpisodeItem cmd2)
                {
                    CustomEvent.TrackEvent(CustomEventNames.MovieDetailPagePlayEpisode, new Dictionary<string, string>
                    {
                        ["IMDbId"] = IMDbID
                    });
                    IsBusy = true;
                    if (ItemDetail.Seasons.IsNotEmptyItems())
                    {
                        EpisodeItemSelected(cmd2);
                    }
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        });

        PlaybackCommand = new SimpleCommand(async cmd =>
        {
            try
            {
                if (!RateLimitor.CanEnter("MoviePageViewModelPlaybackCommand", TimeSpan.FromSeconds(1)))
                {
                    return;
                }
                // The static DownloadTheLink flag is set on every accepted play: true for the
                // "download" parameter and false for anything else, so the choice applies to
                // whichever playback follows.
                if (cmd?.ToString() == "download")
                {
                    WhisperUI.PageAccessor.DownloadTheLink = true;
                }
                else
                {
                    WhisperUI.PageAccessor.DownloadTheLink = false;
                }

                CustomEvent.TrackEvent(CustomEventNames.MovieDetailPagePlayMovie, new Dictionary<string, string>
                {
                    ["IMDbId"] = IMDbID
                });
                IsBusy = true;
                // Gathers the episode numbers from all seasons into one list, and an empty list is
                // used when there are no seasons.
                var allEpisodeNumbers = ItemDetail?.Seasons?
                    .Where(c => c.Episodes.IsNotEmptyItems())
                    .SelectMany(c => c.Episodes.Select(d => d.EpisodeIndex))
                    .ToList();
                if (allEpisodeNumbers == null)
                {
                    allEpisodeNumbers = Array.Empty<int>().ToList();
                }

                // The season and episode menus are used only when every file has a season and an
                // episode whose number appears in some season. For example, with ten episodes per
                // season, a file marked S2E12 sends the user to the flat file list instead.
                if (ItemDetail.Seasons.IsNotEmptyItems() && Files.IsNotEmptyItems() &&
                    Files.All(c => c.Season.HasValue && c.Episode.HasValue && allEpisodeNumbers.Contains(c.Episode.Value)))
                {
                    BuildEpisodeItem();
                }
                else
                {
                    // Files are sorted by name, with names shown in labels, when the
                    // display-file-name setting is on or the title is a show; otherwise Files is
                    // used in its current order.
                    TryPlaybackSelection((!AppGlobalSettings.IXREVIKDisplayFileName && MovieBasic?.IsTVShow != true) ? Files : Files.OrderBy(c => c.FileName).ToArray(), null, AppGlobalSettings.IXREVIKDisplayFileName || MovieBasic?.IsTVShow == true);
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        });
    }
    public void UpdateBusy(bool busy)
    {
        IsBusy = busy;
    }
    /// <summary>
    /// Shuffles a copy of the detail pictures and takes the first one with a URL. When none has a
    /// URL, Backdrop keeps its value.
    /// </summary>
    public void TryShuffleBackdrop()
    {
        var lists = ItemDetail?.Pictures?.ToList();
        lists?.Shuffle();
        var chosen = lists?.FirstOrDefault(c => c.Url.IsNotEmptyItems())?.Url;
        if(chosen != null && chosen.IsNotEmptyItems())
        {
            Backdrop = chosen;
        }
    }

    /// <summary>
    /// Edits a comma-separated id list in place. Adding moves the id to the front, so "a,b,c" with
    /// "c" added becomes "c,a,b". Removing drops the first match, so "a,b,c" without "b" becomes
    /// "a,c". A null Value means nothing changes.
    /// </summary>
    private void ModifyValue(string imdbId, IDGroup? target, bool add)
    {
        if (target?.Value == null)
        {
            return;
        }
        var originValueList = target.Value.Split(',').ToList();

        if (add)
        {
            if (originValueList.Contains(imdbId))
            {
                originValueList.Remove(originValueList.FirstOrDefault(c => c == imdbId));
            }

            originValueList.Insert(0, imdbId);
        }

        if (!add && originValueList.Contains(imdbId))
        {
            originValueList.Remove(originValueList.FirstOrDefault(c => c == imdbId));
        }

        target.Value = string.Join(",", originValueList);
    }

    /// <summary>
    /// Calls the remote service and, on success, drops the id from the in-memory watchlist. IsLiked
    /// stays true unless the call returned true, so a failed or refused removal still shows the
    /// title as liked. The result is then passed on to rebuild the action menu.
    /// </summary>
    private async Task RemoveWatchListAsync()
    {
        try
        {
            var userId = _appSettings.UserID;
            var imdbId = ItemDetail.IMDbId;
            var profileId = _appSettings.ProfileID;
            IsBusy = true;
            var result = await UI_ModifyWatchlistAsync(userId, profileId, imdbId, "remove");
            if (result == true)
            {
                ModifyValue(imdbId, _memCacheIDGroup.MyWatchlist, false);
            }

            IsLiked = result != true;
            await UpdateActionMenusAsync(result);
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
    /// Adds the id to the front of the in-memory watchlist only on success, and IsLiked becomes
    /// true only when the call returned true.
    /// </summary>
    private async Task AddWatchListAsync()
    {
        try
        {
            var userId = _appSettings.UserID;
            var imdbId = ItemDetail.IMDbId;
            var profileId = _appSettings.ProfileID;
            IsBusy = true;
            var result = await UI_ModifyWatchlistAsync(userId, profileId, imdbId, "add");
            if(result == true)
            {
                ModifyValue(imdbId, _memCacheIDGroup.MyWatchlist, true);
            }
            
            IsLiked = result == true ? true : false;
            await UpdateActionMenusAsync(result);
        }
        catch (Exception ex)
        {

        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Returns null without a request for an empty id, an empty user id or a negative profile;
    /// profile 0 is accepted. Otherwise the request is serialized to JSON, escaped into the query
    /// string and sent, and the URL test result is returned. Any exception also gives null.
    /// </summary>
    public async Task<bool?> UI_ModifyWatchlistAsync(string userId, int profileId, string imdbId, string payload)
    {
        try
        {
            if (imdbId.IsEmptyItems())
            {
                return null;
            }
            if (userId.IsEmptyItems())
            {
                return null;
            }
            if(profileId < 0)
            {
                return null;
            }
            var queueItem = new QueueItem
            {
                IMDbID = imdbId,
                UserId = userId,
                ProfileId = profileId,
                Payload = payload
            };
            var value = await $"https://media.example/api/APIFunction?name=uiaction&p1=modifywatchlist&p2={Uri.EscapeDataString(queueItem.ToJSONString())}".TestUrlAsync();
            return value;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Returns early on iOS, on Android and while a debugger is attached. Otherwise it uses the
    /// given status, or asks the service when given null, and builds a single action: add when the
    /// title is not listed, remove when it is. When the status is still unknown, IsLiked and the
    /// menu stay unchanged.
    /// </summary>
    private async Task UpdateActionMenusAsync(bool? isInWatchlist)
    {
        if (_platformDetector.IsIOS)
        {
            return;
        }
        if (_platformDetector.IsDROID)
        {
            return;
        }


        if (Debugger.IsAttached)
        {
            return;
        }
        var userId = _appSettings.UserID;
        var imdbId = ItemDetail.IMDbId;
        var profileId = _appSettings.ProfileID;
        // A false from a failed add is taken as "not in the watchlist" without another query; only
        // null triggers the lookup.
        var isLiked = isInWatchlist == null ? await SPIMDbService.IsInWatchlistAsync(userId, profileId, imdbId) : isInWatchlist;
        if (isLiked != null)
        {
            IsLiked = isLiked.GetValueOrDefault();
            var actionMenus = new ObservableCollection<ActionItem>();

            actionMenus.Add(isLiked != true ? new ActionItem
            {
                Label = _localTranslator.Translate("IXREVIK_Code_NotWatched"),
                Action = async () =>
                {
                    CustomEvent.TrackEvent(CustomEventNames.MoveDetailSetWatchlist, new Dictionary<string, string>
                    {
                        ["IMDbId"] = IMDbID
                    });
                    await AddWatchListAsync();
                }
            } : new ActionItem
            {
                Label = _localTranslator.Translate("IXREVIK_Code_Watched"),
                Action = async () =>
                {
                    CustomEvent.TrackEvent(CustomEventNames.MoveDetailSetWatched, new Dictionary<string, string>
                    {
                        ["IMDbId"] = IMDbID
                    });
                    await RemoveWatchListAsync();
                }
            });

            ActionMenus = actionMenus;
        }
    }

    public string? Poster { get => _poster; set => Set(nameof(Poster), ref _poster, value); }
    public string? Backdrop { get => _backdrop; set => Set(nameof(Backdrop), ref _backdrop, value); }
    public double MovieProgress { get => _movieProgress; set => Set(nameof(MovieProgress), ref _movieProgress, value); }
    public string? TagLineOrPlot { get => _tagline; set => Set(nameof(TagLineOrPlot), ref _tagline, value); }
    public IMDb.IMDb? Item { get => _item; private set => Set(nameof(Item), ref _item, value); }
    public Action FlyoutAction { get; set; }

    /// <summary>
    /// Keeps portrait pictures (taller than wide) when IsPoster is set and landscape ones
    /// otherwise, so square pictures are never kept. If nothing matches, IsPoster is flipped and
    /// the filter runs once more, which can still leave the list empty, for example when every
    /// picture is square.
    /// </summary>
    public void UpdatePictureSource()
    {
        if (ItemDetail != null && ItemDetail.Pictures.IsNotEmptyItems())
        {
            Pictures = new ObservableCollection<IPictureItem>(ItemDetail.Pictures.Where(c =>
            {
                if (IsPoster)
                {
                    return c.Height > c.Width;
                }
                else
                {
                    return c.Width > c.Height;
                }
            }));
            if (Pictures.Count == 0)
            {
                IsPoster = !IsPoster;
                Pictures = new ObservableCollection<IPictureItem>(ItemDetail.Pictures.Where(c =>
                {
                    if (IsPoster)
                    {
                        return c.Height > c.Width;
                    }
                    else
                    {
                        return c.Width > c.Height;
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Lists only seasons with at least one file. Inside the chosen season it lists episodes for
    /// which any file carries the same episode number, and an episode pick hands over to
    /// EpisodeItemSelected. Both menus are anchored on the play button.
    /// </summary>
    public void BuildEpisodeItem()
    {
        this.BuildMenu(ItemDetail.Seasons.Where(c => Files.Any(d => d.Season == c.Season)).OrderBy(c => c.Season).ToArray(), s =>
        {
            this.CustomEvent.TrackEvent(CustomEventNames.MovieDetailPageEpisodePicking, new Dictionary<string, string>
            {
                ["IMDbId"] = IMDbID,
                ["Season"] = s.Season.ToString()
            });

            this.BuildMenu(s.Episodes.Where(c => Files.Any(d => d.Episode == c.EpisodeIndex)).OrderBy(c => c.EpisodeIndex).ToArray(), e =>
            {
                EpisodeItemSelected(e);
            }, c =>
            {
                return _localTranslator.Translate($"Episode {c.EpisodeIndex}");
            },this.PageAccessor.CurrentMovieDetailPage.PlayButton, this.PageAccessor.CurrentMovieDetailPage.ThePage, "", "", false, MovieDetailPage.Instance?.TheModalParent, rightTapped: true, showOnClick: true, Builder: Builder, IUIElementPresenter: IUIElementPresenter);
        }, c =>
        {
            return _localTranslator.Translate($"Season {c.Season}");
        }, this.PageAccessor.CurrentMovieDetailPage.PlayButton, this.PageAccessor.CurrentMovieDetailPage.ThePage, "", "", false, MovieDetailPage.Instance?.TheModalParent, rightTapped: true, showOnClick: true, Builder: Builder, IUIElementPresenter: IUIElementPresenter);
    }

    /// <summary>
    /// When the episode has no files yet, the resource search starts without waiting. The file menu
    /// opens only when Files already holds files for this season and episode, so the first tap on
    /// an unsearched episode starts a search but opens no menu.
    /// </summary>
    public void EpisodeItemSelected(EpisodeItem episodeItem, FrameworkElement? control = null)
    {
        if (episodeItem == null)
        {
            return;
        }
        if (episodeItem.Files.IsEmptyItems())
        {
            FindResourceCommand?.Execute(episodeItem);
        }

        this.CustomEvent.TrackEvent(CustomEventNames.MovieDetailPageEpisodePicked, new Dictionary<string, string>
        {
            ["IMDbId"] = IMDbID,
            ["Season"] = episodeItem.Season.ToString(),
            ["Episode"] = episodeItem.EpisodeIndex.ToString()
        });
        var file = Files?.Where(c => c.Episode == episodeItem.EpisodeIndex && c.Season == episodeItem.Season).ToArray();
        if (file.IsNotEmptyItems())
        {
            TryPlaybackSelection(file, control);
        }
    }

    /// <summary>
    /// Opens a file menu. Picking a file with one access entry plays that entry on the UI thread,
    /// while several entries open a second menu labeled by host or URL. A file with no entries does
    /// nothing after the pick is tracked.
    /// </summary>
    private void TryPlaybackSelection(IEnumerable<TheFile> files, FrameworkElement? control = null, bool useFileName = false)
    {
        if (files.IsNotEmptyItems())
        {
            this.BuildMenu(files.ToArray(), s =>
            {
                this.CustomEvent.TrackEvent(CustomEventNames.MovieDetailPageFilePicking, new Dictionary<string, string>
                {
                    ["IMDbId"] = IMDbID,
                    ["FileName"] = s.FileName.ToString(),
                    ["IsHEVC"] = s.IsHEVC.ToString(),
                    ["Size"] = s.Size.ToString(),
                    ["Season"] = s.Season?.ToString(),
                    ["Episode"] = s.Episode?.ToString()
                });
                if (s.Entries.IsNotEmptyItems())
                {
                    if (s.Entries.Count == 1)
                    {
                        var e = s.Entries.FirstOrDefault();
                        RunAtUI(async () =>
                        {
                            await CreateMenuForEntryAsync(e, s, control);
                        });
                    }
                    else
                    {
                        this.BuildMenu(s.Entries.ToArray(), async e =>
                        {
                            await CreateMenuForEntryAsync(e, s, control);
                        }, e =>
                        {
                            return GetSingleEntryName(e) ?? "";
                        }, control ?? this.PageAccessor.CurrentMovieDetailPage.PlayButton, this.PageAccessor.CurrentMovieDetailPage.ThePage, GetItemDescription(files?.FirstOrDefault(), MovieBasic), "", false, MovieDetailPage.Instance?.TheModalParent, rightTapped: true, showOnClick: true, Builder: Builder, IUIElementPresenter: IUIElementPresenter);

                    }
                }


            },
              c =>
              {
                  return GetSingleTheFileText(c, useFileName) ?? "";
              },
              control ?? this.PageAccessor.CurrentMovieDetailPage.PlayButton, this.PageAccessor.CurrentMovieDetailPage.ThePage, GetItemDescription(files?.FirstOrDefault(), MovieBasic), "", false, MovieDetailPage.Instance?.TheModalParent, rightTapped: true, showOnClick: true, Builder: Builder, IUIElementPresenter: IUIElementPresenter);
        }

        // Builds "title - year" and adds the episode tag when both numbers are positive; title T,
        // year Y, season 2 and episode 5 give "T - Y - S2E5". It returns an empty string when
        // either argument is null.
        string GetItemDescription(TheFile? tfile, IMovieBasic? basic)
        {
            if (tfile != null && basic != null)
            {
                var description = (MovieBasic?.Title ?? string.Empty) + " - " + (MovieBasic?.Year?.ToString() ?? string.Empty);
                if (tfile.Season > 0 && tfile.Episode > 0)
                {
                    return $"{description} - S{tfile.Season}E{tfile.Episode}";
                }
                return description;
            }
            return string.Empty;
        }

        // Starts from the quality label. The file name is put in front when the first entry comes
        // from DebridLink or RealDebrid, or when file names are requested. A progress percentage
        // goes in front when a progress entry matches size, season and episode, so a value of 0.42
        // gives "42% | ...".
        string GetSingleTheFileText(TheFile tf, bool useFileNameToDisplay)
        {
            var displayedText = FuncConverter.Converters["TheFileQualityTextConverter"].Convert(tf, null, null, null)?.ToString() ?? string.Empty;

            if (tf.Entries?.FirstOrDefault()?.AccessSource?.ContentSource is ContentSource source && (source == ContentSource.DebridLink || source == ContentSource.RealDebrid) || useFileNameToDisplay)
            {
                displayedText = $"{tf.FileName} | {displayedText}";
            }

            var progress = Progress?.FirstOrDefault(c => c.Size == tf.Size && c.Season == tf.Season.GetValueOrDefault() && c.Episode == tf.Episode.GetValueOrDefault());
            if (progress != null && progress.Value > 0)
            {
                displayedText = $"{(progress.Value * 100D).ToString("0")}% | {displayedText}";
            }

            return displayedText;
        }
    }

    /// <summary>
    /// Debrid entries that have not been resolved yet are sent to each configured handler whose
    /// runtime type is named in the feature flag, in order. The first handler that returns an
    /// instant URL wins: the entry's Uri is replaced, the entry is marked as Transformed so later
    /// picks play it directly, and playback starts. If no handler returns a URL, nothing plays.
    /// Every other entry plays as is.
    /// </summary>
    private async Task CreateMenuForEntryAsync(AccessEntry e, TheFile s, FrameworkElement? control)
    {
        try
        {
            IsBusy = true;
            CustomEvent.TrackEvent(CustomEventNames.MovieDetailPageFilePicked, new Dictionary<string, string>
            {
                ["IMDbId"] = IMDbID,
                ["FileName"] = s.FileName.ToString(),
                ["IsHEVC"] = s.IsHEVC.ToString(),
                ["Size"] = s.Size.ToString(),
                ["Season"] = s.Season?.ToString(),
                ["Episode"] = s.Episode?.ToString(),
                ["ContentSource"] = e.AccessSource?.ContentSource.ToString(),
                ["Uri"] = e.AccessSource?.Uri?.ToString()
            });
            if ((e.AccessSource?.ContentSource == ContentSource.DebridLink || e.AccessSource?.ContentSource == ContentSource.RealDebrid) && !e.Transformed)
            {
                var debridSetup = await SettingsGroupStore.GetGroupsAsync();
                if (debridSetup.IsNotEmptyItems())
                {
                    // The flag holds a comma-separated list of runtime type names; only settings
                    // groups of those types are tried.
                    var types = _featureFlagProvider.GetFeatureFlag("DebridRuntimeTypesUWP")?.Split(',');
                    if (types != null && types.IsNotEmptyItems())
                    {
                        var groups = debridSetup.Where(c => types.Any(t => c.IsRuntimeTypeOf(t)));
                        foreach (var group in groups)
                        {
                            CustomEvent.TrackEvent(CustomEventNames.MovieDetailPageDebridPlay, new Dictionary<string, string>
                            {
                                ["IMDbId"] = IMDbID,
                                ["FileName"] = s.FileName.ToString(),
                                ["DebridHandler"] = group.RuntimeSettings.GetStringValueByKey("ID"),
                                ["Season"] = s.Season?.ToString(),
                                ["Episode"] = s.Episode?.ToString()
                            });
                            if (group == null)
                            {
                                continue;
                            }
                            var runtimeType = group.RuntimeSettings["RuntimeType"];
                            string? result = null;
                            try
                            {
                                IsBusy = true;
                                // The entry's key "FULLSEASON" asks the handler for the whole
                                // season; season and episode default to 0 when the file lacks
                                // them.
                                result = await RuntimeConfigHandlerHelper.DownloadAsync(new DownloadRuntimeConfigHandlerContext
                                {
                                    Container = IOC.Container,
                                    Pairs = group.RuntimeSettings,
                                    Link = new DebridDownloadConfig
                                    {
                                        Link = e.Uri,
                                        FullSeason = e.Key == "FULLSEASON",
                                        Season = s.Season.GetValueOrDefault(),
                                        Episode = s.Episode.GetValueOrDefault()
                                    }
                                }, runtimeType);
                            }
                            finally
                            {
                                IsBusy = false;
                            }
                            var finalResult = result?.TryFromJSONObject<DebridInstantDownloadResponse>()?.InstantURL;
                            if (finalResult.IsNotEmptyItems())
                            {
                                e.Uri = finalResult;
                                e.Transformed = true;
                                await PlaybackVM.TryPlayTheFileEntryAsync(new PlayEntryRequest
                                {
                                    Entry = e,
                                    File = s,
                                    Progress = Progress
                                });
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                await PlaybackVM.TryPlayTheFileEntryAsync(new PlayEntryRequest
                {
                    Entry = e,
                    File = s,
                    Progress = Progress
                });
            }
        }
        finally
        {
            IsBusy = false;
        }
    }
    public ISPIMDbService SPIMDbService => _sPIMDbService;
    /// <summary>
    /// For Mega, direct file references and Google Drive, the label is the URL's host; for other
    /// sources it is the whole URL.
    /// </summary>
    private string? GetSingleEntryName(AccessEntry accessEntry)
    {
        if (accessEntry.AccessSource.ContentSource == ContentSource.Mega || accessEntry.AccessSource.ContentSource == ContentSource.DirectFileReference || accessEntry.AccessSource.ContentSource == ContentSource.GoogleDrive)
        {
            return new Uri(accessEntry.Url).Host;
        }
        return accessEntry.Url;
    }

    public SeasonItem? CurrentSeason { get => myVar; set => Set(nameof(CurrentSeason), ref myVar, value); }
    /// <summary>
    /// When both a season and an episode are set, CurrentFiles is narrowed to that season and
    /// episode; otherwise CurrentFiles keeps its value.
    /// </summary>
    public EpisodeItem? CurrentEpisode
    {
        get => myVar1;
        set
        {
            Set(nameof(CurrentEpisode), ref myVar1, value);

            if (CurrentSeason != null && CurrentEpisode != null)
            {
                CurrentFiles = this.Files?.Where(c => c.Season == CurrentSeason.Season && c.Episode == CurrentEpisode.EpisodeIndex).ToArray();
            }
        }
    }

    private SeasonItem? myVar;
    private EpisodeItem? myVar1;

    #region Fields

    private string? _item1;
    private IDGroup? _item3;
    private IDGroup? _item6;
    private IMovieDetail? _item2;
    private IMovieBasic? _basic;
    private string? _title;
    private bool _isLiked;
    private string? _theposter;
    private ObservableCollection<CastItem>? _peoples;
    private ObservableCollection<ActionItem>? _actionMenus;
    private ActionItem? _actionMenu;
    private ObservableCollection<IInfoItem>? _infoItems;
    private ObservableCollection<IPictureItem>? _pictures;
    private bool _isPoster;
    private bool _hasTrailer;
    private IPictureItem? _currentItem;
    private TheFile[]? _curentFiles;

    private string _poster;

    private string _backdrop;

    private double _movieProgress;
    private string _tagline;
    private IMDb.IMDb? _item;

    #endregion
    /// <summary>
    /// Set by the detail handler. Entries flagged IsDuration hold fractions that are multiplied by
    /// 100 for display.
    /// </summary>
    public IIMDbProgress[]? Progress { get; set; }
    /// <summary>
    /// Tracks the view, then awaits the basic record and applies it right away. It asks the detail
    /// store for the full record, which arrives later through ItemUpdated. Next it seeds IsLiked by
    /// checking whether the id occurs in the in-memory watchlist string, tells a chosen cast device
    /// to open this page, and starts a trailer lookup that uses only the URL endpoint.
    /// </summary>
    public override async Task LoadAsync()
    {
        try
        {
            using (CustomEvent.StartOp("MoviePageViewModel_LoadAsync"))
            {
                CustomEvent.TrackView(CustomPageViewNames.MovieDetailPage, new Dictionary<string, string>
                {
                    ["IMDbId"] = IMDbID
                });
                var basic = await _basicCache.RequestItemAsync(IMDbID);
                if (basic != null)
                {
                    Basic_cache_ItemUpdated(new NewPlayback.TypedEventArgs<IMovieBasic>
                    {
                        Value = basic
                    });
                }
                // Not awaited; the detail handler receives the result.
                _detailCache.RequestItem(IMDbID);


                IsLiked = _memCacheIDGroup.MyWatchlist?.Value?.Contains(IMDbID) == true;
                if (_deviceSettings.CastToDevice && string.IsNullOrEmpty(_deviceSettings.CurrentDevice) == false)
                {
                    await _deviceTunnel.StartAsync();
                    await _deviceTunnel.SendAsync(_deviceSettings.CurrentDevice, new DeviceCommand
                    {
                        Command = "MoviePage",
                        Payload = IMDbID,
                        UserId = _appSettings.UserID,
                        ProfileID = _appSettings.ProfileID
                    }.ToJSONString());
                }
                if (TrailerUrl.IsEmptyItems())
                {
                    Task.Run(async () =>
                    {
                        var trailerUrl = await $"https://media.example/cdn/Drive/tls/{IMDbID}.mp4?redirect=false&preferHighSpped=false".GetUrlStringAsync();
                        if (trailerUrl.IsNotEmptyItems())
                        {
                            TrailerUrl = trailerUrl;
                        }

                        RunAtUI(() =>
                        {
                            HasTrailer = TrailerUrl.IsNotEmptyItems();
                            if (HasTrailer && _deviceSettings.TrailerPlayed == _deviceSettings.TrailerPlayedReview)
                            {
                                _deviceSettings.RequestReview();
                            }
                        });
                    });
                }
                
            }
            

            IsBusy = true;
        }
        catch (Exception)
        {

        }


    }

    /// <summary>
    /// Works like ToggleWatchlistCommand, except the optional instant lookup runs only for movies,
    /// only when the title ended up liked, and without a season.
    /// </summary>
    public async Task ToggleLiledAsync()
    {
        if (IsLiked)
        {
            CustomEvent.TrackEvent(CustomEventNames.MovieDetailPageRemoveWatchList, new Dictionary<string, string>
            {
                ["IMDbId"] = IMDbID
            });
            await RemoveWatchListAsync();
        }
        else
        {
            CustomEvent.TrackEvent(CustomEventNames.MovieDetailPageAddWatchList, new Dictionary<string, string>
            {
                ["IMDbId"] = IMDbID
            });
            await AddWatchListAsync();
        }
        if (IsLiked)
        {
            if (MovieBasic?.IsTVShow != true)
            {
                var de = await instantDebridService.GetSettingsAsync();
                if (de.UseIXREVIK && de.CheckWhenAddToWatchlist)
                {
                    if (Files.IsEmptyItems() || de.CheckWhenEvenHaveIndexedFile)
                    {
                        try
                        {
                            IsBusyTheFiles = true;
                            var results = await instantDebridService.GetTheFilesAsync(IMDbID, new InstantDebridConfig
                            {
                                UseHostedJackett = de.UseHostedJackett,
                                UseHostedResources = de.UseHostedResources,
                                UseHostedSonarr = de.UseHostedSonarr,
                                UseHostedRadarr = de.UseHostedRadarr
                            });
                            if (results.IsNotEmptyItems())
                            {
                                AddFiles(results);
                            }
                        }
                        finally
                        {
                            IsBusyTheFiles = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Bound by the view to show file-search activity. The setter is protected, so only this class
    /// and subclasses change it.
    /// </summary>
    public bool IsBusyTheFiles
    {
        get => isBusyTheFiles;
        protected set => Set(nameof(IsBusyTheFiles), ref isBusyTheFiles, value);
    }

    /// <summary>
    /// Queues the merge on the UI thread. Files whose name is already present are skipped, and this
    /// check also catches repeats within the same batch: with "a.mkv" present, the batch "a.mkv",
    /// "b.mkv", "b.mkv" adds one "b.mkv". Afterwards the files are registered for auto-play,
    /// CanPlay turns true and the episode file lists are rebuilt.
    /// </summary>
    private void AddFiles(IEnumerable<TheFile> files)
    {
        if (files.IsNotEmptyItems())
        {
            RunAtUI(() =>
            {
                foreach (var i in files)
                {
                    if (!Files.Any(c => c.FileName == i.FileName))
                    {
                        Files.Add(i);
                    }
                }
                _autoPlayNextService.RegisterFiles(Files);
                RaisePropertyChanged(nameof(Files));
                CanPlay = true;
                RaisePropertyChanged(nameof(CanPlay));
                UpdateProgressAndEpisodeFiles(ItemDetail);
            });
        }
    }

    /// <summary>
    /// Records a recent-browsing entry on every call, including every AddFiles merge. It removes
    /// season 0 from the detail for good. Each episode receives the files that match its season and
    /// index, and for titles without seasons MovieProgress is computed instead.
    /// </summary>
    private void UpdateProgressAndEpisodeFiles(IMovieDetail detail)
    {
        _sPIMDbService.AddToRecentBrowsing(_appSettings.UserID, _appSettings.ProfileID, detail.IMDbId);
        detail.Seasons = detail.Seasons?.Where(c => c.Season != 0).ToArray();
        if (detail.Seasons.IsNotEmptyItems())
        {
            foreach (var s in detail.Seasons)
            {
                if (s.Episodes.IsNotEmptyItems())
                {
                    foreach (var epi in s.Episodes)
                    {
                        epi.Files = Files?.Where(c => c.Season == s.Season && c.Episode == epi.EpisodeIndex)?.ToArray();
                        if (Progress != null)
                        {
                            if (Progress.Where(c => c.IsDuration).IsNotEmptyItems())
                            {
                                // Takes the highest duration value for this season and episode,
                                // times 100, so 0.35 gives 35 and no match gives 0. When Progress
                                // has no duration entries at all, the episode's progress is left
                                // as it was.
                                epi.Progress = Progress.Where(c => c.IsDuration)?.OrderByDescending(c => c.Value)?
                                  .Where(c => c.Season == s.Season && c.Episode == epi.EpisodeIndex)?.FirstOrDefault()?.Value * 100D ?? 0D;
                            }
                        }
                        epi.RaisePropertyChanged("CanPlay");
                    }
                }
            }
        }
        else
        {
            // Uses the highest duration value times 100 and 0 when there is none, so a best value
            // of 0.8 shows 80.
            MovieProgress = Progress?.Where(c => c.IsDuration)?.OrderByDescending(c => c.Value).FirstOrDefault()?.Value * 100D ?? 0;
        }
    }
}
