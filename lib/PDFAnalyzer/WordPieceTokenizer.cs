/*
 * Converts text into BERT WordPiece token ids for the embedding model. The constructor reads the
 * vocabulary file. Encode then runs BasicTokens to split the normalised text into words and
 * punctuation, and WordPieces to map each word to vocabulary ids. It wraps the result in [CLS] and
 * [SEP] within a length limit.
 */
using System.Globalization;
using System.Text;

namespace PDFAnalyzer;

/// <summary>
/// BERT (uncased) WordPiece tokenizer over a vocab.txt file: lower-cases, strips accents, splits on white space
/// and punctuation, then splits each word into the longest vocabulary pieces ("##" marks a continuation).
/// </summary>
public class WordPieceTokenizer
{
    private readonly Dictionary<string, long> _vocab;
    private readonly bool _lowerCase;

    public WordPieceTokenizer(string vocabPath, bool lowerCase = true)
    {
        _vocab = new Dictionary<string, long>(StringComparer.Ordinal);
        long id = 0;
        // Each line's zero-based position is its id; a repeated token keeps its first id while
        // later lines still advance the count.
        foreach (var line in File.ReadLines(vocabPath))
        {
            var token = line.TrimEnd('\r', '\n');
            _vocab.TryAdd(token, id);
            id++;
        }
        _lowerCase = lowerCase;
        // A special token missing from the vocabulary gets id 0.
        ClsId = Id("[CLS]");
        SepId = Id("[SEP]");
        UnkId = Id("[UNK]");
    }

    public long ClsId { get; }
    public long SepId { get; }
    public long UnkId { get; }

    private long Id(string token) => _vocab.TryGetValue(token, out var id) ? id : 0;

    /// <summary>Token ids of the text wrapped in [CLS] ... [SEP], cut to at most <paramref name="maxLength"/> ids.</summary>
    public long[] Encode(string text, int maxLength)
    {
        var ids = new List<long> { ClsId };
        foreach (var word in BasicTokens(text))
        {
            foreach (var piece in WordPieces(word))
            {
                // Pieces stop at maxLength - 1 to leave room for [SEP]; with maxLength 5 the
                // result is [CLS], three pieces and [SEP]. The outer check below ends the word
                // loop as well.
                if (ids.Count >= maxLength - 1) break;
                ids.Add(piece);
            }
            if (ids.Count >= maxLength - 1) break;
        }
        ids.Add(SepId);
        return ids.ToArray();
    }

    private IEnumerable<string> BasicTokens(string text)
    {
        if (string.IsNullOrEmpty(text)) yield break;
        // Accents are stripped only in lower-case mode.
        if (_lowerCase)
            text = StripAccents(text.ToLowerInvariant());

        var sb = new StringBuilder();
        foreach (var ch in text)
        {
            // White space and control characters end the current word; punctuation, symbols and
            // CJK ideographs end it and become tokens of their own, so "hi, you!" gives "hi", ",",
            // "you", "!".
            if (char.IsWhiteSpace(ch) || char.IsControl(ch))
            {
                if (sb.Length > 0) { yield return sb.ToString(); sb.Clear(); }
            }
            else if (char.IsPunctuation(ch) || char.IsSymbol(ch) || IsCjk(ch))
            {
                if (sb.Length > 0) { yield return sb.ToString(); sb.Clear(); }
                yield return ch.ToString();
            }
            else
            {
                sb.Append(ch);
            }
        }
        if (sb.Length > 0) yield return sb.ToString();
    }

    private IEnumerable<long> WordPieces(string word)
    {
        // Words longer than 100 characters become a single [UNK] without any piece lookup.
        if (word.Length > 100)
        {
            yield return UnkId;
            yield break;
        }
        var pieces = new List<long>();
        var start = 0;
        while (start < word.Length)
        {
            // Greedy longest match: the end shrinks one character at a time until the piece,
            // prefixed "##" when not at the word start, is in the vocabulary.
            var end = word.Length;
            long found = -1;
            while (start < end)
            {
                var sub = word.Substring(start, end - start);
                if (start > 0) sub = "##" + sub;
                if (_vocab.TryGetValue(sub, out var id)) { found = id; break; }
                end--;
            }
            if (found < 0)
            {
                // If any part of the word has no matching piece, the whole word becomes one [UNK]
                // instead of partial pieces.
                pieces.Clear();
                pieces.Add(UnkId);
                break;
            }
            pieces.Add(found);
            start = end;
        }
        foreach (var p in pieces) yield return p;
    }

    private static string StripAccents(string text)
    {
        // FormD splits an accented letter into its base letter plus a combining mark, so dropping
        // the marks turns "é" into "e".
        var normalized = text.Normalize(NormalizationForm.FormD);
        var sb = new StringBuilder(normalized.Length);
        foreach (var ch in normalized)
            if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)
                sb.Append(ch);
        return sb.ToString();
    }

    /// <summary>
    /// Covers CJK Unified Ideographs, Extension A and Compatibility Ideographs, limited to
    /// characters that fit in one UTF-16 char.
    /// </summary>
    private static bool IsCjk(char ch) =>
        (ch >= 0x4E00 && ch <= 0x9FFF) || (ch >= 0x3400 && ch <= 0x4DBF) || (ch >= 0xF900 && ch <= 0xFAFF);
}
