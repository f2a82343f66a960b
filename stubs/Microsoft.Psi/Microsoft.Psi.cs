// Stand-in for Microsoft.Psi (Platform for Situated Intelligence runtime, not served by NuGet here): Pipeline,
// the IProducer/IConsumer stream model and the PipeTo/Sample/Do operators, only what the project calls.
// Streams are plain in-process callbacks: each message carries its originating time.
namespace Microsoft.Psi
{
    /// <summary>Something a pipeline starts and stops.</summary>
    internal interface IPipelineComponent
    {
        void Start();
        void Stop();
    }

    /// <summary>Owns the components of a graph and runs them.</summary>
    public sealed class Pipeline : IDisposable
    {
        private readonly List<IPipelineComponent> components = new();
        private bool running;
        private bool disposed;

        private Pipeline(string? name)
        {
            Name = name ?? "default";
        }

        public string Name { get; }

        public bool IsRunning => running;

        public static Pipeline Create(string? name = null) => new(name);

        internal void Add(IPipelineComponent component)
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            lock (components)
            {
                components.Add(component);
            }
            if (running) component.Start();
        }

        /// <summary>Starts every component; disposing the result (or the pipeline) stops them.</summary>
        public IDisposable RunAsync()
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            if (!running)
            {
                running = true;
                IPipelineComponent[] list;
                lock (components) list = components.ToArray();
                foreach (var c in list) c.Start();
            }
            return new Stopper(this);
        }

        public void Run()
        {
            RunAsync();
        }

        private void StopAll()
        {
            if (!running) return;
            running = false;
            IPipelineComponent[] list;
            lock (components) list = components.ToArray();
            foreach (var c in list)
            {
                try { c.Stop(); } catch { }
            }
        }

        public void Dispose()
        {
            if (disposed) return;
            StopAll();
            disposed = true;
        }

        private sealed class Stopper(Pipeline pipeline) : IDisposable
        {
            public void Dispose() => pipeline.StopAll();
        }
    }

    /// <summary>Metadata of a message on a stream.</summary>
    public readonly struct Envelope
    {
        public Envelope(DateTime originatingTime, int sequenceId)
        {
            OriginatingTime = originatingTime;
            SequenceId = sequenceId;
        }

        public DateTime OriginatingTime { get; }
        public int SequenceId { get; }
    }

    /// <summary>The output end of a stream.</summary>
    public sealed class Emitter<T>
    {
        private readonly List<Action<T, Envelope>> subscribers = new();
        private int sequence;

        internal Emitter(Pipeline pipeline)
        {
            Pipeline = pipeline;
        }

        public Pipeline Pipeline { get; }

        internal void Subscribe(Action<T, Envelope> handler)
        {
            lock (subscribers) subscribers.Add(handler);
        }

        public void Post(T message, DateTime originatingTime)
        {
            var envelope = new Envelope(originatingTime, Interlocked.Increment(ref sequence));
            Action<T, Envelope>[] list;
            lock (subscribers) list = subscribers.ToArray();
            foreach (var s in list) s(message, envelope);
        }
    }

    /// <summary>The input end of a stream.</summary>
    public sealed class Receiver<T>
    {
        private readonly Action<T, Envelope> handler;

        internal Receiver(Action<T, Envelope> handler)
        {
            this.handler = handler;
        }

        internal void Receive(T message, Envelope envelope) => handler(message, envelope);
    }

    public interface IProducer<T>
    {
        Emitter<T> Out { get; }
    }

    public interface IConsumer<T>
    {
        Receiver<T> In { get; }
    }

    /// <summary>Stream operators.</summary>
    public static class Operators
    {
        /// <summary>Connects a producer to a consumer.</summary>
        public static void PipeTo<T>(this IProducer<T> source, IConsumer<T> target)
        {
            source.Out.Subscribe(target.In.Receive);
        }

        /// <summary>Passes at most one message per <paramref name="interval"/> of originating time.</summary>
        public static IProducer<T> Sample<T>(this IProducer<T> source, TimeSpan interval)
        {
            var result = new Producer<T>(source.Out.Pipeline);
            DateTime? last = null;
            source.Out.Subscribe((message, envelope) =>
            {
                if (last is null || envelope.OriginatingTime - last.Value >= interval)
                {
                    last = envelope.OriginatingTime;
                    result.Out.Post(message, envelope.OriginatingTime);
                }
            });
            return result;
        }

        /// <summary>Calls <paramref name="action"/> for each message and passes the message on.</summary>
        public static IProducer<T> Do<T>(this IProducer<T> source, Action<T> action)
        {
            var result = new Producer<T>(source.Out.Pipeline);
            source.Out.Subscribe((message, envelope) =>
            {
                action(message);
                result.Out.Post(message, envelope.OriginatingTime);
            });
            return result;
        }

        private sealed class Producer<T>(Pipeline pipeline) : IProducer<T>
        {
            public Emitter<T> Out { get; } = new(pipeline);
        }
    }
}
