using PDFAnalyzer.VectorDB;

namespace WhisperUI;

/// <summary>Retrieval over document chunks: embeds them once, then finds the chunks closest to a question.</summary>
public interface IRAGService
{
    /// <summary>True when <see cref="SearchAsync"/> can answer.</summary>
    bool IsReady { get; }

    /// <summary>Raised when the chunks are embedded and searchable.</summary>
    event EventHandler ResourcesLoaded;

    /// <summary>Loads the embedding model and embeds the chunks that have no vector yet; reports progress 0..1.</summary>
    Task InitializeAsync(List<TextChunk> contents = null, EventHandler<float> progress = null, CancellationToken ct = default);

    /// <summary>The <paramref name="top"/> chunks most similar to <paramref name="searchTerm"/>, best first.</summary>
    Task<List<TextChunk>> SearchAsync(string searchTerm, int top, CancellationToken cancellationToken);
}

/// <summary>Creates the retrieval service that fits the platform.</summary>
public interface IRAGServiceFactory
{
    IRAGService Create();
}

/// <summary>Turns retrieved chunks into prompt text for the chat models.</summary>
public static class RagHelper
{
    /// <summary>Searches the service for the prompt; empty when there is no service, it is not ready, or the prompt is empty.</summary>
    public static async Task<List<TextChunk>> GetSearchSegmentsAsync(IRAGService ragService, string prompt, int top, CancellationToken cancellationToken)
    {
        if (ragService == null || !ragService.IsReady || string.IsNullOrWhiteSpace(prompt) || top <= 0)
            return new List<TextChunk>();
        var found = await ragService.SearchAsync(prompt, top, cancellationToken).ConfigureAwait(false);
        return found ?? new List<TextChunk>();
    }

    /// <summary>System message that tells the model to answer from the given excerpts.</summary>
    public static string GetSystemPrompt(IEnumerable<TextChunk> chunks) =>
        "You are a helpful assistant that answers questions about the user's documents. " +
        "Answer using only the information in the excerpts below; if they do not contain the answer, say so. " +
        "When you use an excerpt, mention its page.\n\n" + FormatExcerpts(chunks);

    /// <summary>Assistant message that puts the excerpts in the conversation before the user's question.</summary>
    public static string GetAssistantPrompt(IEnumerable<TextChunk> chunks) =>
        "Here are the parts of the documents that relate to your question:\n\n" + FormatExcerpts(chunks);

    private static string FormatExcerpts(IEnumerable<TextChunk> chunks)
    {
        var sb = new System.Text.StringBuilder();
        var n = 0;
        foreach (var chunk in chunks ?? Enumerable.Empty<TextChunk>())
        {
            if (chunk == null || string.IsNullOrWhiteSpace(chunk.Text))
                continue;
            n++;
            var where = new List<string>();
            var file = chunk.Source?.File;
            if (!string.IsNullOrEmpty(file))
                where.Add(Path.GetFileName(file));
            if (chunk.Page > 0)
                where.Add(chunk.TotalPage > 0 ? $"page {chunk.Page} of {chunk.TotalPage}" : $"page {chunk.Page}");
            sb.Append('[').Append(n).Append(']');
            if (where.Count > 0)
                sb.Append(' ').Append(string.Join(", ", where));
            sb.AppendLine();
            sb.AppendLine(chunk.Text.Trim());
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd();
    }
}

/// <summary>Database helper registered in the container (no caller uses members yet).</summary>
public interface IDatabaseHelper
{
}
