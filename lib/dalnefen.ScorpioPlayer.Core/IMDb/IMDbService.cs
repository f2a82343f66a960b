using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace dalnefen.ScorpioPlayer.Core.IMDb
{
    /// <summary>
    /// Title search through IMDb's public suggestion service
    /// (https://v3.sg.media-imdb.com/suggestion/{first letter}/{query}.json).
    /// </summary>
    public static class IMDbService
    {
        public static string SuggestionBaseUrl = "https://v3.sg.media-imdb.com/suggestion";

        public class Suggestion
        {
            public string IMDbId { get; set; }
            public string Title { get; set; }
            public int? Year { get; set; }
            /// <summary>"movie", "tvSeries", ... (IMDb's qid).</summary>
            public string Kind { get; set; }
            /// <summary>IMDb popularity rank (lower is more popular).</summary>
            public int? Rank { get; set; }
            public string Poster { get; set; }
        }

        /// <summary>Raw suggestions for <paramref name="query"/> (titles and people); empty when nothing is found.</summary>
        public static async Task<Suggestion[]> QuerySuggestionsAsync(string query)
        {
            if (string.IsNullOrWhiteSpace(query)) return Array.Empty<Suggestion>();
            var q = query.Trim().ToLowerInvariant();
            var first = char.IsLetterOrDigit(q[0]) ? q[0] : 'x';
            var url = $"{SuggestionBaseUrl}/{first}/{Uri.EscapeDataString(q)}.json";
            var json = await Extension.GetUrlStringAsync(url).ConfigureAwait(false);
            if (string.IsNullOrEmpty(json)) return Array.Empty<Suggestion>();
            try
            {
                var d = JObject.Parse(json)["d"] as JArray;
                if (d == null) return Array.Empty<Suggestion>();
                return d.OfType<JObject>().Select(o => new Suggestion
                {
                    IMDbId = (string)o["id"],
                    Title = (string)o["l"],
                    Year = (int?)o["y"],
                    Kind = (string)o["qid"],
                    Rank = (int?)o["rank"],
                    Poster = (string)o["i"]?["imageUrl"],
                }).ToArray();
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return Array.Empty<Suggestion>();
            }
        }

        /// <summary>Title suggestions for the typed text ("Title (Year)").</summary>
        public static Task<string[]> TryGetSuggestAsync(string text) => Extension.TryGetSuggestAsync(text);

        /// <summary>IMDb title ids (tt...) matching <paramref name="query"/>, most relevant first.</summary>
        public static async Task<string[]> TryScorpioSearchMultipleIdAsync(string query)
        {
            var items = await QuerySuggestionsAsync(query).ConfigureAwait(false);
            return items.Where(c => c.IMDbId?.StartsWith("tt", StringComparison.Ordinal) == true).Select(c => c.IMDbId).Distinct().ToArray();
        }

        /// <summary>
        /// Orders title ids: "ByYear" (newest first), "ByTitle" (A-Z) or "ByIMDb" (most popular first).
        /// Ids whose data can't be fetched keep their place at the end.
        /// </summary>
        public static async Task<string[]> TrySortByAsync(string[] imdbIds, string sortBy)
        {
            if (imdbIds == null || imdbIds.Length < 2) return imdbIds ?? Array.Empty<string>();
            var infos = await Task.WhenAll(imdbIds.Select(async id =>
            {
                var s = await QuerySuggestionsAsync(id).ConfigureAwait(false);
                return (id, info: s.FirstOrDefault(c => c.IMDbId == id));
            })).ConfigureAwait(false);

            IEnumerable<(string id, Suggestion info)> ordered = sortBy switch
            {
                "ByYear" => infos.OrderBy(c => c.info?.Year == null).ThenByDescending(c => c.info?.Year ?? 0),
                "ByTitle" => infos.OrderBy(c => c.info?.Title == null).ThenBy(c => c.info?.Title ?? "", StringComparer.CurrentCultureIgnoreCase),
                "ByIMDb" => infos.OrderBy(c => c.info?.Rank == null).ThenBy(c => c.info?.Rank ?? int.MaxValue),
                _ => infos,
            };
            return ordered.Select(c => c.id).ToArray();
        }
    }
}
