namespace PDFAnalyzer.VectorDB;

/// <summary>The document a text chunk was cut from.</summary>
public class SourceDocument
{
    /// <summary>Full path of the document file.</summary>
    public string File { get; set; }
}

/// <summary>A piece of document text with where it came from and its embedding vector.</summary>
public class TextChunk
{
    /// <summary>1-based page number the text is on.</summary>
    public int Page { get; set; }

    /// <summary>Number of pages of the source document.</summary>
    public int TotalPage { get; set; }

    public string Text { get; set; }

    /// <summary>Stable hash of the text (same text, same id), used to spot duplicate chunks.</summary>
    public string TextHashId
    {
        get
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(Text ?? string.Empty);
            return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(bytes));
        }
    }

    public SourceDocument Source { get; set; }

    /// <summary>Embedding of <see cref="Text"/>; empty until computed.</summary>
    public float[] Vectors { get; set; } = Array.Empty<float>();
}
