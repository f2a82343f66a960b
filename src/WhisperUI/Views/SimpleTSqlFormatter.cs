/*
 * Reformats T-SQL text by collapsing whitespace, splitting the script into batches at standalone
 * GO separators, and rebuilding each batch token by token with line breaks, indentation and
 * keyword casing. Format drives the flow: it normalizes whitespace, calls SplitBatches, then runs
 * FormatBatch on each non-empty batch, which relies on Tokenize and TryGetMultiWordKeyword. Every
 * regex here matches string literals, quoted and bracketed identifiers and line comments first, so
 * their contents are never re-spaced, split on or recased. The three settings are fixed at
 * construction and only read afterwards.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace WhisperUI.Views;

/// <summary>
/// Simple T-SQL formatter
/// </summary>
internal class SimpleTSqlFormatter
{
    /// <summary>
    /// Only its length is used: FormatBatch writes that many spaces per indent level.
    /// </summary>
    private readonly string _indent;
    private readonly bool _uppercaseKeywords;
    /// <summary>
    /// Sets the blank lines after each GO separator (this many) and after each semicolon (one
    /// fewer).
    /// </summary>
    private readonly int _linesBetweenQueries;

    /// <summary>
    /// Case-insensitive; multi-word entries such as LEFT OUTER JOIN match only through
    /// TryGetMultiWordKeyword, which joins adjacent tokens with one space.
    /// </summary>
    private static readonly HashSet<string> MajorKeywords = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "FROM", "WHERE", "AND", "OR", "ORDER BY", "GROUP BY", "HAVING",
        "INSERT", "INTO", "VALUES", "UPDATE", "SET", "DELETE",
        "JOIN", "INNER JOIN", "LEFT JOIN", "RIGHT JOIN", "FULL JOIN", "CROSS JOIN",
        "LEFT OUTER JOIN", "RIGHT OUTER JOIN", "FULL OUTER JOIN",
        "ON", "UNION", "UNION ALL", "EXCEPT", "INTERSECT",
        "CREATE", "ALTER", "DROP", "TRUNCATE", "TABLE", "VIEW", "INDEX",
        "PROCEDURE", "FUNCTION", "BEGIN", "END", "IF", "ELSE", "WHILE",
        "RETURN", "DECLARE", "EXEC", "EXECUTE", "WITH", "AS", "CASE",
        "WHEN", "THEN", "ELSE", "END", "TOP", "DISTINCT", "ALL",
        "ASC", "DESC", "NULLS", "FIRST", "LAST", "LIMIT", "OFFSET",
        "FETCH", "NEXT", "ROWS", "ONLY", "EXISTS", "NOT EXISTS", "IN", "NOT IN",
        "BETWEEN", "LIKE", "IS NULL", "IS NOT NULL", "GO"
    };

    /// <summary>
    /// These keywords start a new line indented to the current BEGIN depth; other keywords get one
    /// separating space instead.
    /// </summary>
    private static readonly HashSet<string> NewLineBeforeKeywords = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "FROM", "WHERE", "ORDER BY", "GROUP BY", "HAVING",
        "INSERT", "UPDATE", "DELETE", "SET",
        "JOIN", "INNER JOIN", "LEFT JOIN", "RIGHT JOIN", "FULL JOIN", "CROSS JOIN",
        "LEFT OUTER JOIN", "RIGHT OUTER JOIN", "FULL OUTER JOIN",
        "ON", "UNION", "UNION ALL", "EXCEPT", "INTERSECT",
        "AND", "OR"
    };

    private static readonly HashSet<string> IndentAfterKeywords = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "SET", "VALUES"
    };

    public SimpleTSqlFormatter(string indent, bool uppercaseKeywords, int linesBetweenQueries)
    {
        _indent = indent;
        _uppercaseKeywords = uppercaseKeywords;
        _linesBetweenQueries = linesBetweenQueries;
    }

    public string Format(string sql)
    {
        // Null, empty or whitespace-only input comes back unchanged. Past this point, whitespace
        // runs outside literals, identifiers and comments collapse to one newline if they held
        // one, else one space, so a comment still ends before the next code.
        if (string.IsNullOrWhiteSpace(sql))
            return sql;

        // Remove extra whitespace
        sql = Regex.Replace(sql, @"'(?:[^']|'')*'|""[^""]*""|\[.*?\]|--[^\n]*|\s+", m => !char.IsWhiteSpace(m.Value[0]) ? m.Value : m.Value.Contains('\n') ? "\n" : " ").Trim();

        // Split by GO to handle multiple batches
        var batches = SplitBatches(sql);
        var formattedBatches = new List<string>();

        foreach (var batch in batches)
        {
            var trimmedBatch = batch.Trim();
            // Text after a trailing GO is empty, so 'SELECT 1 GO' yields one batch.
            if (string.IsNullOrEmpty(trimmedBatch))
                continue;

            formattedBatches.Add(FormatBatch(trimmedBatch));
        }

        // With uppercase keywords and two lines between queries, batches are joined by a newline,
        // GO, then three newlines, leaving two blank lines; a single batch gets no GO.
        return string.Join($"\n{(_uppercaseKeywords ? "GO" : "go")}\n{new string('\n', _linesBetweenQueries)}", formattedBatches);
    }

    /// <summary>
    /// indentLevel counts open BEGIN blocks and changes only at single-word BEGIN and END tokens.
    /// </summary>
    private string FormatBatch(string sql)
    {
        var result = new StringBuilder();
        var tokens = Tokenize(sql);
        int indentLevel = 0;

        for (int i = 0; i < tokens.Count; i++)
        {
            var token = tokens[i];

            // Check for multi-word keywords
            var multiWordKeyword = TryGetMultiWordKeyword(tokens, i);
            // Multi-word keywords are tried first so LEFT OUTER JOIN is written as one keyword,
            // not three.
            if (multiWordKeyword != null)
            {
                // The matched text has single spaces, so its word count equals the tokens
                // consumed, e.g. 3 for LEFT OUTER JOIN.
                var wordCount = multiWordKeyword.Split(' ').Length;
                token = multiWordKeyword;
                
                if (NewLineBeforeKeywords.Contains(token) && result.Length > 0)
                {
                    result.Append("\n");
                    result.Append(new string(' ', indentLevel * _indent.Length));
                }
                else if (result.Length > 0 && !result.ToString().EndsWith(" ") && !result.ToString().EndsWith("\n"))
                {
                    result.Append(" ");
                }

                result.Append(_uppercaseKeywords ? token.ToUpperInvariant() : token.ToLowerInvariant());
                // The loop increment adds the last one, so i moves past every word of the keyword.
                i += wordCount - 1; // Skip the additional words
            }
            else if (MajorKeywords.Contains(token))
            {
                if (token.Equals("END", StringComparison.OrdinalIgnoreCase))
                {
                    // END drops a level before its line break so it lines up with its BEGIN; the
                    // level never goes below zero.
                    indentLevel = Math.Max(0, indentLevel - 1);
                }

                if (NewLineBeforeKeywords.Contains(token) && result.Length > 0)
                {
                    result.Append("\n");
                    result.Append(new string(' ', indentLevel * _indent.Length));
                }
                else if (result.Length > 0 && !result.ToString().EndsWith(" ") && !result.ToString().EndsWith("\n"))
                {
                    result.Append(" ");
                }

                result.Append(_uppercaseKeywords ? token.ToUpperInvariant() : token.ToLowerInvariant());

                if (token.Equals("BEGIN", StringComparison.OrdinalIgnoreCase))
                {
                    // Raised after BEGIN is written, so only the following lines are indented.
                    indentLevel++;
                }
            }
            else if (token == ",")
            {
                // Each list item gets its own line, one level deeper than the block: inside one
                // BEGIN with a four-space indent that is (1 + 1) * 4 = 8 spaces.
                result.Append(",\n");
                result.Append(new string(' ', (indentLevel + 1) * _indent.Length));
            }
            else if (token == "(")
            {
                if (result.Length > 0 && !result.ToString().EndsWith(" ") && !result.ToString().EndsWith("\n"))
                {
                    result.Append(" ");
                }
                result.Append("(");
            }
            else if (token == ")")
            {
                result.Append(")");
            }
            else if (token == ";")
            {
                // With two lines between queries this adds one extra newline, leaving one blank
                // line; zero or one adds none.
                result.Append(";\n");
                result.Append(new string('\n', Math.Max(0, _linesBetweenQueries - 1)));
            }
            else
            {
                // Other tokens get one space unless the output already ends with a space, newline
                // or opening parenthesis.
                if (result.Length > 0 && !result.ToString().EndsWith(" ") && 
                    !result.ToString().EndsWith("\n") && !result.ToString().EndsWith("("))
                {
                    result.Append(" ");
                }
                // A line comment is followed by a newline so the next token does not end up inside
                // it.
                result.Append(token.StartsWith("--") ? token + "\n" : token);
            }
        }

        // Drops trailing line breaks left by a final semicolon, comma or comment.
        return result.ToString().Trim();
    }

    /// <summary>
    /// Tries three tokens, then two; tokens keep their input casing and the set lookup ignores
    /// case.
    /// </summary>
    private string? TryGetMultiWordKeyword(List<string> tokens, int startIndex)
    {
        // Try 3-word keywords
        if (startIndex + 2 < tokens.Count)
        {
            var threeWords = $"{tokens[startIndex]} {tokens[startIndex + 1]} {tokens[startIndex + 2]}";
            if (MajorKeywords.Contains(threeWords))
                return threeWords;
        }

        // Try 2-word keywords
        if (startIndex + 1 < tokens.Count)
        {
            var twoWords = $"{tokens[startIndex]} {tokens[startIndex + 1]}";
            if (MajorKeywords.Contains(twoWords))
                return twoWords;
        }

        return null;
    }

    /// <summary>
    /// Alternatives are tried in order: literals, quoted or bracketed names and comments come
    /// before words and operators, and two-character operators such as &gt;= come before single
    /// characters. Characters that no alternative matches, whitespace included, are dropped.
    /// </summary>
    private List<string> Tokenize(string sql)
    {
        var tokens = new List<string>();
        var pattern = @"'(?:[^']|'')*'|""[^""]*""|\[.*?\]|--[^\n]*|\d+\.?\d*|[\w@#$]+|>=|<=|<>|!=|!<|!>|[(),;.=<>!+\-*/%&|^~:]";
        var matches = Regex.Matches(sql, pattern);

        foreach (Match match in matches)
        {
            // Strips a carriage return a comment token can carry, since the comment pattern stops
            // only at a line feed.
            var token = match.Value.Trim();
            if (!string.IsNullOrEmpty(token))
                tokens.Add(token);
        }

        return tokens;
    }

    /// <summary>
    /// GO inside a literal, quoted or bracketed name or comment is consumed by an earlier
    /// alternative and skipped, and \b keeps words such as GOTO from matching.
    /// </summary>
    private static List<string> SplitBatches(string sql)
    {
        var batches = new List<string>();
        int start = 0;
        foreach (Match m in Regex.Matches(sql, @"'(?:[^']|'')*'|""[^""]*""|\[.*?\]|--[^\n]*|\bGO\b", RegexOptions.IgnoreCase))
        {
            if (!m.Value.Equals("GO", StringComparison.OrdinalIgnoreCase))
                continue;
            batches.Add(sql.Substring(start, m.Index - start));
            start = m.Index + m.Length;
        }
        // The text after the last GO is always added, even when empty, so n separators give n + 1
        // pieces.
        batches.Add(sql.Substring(start));
        return batches;
    }
}
