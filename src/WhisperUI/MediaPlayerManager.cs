/*
 * Routes play requests to a local player, a cast target or a web player, and keeps the shared
 * playback state in static MediaPlayerManager members. PageAccessor.Navigate first hands the
 * request to any registered playback handle. Otherwise it settles the decoder choice and whether
 * casting is active, then branches on the parameter: a plain URL string, a trailer hint or a track
 * hint. Local playback writes the file, progress, subtitles and URL into MediaPlayerManager.
 * Casting goes to the Google TV service or sends a JSON DeviceCommand through the device tunnel.
 * HomePage only exposes a static instance and a cast button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.ScorpioPlayer.Core.NewPlayback;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Windows.Storage.Streams;
using WinUIEx;

namespace WhisperUI;

public class HomePage
{
    public static HomePage Instance;

    public FrameworkElement CastButton { get; set; }
}

public class PageAccessor : IPageAccessor
{
    /// <summary>
    /// Static one-shot switches. PlayOnWeb forces the web player path for a single track hint and
    /// is cleared when used, and DownloadTheLink is cleared whenever a track hint arrives.
    /// </summary>
    public static bool PlayOnWeb; public static bool DownloadTheLink;
    private readonly IDeviceTunnel deviceTunnel;

    public static IPlaybackTrailerHint Hint1;
    public static IPlaybackHintTracks Hint2;
    /// <summary>
    /// When set, PlaybackHandle receives every Navigate call before PlaybackHandleCast, and none of
    /// the routing below runs.
    /// </summary>
    public static IPlaybackHandle PlaybackHandle;
    public static IPlaybackHandle PlaybackHandleCast;

    public MockPlaylistPage PlaylistPage { get; set; } = new MockPlaylistPage();

    public MockShellPage ShellPage { get; set; } = new MockShellPage();

    public MockMovieDetailPage CurrentMovieDetailPage { get; set; } = new MockMovieDetailPage();

    public PageAccessor(IDeviceTunnel deviceTunnel, IAppSettings appSettings)
    {
        this.deviceTunnel = deviceTunnel;
        _appSettings = appSettings;
    }

    private readonly IAppSettings _appSettings;

    public void Navigate(Type page, object? parameter)
    {
        bool ShouldUseSystemDecoder(object? obj)
        {
            if (obj is string path && Uri.TryCreate(path, UriKind.Absolute, out var uri) && uri.LocalPath.IsNotEmptyItems())
            {
                string ext = new FileInfo(uri.LocalPath).Extension?.ToLowerInvariant();
                if (ext != null && ext.IsNotEmptyItems())
                {
                    string raw = extensionfeatureflag.GetFeatureFlag("IOSSystemDecoderExtension");
                    if (raw != null)
                    {
                        string[] exts = raw.Split(',') as string[];
                        if (exts != null && exts.IsNotEmptyItems() && exts.Contains(ext))
                            return true;
                    }
                }
            }
            return false;
        }
        // Clears the trailer hint, track hint and file before assigning, so a handle never sees
        // state left over from an earlier request. A parameter implementing both interfaces sets
        // both hints.
        void SetHints(object? hints)
        {
            MediaPlayerManager.PlaybackTrailerHint = null;
            MediaPlayerManager.PlaybackHintTracks = null;
            MediaPlayerManager.TheFile = null;
            if (hints is IPlaybackTrailerHint trailerHint)
            {
                MediaPlayerManager.PlaybackTrailerHint = trailerHint;
            }
            if (hints is IPlaybackHintTracks hintTracks)
            {
                MediaPlayerManager.TheFile = hintTracks.TheFile;
                MediaPlayerManager.PlaybackHintTracks = hintTracks;
            }
        }
        if (PlaybackHandle != null)
        {
            SetHints(parameter);
            PlaybackHandle.Play(page, parameter);
            return;
        }

        if (PlaybackHandleCast != null)
        {
            SetHints(parameter);
            PlaybackHandleCast.Play(page, parameter);
            return;
        }

        bool isCast = false;
        // Starts from the global setting; the extension check below can only switch the system
        // decoder on, never off.
        MediaPlayerManager.CurrentPlaybackUseSystemDecoder = AppGlobalSettings.UseSystemDecoder;

        if (!MediaPlayerManager.CurrentPlaybackUseSystemDecoder && ShouldUseSystemDecoder(parameter))
        {
            MediaPlayerManager.CurrentPlaybackUseSystemDecoder = true;
        }
        // Cleared so that CurrentPlayName falls back to the file name unless the trailer branch
        // sets a title again.
        MediaPlayerManager.CurrentTrailerName = null;

        if (AppGlobalSettings.CastToDevice && !string.IsNullOrEmpty(AppGlobalSettings.CurrentDevice))
        {
            isCast = true;
        }

        // The Google TV service is resolved from the container on every call, and an active Google
        // TV session counts as casting even when no cast device is configured.
        var GoogleTV = IOC.Container.GetInstance<IGoogleTV>();
        if (GoogleTV.IsCasting)
        {
            isCast = true;
        }

        // A plain string is played locally as the current URL. Per-file state is reset so earlier
        // subtitles, audio tracks or progress are not applied to it, and this happens even while
        // casting.
        if (page == typeof(IPlaybackHint))
        {
            if (parameter is string hint)
            {
                MediaPlayerManager.TheFile = null;
                MediaPlayerManager.CurrentIMDbProgress = null;
                MediaPlayerManager.Progress = null;
                MediaPlayerManager.AudioTracksIndex = null;
                MediaPlayerManager.ExternalSubtitles = null;
                MediaPlayerManager.CurrentPlay = hint;
            }
        }

        if (page == typeof(IPlaybackHint))
        {
            if (parameter is IPlaybackTrailerHint hint)
            {
                // Trailers ignore the extension-based choice above: the decoder is reset to the
                // global setting, then forced on if trailers must use the system decoder.
                MediaPlayerManager.CurrentPlaybackUseSystemDecoder = AppGlobalSettings.UseSystemDecoder;

                if (AppGlobalSettings.UseSystemDecoderForTrailer)
                {
                    MediaPlayerManager.CurrentPlaybackUseSystemDecoder = true;
                }
                AppGlobalSettings.TryVibration();
                // The trailer title and IMDb id are recorded even when casting, so CurrentPlayName
                // shows the trailer title.
                MediaPlayerManager.CurrentTrailerName = hint.MovieDetail?.Title ?? "";
                MediaPlayerManager.CurrentIMDbID = hint.MovieDetail?.IMDbId;

                if (isCast)
                {
                    if (GoogleTV.IsCasting)
                    {
                        // Google TV receives only the trailer URL and title, with no content type,
                        // progress or start time.
                        GoogleTV.PlayItem(hint.Url, hint.MovieDetail?.Title, null, null, 0, 0, null);
                    }
                    else
                    {
                        // The send runs on a thread-pool task that Navigate does not await. The
                        // payload is a new TrailerPlaybackHint holding only title, IMDb id, size
                        // and URL, serialized to JSON and then nested as a string inside the
                        // serialized DeviceCommand.
                        Task.Run(async () =>
                        {
                            await deviceTunnel.SendAsync(
                                AppGlobalSettings.CurrentDevice,
                                new DeviceCommand
                                {
                                    Payload = new TrailerPlaybackHint
                                    {
                                        MovieDetail = new MovieDetail
                                        {
                                            Title = hint.MovieDetail?.Title,
                                            IMDbId = hint.MovieDetail?.IMDbId
                                        },
                                        Size = hint.Size,
                                        Url = hint.Url
                                    }.ToJSONString(),
                                    Command = "IPlaybackTrailerHint",
                                    UserId = _appSettings.UserID,
                                    ProfileID = _appSettings.ProfileID
                                }.ToJSONString());
                        });
                    }
                }
                else
                {
                    MediaPlayerManager.TheFile = null;
                    MediaPlayerManager.CurrentIMDbProgress = null;
                    MediaPlayerManager.Progress = null;
                    MediaPlayerManager.AudioTracksIndex = null;
                    MediaPlayerManager.ExternalSubtitles = null;
                    MediaPlayerManager.CurrentPlay = hint.Url;
                }
            }
        }

        if (page == typeof(IPlaybackHint))
        {
            if (parameter is IPlaybackHintTracks hint)
            {
                if (DownloadTheLink)
                {
                    DownloadTheLink = false;
                }
                MediaPlayerManager.CurrentTrailerName = null;
                if (isCast)
                {
                    if (GoogleTV.IsCasting)
                    {
                        // Asks HLSParameter for a streaming link tagged "Chromecast" and casts
                        // from a background task. The played flag makes exactly one of the three
                        // PlayItem calls below run, in order of preference.
                        Task.Run(async () =>
            {
                bool played = false;
                var hlsstring = await new HLSParameter(hint)
                {
                    Reason = "Chromecast"
                }.GetHLSLinkAsync();

                if (!played && hlsstring.Item1.IsNotEmptyItems())
                {
                    // A link containing index.m3u8 or stream.mpd is cast as HLS if it contains
                    // ".m3u8", otherwise as DASH. It carries the hint's subtitles, progress and
                    // the start time from the link result, and a missing duration becomes 0.
                    if (hlsstring.Item1.Contains("index.m3u8") || hlsstring.Item1.Contains("stream.mpd"))
                    {
                        played = true;
                        MediaPlayerManager.ExternalSubtitles = hint.Tracks;
                        GoogleTV.PlayItem(hlsstring.Item1, hint.TheFile.FileName, hlsstring.Item1.Contains(".m3u8") ? "application/x-mpegURL" : "application/dash+xml", hint.Progress, hint.TheFile.DurationSeconds.GetValueOrDefault(), hlsstring.Item2.StartTime, hlsstring.Item2);
                    }
                }

                // Any other non-empty link is cast without a content type or start time.
                if (!played && hlsstring.Item1.IsNotEmptyItems())
                {
                    played = true;
                    GoogleTV.PlayItem(hlsstring.Item1, hint.TheFile.FileName, null, hint.Progress, hint.TheFile.DurationSeconds.GetValueOrDefault(), 0, null);
                }

                // An empty link falls back to the entry's own Uri.
                if (!played)
                {
                    GoogleTV.PlayItem(hint.Entry.Uri, hint.TheFile.FileName, null, hint.Progress, hint.TheFile.DurationSeconds.GetValueOrDefault(), 0, null);
                }

            });
                    }
                    else
                    {
                        Task.Run(async () =>
                        {
                            // Non-Google devices receive the whole track hint serialized as the
                            // payload, under the command name "IPlaybackHintTracks".
                            await deviceTunnel.SendAsync(
                                AppGlobalSettings.CurrentDevice,
                                new DeviceCommand
                                {
                                    Payload = hint.ToJSONString(),
                                    Command = "IPlaybackHintTracks",
                                    UserId = _appSettings.UserID,
                                    ProfileID = _appSettings.ProfileID
                                }.ToJSONString());
                        });
                    }
                }
                else
                {
                    // Entries whose access source key is "Level30" always use the system decoder
                    // locally, whatever the earlier decoder choice.
                    if (hint.Entry?.AccessSourceKey == "Level30")
                    {
                        MediaPlayerManager.CurrentPlaybackUseSystemDecoder = true;
                    }
                    AppGlobalSettings.TryVibration();
                    // Local player state: the hint's progress is kept as CurrentIMDbProgress while
                    // Progress and AudioTracksIndex are cleared. The IMDb id comes from the
                    // detail, falling back to the progress.
                    MediaPlayerManager.TheFile = hint.TheFile;
                    MediaPlayerManager.CurrentIMDbProgress = hint.Progress;
                    MediaPlayerManager.Progress = null;
                    MediaPlayerManager.AudioTracksIndex = null;
                    MediaPlayerManager.ExternalSubtitles = hint.Tracks;
                    MediaPlayerManager.CurrentPlay = hint.Entry.Uri;
                    MediaPlayerManager.CurrentIMDbID = hint.Detail?.IMDbId ?? hint.Progress?.IMDbId;

                    // In a browser build, playback is handed to an external web player page on the
                    // UI thread, and Navigate returns at once without the web-player decision
                    // below.
                    if (XamarinExtension.IsWASM)
                    {
                        IOC.RunAtUI(new Action(async () =>
                        {
                            int currentPosition = 0;
                            // Resumes only when progress is a duration with a percentage under 98.
                            // For example, 50 on a 7200-second duration gives 3600 seconds;
                            // otherwise playback starts at 0.
                            if (hint.Progress?.IsDuration == true && hint.Progress?.Duration is TimeSpan duration
                                 && hint.Progress?.Value is double percentage && percentage < 98)
                            {
                                TimeSpan newPosition = TimeSpan.FromSeconds(duration.TotalSeconds * (percentage / 100));
                                if (newPosition < duration)
                                    currentPosition = (int)newPosition.TotalSeconds;
                            }
                            // The query carries the escaped file name, IMDb id, user and profile
                            // ids, and the start second computed above.
                            await Windows.System.Launcher.LaunchUriAsync(new Uri($"https://tv.mediacast.example/player?path={Uri.EscapeDataString(hint.TheFile.FileName)}&id={hint.TheFile?.IMDbID}&uid={AppGlobalSettings.UserID}&pid={AppGlobalSettings.ProfileID}&ss={currentPosition}"));
                        }));
                        return;
                    }

                    bool playOnWeb = false;

                   // When the settings.json group exists, the user's web-browser-player setting
                   // decides; otherwise ExcludeOnedrive decides.
                   if (dalnefen.Toolkit.Extension.IsNotNull(ConstantValues.GetGroup("settings.json", true)))
                    {
                                playOnWeb =   AppGlobalSettings.UseWebBrowserPlayer;
                    }
                    else { playOnWeb = AppGlobalSettings.ExcludeOnedrive; }
                    // Either the static PlayOnWeb switch or the setting chooses the web path, and
                    // the switch is reset so it covers one request only.
                    if (PlayOnWeb
                        | playOnWeb)
                    {
                        PlayOnWeb = false;
                        // Builds a web-player link from the hint. With the UseWebPlayerTV feature
                        // flag, the link is first resolved through GetUrlStringAsync, and the
                        // resolved address is launched if it is non-null; otherwise the original
                        // link is launched.
                        IOC.RunAtUI(new System.Action(async () =>
                        {
                            HLSParameter para = new HLSParameter(hint);
                            para.UseWebPlayer = true;
                            para.Reason = "PlayOnWeb";
                            para.IMDbID = hint.TheFile?.IMDbID;
                            var theLink = para.GetLink();
                              
                            if (extensionfeatureflag.HasFeatureFlag("UseWebPlayerTV"))
                            {
                                var response =theLink.GetUrlStringAsync();
                                var newLink = await response;
                                if (newLink != null)
                                {
                                    await Windows.System.Launcher.LaunchUriAsync(new Uri(newLink));
                                }
                                else
                                {
                                    await Windows.System.Launcher.LaunchUriAsync(new Uri(theLink));
                                }
                            }
                            else
                            {
                                await Windows.System.Launcher.LaunchUriAsync(new Uri(theLink));
                            }
                        }));
                    }
                    else
                    {
                        // On the local path, with no settings.json group, OfficialPlayer is
                        // switched off.
                        if (!dalnefen.Toolkit.Extension.IsNotNull(ConstantValues.GetGroup("settings.json", true)))
                        {
                            AppGlobalSettings.OfficialPlayer = false;
                        }
                    }
                }
            }
        }
    }
}

/// <summary>
/// Process-wide static state for the current playback, shared by every caller. Navigate overwrites
/// parts of it on each request, and readers see whatever the last request stored.
/// </summary>
public static class MediaPlayerManager
{
    public static bool CurrentPlaybackUseSystemDecoder;
    private static IPlaybackHintTracks _PlaybackHintTracks;
    public static MoviesFinder.KeyValue[] Progress;
    public static List<TheTrack> ExternalSubtitles;
    public static MoviesFinder.KeyValue[] AudioTracksIndex;
    public static IRandomAccessStreamOrNetStream CurrentStream;
    public static string CurrentIMDbID;

    public static void PlayUrl(this Microsoft.UI.Xaml.Controls.Page sourcePage)
    {
    }

    public static IPlaybackTrailerHint PlaybackTrailerHint { get; set; }

    public static IPlaybackHintTracks PlaybackHintTracks
    {
        get { return _PlaybackHintTracks; }
        set { _PlaybackHintTracks = value; }
    }

    /// <summary>
    /// A trailer title takes precedence; otherwise the name part of CurrentPlay is used, so
    /// "C:\videos\a.mp4" gives "a.mp4". If FileInfo rejects the string, including when it is null,
    /// the raw CurrentPlay is returned.
    /// </summary>
    public static string CurrentPlayName
    {
        get
        {
            if (!string.IsNullOrEmpty(CurrentTrailerName))
            {
                return CurrentTrailerName;
            }
            try
            {
                return new FileInfo(CurrentPlay).Name;
            }
            catch (Exception)
            {
            }
            return CurrentPlay;
        }
    }

    public static string CurrentPlay { get; set; }

    public static string CurrentShooterHash { get; set; }

    public static string CurrentMD5 { get; set; }

    public static IIMDbProgress CurrentIMDbProgress { get; set; }

    public static IPlayListFolder CurrentPlayFolder { get; set; }

    public static string CurrentTrailerName { get; set; }

    public static string CurrentFileName { get; set; }

    public static string CurrentID { get; set; }

    /// <summary>
    /// Read-only alias of TheFile.
    /// </summary>
    public static TheFile MediaFile
    {
        get { return TheFile; }
    }

    private static string psKey(TimeSpan _dur)
    {
        if (MediaFile != null)
        {
            return GlobalApp.Finder.PositionKeyFull(MediaFile.IMDbID, (long)_dur.TotalMilliseconds, MediaFile.Season.GetValueOrDefault(), MediaFile.Episode.GetValueOrDefault());
        }
        return null;
    }

    private static string psSizeKey
    {
        get
        {
            if (MediaFile != null)
            {
                return GlobalApp.Finder.PositionKeyFull(MediaFile.IMDbID, MediaFile?.Size ?? 0L, MediaFile.Season.GetValueOrDefault(), MediaFile.Episode.GetValueOrDefault());
            }
            return null;
        }
    }

    private static string rcKey(TimeSpan _dur)
    {
        if (MediaFile != null)
        {
            return GlobalApp.Finder.RecentKeyFull(MediaFile.IMDbID, (long)_dur.TotalMilliseconds, MediaFile.Season.GetValueOrDefault(), MediaFile.Episode.GetValueOrDefault());
        }
        return null;
    }

    public static TheFile TheFile { get; set; }
}
