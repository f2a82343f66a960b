using System;

namespace dalnefen.ScorpioPlayer.Core.IMDb
{
    /// <summary>Title metadata as the IMDb / OMDb style APIs return it.</summary>
    public class IMDb
    {
        public string IMDbId { get; set; }
        public string Title { get; set; }
        public string Year { get; set; }
        public string Rated { get; set; }
        public string Released { get; set; }
        public string Runtime { get; set; }
        public string Genre { get; set; }
        public string Director { get; set; }
        public string Writer { get; set; }
        public string Actors { get; set; }
        public string Plot { get; set; }
        public string Language { get; set; }
        public string Country { get; set; }
        public string Poster { get; set; }
        public Rating[] Ratings { get; set; }
        public string IMDbRating { get; set; }
        public string IMDbVotes { get; set; }
        public string Type { get; set; }
        public string Awards { get; set; }
        public string BoxOffice { get; set; }

        public override string ToString() => Title;
    }

    /// <summary>A rating of a title from one source ("Internet Movie Database", "Rotten Tomatoes", "Metacritic").</summary>
    public class Rating
    {
        public string Source { get; set; }
        public string Value { get; set; }

        public override string ToString() => $"{Source}: {Value}";
    }

    /// <summary>A cast / crew entry of a title (IMDb title.principals row, joined with the person's TMDb detail).</summary>
    public class Crew
    {
        public int Id { get; set; }
        /// <summary>IMDb title id (tt...).</summary>
        public string Tconst { get; set; }
        public int Ordering { get; set; }
        /// <summary>IMDb person id (nm...).</summary>
        public string Nconst { get; set; }
        public string Category { get; set; }
        public string Job { get; set; }
        public string Characters { get; set; }
        public string Name { get; set; }
        public int TMDbPersonId { get; set; }
        public TMDbPerson PersonDetail { get; set; }

        /// <summary>Name in the person's detail when known, else the IMDb name.</summary>
        public string LocalName => string.IsNullOrWhiteSpace(PersonDetail?.name) ? Name : PersonDetail.name;

        /// <summary>The played characters (the IMDb field is a JSON array like ["Neo"]), else the job or category.</summary>
        public string Description
        {
            get
            {
                var c = Characters?.Trim();
                if (!string.IsNullOrEmpty(c) && c != "\\N")
                    return c.Trim('[', ']').Replace("\"", "").Replace(",", ", ");
                if (!string.IsNullOrEmpty(Job) && Job != "\\N") return Job;
                return Category;
            }
        }

        public string Poster => string.IsNullOrEmpty(PersonDetail?.profile_path) ? null : TMDbPerson.ImageBaseUrl + PersonDetail.profile_path;

        public override string ToString() => LocalName;
    }

    /// <summary>A person as TMDb's /person/{id} returns it (field names as in the JSON).</summary>
    public class TMDbPerson
    {
        public const string ImageBaseUrl = "https://image.tmdb.org/t/p/w185";

        public int id { get; set; }
        public string imdb_id { get; set; }
        public string name { get; set; }
        public string biography { get; set; }
        public string birthday { get; set; }
        public string deathday { get; set; }
        public string place_of_birth { get; set; }
        public string profile_path { get; set; }
        public string known_for_department { get; set; }
        public double popularity { get; set; }
        public string[] also_known_as { get; set; }
    }

    /// <summary>A video of a title as TMDb's /movie/{id}/videos returns it.</summary>
    public class TMDbVideo
    {
        public string id { get; set; }
        public string key { get; set; }
        public string name { get; set; }
        public string site { get; set; }
        public int size { get; set; }
        public string type { get; set; }
        public bool official { get; set; }
        public string iso_639_1 { get; set; }
        public string iso_3166_1 { get; set; }
    }

    /// <summary>Filters of the playlist page (combinable).</summary>
    [Flags]
    public enum FilterOption
    {
        None = 0,
        IsMovie = 1,
        IsSeries = 2,
        InHighSpeed = 4,
        InScorpioPlus = 8,
    }
}
