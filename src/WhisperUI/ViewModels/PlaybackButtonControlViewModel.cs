/*
 * A view model behind a playback button that offers three commands (play, copy link and download
 * through a configured settings group), all acting on the first access entry of the bound Item.
 * Before any of them acts, the entry's Uri is rewritten in place: TryResolveCdnAsync swaps a CDN
 * link for a Level30 or refreshed CDN link, and ConvertMagnetToDownloadableAsync asks matching
 * runtime-config handlers, or a fallback endpoint, for an instant URL. Both steps set the entry's
 * Transformed flag, and each skips entries already flagged, so once one step has rewritten a link
 * the other leaves it alone. TryPlayTheFileEntryAsync then bundles progress, subtitles and an
 * optional stream into a playback hint and hands it to Builder when that is a playback handle, or
 * else navigates a page. IsBusy is raised around this work, and DownloadProgress follows progress
 * events from download handlers.
 */
using System;

using System.Collections.Generic;

using System.IO;

using System.Linq;

using System.Net.Http;

using System.Threading.Tasks;
using dalnefen.ScorpioPlayer.Core;

using dalnefen.Toolkit14;
namespace WhisperUI;

public class PlaybackButtonControlViewModel:ViewModelBase
    {
        readonly ISPIMDbService _sPIMDbService;
        readonly IMediaPlayerManager _mediaPlayerManager;
        readonly IAppSettings _appSettings;
        readonly IFeatureFlagProvider _featureFlagProvider;
        /// <summary>
        /// Read synchronously by TryRequestItem during playback, so the hint's Detail may be null
        /// if nothing is cached yet.
        /// </summary>
        readonly IIMDbIItemStore<IMovieDetail> _detailCache;
        readonly IIOCProvider _iocProvider;
        readonly IPlatformDetector _platformDetector;
        /// <summary>
        /// Consulted by GetLevel30LinkAsync only to learn whether the title is a TV show.
        /// </summary>
        readonly IIMDbIItemStore<IMovieBasic> _basicCache;
        readonly IDeviceSettings _deviceSettings;
        readonly ILocalTranslator _localTranslator;
        readonly IAutoPlayNextService autoPlayNextService;
        /// <summary>
        /// Created by InitCommand in the constructor, so each command exists as soon as the
        /// instance does.
        /// </summary>
        public SimpleCommand PlaybackCommand;
        public SimpleCommand CopyCommand;
        public SimpleCommand DownloadCommand;

        /// <summary>
        /// Static, so every instance shares the same progress records; TheFileProgress and the
        /// playback fallback read from it.
        /// </summary>
        public static IIMDbProgress[] Progress { get; set; }

        public double DownloadProgress { get; set; }

        public IIMDbProgress[] TheFileProgress
        {
            get
            {
                // Yields null when Progress is null; records are matched on file size alone.
                return Progress?.Where(c => c.Size == Item?.Size)?.ToArray();
            }
        }

        public bool CanPlay { get; set; }
        /// <summary>
        /// The copy command uses this as a two-stage switch: the first press copies the raw link,
        /// and later presses copy the resolved link.
        /// </summary>
        public bool Copied { get; set; }
        public TheFile Item { get; set; }
        public ICustomEvent CustomEvent { get; }
        public object ViewController { get; set; }
        /// <summary>
        /// Passed to the download menu, and also tested as an IPlaybackHandle when playback starts.
        /// </summary>
        public IContextMenuBuilder Builder { get; set; }
        /// <summary>
        /// Its Progress is the second fallback for the resume value in TryPlayTheFileEntryAsync.
        /// </summary>
        public EpisodeItem CurrentEpisode { get; set; }
        public ISettingsGroupStore SettingsGroupStore { get; }
        public IPageAccessor PageAccessor { get; }
        public IGoogleTV GoogleTV { get; }
        public ICastManager CastManager { get; }
        public string IMDbID
        {
            get
            {
                // Null while no Item is bound, so events and lookups made before that carry a null
                // ID.
                return Item?.IMDbID;
            }
        }
        public PlaybackButtonControlViewModel(
             ICustomEvent customEvent,
             ISettingsGroupStore settingsGroupStore, IIOCProvider iocProvider,
             IAppSettings appSettings, IGoogleTV googleTV, IDeviceSettings 
             deviceSettings, IPlatformDetector platformDetector, ILocalTranslator localTranslator, IAutoPlayNextService autoPlayNextService, ICastManager castManager, IMediaPlayerManager mediaPlayerManager, IIMDbIItemStore<IMovieDetail> detailCache, IIMDbIItemStore<IMovieBasic> basicCache, ISPIMDbService sPIMDbService, IPageAccessor pageAccessor, IFeatureFlagProvider featureFlagProvider)
        {
            this.CustomEvent = customEvent;
            this._featureFlagProvider = featureFlagProvider;
            this.GoogleTV = googleTV;
            this.CastManager = castManager;
            this._detailCache = detailCache;
            this._mediaPlayerManager = mediaPlayerManager;
            this._basicCache = basicCache;
            this._platformDetector = platformDetector;
            this._deviceSettings = deviceSettings;
            this._localTranslator = localTranslator;
            this.autoPlayNextService = autoPlayNextService;
            this.PageAccessor = pageAccessor;
            this._sPIMDbService = sPIMDbService;
            this._appSettings = appSettings;
            this._iocProvider = iocProvider;
            this.SettingsGroupStore = settingsGroupStore;
            // Runs last, after every service is stored, because the command bodies read those
            // services.
            InitCommand(); 
        }
        // Method to download the current file using the selected download option
        public async Task<string> DownloadCurrentFileAsync(dalnefen.Toolkit14.SetttingsGroup group)
        {
            // The using block disposes the busy scope on every exit path, including the early
            // return and the catch.
            using (MakeBusy())
            {
                XamarinExtension.KeepScreenOn(true);

                try
                {
                    // Only the first entry is used; it is null when Item or its Entries are
                    // missing.
                    var e = Item?.Entries?.FirstOrDefault();

                    // EXTDOC groups must receive an instant URL; any other runtime type skips
                    // conversion and sends the link after CDN resolution alone.
                    if (group.IsRuntimeTypeOf("EXTDOC"))
                    {
                        XamarinExtension.UpdateEXTDocLocalPath(group.RuntimeSettings);

                        // The conversion also returns true when the entry needs no conversion, so
                        // only a failed handler and proxy lookup stops the download here.
                        if (!await ConvertMagnetToDownloadableAsync(e))
                        {
                            ConstantValues.Alert.Invoke(_localTranslator.Translate("NoInstantURLAvailable"));

                            return null;
                        }

                        // If the conversion has already set Transformed, this CDN step leaves the
                        // Uri unchanged.
                        await TryResolveCdnAsync(e, Item);

                        // Non-null only for a runtimeconfig: Uri; the stream goes to the handler
                        // together with the link.
                        var stream = await TryResolveRuntimeConfigStreamAsync(e, Item);

                        // The callback runs only when the chosen handler implements
                        // IProgressReporter, and it subscribes before the download starts so every
                        // percent update reaches the bound DownloadProgress.
                        return await PlaybackButtonControlViewModel.AttemptDownloadToRemoteAsync(e.Uri, group, false, Item, (c) =>
                        {
                            c.PercentReceived += (a, b) =>
                            {
                                this.DownloadProgress = b;

                                this.RaisePropertyChanged("DownloadProgress");
                            };
                        }, stream);
                    }

                    await TryResolveCdnAsync(e, Item);
                    return await PlaybackButtonControlViewModel.AttemptDownloadToRemoteAsync(e.Uri, group, false, Item, (c) =>
                    {
                        c.PercentReceived += (a, b) =>
                        {
                            this.DownloadProgress = b;

                            this.RaisePropertyChanged("DownloadProgress");
                        };
                    }, null);
                }
                catch (Exception te)
                {
                    XamarinExtension.TrackError(te);

                    ConstantValues.Alert.Invoke(te.Message);
                }
                finally
                {
                    XamarinExtension.KeepScreenOn(false);
                }
                ;

                return null;
            }
        }

        // Initialize the commands for download, copy, and playback actions
        private void InitCommand()
        {
            this.DownloadCommand = new SimpleCommand((async (cmd) =>
            {
                try
                {
                    {
                        // Each command has its own RateLimitor key with a one-second span; when
                        // CanEnter refuses, the press returns without work.
                        if (!RateLimitor.CanEnter("MoviePageViewModelDownloadCommand",
                    TimeSpan.FromSeconds(1)))
                        {
                            return;
                        }
                    };

                    this.IsBusy = true;

                    // The menu is built only when the first entry has a non-empty Uri.
                    var magnet = Item?.Entries?.FirstOrDefault()?.Uri;

                    if (magnet.IsNotEmptyItems())
                    {
                        // A new id is made for each press and passed as the menu's last argument.
                        var sid = Guid.NewGuid().ToString();

                        // Only settings groups whose runtime type appears in the
                        // CanDownloadRuntimeTypes feature flag are offered.
                        var configs = (await this.SettingsGroupStore.GetGroupsAsync())
                            .Where(x =>
                            extensionfeatureflag.GetFeatureFlag("CanDownloadRuntimeTypes").Contains(x.GetRuntimeType()))
                            .ToArray();

                        XamarinExtension.BuildMenu(
                             configs, async (group) =>
                             {
                                 await this.DownloadCurrentFileAsync(group);
                             }, (group) =>
                             {
                                 // Menu label: a group of type EXTDOC whose display name is Home
                                 // shows as "EXTDOC - Home"; a group without a display name shows
                                 // its ID.
                                 var str =
                     group.RuntimeSettings.GetRuntimeConfigDisplayName();

                                 if (str != null && str.IsNotEmptyItems())
                                 {
                                     return group.GetRuntimeType() + " - " + str;
                                 }

                                 return group.ID;
                             }, null, null, magnet.TakeStringEX(100), "", false, null, null, false, true, this.ViewController, null, this.Builder, null, sid);
                    }
                }
                catch (Exception te)
                {
                    return;
                }
                finally
                {
                    this.IsBusy = false;
                }
            }));

            this.CopyCommand = new SimpleCommand((async (cmd) =>
            {
                try
                {
                    {
                        if (!RateLimitor.CanEnter("MoviePageViewModelCopyCommand",
                    TimeSpan.FromSeconds(1)))
                        {
                            return;
                        }
                    };

                    AppGlobalSettings.TryVibration();

                    this.IsBusy = true;

                    var e = Item?.Entries?.FirstOrDefault();
                    var magnet = e?.Uri;

                    if (magnet.IsNotEmptyItems())
                    {
                        // The first press copies the link as it stands and returns; Copied is
                        // never reset here, so every later press resolves the link before copying
                        // it.
                        if (!this.Copied)
                        {
                            await magnet.SetTextAsync();

                            this.Copied = true;

                            this.RaisePropertyChanged("Copied");

                            return;
                        }

                        await TryResolveCdnAsync(e, Item);

                        // The conversion result is ignored: whatever Uri the entry holds
                        // afterwards is copied, converted or not.
                        await ConvertMagnetToDownloadableAsync(e);
                        await (e?.Uri).SetTextAsync();

                        this.Copied = true;

                        this.RaisePropertyChanged("Copied");
                    }
                }
                catch (Exception te)
                {
                    return;
                }
                finally
                {
                    this.IsBusy = false;
                }
            }));

            this.PlaybackCommand = new SimpleCommand((async (cmd) =>
            {
                try
                {
                    {
                        if (!RateLimitor.CanEnter("MoviePageViewModelPlaybackCommand",
                    TimeSpan.FromSeconds(1)))
                        {
                            return;
                        }
                    };

                    AppGlobalSettings.TryVibration();

                    this.IsBusy = true;

                    // Errors inside TryPlayTheFileEntryAsync are handled there; this catch only
                    // covers what escapes it.
                    var e = Item?.Entries?.FirstOrDefault();

                    await this
                        .TryPlayTheFileEntryAsync(new PlayEntryRequest
                        {
                            Entry = e,

                            File = Item
                        });
                }
                catch (Exception te)
                {
                    te.TrackError();

                    return;
                }
                finally
                {
                    this.IsBusy = false;
                }
            }));
        }

        /// <summary>
        /// Returns true without work when the entry is null, its source is neither RuntimeConfig
        /// nor RuntimeStream, or it is already Transformed. Returns false when there are no groups,
        /// the DebridRuntimeTypes flag is missing or empty, or no handler or proxy yields a URL. On
        /// success it writes the instant URL into e.Uri and sets Transformed.
        /// </summary>
        private async Task<bool> ConvertMagnetToDownloadableAsync(AccessEntry e)
        {
            if ((e?.AccessSource?.ContentSource == ContentSource.RuntimeConfig
                ||
                e?.AccessSource?.ContentSource == ContentSource.RuntimeStream)
                &&
                !e.Transformed)
            {
                var groups = await this.SettingsGroupStore.GetGroupsAsync();

                if (groups.IsNotEmptyItems())
                {
                    // The flag is a comma-separated list, e.g. "A,B" gives ["A","B"]; a group is
                    // kept if its runtime type matches any entry.
                    var types = this._featureFlagProvider.GetFeatureFlag("DebridRuntimeTypes")?.Split(',');

                    if (types != null && types.IsNotEmptyItems())
                    {
                        var c = groups.Where(
                        c =>
                        {
                            foreach (var type in types)
                            {
                                if (c.IsRuntimeTypeOf(type))
                                {
                                    return true;
                                }
                            }

                            return false;
                        });

                        bool transformed = false;

                        // One request is built and reused for every handler and the proxy
                        // fallback; FullSeason is set when the entry key is "FULLSEASON", and a
                        // missing season or episode becomes 0.
                        var folder = new DebridDownloadConfig
                        {
                            Link = e.Uri,

                            FullSeason = e.Key == "FULLSEASON",

                            Season = this.Item?.Season ?? 0,

                            Episode = this.Item?.Episode ?? 0,

                            KeepInstantOnly = true
                        };

                        // Handlers are tried in group order; the first to return a non-empty
                        // InstantURL wins, and break stops further calls.
                        foreach (var i in c)
                        {
                            if (i != null)
                            {
                                var t = i.RuntimeSettings["RuntimeType"];

                                // An event is tracked for every handler attempt, successful or
                                // not.
                                this.CustomEvent.TrackEvent(CustomEventNames.PlaybackAttemptDebrid,
                                 new Dictionary<string, string>
                                 {
                                     ["IMDbId"] = IMDbID,

                                     ["FileName"] = Item?.FileName.ToString(),

                                     ["DebridHandler"] = i.RuntimeSettings.GetStringValueByKey("ID"),

                                     ["Season"] = Item?.Season?.ToString(),

                                     ["Episode"] = Item?.Episode?.ToString()
                                 });

                                string result = null;

                                try
                                {
                                    // IsBusy is set only around each handler call; the finally
                                    // block clears it even when a handler throws, and the
                                    // exception then leaves this method.
                                    this.IsBusy = true;

                                    result = await RuntimeConfigHandlerHelper.DownloadAsync(new DownloadRuntimeConfigHandlerContext
                                    {
                                        Container = IOC.Container,

                                        Pairs = i.RuntimeSettings,

                                        Link = folder
                                    }, t);
                                }
                                finally
                                {
                                    this.IsBusy = false;
                                }

                                // A null handler result skips parsing and counts as no URL.
                                var m = result != null ? result.TryFromJSONObject<DebridInstantDownloadResponse>() : null;

                                if (m?.InstantURL.IsNotEmptyItems() == true)
                                {
                                    transformed = true;

                                    e.Uri = m.InstantURL;

                                    e.Transformed = true;

                                    break;
                                }
                            }
                        }

                        // The fallback runs only when IsSUPREME is set and
                        // DisableInstantURLPlayback is absent; any non-empty response body is
                        // taken as the URL as it is.
                        if (!transformed)
                        {
                            if (ConstantValues.IsSUPREME &&
                                !extensionfeatureflag.HasFeatureFlag("DisableInstantURLPlayback")
                                )
                            {
                                var jsonResult = await Extension.PostUrlStringAsync("https://spimdb.streamhub.example/api/Debrid/Proxy",
                                    folder.ToJSONString());

                                if (jsonResult.IsNotEmptyItems())
                                {
                                    transformed = true;

                                    e.Uri = jsonResult;

                                    e.Transformed = true;
                                }
                            }
                        }

                        return transformed;
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the first registered handler whose RuntimeType matches the group. With
        /// getInstantURL set and a non-empty InstantURL it returns that URL; otherwise it shows the
        /// raw response. ONEDRIVE groups also send a magnet request through the service, even after
        /// a handler has run. Every other path returns null, and both calls in this class pass
        /// getInstantURL as false.
        /// </summary>
        public static async Task<string> AttemptDownloadToRemoteAsync(
            string magnet,
            dalnefen.Toolkit14.SetttingsGroup group,
            bool getInstantURL = false,
            dalnefen.Toolkit14.TheFile theFile = null,
            Action<IProgressReporter> callback = null,
            INamedRandomAccessStream stream = null)
        {
            // The group ID becomes the storageId of the ONEDRIVE request.
            string runtimeConfigID = group.ID;

            var i = RuntimeConfigHandlerShared.GetAllHandlers()?.FirstOrDefault(h => group.IsRuntimeTypeOf(h.RuntimeType));

            if (i != null)
            {
                if (i is IProgressReporter j)
                {
                    callback?.Invoke(j);
                }

                var text = await i.DownloadAsync(new DownloadRuntimeConfigHandlerContext
                {
                    TheFile = theFile,

                    Pairs = group.RuntimeSettings,

                    Container = IOC.Container,

                    Link = new DebridDownloadConfig
                    {
                        Link = magnet,

                        KeepInstantOnly = getInstantURL,

                        Stream = stream
                    }
                });

                if (text != null)
                {
                    var v = text.TryFromJSONObject<DebridInstantDownloadResponse>();

                    var k = v?.InstantURL;

                    if (getInstantURL && k.IsNotEmptyItems())
                    {
                        return k;
                    }

                    ConstantValues.Alert.Invoke(text);
                }
            }

            if (group.IsRuntimeTypeOf("ONEDRIVE"))
            {
                var x = await IOC.Container.GetInstance<dalnefen.Toolkit14.ISPIMDbService>().DownloadMagnet(
                    new DownloadMagnetReq
                    {
                        userId = AppGlobalSettings.UserID,
                        storageId = runtimeConfigID,
                        magnet = magnet
                    });

                ConstantValues.Alert.Invoke(x);
            }

            return null;
        }

        public async Task<string> TryUseProxyLinkAsync(string cdnLink)
        {
            // A proxy is used when the device setting asks for it or the AlwaysUseProxy flag is
            // present; the link is posted as JSON with the user and profile IDs.
            if (this._deviceSettings.UseProxy ||
                this._featureFlagProvider.HasFeatureFlag("AlwaysUseProxy"))
            {
                var pp = new
                {
                    link = cdnLink,

                    userId = this._appSettings.UserID,

                    profileId = this._appSettings.ProfileID
                }
                .ToJSONString();

                var j = await Extension.PostUrlStringAsync("https://gcp.streamhub.example/api/Proxy/Link", pp);

                // An empty response keeps the original link, so a failed proxy call never blanks
                // the Uri.
                if (j.IsNotEmptyItems())
                {
                    cdnLink = j;
                }
            }

            return cdnLink;
        }

        /// <summary>
        /// Returns null unless the file has an ID and either IsDROIDTV holds without the
        /// DroidTVPreferOriginal flag, or the device prefers Level30 playback.
        /// </summary>
        async Task<string> GetLevel30LinkAsync(TheFile theFile)
        {
            if (theFile?.IMDbID != null)
            {
                if ((!this._featureFlagProvider.HasFeatureFlag("DroidTVPreferOriginal") && this._platformDetector.IsDROIDTV) ||
                     this._deviceSettings.PreferLevel30Playback)
                {
                    try
                    {

                        var x = await Extension.GetUrlStringAsync("https://gcp.streamhub.example/api/AAA/GetLevel30Files" +
                            "?imdbId=" + theFile.IMDbID);

                        if (x.IsNotEmptyItems())
                        {
                            var items = x.FromJSONObject<Level30Item[]>();

                            // Exact size match first; the first listed item is used only when the
                            // basic record exists and says the title is not a TV show.
                            var itemToPlay = items.FirstOrDefault(c => c.Size == theFile.Size);

                            var d = await this._basicCache.RequestItemAsync(IMDbID);

                            if (itemToPlay == null && d != null)
                            {
                                if (d.IsTVShow == false)
                                {
                                    itemToPlay = items.FirstOrDefault();
                                }
                            }

                            if (itemToPlay != null)
                            {
                                // The CDN path is the chosen item's FileName with ".mp4" appended.
                                var y = await CDNLoader.GetCDNLinkAsync(false, true, true, "DroidTV", itemToPlay.FileName + ".mp4");

                                if (y.IsNotEmptyItems())
                                {
                                    return y;
                                }
                            }
                        }
                    }
                    catch (Exception te)
                    {
                    }
                }
            }

            return null;
        }

        async Task<INamedRandomAccessStream> TryResolveRuntimeConfigStreamAsync(
            AccessEntry item, TheFile theFile)
        {
            if (Uri.TryCreate(item.Uri, UriKind.Absolute, out var parsed))
            {
                if (parsed.Scheme == "runtimeconfig")
                {
                    // The local store is tried first; a remote lookup is made only when it has no
                    // such group.
                    var group = await this.SettingsGroupStore.GetGroupAsync(parsed.Host);

                    if (group == null)
                    {
                        var a = await Extension.GetUrlStringAsync("http://mfunc.streamhub.example/api/getgroup?id=" + parsed.Host);

                        if (a.IsNotEmptyItems())
                        {
                            group = a.FromJSONObject<dalnefen.Toolkit14.SetttingsGroup>();
                        }
                    }

                    if (group != null)
                    {
                        // The group's RuntimeType setting chooses which handler creates the
                        // stream.
                        var t = group.RuntimeSettings.GetStringValueByKey("RuntimeType");

                        return await RuntimeConfigHandlerHelper.CreatePlaybackStreamAsync(new CreateStreamRuntimeConfigHandlerContext
                        {
                            Pairs = group.RuntimeSettings,
                            Container = _iocProvider.Container,

                            Entry = item,

                            TheFile = theFile,

                            Parsed = parsed
                        }, t);
                    }
                }
            }

            return null;
        }

        // Attempt to play the selected movie file entry
        public async Task<bool> TryPlayTheFileEntryAsync(
            dalnefen.Toolkit14.PlayEntryRequest req)
        {
            try
            {
                var e = req.Entry;

                var theFile = req.File;

                // The request's file is adopted only when no Item is bound, so IMDbID and the
                // autoplay registration refer to Item, not necessarily req.File.
                if (Item == null)
                {
                    Item = theFile;
                }
                this.IsBusy = true;
                using (CustomEvent.StartOp("MoviePageViewModel_TryPlayTheFileEntryAsync"))
                {
                    // CDN resolution runs before conversion; once it sets Transformed, the
                    // conversion returns true without contacting any handler.
                    await this.TryResolveCdnAsync(e, theFile);

                    var result = await this.ConvertMagnetToDownloadableAsync(e);

                    // OnlyPrepare callers get a rewritten entry and no playback.
                    if (req.OnlyPrepare)
                    {
                        return true;
                    }

                    // A failed conversion only raises an alert; playback goes on with the
                    // unconverted Uri.
                    if (!result)
                    {
                        ConstantValues.Alert.Invoke(this._localTranslator.Translate("NoInstantURLAvailable"));
                    }

                    // Resume value: request progress times 100, else CurrentEpisode.Progress as it
                    // is, else the shared record for this size times 100, else 0; e.g. a request
                    // value of 0.25 gives 25.
                    var ev = new IMDbProgress
                    {
                        IMDbId = this.IMDbID,

                        Episode = theFile?.Episode ?? 0,

                        Season = theFile?.Season ?? 0,

                        Size = theFile?.Size ?? 0,

                        Value =
                        (req?.Progress?.FirstOrDefault(c => c.Size == theFile.Size)?.Value * 100) ??
                        this.CurrentEpisode?.Progress ??
                        (this.TheFileProgress?.FirstOrDefault(c => c.Size == theFile.Size)?.Value * 100) ??
                        0
                    };

                    var subtitles = await this._sPIMDbService.GetExternalSubtitlesAsync(ev);

                    var trackModel = new PlaybackHintTracks
                    {
                        TheFile = theFile,

                        Entry = e,

                        Progress = ev,

                        Tracks = subtitles
                    };

                    // Cleared before stream resolution, so any wait while the stream opens shows
                    // no busy state.
                    this.IsBusy = false;

                    var stream = await TryResolveRuntimeConfigStreamAsync(e, theFile);

                    trackModel.Stream = stream;

                    var smbFile = trackModel.Stream as SMBNamedStream;

                    // An SMB stream backed by an SmbFile is replaced by the read stream it opens.
                    if (smbFile?.Source is SharpCifs.Smb.SmbFile imbFile)
                    {
                        trackModel
                            .Stream = await smbFile.OpenReadAsync();
                    }

                    var netStream =
                    trackModel.Stream as HttpNamedStream;

                    // For an HTTP stream, the entry's Uri and Url are both overwritten with the
                    // stream source, or with the fresher link from IHasDownloadLink when that is
                    // non-empty.
                    if (netStream != null)
                    {
                        var downloadLink = netStream.Source?.ToString();

                        var downloadable = netStream as IHasDownloadLink;

                        if (downloadable != null)
                        {
                            var newDownloadLink = await downloadable.GetDownloadLinkAsync();

                            if (newDownloadLink.IsNotEmptyItems())
                            {
                                downloadLink = newDownloadLink;
                            }
                        }

                        trackModel.Entry.Uri
                            = downloadLink;

                        trackModel.Entry.Url
                            = downloadLink;
                    }

                    if (trackModel.Stream != null)
                    {
                        // The wrapper's Stream is null when the resolved stream is not a
                        // System.IO.Stream.
                        _mediaPlayerManager
                            .CurrentStream = new()
                            {
                                Stream = trackModel.Stream as System.IO.Stream
                            };
                    }

                    var detail = this._detailCache.TryRequestItem(this.IMDbID);

                    Type payloadType = typeof(IPlaybackHint);

                    IPlaybackHint playbackHint = trackModel;

                    trackModel.Detail = detail;

                    if (!req.OnlyPrepare)
                    {
                        this.autoPlayNextService.RegisterFile(Item);
                    }

                    var handle = Builder as IPlaybackHandle;

                    // A Builder that is a playback handle plays the hint in place; on IsDROIDTV
                    // the media player manager gets the file and progress first. Otherwise a page
                    // is opened with the same hint.
                    if (handle != null)
                    {
                        if (this._platformDetector.IsDROIDTV)
                        {
                            this._mediaPlayerManager.TheFile = playbackHint.TheFile;

                            this._mediaPlayerManager.CurrentIMDbProgress = playbackHint.Progress;
                        }

                        handle.Play(payloadType, playbackHint);

                        return true;
                    }

                    this.PageAccessor.Navigate(payloadType, playbackHint);

                    return true;
                }
            }
            catch (Exception te)
            {
                this.CustomEvent.TrackError(te);
            }
            finally
            {
                this.IsBusy = false;
            }

            return false;
        }

        /// <summary>
        /// Acts only on untransformed entries whose Uri contains the CDN host and neither of the
        /// two excluded hosts. A Level30 link is used as it is and sets AccessSourceKey; otherwise
        /// a fresh CDN link for the Uri's local path, such as /movies/a.mkv, goes through the proxy
        /// step. If neither yields a link, the entry is left untouched.
        /// </summary>
        async Task TryResolveCdnAsync(AccessEntry item, TheFile theFile)
        {
            if (item?.Uri != null &&
                !item.Transformed &&
                !item.Uri.Contains("sharepoint.com")
                &&
                !item.Uri.Contains("1drv.com")
                && item.Uri.Contains("cdn.streamhub.example"))
            {
                //Try get Level30 CDN First
                var level30 = await GetLevel30LinkAsync(theFile);

                if (level30.IsNotEmptyItems())
                {
                    item.AccessSourceKey = "Level30";

                    item.Uri = level30;

                    item.Transformed = true;
                }
                else
                {
                    var newCDNLink = await CDNLoader.GetCDNLinkAsync(false, true, true,
                        "MoviePagePlayback",
                        new Uri(item.Uri).LocalPath);

                    if (newCDNLink.IsNotEmptyItems())
                    {
                        newCDNLink = await this.TryUseProxyLinkAsync(newCDNLink);

                        item.Uri = newCDNLink;

                        item.Transformed = true;
                    }
                }
            }
        }

        public override async Task LoadAsync()
        {
            // CanPlay is set and TheFileProgress is raised so bindings re-read the shared progress
            // records for the current Item.
            this.CanPlay = true;

            this.RaisePropertyChanged("CanPlay");

            this.RaisePropertyChanged("TheFileProgress");
        }
    }
