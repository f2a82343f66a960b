namespace PDFAnalyzer.VectorDB;

/// <summary>
/// In-memory vector store: holds text chunks with their embeddings and ranks them against a query
/// embedding by cosine similarity.
/// </summary>
public class VectorCollection
{
    private readonly List<TextChunk> _chunks;

    public VectorCollection(int capacity, IEnumerable<TextChunk> chunks = null)
    {
        _chunks = new List<TextChunk>(Math.Max(0, capacity));
        if (chunks != null)
            _chunks.AddRange(chunks);
    }

    /// <summary>The stored chunks; ranking results are indexes into this list.</summary>
    public IReadOnlyList<TextChunk> TextChunks => _chunks;

    public void Add(TextChunk chunk) => _chunks.Add(chunk);

    /// <summary>
    /// Indexes of all chunks that have a vector of the query's length, best match (highest cosine similarity) first.
    /// </summary>
    public int[] CalculateRanking(float[] query)
    {
        if (query == null || query.Length == 0)
            return Array.Empty<int>();

        var scored = new List<(int Index, double Score)>(_chunks.Count);
        for (var i = 0; i < _chunks.Count; i++)
        {
            var v = _chunks[i].Vectors;
            if (v == null || v.Length != query.Length)
                continue;
            scored.Add((i, CosineSimilarity(query, v)));
        }
        return scored.OrderByDescending(s => s.Score).ThenBy(s => s.Index).Select(s => s.Index).ToArray();
    }

    /// <summary>Cosine of the angle between two vectors of equal length (0 when either is all zeros).</summary>
    public static double CosineSimilarity(float[] a, float[] b)
    {
        if (a.Length != b.Length)
            throw new ArgumentException("Vectors must have the same length.");
        double dot = 0, na = 0, nb = 0;
        for (var i = 0; i < a.Length; i++)
        {
            dot += (double)a[i] * b[i];
            na += (double)a[i] * a[i];
            nb += (double)b[i] * b[i];
        }
        if (na == 0 || nb == 0)
            return 0;
        return dot / (Math.Sqrt(na) * Math.Sqrt(nb));
    }
}
