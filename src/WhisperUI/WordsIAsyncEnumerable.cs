/*
 * A single-use async stream of text pieces fed by a producer. AddItem enqueues each piece, and the
 * consumer's MoveNextAsync polls the queue until a piece arrives or a wait limit passes. The first
 * AddItem raises Inited, which the wrapper forwards to ReadyCallback on the UI thread. Every piece
 * is also kept for GetFullText.
 */
using PDFAnalyzer.VectorDB;


using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace WhisperUI;

public class WordsIAsyncEnumerable : IAsyncEnumerable<string>, IHasReferences
{
    public class WordsIAsyncEnumerator : IAsyncEnumerator<string>
    {
        private string _current;

        public string Current => _current;

        public event EventHandler<string> Added;

        public string GetFullText()
        {
            return string.Join(string.Empty, _allItems);
        }

        public void AddItem(string item)
        {
            if (isFirst)
            {
                isFirst = false;
                this.Inited?.Invoke(this, EventArgs.Empty);
            }
            _items.Enqueue(item);
            _allItems.Enqueue(item);
            Added?.Invoke(this, item);
        }

        public ValueTask DisposeAsync()
        {
            return ValueTask.CompletedTask;
        }

        public event EventHandler<EventArgs> Inited;

        public int StopSeconds = 1;

        bool inited = false;
        
        public async ValueTask<bool> MoveNextAsync()
        {
            var watch = Stopwatch.StartNew();
            // The stopwatch restarts on each call: the first piece may take up to 30 seconds,
            // later ones only StopSeconds. Example: with StopSeconds 1, a producer pause of 1.2
            // seconds ends the enumeration, and pieces added afterwards stay unread.
            while (watch.Elapsed < TimeSpan.FromSeconds(inited ? this.StopSeconds : 30))
            {
                if (_items.TryDequeue(out string item))
                {
                    inited = true;
                    _current = item;
                    return true; // 消费物品后，返回true，
                }
                await Task.Delay(10);
            }
            return false;
        }

        private ConcurrentQueue<string> _items = new ConcurrentQueue<string>();

        private ConcurrentQueue<string> _allItems = new ConcurrentQueue<string>();

        bool isFirst = true;
    };

    public WordsIAsyncEnumerable(WordsIAsyncEnumerator wordsIAsyncEnumerator)
    {
        wordsIAsyncEnumerator.Inited += (s, e) => IOC.RunAtUI(() =>
        {
            this.ReadyCallback?.Invoke();
        });
        this.wordsIAsyncEnumerator = wordsIAsyncEnumerator;
    }

    public Action ReadyCallback;

    public Action<string> FinishedCallback;

    /// <summary>
    /// The same enumerator is returned every time and the token is ignored, so a second enumeration
    /// continues from where the first stopped.
    /// </summary>
    public IAsyncEnumerator<string> GetAsyncEnumerator(CancellationToken cancellationToken = default)
    {
        return wordsIAsyncEnumerator;
    }

    private readonly WordsIAsyncEnumerator wordsIAsyncEnumerator;

    public string[] Images { get; set; }
    public List<TextChunk> References { get; set; }
}
