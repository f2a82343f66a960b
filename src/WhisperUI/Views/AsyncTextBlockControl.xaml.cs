/*
 * Streams text from a bound async sequence into a text block. Start reads TextGenerator on the
 * calling thread, enumerates it in a thread-pool task and hands each piece to the UI dispatcher,
 * which appends it as a new Run. Whitespace-only pieces are dropped until the first non-blank one
 * arrives; after that every piece is kept.
 */
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Documents;

namespace WhisperUI;

public sealed partial class AsyncTextBlockControl : UserControl
{
    public static readonly DependencyProperty TextGeneratorProperty = DependencyProperty.Register("TextGenerator", typeof(object), typeof(AsyncTextBlockControl), new PropertyMetadata(null));

    private bool started = false;

    private bool inited = false;

    public AsyncTextBlockControl()
    {
        this.InitializeComponent();
    }

    public void Start()
    {
        var generator = TextGenerator as IAsyncEnumerable<string>;
        _ = Task.Run(async () =>
        {
            if (generator != null && !started)
            {
                await foreach (var item in generator)
                {
                    started = true;
                    // inited latches on the first non-blank item, so " ", "Hi", " " displays "Hi
                    // ".
                    if (!string.IsNullOrWhiteSpace(item) || inited)
                    {
                        inited = true;

                        DispatcherQueue.TryEnqueue(() =>
                        {
                            txt.Inlines.Add(new Run { Text = item });
                        });
                    }
                }
            }
        });
    }

    public object TextGenerator
    {
        get
        {
            return GetValue(TextGeneratorProperty);
        }
        set
        {
            SetValue(TextGeneratorProperty, value);
        }
    }
}
