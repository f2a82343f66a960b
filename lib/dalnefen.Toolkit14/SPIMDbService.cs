/*
 * Client code for the back end: each public call builds a query string or JSON body, sends it
 * through a single shared HttpClient and turns the reply into a typed result. Failures are folded
 * into a plain value: any non-success status, exception or timeout gives a null body; Parse then
 * yields the type's default, and ParseBool yields false. Memberships live in one static cache
 * shared by every instance and by the interface property, so a refresh through the static
 * Memberships call is seen by GetCachedMyMembershipsAsync and the reverse.
 */
using WhisperUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace dalnefen.Toolkit14;

/// <summary>Account information returned by the user service.</summary>
public class UserInfo
{
    public string UserId { get; set; }
    public string Email { get; set; }
    public Membership[] Memberships { get; set; }
    public Profile[] Profiles { get; set; }

    public class Profile
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Poster { get; set; }
        public bool Deleted { get; set; }
        public bool IsEmpty { get; set; }
        public bool IsEnabled { get; set; }
    }
}

/// <summary>What the home page shows: id lists, extension values, continue watching, cached basics.</summary>
public interface IHomePageDetail
{
    List<IdValue> List { get; set; }
    List<IdValue> ExtentList { get; set; }
    IIMDbProgress[] Continues { get; }
    TheFile[] Level30s { get; set; }
    UserInfo UserInfo { get; set; }
    MovieBasic[] Basics { get; set; }
    People[] Peoples { get; set; }
    MoviesFinder.CollectionPlaylist[] CollectionPlaylists { get; set; }
}

public class HomePageDetail : IHomePageDetail
{
    public List<IdValue> List { get; set; }
    public List<IdValue> ExtentList { get; set; }
    /// <summary>
    /// Concrete array so the JSON deserializer can fill it; the interface sees it read-only through
    /// the explicit member below.
    /// </summary>
    public IMDbProgress[] Continues { get; set; }
    IIMDbProgress[] IHomePageDetail.Continues => Continues;
    public TheFile[] Level30s { get; set; }
    public UserInfo UserInfo { get; set; }
    public MovieBasic[] Basics { get; set; }
    public People[] Peoples { get; set; }
    public MoviesFinder.CollectionPlaylist[] CollectionPlaylists { get; set; }
}

/// <summary>Request to let a cloud storage fetch a magnet.</summary>
public class DownloadMagnetReq
{
    public string userId { get; set; }
    public string storageId { get; set; }
    public string magnet { get; set; }
}

/// <summary>Client of the SPIMDb back end (accounts, titles, progress, playlists).</summary>
public interface ISPIMDbService
{
    Membership[] CachedMemberships { get; set; }

    Task<bool> FindAsync(string email);
    Task<bool> SentPassCodeAsync(string email);
    Task<bool> CheckPassCodeAsync(string email, string passCode);
    Task<bool> UpdatePasswordAsync(string email, string password, string passCode);
    Task<string> LogInAsync(string email, string password);
    Task<string> GetDeviceCodeAsync(Func<string> getCode, Action<string> setCode);

    Task<IHomePageDetail> GetHomePageAsync(string userId, int profileId = 0);
    Task<Membership[]> GetCachedMyMembershipsAsync(string userId);
    Task<bool> IsInWatchlistAsync(string userId, int profileId, string imdbId);
    void AddToRecentBrowsing(string userId, int profileId, string imdbId);
    Task<IIMDbProgress[]> GetMyProgressAsync(string userId, int profileId, string imdbId);
    Task<IPeopleDetail> GetPeopleDetailAsync(string imdbId);
    Task<IDGroup[]> GetPlaylistsAsync(string userId, int profileId, string playlistType);
    Task<MoviesFinder.CollectionPlaylist[]> GetCollectionPopularAsync();
    /// <summary>One page of the popular people (page numbers from 1); tries up to <paramref name="attempts"/> times.</summary>
    Task<People[]> GetPeoplePopularAsync(int page, int pageSize, int attempts);
    Task<List<dalnefen.ScorpioPlayer.Core.NewPlayback.TheTrack>> GetExternalSubtitlesAsync(IIMDbProgress progress);
    Task<string> DownloadMagnet(DownloadMagnetReq req);

    Task<MovieBasic[]> GetMovieBasicsAsync(params string[] imdbIds);
    Task<MovieDetail> GetMovieDetailAsync(string imdbId);
}

/// <summary>HTTP implementation of <see cref="ISPIMDbService"/>.</summary>
public class SPIMDbService : ISPIMDbService
{
    public static string BaseUrl = "https://spimdb.streamhub.example/api";
    public static string UserServiceUrl = "https://service.example/api";

    /// <summary>
    /// Shared by all requests; a call that runs past 30 seconds throws, and the helpers below catch
    /// that and return null.
    /// </summary>
    private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

    /// <summary>Active memberships of the signed in user, as last fetched.</summary>
    public static Membership[] CachedMemberships { get; set; }

    Membership[] ISPIMDbService.CachedMemberships { get => CachedMemberships; set => CachedMemberships = value; }

    /// <summary>Raw JSON of the last home page answer (the caller may cache it on disk).</summary>
    public string JSONHomePage { get; set; }

    /// <summary>
    /// Escapes a value for a query string; null becomes an empty value, so "email=" is still sent.
    /// </summary>
    private static string Q(object v) => Uri.EscapeDataString(v?.ToString() ?? string.Empty);

    /// <summary>
    /// Returns the body only for a success status; a failed status, a network error or a timeout
    /// all give null, so callers can't tell them apart.
    /// </summary>
    private static async Task<string> GetStringAsync(string url)
    {
        try
        {
            using var resp = await Http.GetAsync(url).ConfigureAwait(false);
            if (!resp.IsSuccessStatusCode)
                return null;
            return await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Serializes the body with Json.NET and posts it as UTF-8 JSON; it fails the same way as
    /// GetStringAsync, giving null.
    /// </summary>
    private static async Task<string> PostJsonAsync(string url, object body)
    {
        try
        {
            using var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            using var resp = await Http.PostAsync(url, content).ConfigureAwait(false);
            if (!resp.IsSuccessStatusCode)
                return null;
            return await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Null, empty or whitespace text and JSON that won't deserialize all give default(T), which is
    /// null for the arrays and classes used here.
    /// </summary>
    private static T Parse<T>(string json)
    {
        if (string.IsNullOrWhiteSpace(json))
            return default;
        try { return JsonConvert.DeserializeObject<T>(json); }
        catch (Exception) { return default; }
    }

    /// <summary>
    /// Accepts a bare or quoted boolean in any case, e.g. "\"True\"\n" trims to True and gives
    /// true; null, "1" or "yes" give false.
    /// </summary>
    private static bool ParseBool(string text) => text != null && bool.TryParse(text.Trim().Trim('"'), out var b) && b;

    /// <summary>Fetches the memberships of the signed in user into <see cref="CachedMemberships"/>.</summary>
    public static async Task Memberships()
    {
        // With no signed in user, no request is made and the cache keeps its old value.
        var userId = AppGlobalSettings.UserID;
        if (string.IsNullOrEmpty(userId))
            return;
        var info = Parse<UserInfo>(await GetStringAsync($"{UserServiceUrl}/AAA/GetUserInfos?userId={Q(userId)}").ConfigureAwait(false));
        // A failed fetch leaves the previous cache in place; on success only active memberships
        // are kept.
        if (info?.Memberships != null)
            CachedMemberships = info.Memberships.Where(m => m.IsActive).ToArray();
    }

    /// <summary>
    /// False means either "not found" or "request failed"; ParseBool merges both.
    /// </summary>
    public async Task<bool> FindAsync(string email)
        => ParseBool(await GetStringAsync($"{BaseUrl}/Account/Find?email={Q(email)}"));

    public async Task<bool> SentPassCodeAsync(string email)
        => ParseBool(await GetStringAsync($"{BaseUrl}/Account/SendPassCode?email={Q(email)}"));

    public async Task<bool> CheckPassCodeAsync(string email, string passCode)
        => ParseBool(await GetStringAsync($"{BaseUrl}/Account/CheckPassCode?email={Q(email)}&passCode={Q(passCode)}"));

    public async Task<bool> UpdatePasswordAsync(string email, string password, string passCode)
        => ParseBool(await PostJsonAsync($"{BaseUrl}/Account/UpdatePassword", new { email, password, passCode }));

    /// <summary>Returns the user token, or null when the credentials are refused.</summary>
    public async Task<string> LogInAsync(string email, string password)
    {
        // The token arrives as a JSON string, so quotes are stripped: a body of "\"abc\"" yields
        // abc, while an empty body or a failed request yields null.
        var token = (await PostJsonAsync($"{BaseUrl}/Account/LogIn", new { email, password }))?.Trim().Trim('"');
        return string.IsNullOrEmpty(token) ? null : token;
    }

    /// <summary>Returns the device code, asking the server for a new one when none is stored yet.</summary>
    public async Task<string> GetDeviceCodeAsync(Func<string> getCode, Action<string> setCode)
    {
        // A missing getCode delegate counts as no stored code, so a new one is requested.
        var code = getCode?.Invoke();
        if (!string.IsNullOrEmpty(code))
            return code;
        code = (await GetStringAsync($"{BaseUrl}/Device/NewCode"))?.Trim().Trim('"');
        // The code is stored only when the server returned one; on failure null is returned and
        // nothing is saved, so the next call asks again.
        if (!string.IsNullOrEmpty(code))
            setCode?.Invoke(code);
        return code;
    }

    public async Task<IHomePageDetail> GetHomePageAsync(string userId, int profileId = 0)
    {
        var json = await GetStringAsync($"{BaseUrl}/Home/Get?userId={Q(userId)}&profileId={profileId}");
        var detail = Parse<HomePageDetail>(json);
        // JSONHomePage is replaced only by a body that parsed, so after a failure it still holds
        // the last good answer.
        if (detail != null)
            JSONHomePage = json;
        return detail;
    }

    public async Task<Membership[]> GetCachedMyMembershipsAsync(string userId)
    {
        // Once the cache is filled it is returned without a request, even for a different userId.
        if (CachedMemberships != null)
            return CachedMemberships;
        if (string.IsNullOrEmpty(userId))
            return null;
        var info = Parse<UserInfo>(await GetStringAsync($"{UserServiceUrl}/AAA/GetUserInfos?userId={Q(userId)}"));
        // A failed fetch sets the cache to null, so the next call tries the server again instead
        // of returning a stale empty result.
        CachedMemberships = info?.Memberships?.Where(m => m.IsActive).ToArray();
        return CachedMemberships;
    }

    public async Task<bool> IsInWatchlistAsync(string userId, int profileId, string imdbId)
        => ParseBool(await GetStringAsync($"{BaseUrl}/Watchlist/Contains?userId={Q(userId)}&profileId={profileId}&imdbId={Q(imdbId)}"));

    public void AddToRecentBrowsing(string userId, int profileId, string imdbId)
    {
        if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(imdbId))
            return;
        // The post runs without being awaited and its result is discarded; PostJsonAsync catches
        // its own errors, so no exception escapes from this task.
        _ = PostJsonAsync($"{BaseUrl}/History/AddBrowsing", new { userId, profileId, imdbId });
    }

    /// <summary>
    /// The reply is parsed as concrete IMDbProgress objects and returned as the interface array;
    /// null on any failure.
    /// </summary>
    public async Task<IIMDbProgress[]> GetMyProgressAsync(string userId, int profileId, string imdbId)
        => Parse<IMDbProgress[]>(await GetStringAsync($"{BaseUrl}/Progress/Get?userId={Q(userId)}&profileId={profileId}&imdbId={Q(imdbId)}"));

    public async Task<IPeopleDetail> GetPeopleDetailAsync(string imdbId)
        => Parse<People>(await GetStringAsync($"{BaseUrl}/People/Get?id={Q(imdbId)}"));

    public async Task<IDGroup[]> GetPlaylistsAsync(string userId, int profileId, string playlistType)
        => Parse<IDGroup[]>(await GetStringAsync($"{BaseUrl}/Playlist/Get?userId={Q(userId)}&profileId={profileId}&type={Q(playlistType)}"));

    public async Task<MoviesFinder.CollectionPlaylist[]> GetCollectionPopularAsync()
        => Parse<MoviesFinder.CollectionPlaylist[]>(await GetStringAsync($"{BaseUrl}/Collection/Popular"));

    public async Task<People[]> GetPeoplePopularAsync(int page, int pageSize, int attempts)
    {
        // At least one request is made even when attempts is 0 or negative. With attempts = 3 and
        // the first two requests failing, the third body is parsed.
        for (var attempt = 0; attempt < Math.Max(1, attempts); attempt++)
        {
            var json = await GetStringAsync($"{BaseUrl}/People/Popular?page={page}&size={pageSize}");
            // Only a missing body triggers another attempt; a body that doesn't parse returns null
            // at once without retrying.
            if (json != null)
                return Parse<People[]>(json);
        }
        return null;
    }

    public async Task<List<dalnefen.ScorpioPlayer.Core.NewPlayback.TheTrack>> GetExternalSubtitlesAsync(IIMDbProgress progress)
    {
        // A null progress or a null id makes no request and gives null.
        if (progress?.IMDbId == null)
            return null;
        return Parse<List<dalnefen.ScorpioPlayer.Core.NewPlayback.TheTrack>>(await GetStringAsync(
            $"{BaseUrl}/Subtitle/Get?imdbId={Q(progress.IMDbId)}&season={progress.Season}&episode={progress.Episode}&size={progress.Size}"));
    }

    /// <summary>Asks the server to fetch a magnet into the given cloud storage; returns the server's message.</summary>
    public async Task<string> DownloadMagnet(DownloadMagnetReq req)
        => (await PostJsonAsync($"{BaseUrl}/Storage/DownloadMagnet", req))?.Trim().Trim('"');

    /// <summary>
    /// An empty or null id list gives an empty array without a request.
    /// </summary>
    public async Task<MovieBasic[]> GetMovieBasicsAsync(params string[] imdbIds)
    {
        if (imdbIds == null || imdbIds.Length == 0)
            return Array.Empty<MovieBasic>();
        // Ids are joined and escaped as one value: "tt1","tt2" is sent as tt1%2Ctt2. A failed or
        // unparsable reply gives an empty array, so this method doesn't return null.
        return Parse<MovieBasic[]>(await GetStringAsync($"{BaseUrl}/Title/Basics?ids={Q(string.Join(",", imdbIds))}")) ?? Array.Empty<MovieBasic>();
    }

    public async Task<MovieDetail> GetMovieDetailAsync(string imdbId)
        => Parse<MovieDetail>(await GetStringAsync($"{BaseUrl}/Title/Detail?id={Q(imdbId)}"));
}
