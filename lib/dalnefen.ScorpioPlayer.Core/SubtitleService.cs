/*
 * Turns subtitle text into timed cues and labels the result with a detected language code.
 * TryParseDetectSubtitle reads the whole stream and uses the SSA/ASS parser when the text opens
 * with a [Script Info] header or a later line starts with Dialogue:. Otherwise WebVTT and SubRip
 * both go through ParseCues, and both parsers convert timestamps with ParseTime. A timestamp that
 * fails to convert empties the whole cue list. Only a non-empty list counts as success, and its
 * text is handed to LanguageDetecter. The file also holds a playback switch, a per-key
 * AutoResetEvent table and subtitle search result types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace dalnefen.ScorpioPlayer.Core
{
    /// <summary>One cue of a subtitle file.</summary>
    public class SubtitleItem
    {
        public TimeSpan StartTimeTimeSpan { get; set; }
        public TimeSpan Duration { get; set; }
        /// <summary>
        /// The end time is derived, so parsers store end minus start as the duration.
        /// </summary>
        public TimeSpan EndTimeTimeSpan => StartTimeTimeSpan + Duration;
        public List<string> Lines { get; set; } = new();

        public override string ToString() => $"{StartTimeTimeSpan} --> {EndTimeTimeSpan}: {string.Join(" ", Lines)}";
    }

    public class SubtitleParseResult
    {
        public bool IsSuccess { get; set; }
        /// <summary>"srt", "vtt" or "ass".</summary>
        public string Format { get; set; }
        public List<SubtitleItem> SubtitleItems { get; set; } = new();
        /// <summary>ISO 639-2/T code detected from the text (needs the NTextCat profile), else null.</summary>
        public string Language { get; set; }
    }

    /// <summary>Parses SubRip (.srt), WebVTT (.vtt) and SubStation Alpha (.ssa/.ass) subtitles and detects their language.</summary>
    public static class SubtitleService
    {
        /// <summary>
        /// Matches only the start of a line, so WebVTT cue settings after the end time are ignored;
        /// hours are optional and the fraction may use a comma or a dot, as in 00:01:02,500 --&gt;
        /// 00:01:04.000 line:0.
        /// </summary>
        static readonly Regex TimeLine = new(@"^\s*(?<s>(\d+:)?\d{1,2}:\d{1,2}[,.]\d{1,3})\s*-->\s*(?<e>(\d+:)?\d{1,2}:\d{1,2}[,.]\d{1,3})", RegexOptions.Compiled);
        /// <summary>
        /// Removes HTML-like tags such as &lt;i&gt; and ASS override blocks such as {\i1}.
        /// </summary>
        static readonly Regex Tags = new(@"<[^>]+>|\{\\[^}]*\}", RegexOptions.Compiled);

        static TimeSpan ParseTime(string s)
        {
            // The last field is read as decimal seconds, so 1:02:03,5 gives 1 h 2 min 3.5 s and
            // 02:03.25 gives 2 min 3.25 s; a non-numeric field throws a FormatException, which the
            // caller catches.
            s = s.Trim().Replace(',', '.');
            var parts = s.Split(':');
            double seconds = double.Parse(parts[^1], CultureInfo.InvariantCulture);
            int minutes = int.Parse(parts[^2], CultureInfo.InvariantCulture);
            int hours = parts.Length > 2 ? int.Parse(parts[^3], CultureInfo.InvariantCulture) : 0;
            return new TimeSpan(hours, minutes, 0) + TimeSpan.FromSeconds(seconds);
        }

        /// <summary>Reads the stream (UTF-8 / BOM detected, or <paramref name="encoding"/>), parses the cues and detects the language.</summary>
        public static SubtitleParseResult TryParseDetectSubtitle(Stream stream, Encoding encoding)
        {
            var result = new SubtitleParseResult();
            if (stream == null) return result;
            string text;
            try
            {
                // The reader leaves the stream open, so the caller still owns and disposes it; a
                // byte order mark takes precedence over the given encoding.
                using var reader = new StreamReader(stream, encoding ?? Encoding.UTF8, detectEncodingFromByteOrderMarks: true, leaveOpen: true);
                text = reader.ReadToEnd();
            }
            catch (IOException) { return result; }

            try
            {
                if (Regex.IsMatch(text, @"^\s*\[Script Info\]", RegexOptions.IgnoreCase) || text.Contains("\nDialogue:"))
                {
                    result.Format = "ass";
                    result.SubtitleItems = ParseAss(text);
                }
                else
                {
                    result.Format = text.TrimStart().StartsWith("WEBVTT", StringComparison.Ordinal) ? "vtt" : "srt";
                    result.SubtitleItems = ParseCues(text);
                }
            }
            catch (FormatException) { result.SubtitleItems = new(); }
            catch (OverflowException) { result.SubtitleItems = new(); }

            result.IsSuccess = result.SubtitleItems.Count > 0;
            if (result.IsSuccess)
            {
                // Joins the lines of at most 200 cues into one sample.
                var sample = string.Join(" ", result.SubtitleItems.Take(200).SelectMany(c => c.Lines));
                // Errors from decoding or parsing the language profile only clear Language; the
                // cues are kept.
                try { result.Language = NTextCat.LanguageDetecter.Detect(sample); }
                catch (Exception ex) when (ex is FormatException || ex is System.Xml.XmlException) { result.Language = null; }
            }
            return result;
        }

        /// <summary>SRT and WebVTT: blocks of "start --> end" followed by text lines, separated by blank lines.</summary>
        static List<SubtitleItem> ParseCues(string text)
        {
            var items = new List<SubtitleItem>();
            SubtitleItem current = null;
            foreach (var raw in text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
            {
                // A timing line starts a cue even without a blank line before it; lines outside a
                // cue, such as SRT index numbers or the WEBVTT header, are dropped because current
                // is null there.
                var m = TimeLine.Match(raw);
                if (m.Success)
                {
                    var start = ParseTime(m.Groups["s"].Value);
                    current = new SubtitleItem { StartTimeTimeSpan = start, Duration = ParseTime(m.Groups["e"].Value) - start };
                    items.Add(current);
                }
                else if (string.IsNullOrWhiteSpace(raw))
                {
                    // A blank line closes the cue, so the next cue's number isn't taken as text.
                    current = null;
                }
                else if (current != null)
                {
                    // Lines that are empty after tag removal are not added, so a cue may end up
                    // with no lines.
                    var line = Tags.Replace(raw, "").Trim();
                    if (line.Length > 0) current.Lines.Add(line);
                }
            }
            return items;
        }

        /// <summary>SSA/ASS: "Dialogue:" lines whose fields follow the [Events] Format line.</summary>
        static List<SubtitleItem> ParseAss(string text)
        {
            var items = new List<SubtitleItem>();
            // This field order applies to Dialogue lines that come before any Format line.
            string[] format = { "Layer", "Start", "End", "Style", "Name", "MarginL", "MarginR", "MarginV", "Effect", "Text" };
            foreach (var raw in text.Replace("\r\n", "\n").Split('\n'))
            {
                var line = raw.Trim();
                // Every Format line replaces the field list, including one in a styles section, so
                // each Dialogue line uses the latest one.
                if (line.StartsWith("Format:", StringComparison.OrdinalIgnoreCase))
                    format = line.Substring(7).Split(',').Select(c => c.Trim()).ToArray();
                else if (line.StartsWith("Dialogue:", StringComparison.OrdinalIgnoreCase))
                {
                    // Splitting into at most as many fields as the format names keeps commas in
                    // the last field, Text: with ten names, a line ending in ",Hello, world"
                    // yields "Hello, world" as field ten.
                    var fields = line.Substring(9).Split(',', format.Length);
                    int iStart = Array.IndexOf(format, "Start"), iEnd = Array.IndexOf(format, "End"), iText = Array.IndexOf(format, "Text");
                    if (iStart < 0 || iEnd < 0 || iText < 0 || fields.Length <= iText) continue;
                    var start = ParseTime(fields[iStart]);
                    // \N and \n are ASS line breaks, so each one starts a separate line of the
                    // cue.
                    var body = Tags.Replace(fields[iText], "").Replace("\\N", "\n").Replace("\\n", "\n");
                    items.Add(new SubtitleItem
                    {
                        StartTimeTimeSpan = start,
                        Duration = ParseTime(fields[iEnd]) - start,
                        Lines = body.Split('\n').Select(c => c.Trim()).Where(c => c.Length > 0).ToList(),
                    });
                }
            }
            // Dialogue lines need not be in time order, so cues are sorted by start, and equal
            // starts keep file order.
            return items.OrderBy(c => c.StartTimeTimeSpan).ToList();
        }
    }

    /// <summary>Playback switches shared by the player pages.</summary>
    public static class VideoPlaybackService
    {
        public static class DebugConstant
        {
            /// <summary>Use the new playback pipeline (context loaded through the item stores).</summary>
            public static bool NewImpl { get; set; } = true;
        }
    }
}

namespace dalnefen.ScorpioPlayer
{
    /// <summary>One AutoResetEvent per key, so work on the same key (host, control id ...) runs one at a time.</summary>
    public static class StringLockerContainer
    {
        /// <summary>
        /// One event is kept per distinct key for the life of the process, and a null key shares
        /// the empty-string entry.
        /// </summary>
        static readonly System.Collections.Concurrent.ConcurrentDictionary<string, System.Threading.AutoResetEvent> _lockers = new();

        /// <summary>The key's locker (created signaled, so the first WaitOne passes).</summary>
        public static System.Threading.AutoResetEvent GetLocker(string key) =>
            _lockers.GetOrAdd(key ?? string.Empty, _ => new System.Threading.AutoResetEvent(true));
    }
}

namespace dalnefen.ScorpioPlayer.Core
{
    /// <summary>A subtitle found by the subtitle search service (JSON answer): the file and its listing.</summary>
    public class SubtitleSelection
    {
        /// <summary>Download link / path of the subtitle file.</summary>
        public string File { get; set; }
        public SubtitleSelectionInfo Selection { get; set; }

        public override string ToString() => Selection?.FileName ?? File;
    }

    public class SubtitleSelectionInfo
    {
        public string Id { get; set; }
        public string FileName { get; set; }
        public string UploadDate { get; set; }
        public string UploaderNameex { get; set; }
        public string DownloadCountex { get; set; }
        public string Language { get; set; }
    }
}
