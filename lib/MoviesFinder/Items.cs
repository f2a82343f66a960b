using System;
using System.Collections.Generic;
using dalnefen.ScorpioPlayer.Core.IMDb;
using dalnefen.Toolkit14;

namespace MoviesFinder
{
    /// <summary>A title shown in the item lists, addressed by its IMDb id.</summary>
    public interface IIMDbItem : IItem
    {
        string IMDbId { get; set; }
    }

    public class IMDbItem : IIMDbItem
    {
        public string IMDbId { get; set; }
        public override string ToString() => IMDbId;
    }

    /// <summary>A title the user has started watching.</summary>
    public interface IContinueItem : IIMDbItem
    {
        /// <summary>Length of the title in seconds.</summary>
        double? Duration { get; set; }
        /// <summary>Watched part in percent (0-100).</summary>
        double? Progress { get; set; }
        DateTime? RecordUpdated { get; set; }
        /// <summary>The unwatched part of the title.</summary>
        TimeSpan? Remaining { get; }
    }

    public class ContinueIMDbItem : IContinueItem
    {
        public string IMDbId { get; set; }
        public double? Duration { get; set; }
        public double? Progress { get; set; }
        public DateTime? RecordUpdated { get; set; }
        public TimeSpan? Remaining => Duration is double duration ? TimeSpan.FromSeconds(duration * (100 - (Progress ?? 0)) / 100) : null;
    }

    /// <summary>A cast / crew member shown in the lists.</summary>
    public interface ICastItem : IItem
    {
        string IMDbId { get; set; }
        string Name { get; set; }
        /// <summary>The person's id when known, else the name.</summary>
        string IdOrName { get; }
        string CharacterOrRole { get; set; }
        string Birthday { get; set; }
        string Poster { get; set; }
    }

    /// <summary>A user profile of an account (stored as JSON under FinderService.UserProfileKey_ID).</summary>
    public class ProfileItem : IItem, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>Tells bound views that the profile changed (all properties).</summary>
        public void Raise(string propertyName = null) => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

        public int ID { get; set; }
        public string Name { get; set; }
        public string Poster { get; set; }
        public string CachedPoster => Poster;
        public bool IsEnabled { get; set; } = true;
        public bool IsEmpty { get; set; }
        public bool Deleted { get; set; }

        public override string ToString() => Name;
    }

    /// <summary>A named collection (playlist) of titles.</summary>
    public class CollectionPlaylist : IItem
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Cover { get; set; }
        public string Backdrop { get; set; }
        public string[] Items { get; set; }

        public override string ToString() => Name;
    }

    /// <summary>One choice of a selection dialog.</summary>
    public class SelectionItem
    {
        public string DisplayName { get; set; }
        public object Payload { get; set; }
        public Action<object> Action { get; set; }

        public void Invoke() => Action?.Invoke(Payload);
        public override string ToString() => DisplayName;
    }

    /// <summary>The ratings of one title from several sources (IMDb, Rotten Tomatoes, Metacritic ...).</summary>
    public class TitleRatings
    {
        public string IMDbId { get; set; }
        public Rating[] Ratings { get; set; }
    }

    /// <summary>A page that the native navigation shows (raised when it is navigated to).</summary>
    public interface NativeNavigable
    {
        void RaiseOnNavigatedTo(object e);
    }

    /// <summary>A list that loads its items page by page.</summary>
    public interface IHasMoreItems
    {
        void LoadMore();
    }

    /// <summary>A list that loads its first page on demand.</summary>
    public interface IHasMoreItems2
    {
        void InitLoadMore();
    }
}
