using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace dalnefen.Toolkit14;

/// <summary>Marker for items shown in the item lists (casts, movies, playlists ...).</summary>
public interface IItem
{
}

/// <summary>Watch progress of a title (or one episode of it).</summary>
public interface IIMDbProgress
{
    string IMDbId { get; set; }
    /// <summary>Progress in percent (0-100).</summary>
    double Value { get; set; }
    int Episode { get; set; }
    int Season { get; set; }
    long Size { get; set; }
    /// <summary>Length of the watched file, when known.</summary>
    TimeSpan? Duration { get; set; }
    /// <summary>True when the progress belongs to a file of known length (so it can be turned into a position).</summary>
    bool IsDuration { get; }
    DateTime? UpdatedAt { get; set; }
}

public class IMDbProgress : IIMDbProgress
{
    public string IMDbId { get; set; }
    public double Value { get; set; }
    public int Episode { get; set; }
    public int Season { get; set; }
    public long Size { get; set; }
    public TimeSpan? Duration { get; set; }
    public bool IsDuration => Duration is { } duration && duration > TimeSpan.Zero;
    public DateTime? UpdatedAt { get; set; }
}

/// <summary>Short description of a movie or tv show.</summary>
public interface IMovieBasic : IItem
{
    string IMDbId { get; set; }
    string Title { get; set; }
    int? Year { get; set; }
    int? Duration { get; set; }
    string[] Genres { get; set; }
    string[] Directors { get; set; }
    Dictionary<string, double> Ratings { get; set; }
    string TagLine { get; set; }
    string Plot { get; set; }
    string PosterUrl { get; set; }
    string PictureUrl { get; set; }
    bool IsTVShow { get; set; }
}

public class MovieBasic : IMovieBasic
{
    public string IMDbId { get; set; }
    public string Title { get; set; }
    public int? Year { get; set; }
    public int? Duration { get; set; }
    public string[] Genres { get; set; }
    public string[] Directors { get; set; }
    public Dictionary<string, double> Ratings { get; set; }
    public string TagLine { get; set; }
    public string Plot { get; set; }
    public string PosterUrl { get; set; }
    public string PictureUrl { get; set; }
    public bool IsTVShow { get; set; }
}

public interface IPictureItem
{
    string Url { get; set; }
    int Width { get; set; }
    int Height { get; set; }
    string Type { get; set; }
}

public class PictureItem : IPictureItem
{
    public string Url { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
    public string Type { get; set; }
}

public interface IHasPictures
{
    System.Collections.ObjectModel.ObservableCollection<IPictureItem> Pictures { get; set; }
}

/// <summary>One line of the info table of a title (key / value).</summary>
public interface IInfoItem
{
    string Key { get; set; }
    string Value { get; set; }
}

public class InfoItem : IInfoItem
{
    public string Key { get; set; }
    public string Value { get; set; }
}

public class CastItem : MoviesFinder.ICastItem
{
    /// <summary>The person's IMDb id, when known.</summary>
    public string IMDbId { get; set; }
    public string IdOrName { get; set; }
    public string Name { get; set; }
    public string CharacterOrRole { get; set; }
    public string Poster { get; set; }
    public string Birthday { get; set; }
}

public class EpisodeItem : INotifyPropertyChanged
{
    public string ParentIMDbID { get; set; }
    public string IMDbId { get; set; }
    public string Title { get; set; }
    public string Plot { get; set; }
    public string Description { get; set; }
    public string PictureUrl { get; set; }
    public int Season { get; set; }
    public int EpisodeIndex { get; set; }
    public DateTime? AirDate { get; set; }
    public int? RuntimeMinutes { get; set; }

    private double? _progress;
    /// <summary>Watch progress in percent.</summary>
    public double? Progress { get => _progress; set { _progress = value; OnPropertyChanged(); } }

    private TheFile[] _files;
    public TheFile[] Files { get => _files; set { _files = value; OnPropertyChanged(); OnPropertyChanged(nameof(BestFile)); OnPropertyChanged(nameof(CanPlay)); } }

    /// <summary>The file of the highest resolution (the larger one among equals).</summary>
    public TheFile BestFile => Files?.OrderByDescending(f => f.VideoWidth ?? 0).ThenByDescending(f => f.Size).FirstOrDefault();
    public bool CanPlay => Files?.Length > 0;

    private int _busy;
    public bool IsBusy => _busy > 0;

    /// <summary>Marks the episode busy until the returned handle is disposed.</summary>
    public IDisposable MakeBusy()
    {
        System.Threading.Interlocked.Increment(ref _busy);
        OnPropertyChanged(nameof(IsBusy));
        return new BusyHandle(this);
    }

    private sealed class BusyHandle : IDisposable
    {
        private EpisodeItem _owner;
        public BusyHandle(EpisodeItem owner) => _owner = owner;
        public void Dispose()
        {
            var o = System.Threading.Interlocked.Exchange(ref _owner, null);
            if (o == null) return;
            System.Threading.Interlocked.Decrement(ref o._busy);
            o.OnPropertyChanged(nameof(IsBusy));
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    protected void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

    public void RaisePropertyChanged(string name) => OnPropertyChanged(name);
}

public class SeasonItem
{
    /// <summary>The series the season belongs to.</summary>
    public string IMDbID { get; set; }
    public int Season { get; set; }
    public string PosterUrl { get; set; }
    public EpisodeItem[] Episodes { get; set; }
}

public class CollectionItem : IItem
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Poster { get; set; }
    public string[] IMDbs { get; set; }

    public static CollectionItem Create(MoviesFinder.CollectionPlaylist playlist) => playlist == null ? null : new CollectionItem
    {
        Id = playlist.ID,
        Name = playlist.Name,
        Poster = playlist.Cover,
        IMDbs = playlist.Items,
    };
}

public class WatchProviderItem
{
    public int DisplayPriority { get; set; }
    public string MyProperty { get; set; }
    public string LogoUrl { get; set; }
    /// <summary>"Rent", "Buy", "Flatrate" ...</summary>
    public string WatchType { get; set; }
    public string ProviderName { get; set; }
}

/// <summary>Full description of a movie or tv show.</summary>
public interface IMovieDetail
{
    IPictureItem[] Pictures { get; set; }
    string IMDbId { get; set; }
    string Title { get; set; }
    string OriginalTitle { get; set; }
    int? StartYear { get; set; }
    int? RuntimeMinutes { get; set; }
    string PictureUrl { get; set; }
    string PosterUrl { get; set; }
    SeasonItem[] Seasons { get; set; }
    CollectionItem Collection { get; set; }
    CastItem[] Casts { get; set; }
    WatchProviderItem[] WatchProviders { get; set; }
    dalnefen.ScorpioPlayer.Core.IMDb.TMDbVideo[] Videos { get; set; }
    string[] RelatedIMDbIds { get; set; }
    string Extension1 { get; set; }
}

public class MovieDetail : IMovieDetail
{
    public string IMDbId { get; set; }
    public string Title { get; set; }
    public string OriginalTitle { get; set; }
    public int? StartYear { get; set; }
    public int? RuntimeMinutes { get; set; }
    public string PictureUrl { get; set; }
    public string PosterUrl { get; set; }
    public SeasonItem[] Seasons { get; set; }
    public CollectionItem Collection { get; set; }
    public CastItem[] Casts { get; set; }
    public WatchProviderItem[] WatchProviders { get; set; }
    public dalnefen.ScorpioPlayer.Core.IMDb.TMDbVideo[] Videos { get; set; }
    public string[] RelatedIMDbIds { get; set; }
    public string Extension1 { get; set; }
    public IPictureItem[] Pictures { get; set; }
}

public interface IPeopleDetail
{
    string ID { get; set; }
    string IMDbId { get; set; }
    string Name { get; set; }
    string Biography { get; set; }
    string ProfileUrl { get; set; }
    string[] RelatedIMDbIds { get; set; }
}

public class People : IPeopleDetail, IItem
{
    public string ID { get; set; }
    public string IMDbId { get; set; }
    public string Name { get; set; }
    public string Birthday { get; set; }
    public string Biography { get; set; }
    public string ProfileUrl { get; set; }
    public string[] RelatedIMDbIds { get; set; }
}

/// <summary>A named list of ids: Key = group name, Value = comma separated ids.</summary>
public class IDGroup : IItem
{
    public string Key { get; set; }
    public string Value { get; set; }
    /// <summary>The object the group was made from (e.g. the collection).</summary>
    public object Payload { get; set; }
}

public class IdValue
{
    public string Id { get; set; }
    public string Value { get; set; }
}

/// <summary>Values of <see cref="Membership.Type"/>: 1 is premium; 999 and above are the supreme tiers.</summary>
public static class MembershipType
{
    public const int Premium = 1;
}

public class Membership : IItem
{
    public string Id { get; set; }
    public string Name { get; set; }
    public int Type { get; set; }
    public bool IsActive { get; set; }
    public DateTime? ExpiresAt { get; set; }
}

/// <summary>Where a file entry comes from.</summary>
public enum ContentSource
{
    Unknown,
    App,
    LocalStorage,
    DirectFileReference,
    GoogleDrive,
    Mega,
    RealDebrid,
    DebridLink,
    RuntimeConfig,
    RuntimeStream,
}

public class AccessSource
{
    public ContentSource ContentSource { get; set; }
    public string Uri { get; set; }
}

/// <summary>Source address of a file (magnet, http url, debrid link).</summary>
public class AccessEntry
{
    public string Key { get; set; }
    public string Uri { get; set; }
    /// <summary>Display / host url of the entry.</summary>
    public string Url { get; set; }
    public AccessSource AccessSource { get; set; }
    /// <summary>Which transformation produced <see cref="Uri"/> (e.g. "Level30").</summary>
    public string AccessSourceKey { get; set; }
    /// <summary>True once <see cref="Uri"/> was replaced by a resolved (playable) link.</summary>
    public bool Transformed { get; set; }
}

/// <summary>A playable file of a title (one release, or one episode of it).</summary>
public class TheFile
{
    public string IMDbID { get; set; }
    public string FileName { get; set; }
    public long Size { get; set; }
    public int? Season { get; set; }
    public int? Episode { get; set; }
    public int[] Episodes { get; set; }
    /// <summary>Length in seconds, when known.</summary>
    public long? DurationSeconds { get; set; }
    /// <summary>Extra data of the source (JSON).</summary>
    public string Extension { get; set; }
    public List<AccessEntry> Entries { get; set; }
    public bool IsHEVC { get; set; }
    public string SubtitleLanguageTitles { get; set; }
    public int? AudioChannelCount { get; set; }
    public int? VideoWidth { get; set; }
}

/// <summary>In-memory cached id groups of the signed in profile.</summary>
public interface IMemCacheIDGroup
{
    IDGroup MyWatchlist { get; set; }
    IDGroup BrowseHistory { get; set; }
}

public class MemCacheIDGroup : IMemCacheIDGroup
{
    public IDGroup MyWatchlist { get; set; }
    public IDGroup BrowseHistory { get; set; }
}

/// <summary>A highlighted playlist of the home page: its title, logo and the titles in it (comma separated IMDb ids).</summary>
public class PlaylistSpotlight
{
    public string Title { get; set; }
    public string Logo { get; set; }
    public string Items { get; set; }
}
