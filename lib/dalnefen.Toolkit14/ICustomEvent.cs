namespace dalnefen.Toolkit14;

/// <summary>Telemetry: events, page views, errors, traces and timed operations.</summary>
public interface ICustomEvent
{
    void TrackEvent(string eventName, IDictionary<string, string> properties = null);

    /// <summary>For callers that build the properties in place (<c>new() {...}</c> or <c>[]</c>).</summary>
    void TrackEvent(string eventName, Dictionary<string, string> properties) => TrackEvent(eventName, (IDictionary<string, string>)properties);
    void TrackView(string viewName, IDictionary<string, string> properties = null);
    void TrackError(Exception exception, IDictionary<string, string> properties = null);
    void TrackTrace(string message, IDictionary<string, string> properties = null);

    /// <summary>Starts a timed operation; disposing it ends the operation. Details are added with AddUpdate.</summary>
    IDisposable StartOp(string operationName);
}
