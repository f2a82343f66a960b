/*
 * Caches IMDb title data as JSON strings keyed by IMDb id and fetches missing items once per id.
 * The generic base serialises each fetched item into an ICacheStore, raises ItemUpdated, and
 * deserialises back to the concrete type on reads; concurrent requests for one id share one
 * pending task. The movie basic store adds a batch fetch of all uncached ids.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using dalnefen.ScorpioPlayer.Core.NewPlayback;

namespace dalnefen.Toolkit14;

/// <summary>Key/value cache of JSON strings.</summary>
public interface ICacheStore
{
    void Save(string key, string value);
    string TryGet(string key);
    bool Remove(string key);
}

public class InMemoryCacheStore : ICacheStore
{
    private readonly ConcurrentDictionary<string, string> _items = new ConcurrentDictionary<string, string>();
    public void Save(string key, string value)
    {
        // ConcurrentDictionary rejects null keys, so they are dropped here and read as missing. A
        // stored null value reads the same as a missing entry.
        if (key == null) return;
        _items[key] = value;
    }
    public string TryGet(string key) => key != null && _items.TryGetValue(key, out var v) ? v : null;
    public bool Remove(string key) => key != null && _items.TryRemove(key, out _);
}

/// <summary>Store of title data by IMDb id: answers from cache and fetches missing items in the background.</summary>
public interface IIMDbIItemStore<T>
{
    /// <summary>Raised when an item was fetched (after <see cref="RequestItem"/> or <see cref="RequestItemAsync"/>).</summary>
    event EventHandler<TypedEventArgs<T>> ItemUpdated;
    /// <summary>Returns the cached item, or null.</summary>
    T TryRequestItem(string imdbId);
    /// <summary>Starts fetching the item; <see cref="ItemUpdated"/> is raised when it arrives.</summary>
    void RequestItem(string imdbId);
    Task<T> RequestItemAsync(string imdbId);
}

/// <summary>Common part of the in-memory IMDb stores: JSON cache + single flight per id.</summary>
public abstract class InMemoryIMDbItemStore<TItem, TConcrete> : IIMDbIItemStore<TItem> where TConcrete : class, TItem
{
    /// <summary>
    /// GetOrAdd hands every caller the same task for an id until LoadAsync removes the entry when
    /// the load is done.
    /// </summary>
    private readonly ConcurrentDictionary<string, Task<TItem>> _pending = new ConcurrentDictionary<string, Task<TItem>>();

    public ICacheStore Cache { get; set; } = new InMemoryCacheStore();

    public event EventHandler<TypedEventArgs<TItem>> ItemUpdated;

    protected abstract Task<TConcrete> FetchAsync(string imdbId);

    protected void Put(string imdbId, TConcrete item)
    {
        if (imdbId == null || item == null) return;
        Cache.Save(imdbId, JsonConvert.SerializeObject(item));
        ItemUpdated?.Invoke(this, new TypedEventArgs<TItem> { Value = item });
    }

    public TItem TryRequestItem(string imdbId)
    {
        var json = Cache.TryGet(imdbId);
        if (json == null) return default;
        // Each read deserialises a new TConcrete, so callers never share an instance with the
        // cache. Unreadable JSON counts as a miss.
        try { return JsonConvert.DeserializeObject<TConcrete>(json); }
        catch (Exception) { return default; }
    }

    public void RequestItem(string imdbId)
    {
        if (string.IsNullOrEmpty(imdbId)) return;
        var cached = TryRequestItem(imdbId);
        // A cache hit raises ItemUpdated synchronously, on the caller's thread.
        if (cached != null)
        {
            ItemUpdated?.Invoke(this, new TypedEventArgs<TItem> { Value = cached });
            return;
        }
        _ = RequestItemAsync(imdbId);
    }

    public Task<TItem> RequestItemAsync(string imdbId)
    {
        if (string.IsNullOrEmpty(imdbId)) return Task.FromResult<TItem>(default);
        var cached = TryRequestItem(imdbId);
        if (cached != null) return Task.FromResult(cached);
        var task = _pending.GetOrAdd(imdbId, id => LoadAsync(id));
        // A load that finished synchronously ran its finally before GetOrAdd stored the task.
        // Removing by key and task together clears it while leaving any newer task for the id in
        // place.
        if (task.IsCompleted)
            ((ICollection<KeyValuePair<string, Task<TItem>>>)_pending).Remove(new KeyValuePair<string, Task<TItem>>(imdbId, task));
        return task;
    }

    private async Task<TItem> LoadAsync(string imdbId)
    {
        try
        {
            var item = await FetchAsync(imdbId).ConfigureAwait(false);
            Put(imdbId, item);
            return item;
        }
        catch (Exception)
        {
            // Awaiting callers get null, and no ItemUpdated is raised for a failed fetch.
            return default;
        }
        finally
        {
            _pending.TryRemove(imdbId, out _);
        }
    }
}

/// <summary>Movie basics, fetched in batches from <see cref="ISPIMDbService"/>.</summary>
public class InMemoryIMDbMovieBasicStore : InMemoryIMDbItemStore<IMovieBasic, MovieBasic>
{
    private readonly ISPIMDbService _service;

    public InMemoryIMDbMovieBasicStore(ISPIMDbService service)
    {
        _service = service;
    }

    /// <summary>
    /// Uses the batch call for one id and picks the entry with that id. The result is null when the
    /// service returns null or no match.
    /// </summary>
    protected override async Task<MovieBasic> FetchAsync(string imdbId)
        => (await _service.GetMovieBasicsAsync(imdbId).ConfigureAwait(false))?.FirstOrDefault(c => c?.IMDbId == imdbId);

    /// <summary>Fetches all ids not yet cached in one request.</summary>
    public async Task UpdateAllAsync(IEnumerable<string> imdbIds)
    {
        // Ids are checked against the cache only, not against pending loads. For example, ["tt1",
        // "", "tt1", "tt2"] with tt2 cached sends ["tt1"].
        var missing = imdbIds?.Where(c => !string.IsNullOrEmpty(c) && Cache.TryGet(c) == null).Distinct().ToArray();
        if (missing == null || missing.Length == 0)
            return;
        var items = await _service.GetMovieBasicsAsync(missing).ConfigureAwait(false);
        if (items == null)
            return;
        foreach (var item in items)
            Put(item?.IMDbId, item);
    }
}

/// <summary>Movie details fetched from <see cref="ISPIMDbService"/>.</summary>
public class InMemoryIMDbMovieDetailStore : InMemoryIMDbItemStore<IMovieDetail, MovieDetail>
{
    private readonly ISPIMDbService _service;

    public InMemoryIMDbMovieDetailStore(ISPIMDbService service)
    {
        _service = service;
    }

    protected override Task<MovieDetail> FetchAsync(string imdbId) => _service.GetMovieDetailAsync(imdbId);
}
