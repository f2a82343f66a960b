/*
 * Guesses the language of a text by comparing the ranks of its most frequent letter n-grams with a
 * rank table per language. EnsureLoaded decodes the base64 profile XML into those tables and the
 * base64 code list into a code-to-name map, and caches both in static fields until the profile
 * property holds another string instance. Identify builds the same kind of table from the input
 * through RankedNGrams and the Split helper, then scores every loaded language and sorts them
 * nearest first. Detect and GetLanguageName read from that cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace dalnefen.ScorpioPlayer.Core.NTextCat
{
    /// <summary>
    /// Text language identification by ranked n-gram profiles (Cavnar-Trenkle), using an NTextCat style
    /// profile file (Core14.profile.xml: LanguageModel elements with a Language code and ngram text/count entries)
    /// and an ISO 639-2/T code list (csv: code,name). Both are given base64 encoded by the app.
    /// </summary>
    public static class LanguageDetecter
    {
        public static string base64ofcore14profilexml { get; set; }
        public static string base64iso6392tcsv { get; set; }

        /// <summary>
        /// Grams are 1 to 5 characters long, and both the language tables and the text's table keep
        /// only the 400 most frequent grams, so ranks run from 0 to 399 and 400 is the penalty for
        /// a missing gram.
        /// </summary>
        const int MaxNGram = 5;
        const int ProfileSize = 400;

        static string _loadedProfile;
        static List<(string code, Dictionary<string, int> ranks)> _models;
        static Dictionary<string, string> _names;

        static void EnsureLoaded()
        {
            // Reloads when nothing is loaded or when the property holds a different string
            // instance, even one with equal text; the code list is read only during a reload.
            if (_models != null && ReferenceEquals(_loadedProfile, base64ofcore14profilexml)) return;
            _loadedProfile = base64ofcore14profilexml;
            _models = new();
            _names = new(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(base64ofcore14profilexml)) return;

            var doc = XDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(base64ofcore14profilexml)));
            foreach (var model in doc.Descendants().Where(e => e.Name.LocalName == "LanguageModel"))
            {
                var lang = model.Descendants().FirstOrDefault(e => e.Name.LocalName == "Language");
                // The code comes from an attribute named iso639-2T, else from the first attribute
                // whose name starts with iso639, else from the element text.
                var code = lang?.Attributes().FirstOrDefault(a => a.Name.LocalName.Equals("iso639-2T", StringComparison.OrdinalIgnoreCase))?.Value
                           ?? lang?.Attributes().FirstOrDefault(a => a.Name.LocalName.StartsWith("iso639", StringComparison.OrdinalIgnoreCase))?.Value
                           ?? lang?.Value;
                if (string.IsNullOrEmpty(code)) continue;
                // Counts that are missing or not integers become 0, and equal counts keep file
                // order because the sort is stable; a repeated gram keeps its first, lowest rank.
                var grams = model.Descendants().Where(e => e.Name.LocalName == "ngram")
                    .Select(e => (text: (string)e.Attribute("text"), count: long.TryParse((string)e.Attribute("count"), out var n) ? n : 0))
                    .Where(g => !string.IsNullOrEmpty(g.text))
                    .OrderByDescending(g => g.count).Take(ProfileSize)
                    .Select((g, i) => (g.text, i))
                    .GroupBy(g => g.text).ToDictionary(g => g.Key, g => g.First().i);
                if (grams.Count > 0) _models.Add((code, grams));
            }

            if (!string.IsNullOrEmpty(base64iso6392tcsv))
            {
                using var reader = new StringReader(Encoding.UTF8.GetString(Convert.FromBase64String(base64iso6392tcsv)));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Lines split on comma, semicolon or tab, and lines whose first field isn't
                    // exactly three characters, such as a header, are ignored; a later line for
                    // the same code replaces an earlier one.
                    var parts = line.Split(',', ';', '\t');
                    if (parts.Length >= 2 && parts[0].Trim().Length == 3)
                        _names[parts[0].Trim()] = parts[1].Trim().Trim('"');
                }
            }
        }

        static Dictionary<string, int> RankedNGrams(string text)
        {
            var counts = new Dictionary<string, int>();
            foreach (var word in text.ToLowerInvariant().Split(c => !char.IsLetter(c)))
            {
                if (word.Length == 0) continue;
                // Each lower-cased run of letters is padded with underscores so grams can mark
                // word edges, and the bare underscore is skipped: "ab" becomes "_ab_" and gives a,
                // b, _a, ab, b_, _ab, ab_ and _ab_.
                var w = "_" + word + "_";
                for (int n = 1; n <= MaxNGram; n++)
                    for (int i = 0; i + n <= w.Length; i++)
                    {
                        var g = w.Substring(i, n);
                        if (g == "_") continue;
                        counts[g] = counts.TryGetValue(g, out var c) ? c + 1 : 1;
                    }
            }
            // Equal counts are ordered by ordinal key, so the same text always gets the same
            // ranks; rank 0 is the most frequent gram.
            return counts.OrderByDescending(c => c.Value).ThenBy(c => c.Key, StringComparer.Ordinal).Take(ProfileSize)
                         .Select((c, i) => (c.Key, i)).ToDictionary(c => c.Key, c => c.i);
        }

        static IEnumerable<string> Split(this string s, Func<char, bool> isSeparator)
        {
            var sb = new StringBuilder();
            foreach (var ch in s)
            {
                if (isSeparator(ch)) { if (sb.Length > 0) { yield return sb.ToString(); sb.Clear(); } }
                else sb.Append(ch);
            }
            if (sb.Length > 0) yield return sb.ToString();
        }

        /// <summary>Candidate languages (ISO 639-2/T code) ordered by distance, nearest first.</summary>
        public static (string code, double distance)[] Identify(string text)
        {
            EnsureLoaded();
            if (string.IsNullOrWhiteSpace(text) || _models.Count == 0) return Array.Empty<(string, double)>();
            var doc = RankedNGrams(text);
            if (doc.Count == 0) return Array.Empty<(string, double)>();
            // For each gram of the text, this adds the gap between its two ranks, or 400 when the
            // language lacks it; a gram at rank 0 in the text and rank 3 in the table adds 3.
            return _models.Select(m => (m.code, distance: (double)doc.Sum(g => m.ranks.TryGetValue(g.Key, out var r) ? Math.Abs(r - g.Value) : ProfileSize)))
                          .OrderBy(c => c.distance).ToArray();
        }

        /// <summary>ISO 639-2/T code of the text's language, or null when no profile is loaded or the text has no letters.</summary>
        public static string Detect(string text) => Identify(text).Select(c => c.code).FirstOrDefault();

        /// <summary>English name of an ISO 639-2/T code from the code list, else the code.</summary>
        public static string GetLanguageName(string code)
        {
            EnsureLoaded();
            return code != null && _names.TryGetValue(code, out var n) ? n : code;
        }
    }
}
