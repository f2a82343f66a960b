/*
 * Writes analytics-style calls as single trace lines stamped with the local time of day, for
 * example "[14:03:07] Event: Open a=1, b=2". StartOp returns an Operation that times itself from
 * creation. When disposed, it logs its collected details plus the elapsed milliseconds as an event
 * through TrackEvent.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using dalnefen.Toolkit14;

namespace WhisperUI;

/// <summary>ICustomEvent that writes events, views, errors and timed operations to the trace log.</summary>
public class AICustomEvent : ICustomEvent
{
    public void TrackEvent(string eventName, IDictionary<string, string> properties = null) => Write("Event", eventName, properties);

    public void TrackView(string viewName, IDictionary<string, string> properties = null) => Write("View", viewName, properties);

    public void TrackError(Exception exception, IDictionary<string, string> properties = null)
    {
        // A null exception is dropped and nothing is written.
        if (exception == null) return;
        Write("Error", exception.GetType().Name + ": " + exception.Message, properties);
    }

    public void TrackTrace(string message, IDictionary<string, string> properties = null) => Write("Trace", message, properties);

    public IDisposable StartOp(string operationName) => new Operation(this, operationName);

    static void Write(string kind, string name, IDictionary<string, string> properties)
    {
        // With no properties there is no trailing text. Otherwise each pair becomes Key=Value, and
        // the pairs are joined with commas.
        var details = properties == null || properties.Count == 0 ? string.Empty : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
        Trace.WriteLine($"[{DateTime.Now:HH:mm:ss}] {kind}: {name}{details}");
    }

    /// <summary>A timed operation; XamarinExtension.AddUpdate adds details, Dispose logs it with its duration.</summary>
    public sealed class Operation : IOperationDetails
    {
        readonly AICustomEvent owner;
        readonly string name;
        readonly Stopwatch stopwatch = Stopwatch.StartNew();
        int disposed;

        public Operation(AICustomEvent owner, string name)
        {
            this.owner = owner;
            this.name = name;
        }

        public ConcurrentDictionary<string, string> Details { get; } = new();

        public void Dispose()
        {
            // Only the first Dispose logs, even when several threads dispose at once.
            if (Interlocked.Exchange(ref disposed, 1) == 1) return;
            // This is written into the same concurrent map that callers fill, so a DurationMs
            // entry added by a caller is overwritten.
            Details["DurationMs"] = stopwatch.ElapsedMilliseconds.ToString();
            owner.TrackEvent(name, Details);
        }
    }
}
