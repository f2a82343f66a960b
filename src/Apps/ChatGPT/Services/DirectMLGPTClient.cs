/*
 * Implements the chat client over a local small-model runner. CreateNewSession builds and
 * initializes a fresh SLMRunner, and the prompt overload of InferAsync streams tokens from it. The
 * runner field is shared between these calls, so a session must be created before inferring. Each
 * new session replaces the previous runner.
 */
using dalnefen.Toolkit14;
using DORTAREL.Toolkit.Std;
using WhisperUI;
 

namespace Apps.ChatGPT.Services; 

    public class DirectMLGPTClient : IGPTClient
    {
        private readonly ICustomEvent customEvent;
        private SLMRunner? _SLMRunner;
        
        public DirectMLGPTClient(ICustomEvent customEvent)
        {
            this.customEvent = customEvent;
        }

        public string ModelName => "SLM";
        public IRAGService? RAGService { get; set; }

        public async Task<bool> CreateNewSession(string systemMessage)
        {
            _SLMRunner = new SLMRunner();
            await _SLMRunner.InitializeAsync(default);
            return true;
        }

        public void Dispose()
        {
          
        }

        public IAsyncEnumerable<string> InferAsync(string prompt, string[]? files, CancellationToken cancellationToken)
        {
            return _SLMRunner.InferStreamingAsync(prompt, cancellationToken);
        }
        
        public async Task<(string? answer, List<PDFAnalyzer.VectorDB.TextChunk> refenrenced)> InferAsync(ChatbotMessageItem[] prompt, CancellationToken cancellationToken)
        {
            return new(null,null);
        }
    }
