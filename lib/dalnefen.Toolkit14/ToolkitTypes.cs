using System.Collections.Concurrent;
using System.Net.Http;
using System.Text;

namespace dalnefen.Toolkit14;

/// <summary>Runs an action once when disposed; exceptions of the action are logged, not thrown.</summary>
public sealed class SafeDisposableAction : IDisposable
{
    Action _action;

    public SafeDisposableAction(Action action) => _action = action;

    public void Dispose()
    {
        var action = Interlocked.Exchange(ref _action, null);
        if (action == null) return;
        try
        {
            action();
        }
        catch (Exception ex)
        {
            XamarinExtension.TrackError(ex);
        }
    }
}

/// <summary>The work behind a settings entry (its RuntimeObj): Begin / End bracket a native handler run, Run performs it.</summary>
public interface IExecutable
{
    Action Begin { get; set; }
    Action End { get; set; }
    Action Run { get; set; }
}

/// <summary>Order of a title list.</summary>
public enum SortOption
{
    Unknown = 0,
    Year,
    Title,
    Rating,
    IMDb,
}

/// <summary>Sends text messages to whatever the current shell page shows them with.</summary>
public interface IMessageCenter
{
    void Send(string message);
}

/// <summary>Message center of the UI: the shell page sets <see cref="Action"/> to show the messages.</summary>
public class UIMessageCenter : IMessageCenter
{
    public static Action<string> Action { get; set; }

    public void Send(string message) => Initializer.RunAtUI(() => Action?.Invoke(message));
}

/// <summary>What to play: one source entry of a file, with the watch progress of the title.</summary>
public class PlayEntryRequest
{
    public AccessEntry Entry { get; set; }
    public TheFile File { get; set; }
    public IIMDbProgress[] Progress { get; set; }
    /// <summary>Only resolve the stream, don't start playback.</summary>
    public bool OnlyPrepare { get; set; }
}

/// <summary>Names the resolution class of a video by its width.</summary>
public static class ResolutionStandard
{
    public static string Get(uint width) => width switch
    {
        >= 7600 => "8K",
        >= 3800 => "4K",
        >= 2500 => "1440p",
        >= 1900 => "1080p",
        >= 1200 => "720p",
        >= 800 => "480p",
        >= 600 => "360p",
        0 => "Unknown",
        _ => "240p",
    };
}

/// <summary>Lets an action through at most once per interval per key (e.g. against double taps).</summary>
public static class RateLimitor
{
    static readonly ConcurrentDictionary<string, DateTime> LastEntered = new();

    /// <summary>True (and the time noted) when <paramref name="key"/> was not entered during the last <paramref name="interval"/>.</summary>
    public static bool CanEnter(string key, TimeSpan interval)
    {
        var now = DateTime.UtcNow;
        var entered = false;
        LastEntered.AddOrUpdate(key ?? string.Empty,
            _ => { entered = true; return now; },
            (_, last) =>
            {
                if (now - last < interval) return last;
                entered = true;
                return now;
            });
        return entered;
    }
}

/// <summary>Plain HTTP calls to the app's web APIs.</summary>
public static class API
{
    static readonly HttpClient Http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

    /// <summary>
    /// Sends <paramref name="body"/> to the URL (waiting for the answer) and returns the response text passed through
    /// <paramref name="transform"/>; null when the call fails or the server answers with an error.
    /// </summary>
    public static string Call(string url, string method, string contentType, string body, Func<string, string> transform = null)
    {
        try
        {
            var text = SendAsync(url, method, contentType, body, TimeSpan.FromSeconds(100)).GetAwaiter().GetResult();
            return text == null || transform == null ? text : transform(text);
        }
        catch (Exception ex)
        {
            XamarinExtension.TrackError(ex);
            return null;
        }
    }

    /// <summary>Calls an action of the app's PHP endpoint with its value ({"action": ..., "value": ...}); the response text, null on failure.</summary>
    public static async Task<string> Call(string url, string method, string action, string value, string contentType, int timeoutMilliseconds)
    {
        try
        {
            var body = new Dictionary<string, string> { ["action"] = action, ["value"] = value }.ToJSONString();
            return await SendAsync(url, method, contentType, body, TimeSpan.FromMilliseconds(timeoutMilliseconds));
        }
        catch (Exception ex)
        {
            XamarinExtension.TrackError(ex);
            return null;
        }
    }

    static async Task<string> SendAsync(string url, string method, string contentType, string body, TimeSpan timeout)
    {
        if (string.IsNullOrEmpty(url)) return null;
        using var cts = new CancellationTokenSource(timeout);
        using var request = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? "POST" : method), url);
        if (body != null && request.Method != HttpMethod.Get)
        {
            request.Content = new StringContent(body, Encoding.UTF8, string.IsNullOrEmpty(contentType) ? "application/json" : contentType);
        }
        using var response = await Http.SendAsync(request, cts.Token);
        if (!response.IsSuccessStatusCode) return null;
        return await response.Content.ReadAsStringAsync(cts.Token);
    }
}

/// <summary>Finds the implementations of a type by reflection.</summary>
public static class ReflectiveEnumerator
{
    /// <summary>One new instance of every concrete class of the app that is a <typeparamref name="T"/> and has a public parameterless constructor.</summary>
    public static IEnumerable<T> CreateEnumerableOfTypeInstance<T>() where T : class
    {
        var types = typeof(T).Assembly.GetTypes()
            .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && typeof(T).IsAssignableFrom(t))
            .OrderBy(t => t.Name, StringComparer.Ordinal);
        foreach (var type in types)
        {
            T instance;
            try
            {
                instance = (T)Activator.CreateInstance(type);
            }
            catch (MissingMethodException)
            {
                continue;
            }
            yield return instance;
        }
    }
}
