/*
 * Embeds text chunks with a local GGUF embedding model and ranks them against a query embedding
 * for retrieval. InitializeAsync loads the model once through InitializeModelAsync and fills chunk
 * vectors in batches. It then builds the VectorCollection that SearchAsync ranks against and
 * raises ResourcesLoaded. The weights and embedder persist across calls until Dispose releases
 * them.
 */
using LLama;
using LLama.Common;
using LLama.Sampling;
using PDFAnalyzer.VectorDB;
using System.Diagnostics;


namespace WhisperUI
{
    public class GgufRAGService : IRAGService, IDisposable
    {
        /// <summary>
        /// Always true, so SearchAsync relies on InitializeAsync having built _embeddings first.
        /// </summary>
        public bool IsReady => true;
        public event EventHandler? ResourcesLoaded;
        private VectorCollection? _embeddings = null;
        bool inited = false;

        private LLamaWeights? weights;
        private LLamaEmbedder? embedder;

        public void Dispose()
        {
            embedder?.Dispose();
            weights?.Dispose();
        }
        /// <summary>
        /// Embeds the sentences one at a time in order and keeps the first vector of each call, so
        /// result[i] matches sentences[i]. The embedder must already exist from
        /// InitializeModelAsync.
        /// </summary>
        internal async Task<
            float[][]>
            GetEmbeddingsAsync(params string[] sentences)
        {
            float[][] result = new float[sentences.Length][];

            for (int i = 0; i < sentences.Length; i++)
            {
                var v = await embedder!.GetEmbeddings(sentences[i]);
                result[i] = v[0];
            }
            return result;
        }
        string modelDir => NativeResource.rag_embedding_gguf;
           

        public async Task InitializeModelAsync(List<TextChunk>? contents, CancellationToken ct)
        {
            // The inited flag makes the model load only once, and later calls reuse the same
            // weights and embedder.
            if (!inited)
            {
                LlamaCppNativeLoader.Initialize();
                var @params = new ModelParams(modelDir)
                {
                    Embeddings = true
                };
                weights = LLamaWeights.LoadFromFile(@params);
                embedder = new LLamaEmbedder(weights, @params, null);

                inited = true;
            }

        }
        public async Task InitializeAsync(List<TextChunk>? contents = null, EventHandler<float>? progress = null,CancellationToken ct = default(CancellationToken))
        {

            await InitializeModelAsync(contents, ct).ConfigureAwait(false);


            var stopwatch = Stopwatch.StartNew();
            // A null list is treated as empty, which yields an empty collection.
            contents ??= new List<TextChunk>();

            {
                // If even one chunk lacks vectors, every chunk is embedded again, including those
                // that already had vectors.
                if (contents.Any(c => c.Vectors.IsEmptyItems()))
                {
                    await Task.Run(async () =>
                    {
                        // Works in batches of 128. For 300 chunks, i takes 0, 128 and 256, so
                        // progress reports 0, about 0.43 and about 0.85; it never reaches 1.
                        var chunkSize = 128;
                        for (var i = 0; i < contents.Count; i += chunkSize)
                        {
                            // Cancellation is checked between batches, and chunks from finished
                            // batches keep their new vectors.
                            if (ct.IsCancellationRequested)
                            {
                                return;
                            }

                            var chunk = contents.Skip(i).Take(chunkSize).ToList();
                            var vectors = await GetEmbeddingsAsync(chunk.Select(c => c.Text).ToArray()).ConfigureAwait(false);
                            if (vectors.Length != chunk.Count)
                            {
                                Debugger.Break();
                            }
                            for (var j = 0; j < chunk.Count; j++)
                            {
                                chunk[j].Vectors = vectors[j];
                            }
                            progress?.Invoke(this, (float)i / contents.Count);
                        }
                    }, ct).ConfigureAwait(false);

                }

                // On cancellation no collection is built and ResourcesLoaded is not raised.
                if (ct.IsCancellationRequested)
                {
                    return;
                }
                try
                {
                    _embeddings = new VectorCollection(contents.Count, contents);

                    // Mixed vector lengths only break into an attached debugger and are otherwise
                    // let through.
                    if (contents.Select(c => c.Vectors.Length).Distinct().Count() > 1)
                    {
                        if (Debugger.IsAttached)
                        {
                            Debugger.Break();
                        }
                    }

                    stopwatch.Stop();
                    // Raised only after the collection is built; an exception above is swallowed,
                    // so the event is then skipped silently.
                    ResourcesLoaded?.Invoke(this, EventArgs.Empty);
                }

                catch (Exception)
                {

                }

            }
        }


        public async Task<List<TextChunk>> SearchAsync(string searchTerm, int top, CancellationToken cancellationToken)
        {
            var contents = new List<TextChunk>();
            if (!IsReady)
            {
                return contents;
            }

            var embeddings = await Task.Run(async () => await GetEmbeddingsAsync(searchTerm).ConfigureAwait(false)).ConfigureAwait(false);

            // Chunks are taken in the order CalculateRanking returns their indexes. Because the
            // count check comes after the add, a top of 0 still returns one chunk.
            var indexes = _embeddings!.CalculateRanking(embeddings[0]);
            foreach (var index in indexes)
            {
                contents.Add(_embeddings.TextChunks[index]);

                if (contents.Count >= top)
                {
                    break;
                }
            }

            return contents;
        }
    }
}
