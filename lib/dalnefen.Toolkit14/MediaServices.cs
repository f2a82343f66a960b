using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace dalnefen.Toolkit14;

/// <summary>Plays audio files (TTS results, recordings) inside the app.</summary>
public interface IMediaPlayerInstance
{
    event EventHandler<bool> IsPlayingChanged;
    /// <summary>Plays a file; <paramref name="durationCallback"/> gets the media duration once it is known.</summary>
    void Play(string path, Action<TimeSpan> durationCallback = null);
    /// <summary>Plays the blocks one after another; the callback gets the position and the block being played.</summary>
    void Play(IEnumerable<WhisperUI.TTSMessageBlock> blocks, Action<TimeSpan, WhisperUI.TTSMessageBlock> markerCallback);
    /// <summary>Plays a file and completes when it ended.</summary>
    Task PlayAsync(string path);
    void Pause();
    void Stop();
    void Reset();
}

/// <summary><see cref="IMediaPlayerInstance"/> over the Windows media player.</summary>
public class MediaPlayerInstance : IMediaPlayerInstance
{
    private Windows.Media.Playback.MediaPlayer _player;
    /// <summary>
    /// Raised by every Play, Pause, Stop and Reset. A running block sequence compares it with its
    /// own copy and quits at its next check once it differs.
    /// </summary>
    private int _generation;
    /// <summary>
    /// Finishes the pending PlayToEndAsync task early. Only the latest playback is held, so a later
    /// call replaces it.
    /// </summary>
    private Action _cancelPending;

    /// <summary>
    /// Resolves the pending playback as not completed, so an awaiting block sequence resumes and
    /// sees the changed generation.
    /// </summary>
    private void CancelPending()
    {
        // The field is cleared before the call, so the cancel action runs at most once even if it
        // re-enters.
        var cancel = _cancelPending;
        _cancelPending = null;
        cancel?.Invoke();
    }

    public event EventHandler<bool> IsPlayingChanged;

    /// <summary>
    /// Created on first use, so Pause, Stop and Reset do nothing until something has played. The
    /// state handler is attached only once, here.
    /// </summary>
    private Windows.Media.Playback.MediaPlayer Player
    {
        get
        {
            if (_player == null)
            {
                _player = new Windows.Media.Playback.MediaPlayer();
                // Reports true only for the Playing state. Buffering, opening and paused all
                // report false.
                _player.PlaybackSession.PlaybackStateChanged += (s, e) =>
                    IsPlayingChanged?.Invoke(this, s.PlaybackState == Windows.Media.Playback.MediaPlaybackState.Playing);
            }
            return _player;
        }
    }

    /// <summary>
    /// Absolute non-file URIs (http and the like) are used as they are. Anything else is turned
    /// into an absolute path first, because CreateFromUri needs an absolute URI and a relative path
    /// would make the Uri constructor throw.
    /// </summary>
    private static Windows.Media.Core.MediaSource CreateSource(string path)
    {
        if (Uri.TryCreate(path, UriKind.Absolute, out var uri) && !uri.IsFile)
            return Windows.Media.Core.MediaSource.CreateFromUri(uri);
        return Windows.Media.Core.MediaSource.CreateFromUri(new Uri(Path.GetFullPath(path)));
    }

    /// <summary>
    /// A null or empty path is ignored and leaves the current playback running.
    /// </summary>
    public void Play(string path, Action<TimeSpan> durationCallback = null)
    {
        if (string.IsNullOrEmpty(path))
            return;
        _generation++;
        var player = Player;
        if (durationCallback != null)
        {
            // Detaches itself so the callback fires once, for this source only, and not again for
            // later sources on the shared player.
            void Opened(Windows.Media.Playback.MediaPlayer p, object e)
            {
                p.MediaOpened -= Opened;
                durationCallback(p.PlaybackSession.NaturalDuration);
            }
            // Subscribed before Source is set so the opened event of this source can't be missed.
            player.MediaOpened += Opened;
        }
        player.Source = CreateSource(path);
        player.Play();
    }

    /// <summary>
    /// Blocks without a file are skipped. The rest play in order of their start time, each one
    /// after the previous has ended.
    /// </summary>
    public async void Play(IEnumerable<WhisperUI.TTSMessageBlock> blocks, Action<TimeSpan, WhisperUI.TTSMessageBlock> markerCallback)
    {
        var list = blocks?.Where(c => !string.IsNullOrEmpty(c?.ActiveFileName)).OrderBy(c => c.TranformedStartTime).ToList();
        if (list == null || list.Count == 0)
            return;
        // This sequence owns the player only while the generation still equals this value.
        var generation = ++_generation;
        var start = DateTime.UtcNow;
        foreach (var block in list)
        {
            // The wait is measured from the start of the sequence, not from the previous block. If
            // a block runs past the next start time, the next one starts at once: with blocks at 0
            // s and 2 s where the first plays 3 s, the second starts at about 3 s.
            var wait = block.TranformedStartTime - (DateTime.UtcNow - start);
            if (wait > TimeSpan.Zero)
                await Task.Delay(wait);
            // A Play, Pause, Stop or Reset during the delay ends the sequence before the next
            // block starts.
            if (generation != _generation)
                return;
            // The callback gets the real elapsed time, which can be later than the block's
            // scheduled start.
            markerCallback?.Invoke(DateTime.UtcNow - start, block);
            await PlayToEndAsync(block.ActiveFileName, generation);
            if (generation != _generation)
                return;
        }
    }

    /// <summary>
    /// Taking a new generation makes any running block sequence stop at its next check.
    /// </summary>
    public Task PlayAsync(string path) => PlayToEndAsync(path, ++_generation);

    /// <summary>
    /// The task completes with true when the media ended, and with false on failure or when
    /// cancelled by Pause, Stop or Reset.
    /// </summary>
    private Task PlayToEndAsync(string path, int generation)
    {
        if (string.IsNullOrEmpty(path))
            return Task.CompletedTask;
        var tcs = new TaskCompletionSource<bool>();
        var player = Player;
        // Each way out detaches both handlers, so they don't pile up on the shared player across
        // playbacks.
        void Ended(Windows.Media.Playback.MediaPlayer p, object e) { p.MediaEnded -= Ended; p.MediaFailed -= Failed; tcs.TrySetResult(true); }
        void Failed(Windows.Media.Playback.MediaPlayer p, Windows.Media.Playback.MediaPlayerFailedEventArgs e) { p.MediaEnded -= Ended; p.MediaFailed -= Failed; tcs.TrySetResult(false); }
        player.MediaEnded += Ended;
        player.MediaFailed += Failed;
        // TrySetResult is used because the end, failure and cancel paths can race; only the first
        // one counts.
        _cancelPending = () => { player.MediaEnded -= Ended; player.MediaFailed -= Failed; tcs.TrySetResult(false); };
        player.Source = CreateSource(path);
        player.Play();
        return tcs.Task;
    }

    public void Pause()
    {
        _generation++;
        CancelPending();
        _player?.Pause();
    }

    public void Stop()
    {
        _generation++;
        CancelPending();
        if (_player == null) return;
        _player.Pause();
        // Stop keeps the source and rewinds to the start. Reset below drops the source instead.
        _player.PlaybackSession.Position = TimeSpan.Zero;
    }

    public void Reset()
    {
        _generation++;
        CancelPending();
        if (_player == null) return;
        _player.Pause();
        _player.Source = null;
    }
}

/// <summary>What the player is playing now (shared between the pages and the player).</summary>
public interface IMediaPlayerManager
{
    dalnefen.ScorpioPlayer.Core.IRandomAccessStreamOrNetStream CurrentStream { get; set; }
    TheFile TheFile { get; set; }
    IIMDbProgress CurrentIMDbProgress { get; set; }
}

/// <summary>Settings of the "play next episode" feature.</summary>
public interface IAutoPlayNextSettings
{
    bool Enabled { get; }
    TimeSpan CountdownDuration { get; }
    TimeSpan PresentBeforeEndingDuration { get; }
    double PresentBeforeEndingPercentage { get; }
    bool UseFixedPresentBefore { get; }
    bool UsePercentagePresentBefore { get; }
    bool EnableCountingDown { get; }
    bool AutomaticPlayNext { get; }
}

/// <summary>Knows the files of the title being played so the next episode can be offered.</summary>
public interface IAutoPlayNextService
{
    void RegisterFiles(IEnumerable<TheFile> files);
    void RegisterFile(TheFile file);
}

/// <summary>
/// Offers the next registered episode after the current one.
/// </summary>
public class AutoPlayNextService : IAutoPlayNextService
{
    private readonly IAutoPlayNextSettings _settings;
    private TheFile[] _files = Array.Empty<TheFile>();

    public AutoPlayNextService(IAutoPlayNextSettings settings)
    {
        _settings = settings;
    }

    public TheFile[] Files => _files;

    public void RegisterFiles(IEnumerable<TheFile> files)
    {
        // Replaces the whole list and drops nulls. Sorting by season and then episode is what lets
        // GetNext take the first later item.
        _files = files?.Where(c => c != null).OrderBy(c => c.Season).ThenBy(c => c.Episode).ToArray() ?? Array.Empty<TheFile>();
    }

    /// <summary>Adds the file being played to the known files (once).</summary>
    public void RegisterFile(TheFile file)
    {
        // Contains uses TheFile's equality, so a second registration of the same file is ignored.
        if (file == null || _files.Contains(file)) return;
        RegisterFiles(_files.Append(file));
    }

    /// <summary>The registered file that follows <paramref name="current"/> (next episode), or null.</summary>
    public TheFile GetNext(TheFile current)
    {
        // Missing settings count as enabled; only an explicit Enabled == false turns this off.
        if (current == null || _settings?.Enabled == false)
            return null;
        // Example: current S1E3 with S1E1..S1E5 and S2E1 registered gives S1E4. The last episode
        // of the last season gives null.
        return _files.FirstOrDefault(c => c.Season > current.Season || (c.Season == current.Season && c.Episode > current.Episode));
    }
}

/// <summary>Replaces titles with their translation for the app language.</summary>
public interface IMovieLocalizer
{
    /// <summary>Loads the translations: JSON {imdbId: {language: title}} and JSON {appLanguage: language}.</summary>
    void Assign(string titleTranslations, string languageMapperTranslations);
    void Localize(IMovieBasic basic);
    void Localize(IMovieDetail detail);
}

public class MovieLocalizer : IMovieLocalizer
{
    /// <summary>
    /// Keyed by IMDb id with the default case-sensitive comparer, then by language.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> _titles = new();
    /// <summary>
    /// Matches the UI culture name regardless of case.
    /// </summary>
    private Dictionary<string, string> _languageMapper = new(StringComparer.OrdinalIgnoreCase);

    public void Assign(string titleTranslations, string languageMapperTranslations)
    {
        // Each table is parsed on its own. Empty or invalid JSON keeps the table already loaded
        // instead of clearing it.
        try
        {
            if (!string.IsNullOrWhiteSpace(titleTranslations))
                _titles = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(titleTranslations) ?? new();
        }
        catch (Exception) { }
        try
        {
            if (!string.IsNullOrWhiteSpace(languageMapperTranslations))
                _languageMapper = new Dictionary<string, string>(
                    JsonConvert.DeserializeObject<Dictionary<string, string>>(languageMapperTranslations) ?? new(), StringComparer.OrdinalIgnoreCase);
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Tries the mapped UI culture name first, then its neutral part: "pt-BR" falls back to "pt".
    /// Null when neither has a title.
    /// </summary>
    private string TitleFor(string imdbId)
    {
        if (imdbId == null || !_titles.TryGetValue(imdbId, out var byLanguage) || byLanguage == null)
            return null;
        var lang = System.Globalization.CultureInfo.CurrentUICulture.Name;
        if (_languageMapper.TryGetValue(lang, out var mapped))
            lang = mapped;
        if (byLanguage.TryGetValue(lang, out var title))
            return title;
        var neutral = lang.Split('-')[0];
        return byLanguage.TryGetValue(neutral, out title) ? title : null;
    }

    public void Localize(IMovieBasic basic)
    {
        // An empty translation never overwrites the existing title.
        if (basic != null && TitleFor(basic.IMDbId) is string t && t.Length > 0)
            basic.Title = t;
    }

    public void Localize(IMovieDetail detail)
    {
        if (detail != null && TitleFor(detail.IMDbId) is string t && t.Length > 0)
            detail.Title = t;
    }
}

/// <summary>Which titles are available on the special sources (high speed server, SCORPIO+, chromecast level 3.0).</summary>
public interface ITheFileItemService
{
    /// <summary>Comma separated id lists as sent by the home page.</summary>
    void Assign(string highSpeedIds, string scorpioPlusIds, string chromecastIds);
    bool IsInHighSpeed(string imdbId);
    bool IsInScorpioPlus(string imdbId);
    bool IsInChromecast(string imdbId);
}

/// <summary>
/// Each Assign replaces all three sets; a null list gives an empty set.
/// </summary>
public class TheFileItemService : ITheFileItemService
{
    private HashSet<string> _highSpeed = new(), _scorpioPlus = new(), _chromecast = new();

    /// <summary>
    /// Entries are trimmed and empty ones dropped, and matching ignores case: "tt1, TT2,," gives
    /// {tt1, TT2}.
    /// </summary>
    private static HashSet<string> Split(string ids)
        => new HashSet<string>((ids ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()), StringComparer.OrdinalIgnoreCase);

    public void Assign(string highSpeedIds, string scorpioPlusIds, string chromecastIds)
    {
        _highSpeed = Split(highSpeedIds);
        _scorpioPlus = Split(scorpioPlusIds);
        _chromecast = Split(chromecastIds);
    }

    public bool IsInHighSpeed(string imdbId) => imdbId != null && _highSpeed.Contains(imdbId);
    public bool IsInScorpioPlus(string imdbId) => imdbId != null && _scorpioPlus.Contains(imdbId);
    public bool IsInChromecast(string imdbId) => imdbId != null && _chromecast.Contains(imdbId);
}

/// <summary>Finds playable files of a title.</summary>
public interface IWatchProvider
{
    /// <param name="baseUrl">Server to ask; null = the SPIMDb back end.</param>
    /// <param name="query">Extra query string appended to the request.</param>
    Task<TheFile[]> GetFilesAsync(string imdbId, string baseUrl, string query, int? season);
}

public class WatchProvider : IWatchProvider
{
    private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

    public async Task<TheFile[]> GetFilesAsync(string imdbId, string baseUrl, string query, int? season)
    {
        if (string.IsNullOrEmpty(imdbId))
            return null;
        // The query is appended as it is, so it must start with '&' and already be escaped.
        var url = $"{(baseUrl ?? SPIMDbService.BaseUrl).TrimEnd('/')}/files?imdbId={Uri.EscapeDataString(imdbId)}{query}";
        if (season.HasValue)
            url += "&season=" + season.Value;
        try
        {
            // A non-success status throws here, so HTTP errors, timeouts (30 s) and bad JSON all
            // give null.
            var json = await Http.GetStringAsync(url).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<TheFile[]>(json);
        }
        catch (Exception)
        {
            return null;
        }
    }
}

/// <summary>User actions on titles (watchlist).</summary>
public interface IUserActionService
{
    event EventHandler<(string imdbId, bool value)> WatchlistChanged;
    Task AddWatchListAsync(string imdbId);
    Task RemoveWatchListAsync(string imdbId);
}

public class UserActionService : IUserActionService
{
    private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
    private readonly IMemCacheIDGroup _memCache;
    private readonly IAppSettings _appSettings;

    public UserActionService(IMemCacheIDGroup memCache, IAppSettings appSettings)
    {
        _memCache = memCache;
        _appSettings = appSettings;
    }

    public event EventHandler<(string imdbId, bool value)> WatchlistChanged;

    public Task AddWatchListAsync(string imdbId) => SetAsync(imdbId, true);
    public Task RemoveWatchListAsync(string imdbId) => SetAsync(imdbId, false);

    /// <summary>
    /// The local watchlist changes first and is kept even if the server call fails; the event fires
    /// in both cases.
    /// </summary>
    private async Task SetAsync(string imdbId, bool add)
    {
        if (string.IsNullOrEmpty(imdbId))
            return;
        // Creates the cached group on first use so there is always something to update.
        var group = _memCache.MyWatchlist ??= new IDGroup { Key = "MyWatchlist", Value = string.Empty };
        var ids = (group.Value ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        // Removing first means an add moves the id to the front instead of listing it twice.
        // Matching is case-sensitive.
        ids.Remove(imdbId);
        if (add)
            ids.Insert(0, imdbId);
        group.Value = string.Join(",", ids);

        try
        {
            // A missing user gives an empty userId and profileId 0.
            var url = $"{SPIMDbService.BaseUrl}/Watchlist/{(add ? "Add" : "Remove")}?userId={Uri.EscapeDataString(_appSettings?.UserID ?? string.Empty)}&profileId={_appSettings?.ProfileID ?? 0}&imdbId={Uri.EscapeDataString(imdbId)}";
            using var _ = await Http.PostAsync(url, null).ConfigureAwait(false);
        }
        catch (Exception) { }

        WatchlistChanged?.Invoke(this, (imdbId, add));
    }
}

/// <summary>Which sources the instant debrid search may use.</summary>
public class InstantDebridSettings
{
    public bool UseIXREVIK { get; set; }
    public bool CheckWhenInDetailsPage { get; set; } = true;
    public bool CheckWhenEvenHaveIndexedFile { get; set; }
    public bool CheckWhenAddToWatchlist { get; set; }
    public bool UseHostedJackett { get; set; } = true;
    public bool UseHostedResources { get; set; } = true;
    public bool UseHostedSonarr { get; set; }
    public bool UseHostedRadarr { get; set; }
}

/// <summary>One instant debrid search request.</summary>
public class InstantDebridConfig
{
    public bool UseHostedJackett { get; set; }
    public bool UseHostedResources { get; set; }
    public bool UseHostedSonarr { get; set; }
    public bool UseHostedRadarr { get; set; }
    public bool OnlyUseSonarr { get; set; }
    public bool OnlyUseRadarr { get; set; }
    public bool OnlyUseResources { get; set; }
    public bool OnlyUseJackett { get; set; }
    public int Season { get; set; }
    public int Episode { get; set; }
}

/// <summary>Searches cached (instant) debrid files of a title.</summary>
public interface IInstantDebridService
{
    Task<InstantDebridSettings> GetSettingsAsync();
    Task<TheFile[]> GetTheFilesAsync(string imdbId, InstantDebridConfig config);
}

public class InstantDebridService : IInstantDebridService
{
    private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

    /// <summary>
    /// Missing or unreadable files give the default settings rather than an error.
    /// </summary>
    private static string SettingsPath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WhisperUI", "instantdebrid.json");

    public async Task<InstantDebridSettings> GetSettingsAsync()
    {
        try
        {
            if (File.Exists(SettingsPath))
                return JsonConvert.DeserializeObject<InstantDebridSettings>(await File.ReadAllTextAsync(SettingsPath).ConfigureAwait(false)) ?? new InstantDebridSettings();
        }
        catch (Exception) { }
        return new InstantDebridSettings();
    }

    /// <summary>
    /// Unlike reading, write errors are not caught and reach the caller.
    /// </summary>
    public async Task SaveSettingsAsync(InstantDebridSettings settings)
    {
        // The folder may not exist on first save.
        Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
        await File.WriteAllTextAsync(SettingsPath, JsonConvert.SerializeObject(settings)).ConfigureAwait(false);
    }

    public async Task<TheFile[]> GetTheFilesAsync(string imdbId, InstantDebridConfig config)
    {
        if (string.IsNullOrEmpty(imdbId))
            return null;
        try
        {
            // The body is {"imdbId": ..., "config": {...}}.
            using var content = new StringContent(JsonConvert.SerializeObject(new { imdbId, config }), System.Text.Encoding.UTF8, "application/json");
            using var resp = await Http.PostAsync($"{SPIMDbService.BaseUrl}/Debrid/Instant", content).ConfigureAwait(false);
            // Any non-success status, error or timeout (60 s) gives null.
            if (!resp.IsSuccessStatusCode)
                return null;
            return JsonConvert.DeserializeObject<TheFile[]>(await resp.Content.ReadAsStringAsync().ConfigureAwait(false));
        }
        catch (Exception)
        {
            return null;
        }
    }
}

/// <summary>In-app notifications shown to the user (no members are called by the app yet).</summary>
/// <summary>Tells the views when the user signed in (accepted) or signed out.</summary>
public interface IUserNotificationCenter
{
    event EventHandler UserAccepted;
    event EventHandler UserLogOut;
}

/// <summary>Follows the app's sign-in / sign-out notice: a user id after it means signed in, none means signed out.</summary>
public class UserNotificationCenter : IUserNotificationCenter
{
    public event EventHandler UserAccepted;
    public event EventHandler UserLogOut;

    public UserNotificationCenter()
    {
        WhisperUI.ConstantValues.UserLoggedInLoggedOut += (_, _) =>
        {
            // The user id is read when the notice arrives, so an empty id at that moment counts as
            // signed out.
            if (string.IsNullOrEmpty(WhisperUI.AppGlobalSettings.UserID))
                UserLogOut?.Invoke(this, EventArgs.Empty);
            else
                UserAccepted?.Invoke(this, EventArgs.Empty);
        };
    }
}

/// <summary>Platform specific features of the shell (no members are called by the app yet).</summary>
public interface IPlatformFeature
{
}
