/*
 * Backs the home page. LoadAsync fetches a home page detail for the current user and profile,
 * hands its parts to several services and static holders, and rebuilds the Items collection the
 * page binds to. SaveIdValueAsync runs inside that load to fill the movie basics cache before the
 * groups are built. The cast manager and GoogleTV events only raise IsCasting change
 * notifications. The device tunnel and device code helpers wrap single service calls and swallow
 * their exceptions, and the code helper returns null on failure.
 */
using dalnefen.Toolkit14;
using MoviesFinder;
using Newtonsoft.Json;
using DORTAREL.Toolkit.Std;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using Windows.Media.Streaming.Adaptive;
using Windows.Storage.Streams;
using Windows.UI.Core;

namespace WhisperUI
{
    public class NewHomePageViewModel : ViewModelBase
    {
        readonly IPageAccessor _pageAccessor;
        readonly IDeviceTunnel _deviceTunnel;
        readonly IMovieLocalizer _movieLocalizer;
        readonly ITheFileItemService _theFileItemService;
        readonly IMemCacheIDGroup memCacheIDGroup;
        readonly ISPIMDbService sPIMDbService;
        readonly IAppSettings appSettings;
        public SimpleCommand ControlCommand;
        public SimpleCommand MoreCommand;
        public IUIElementPresenter UIElementPresenter { get; set; }
        /// <summary>
        /// Commands are created before any dependency is stored. This works because MoreCommand
        /// reads CastManager and UIElementPresenter only when it executes.
        /// </summary>
        public NewHomePageViewModel(IPageAccessor pageAccessor, IDeviceTunnel deviceTunnel, ICustomEvent customEvent, IMovieLocalizer movieLocalizer, ITheFileItemService theFileItemService, IMemCacheIDGroup memCacheIDGroup, IGoogleTV googleTV, ICastManager castManager, INavigation navigation, ISPIMDbService sPIMDbService, IAppSettings appSettings)
        {
            InitCommands();
            _pageAccessor = pageAccessor;
            _deviceTunnel = deviceTunnel;
            CustomEvent = customEvent;
            _movieLocalizer = movieLocalizer;
            _theFileItemService = theFileItemService;
            this.memCacheIDGroup = memCacheIDGroup;
            GoogleTV = googleTV;
            CastManager = castManager;
            Navigation = navigation;
            this.sPIMDbService = sPIMDbService;
            this.appSettings = appSettings;
            CastManager.IsCastingChanged += CastManager_IsCastingChanged;
            GoogleTV.ConnectionChanged += GoogleTV_ConnectionChanged;
        }

        /// <summary>
        /// The IsCasting notification is passed to IOC.RunAtUI instead of being raised directly
        /// from the event callback.
        /// </summary>
        void CastManager_IsCastingChanged(object sender, EventArgs e)
        {
            IOC.RunAtUI(() => RaisePropertyChanged(nameof(IsCasting)));
        }

        /// <summary>
        /// IsCasting reads GoogleTV.IsCasting, so a connection change can alter it and raises the
        /// same notification.
        /// </summary>
        void GoogleTV_ConnectionChanged(object sender, EventArgs e)
        {
            IOC.RunAtUI(() => RaisePropertyChanged(nameof(IsCasting)));
        }

        void InitCommands()
        {
            ControlCommand = new SimpleCommand(async _ =>
            {
               
            });
            MoreCommand = new SimpleCommand(async _ =>
            {
                // The presenter is copied onto the cast manager just before the menu is shown, so
                // whichever presenter the view set last is the one used.
                CastManager.UIElementPresenter = UIElementPresenter;
                 await CastManager.ShowMenuAsync(); 
            });
        }
        object _item;
        public object SelectedItem
        {
            get { return _item; }
            set { Set(nameof(SelectedItem), ref _item, value); }
        }
        ObservableCollection<IItem> _item2;



        /// <summary>
        /// True when GoogleTV reports casting, or when the global cast-to-device setting is on and
        /// CurrentDevice is not empty.
        /// </summary>
        public bool IsCasting => GoogleTV.IsCasting || (AppGlobalSettings.CastToDevice && AppGlobalSettings.CurrentDevice.IsNotEmptyItems());
        public ObservableCollection<IItem> Items { get { return _item2; } set { Set(nameof(Items), ref _item2, value); } }
        public ICustomEvent CustomEvent { get; }
        public IGoogleTV GoogleTV { get; }
        public ICastManager CastManager { get; }
        public INavigation Navigation { get; }
        public IPageAccessor PageAccessor => _pageAccessor;
        public ISPIMDbService SPIMDbService => sPIMDbService;
        /// <summary>
        /// Null when the injected settings are not the concrete AppSettings.
        /// </summary>
        public string DeviceCode => (appSettings as AppSettings)?.DeviceCode;
        /// <summary>
        /// The service gets a getter and a setter over AppSettings.DeviceCode, so it can read a
        /// stored code or store a new one. Returns null when the settings are not AppSettings or
        /// when the call throws.
        /// </summary>
        public async Task<string> GetCodeAsync()
        {
            try
            {
                if (appSettings is AppSettings aset)
                    return await sPIMDbService.GetDeviceCodeAsync(() => aset.DeviceCode, c => aset.DeviceCode = c);
            }
            catch (Exception) { }
            return null;
        }
        /// <summary>
        /// Start failures are swallowed, so the caller gets no signal that the tunnel did not
        /// start.
        /// </summary>
        public async Task TryStartDeviceTunnelAsync()
        {
            try
            {
                await _deviceTunnel.StartAsync();
            }
            catch (Exception) { }
        }
        public async Task TryStopDeviceTunnelAsync()
        {
            try
            {
                await _deviceTunnel.StopAsync();
            }
            catch (Exception) { }
        }
        public IHomePageDetail PageDetail { get; set; }
        /// <summary>
        /// IsBusy is cleared in finally and every exception is swallowed. A failed load therefore
        /// leaves Items and the static holders as they were before the failure point.
        /// </summary>
        public override async Task LoadAsync()
        {
            try
            {
                IsBusy = true;
                CustomEvent.TrackView(CustomPageViewNames.Home);
                using (var s = CustomEvent.StartOp(nameof(NewHomePageViewModel) + "_" + nameof(LoadAsync)))
                {
                    var uid = appSettings.UserID;

                    string json = null;
                    IHomePageDetail pageDetail = null;

                    var sw = Stopwatch.StartNew();
                    pageDetail = await SPIMDbService.GetHomePageAsync(uid, profileId: appSettings.ProfileID);
                    var pms = sw.ElapsedMilliseconds;
                    if (pageDetail is null && json.IsNotEmptyItems())
                    {
                        pageDetail = SystemExtension.FromJSONObject<HomePageDetail>(json);
                    }
                    if (pageDetail is null)
                    {
                    }
                    else
                    {
                        // The raw home page JSON is written to the caches folder only when the
                        // concrete service holds it and caching is not disabled. It is then
                        // cleared so the next load writes fresh data, and write errors are
                        // ignored.
                        if (AppGlobalSettings.UseNotHomePageCache is false && this.sPIMDbService is SPIMDbService hss2 && hss2.JSONHomePage.IsNotEmptyItems())
                        {
                            try
                            {
                                await GlobalApp.WriteAllTextAsync(Path.Combine(XamarinExtension.GetSaveFolder("caches"), "homepage"), hss2.JSONHomePage);
                                hss2.JSONHomePage = null;
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // PageDetail is assigned even when List is empty, and in that case Items
                        // is not rebuilt.
                        PageDetail = pageDetail;
                        if (pageDetail.List.IsNotEmptyItems())
                        {
                            await SaveIdValueAsync(pageDetail.List, pageDetail);
                            // Only entries with a non-empty Value become groups. For example,
                            // entries A="tt1,tt2" and B="" produce one IDGroup keyed A.
                            var items = pageDetail.List.Where(c => c.Value.IsNotEmptyItems()).Select<IdValue, IItem>(c => new IDGroup { Key = c.Id, Value = c.Value }).ToList();
                            {
                                // These lookups use the full List, so entries with empty values
                                // are still found. When an entry is absent, the cached group is
                                // still replaced, with a null Key and Value.
                                var my = pageDetail.List.FirstOrDefault(c => c.Id is "MyWatchlist");
                                var history = pageDetail.List.FirstOrDefault(c => c.Id is "BrowseHistory");
                                memCacheIDGroup.MyWatchlist = new() { Key = my?.Id, Value = my?.Value };
                                memCacheIDGroup.BrowseHistory = new() { Key = history?.Id, Value = history?.Value };
                            }
                            string lastIds = string.Empty;
                            if (lastIds.IsEmptyItems() && pageDetail.Level30s.IsNotEmptyItems())
                            {
                                // Joins the Level30s IMDb ids with commas, for example "tt1,tt2".
                                // The result is passed to the file item service below.
                                lastIds = string.Join(",", pageDetail.Level30s.Select(c => c.IMDbID) ?? new string[] { });
                            }
                            // Either translation value is null when ExtentList or the matching
                            // entry is missing.
                            _movieLocalizer?.Assign(pageDetail.ExtentList?.FirstOrDefault(c => c.Id is "TitleTranslations")?.Value, pageDetail.ExtentList?.FirstOrDefault(c => c.Id is "LanguageMapperTranslations")?.Value);
                            // Flag ids keep only the text after the last underscore, so
                            // "FeatureFlags_Dark" becomes "Dark". The whole array is null when
                            // ExtentList is null.
                            var ss = pageDetail.ExtentList?.Where(c => c.Id.StartsWith("FeatureFlags")).Select(c => new IdValue { Id = c.Id.Split('_').LastOrDefault(), Value = c.Value }).ToArray();
                            ConstantValues.FeatureFlags = ss;
                            // When a debugger is attached, an empty flag set is replaced by a
                            // single ResourcesDisabled=true flag.
                            if (Debugger.IsAttached)
                                if (ConstantValues.FeatureFlags.IsEmptyItems())
                                {
                                    ConstantValues.FeatureFlags = new[] { new IdValue { Id = "ResourcesDisabled", Value = "true" } };
                                }
                            // Each "CachePlaylist_X" entry with a value is deserialized into an
                            // IDGroup array and stored under key X in the playlist page's static
                            // cache. This overwrites any earlier entry for X.
                            var playlists = pageDetail.ExtentList?.Where(c => c.Id.StartsWith("CachePlaylist_")).ToList();
                            if (playlists.IsNotEmptyItems())
                            {
                                foreach (var kv in playlists)
                                {
                                    if (kv.Value.IsNotEmptyItems())
                                        PlaylistPageViewModel._memCache[kv.Id.Replace("CachePlaylist_", "")] = kv.Value.FromJSONObject<IDGroup[]>();
                                }
                            }
                            // Unlike feature flags, these arrays keep their full prefixed ids.
                            ConstantValues.IOSExtendMenu = pageDetail.ExtentList?.Where(c => c.Id.StartsWith("IOSExtendMenu"))?.ToArray();
                            if (Debugger.IsAttached)
                                if (ConstantValues.IOSExtendMenu.IsEmptyItems())
                                {
                                    ConstantValues.IOSExtendMenu = new[] { new IdValue { Id = "IOSExtendMenu_Help", Value = "Help" } };
                                }
                            ConstantValues.DeprecatedVersions = pageDetail.ExtentList?.Where(c => c.Id.StartsWith("DeprecatedVersions"))?.ToArray();
                            ConstantValues.ExtendMenuAdvance = pageDetail.ExtentList?.Where(c => c.Id.StartsWith("ExtendMenuAdvance"))?.ToArray();
                            var mm = pageDetail.UserInfo?.Memberships;
                            // Memberships and profiles are replaced only when the response has at
                            // least one, so an empty list keeps the previously cached values.
                            if (mm?.Length > 0)
                            {
                                SPIMDbService.CachedMemberships = mm;
                            }
                            var pp = pageDetail.UserInfo?.Profiles;
                            if (pp?.Length > 0)
                            {
                                ConstantValues.CachedProfileItems = pp.Select(c => new ProfileItem { ID = c.ID, Deleted = c.Deleted, IsEmpty = c.IsEmpty, IsEnabled = c.IsEnabled, Name = c.Name, Poster = c.Poster }).ToArray();
                                try
                                {
                                    // The profile icon changes only when the current profile is
                                    // found and has a non-empty poster. Any exception here is
                                    // swallowed without affecting the rest of the load.
                                    var poster = ConstantValues.CachedProfileItems.FirstOrDefault(c => c.ID == AppGlobalSettings.ProfileID)?.Poster;
                                    if (poster is not null && poster.IsNotEmptyItems())
                                    {
                                        AppGlobalSettings.ProfileIcon = poster;
                                        ConstantValues.RaiseProfileIconChanged();
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            {
                                // MyWatched and HighSpeedServer groups are removed from the
                                // displayed list. HighSpeedServer still reaches the file item
                                // service below, because that call reads pageDetail.List.
                                var removed = items.FirstOrDefault(c => c is IDGroup g && g.Key is "MyWatched");
                                if (removed is not null)
                                    items.Remove(removed);
                            }
                            {
                                var removed = items.FirstOrDefault(c => c is IDGroup g && g.Key is "HighSpeedServer");
                                if (removed is not null)
                                    items.Remove(removed);
                            }
                            _theFileItemService.Assign(pageDetail.List?.FirstOrDefault(c => c.Id is "HighSpeedServer")?.Value, pageDetail.List?.FirstOrDefault(c => c.Id is "NewToSCORPIO")?.Value, lastIds);
                            if (pageDetail.Continues.IsNotEmptyItems())
                            {
                                var cc = pageDetail.Continues?.ToArray(); ConstantValues.Continues = cc;
                                // Insert at index 2 needs at least two groups in the list. With
                                // fewer, the thrown exception ends the load in the outer catch and
                                // Items is not replaced.
                                items.Insert(2, (new IItemContainer { UIHint = "Continues", IDGroups = pageDetail.Continues?.ToArray().Cast<IItem>().ToArray() }));
                            }
                            // The logo goes in last, shifting every item by one. For example,
                            // [A,B,Continues,C] becomes [Logo,A,B,Continues,C].
                            items.Insert(0, new IDGroupContainer { UIHint = "Logo" });
                            // A new collection replaces the old one, so the view gets one Items
                            // change rather than per-item updates.
                            this.Items = new ObservableCollection<IItem>(items);
                        }
                    }
                    // Raised after every fetch that does not throw, including when the detail came
                    // back null.
                    RaisePropertyChanged(nameof(IsCasting));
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
        /// Resolved from the container on each access. It is null when the registered store is not
        /// an InMemoryIMDbMovieBasicStore.
        /// </summary>
        InMemoryIMDbMovieBasicStore _basicStore => IOC.Container.GetInstance<IIMDbIItemStore<IMovieBasic>>() as InMemoryIMDbMovieBasicStore;
        /// <summary>
        /// Peoples and collection playlists are always copied to HomeCache. When the detail carries
        /// Basics and the store's cache is an InMemoryCacheStore, each basic is saved as JSON under
        /// its IMDb id and the method returns without fetching anything.
        /// </summary>
        public async Task SaveIdValueAsync(List<IdValue> vals, IHomePageDetail detail)
        {
            HomeCache.Peoples = detail.Peoples;
            HomeCache.CollectionPlaylistPlaylists = detail.CollectionPlaylists;
            if (detail.Basics.IsNotEmptyItems())
            {
                if (_basicStore?.Cache is InMemoryCacheStore mc)
                {
                    foreach (var ba in detail.Basics)
                    {
                        mc.Save(ba.IMDbId, ba.ToJSONString());
                    }
                    return;
                }
            }
            // Takes up to six ids from each non-empty value, dropping empty pieces. For example,
            // "tt1,,tt2" gives tt1 and tt2, and the ids from all entries are then refreshed in one
            // UpdateAllAsync call.
            var basicKeys = vals?.Where(c => c.Value.IsNotEmptyItems())?.SelectMany(c => c.Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Take(6)
                    ).ToArray();
            if (basicKeys.IsNotEmptyItems())
            {
                await _basicStore.UpdateAllAsync(basicKeys);
            }
        }
    }
}
