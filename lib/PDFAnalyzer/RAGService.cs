/*
 * Turns text into sentence embeddings with an ONNX model and answers a question by ranking stored
 * text chunks against the question's embedding. LoadModel loads the model and tokenizer lazily,
 * and GetEmbedding calls it itself, so embedding works even before InitializeAsync runs.
 * InitializeAsync fills in missing chunk vectors and only then builds the vector collection.
 * SearchAsync returns nothing until both the session and that collection exist, and Dispose drops
 * the session so the service is not ready until the model loads again.
 */
using System.Diagnostics;
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using PDFAnalyzer.VectorDB;
using WhisperUI;

namespace PDFAnalyzer;

/// <summary>
/// Retrieval with the all-MiniLM-L6-v2 sentence embedding model (ONNX, in <see cref="NativeResource.rag_embedding_directml"/>:
/// model.onnx + vocab.txt): each text is embedded as the mean of its token vectors, normalised to length 1,
/// and chunks are ranked by cosine similarity to the question.
/// </summary>
public class RAGService : IRAGService, IDisposable
{
    private InferenceSession _session;
    private WordPieceTokenizer _tokenizer;
    private VectorCollection _embeddings;

    public bool IsReady => _session != null && _embeddings != null;

    public event EventHandler ResourcesLoaded;

    private int MaxLength => NativeResource.rag_embedding_directml_maxlength;

    private void LoadModel()
    {
        // Loads only once, but a call after Dispose loads again because Dispose sets the session
        // back to null.
        if (_session != null) return;
        var folder = NativeResource.rag_embedding_directml;
        var model = Path.Combine(folder, "model.onnx");
        // When model.onnx is missing, the first .onnx file found anywhere below the folder is
        // used; the exception comes only when the folder holds none or does not exist.
        if (!File.Exists(model))
            model = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.onnx", SearchOption.AllDirectories).FirstOrDefault() : null;
        if (model == null)
            throw new FileNotFoundException("Embedding model (model.onnx) not found.", Path.Combine(folder, "model.onnx"));
        // vocab.txt is looked up beside the chosen model first, so a model found in a subfolder
        // keeps its own vocabulary, with the main folder as fallback.
        var vocab = Path.Combine(Path.GetDirectoryName(model)!, "vocab.txt");
        if (!File.Exists(vocab))
            vocab = Path.Combine(folder, "vocab.txt");

        _tokenizer = new WordPieceTokenizer(vocab);
        // The session is assigned after the tokenizer, so if the tokenizer fails to load, the
        // early return above won't skip loading it on the next call.
        _session = new InferenceSession(model, new SessionOptions { GraphOptimizationLevel = GraphOptimizationLevel.ORT_ENABLE_ALL });
    }

    public async Task InitializeAsync(List<TextChunk> contents = null, EventHandler<float> progress = null, CancellationToken ct = default)
    {
        contents ??= new List<TextChunk>();
        await Task.Run(() =>
        {
            LoadModel();
            // Only chunks without a vector are embedded, and progress is the share of those done:
            // the 3rd of 4 reports 0.75.
            var todo = contents.Where(c => c.Vectors == null || c.Vectors.Length == 0).ToList();
            for (var i = 0; i < todo.Count; i++)
            {
                // Cancelling returns before the collection is built, so the service stays not
                // ready, while chunks already embedded keep their vectors for the next call.
                if (ct.IsCancellationRequested) return;
                todo[i].Vectors = GetEmbedding(todo[i].Text);
                progress?.Invoke(this, (float)(i + 1) / todo.Count);
            }
        }, ct).ConfigureAwait(false);

        if (ct.IsCancellationRequested) return;
        // Chunks with different vector lengths only stop an attached debugger; the ranking later
        // skips any vector whose length differs from the query.
        if (contents.Select(c => c.Vectors.Length).Distinct().Count() > 1 && Debugger.IsAttached)
            Debugger.Break();

        _embeddings = new VectorCollection(contents.Count, contents);
        ResourcesLoaded?.Invoke(this, EventArgs.Empty);
    }

    public async Task<List<TextChunk>> SearchAsync(string searchTerm, int top, CancellationToken cancellationToken)
    {
        var result = new List<TextChunk>();
        if (!IsReady || string.IsNullOrWhiteSpace(searchTerm)) return result;

        var query = await Task.Run(() => GetEmbedding(searchTerm), cancellationToken).ConfigureAwait(false);
        // Indexes come best match first, so stopping at top keeps the closest chunks.
        foreach (var index in _embeddings.CalculateRanking(query))
        {
            result.Add(_embeddings.TextChunks[index]);
            if (result.Count >= top) break;
        }
        return result;
    }

    /// <summary>Normalised sentence embedding of the text.</summary>
    public float[] GetEmbedding(string text)
    {
        LoadModel();
        var ids = _tokenizer.Encode(text ?? string.Empty, MaxLength);
        var length = ids.Length;
        var shape = new[] { 1, length };
        var inputIds = new DenseTensor<long>(ids, shape);
        // A single unpadded sequence is sent, so every position is attended (mask all ones) and
        // every token type is zero.
        var mask = new DenseTensor<long>(Enumerable.Repeat(1L, length).ToArray(), shape);
        var types = new DenseTensor<long>(new long[length], shape);

        var inputs = new List<NamedOnnxValue>();
        // Inputs are matched by name: a name containing "mask" gets the mask, one containing
        // "type" gets the zeros, and any other gets the token ids.
        foreach (var name in _session.InputMetadata.Keys)
        {
            if (name.Contains("mask")) inputs.Add(NamedOnnxValue.CreateFromTensor(name, mask));
            else if (name.Contains("type")) inputs.Add(NamedOnnxValue.CreateFromTensor(name, types));
            else inputs.Add(NamedOnnxValue.CreateFromTensor(name, inputIds));
        }

        using var outputs = _session.Run(inputs);
        // The pooled "sentence_embedding" output is preferred; otherwise the first output is read,
        // and its rank below decides whether pooling is still needed.
        var output = outputs.FirstOrDefault(o => o.Name == "sentence_embedding") ?? outputs.First();
        var tensor = output.AsTensor<float>();
        var dims = tensor.Dimensions.ToArray();

        float[] vector;
        if (dims.Length == 2)
        {
            // already pooled: [1, hidden]
            vector = new float[dims[1]];
            for (var h = 0; h < dims[1]; h++) vector[h] = tensor[0, h];
        }
        else
        {
            // token vectors [1, tokens, hidden]: mean over the (all attended) tokens
            var tokens = dims[1];
            var hidden = dims[2];
            vector = new float[hidden];
            for (var t = 0; t < tokens; t++)
                for (var h = 0; h < hidden; h++)
                    vector[h] += tensor[0, t, h];
            for (var h = 0; h < hidden; h++) vector[h] /= tokens;
        }

        // Scales the vector to length 1: [3, 4] has norm 5 and becomes [0.6, 0.8]. An all-zero
        // vector is returned unchanged.
        var norm = Math.Sqrt(vector.Sum(v => (double)v * v));
        if (norm > 0)
            for (var h = 0; h < vector.Length; h++) vector[h] = (float)(vector[h] / norm);
        return vector;
    }

    public void Dispose()
    {
        _session?.Dispose();
        _session = null;
    }
}

/// <summary>Database helper registered for <see cref="IDatabaseHelper"/> (no caller uses members yet).</summary>
public class DatabaseHelper : IDatabaseHelper
{
}
