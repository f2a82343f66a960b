using System.Collections.Concurrent;
using System.Text;

namespace dalnefen.Toolkit14;

/// <summary>A key/value store for byte payloads that expire after a given time.</summary>
public interface IGlobalCache
{
    Task<byte[]> GetValueAsync(string key);
    Task SetValueAsync(string key, byte[] value, TimeSpan ttl);
    Task SetStringAsync(string key, string value, TimeSpan ttl);
    Task DeleteAsync(string key);
}

/// <summary>
/// The shared payload cache (named after the cloud cache it stands for). Entries live in memory, shared by all
/// instances of the process, until their time to live ends, and are written through to the cache service that the
/// server reads them from; an expired or unknown key reads as null.
/// </summary>
public class GCPGlobalCache : IGlobalCache
{
    static readonly ConcurrentDictionary<string, (byte[] Value, DateTimeOffset Expires)> Entries = new();

    /// <summary>Host of the cache the payloads are to be read from; empty for the default one.</summary>
    public string HostOverride { get; set; } = string.Empty;

    public Task<byte[]> GetValueAsync(string key)
    {
        if (key == null) throw new ArgumentNullException(nameof(key));
        if (Entries.TryGetValue(key, out var entry))
        {
            if (entry.Expires > DateTimeOffset.UtcNow)
            {
                return Task.FromResult(entry.Value);
            }
            Entries.TryRemove(key, out _);
            return Task.FromResult<byte[]>(null);
        }
        return ReadThroughAsync(key);
    }

    /// <summary>A key not held here is read from the cache service's /api/cache/{key}; null when it has none.</summary>
    async Task<byte[]> ReadThroughAsync(string key)
    {
        using var client = new System.Net.Http.HttpClient();
        using var response = await client.GetAsync(Url(key));
        return response.IsSuccessStatusCode ? await response.Content.ReadAsByteArrayAsync() : null;
    }

    string Url(string key) => (string.IsNullOrEmpty(HostOverride) ? WhisperUI.AppGlobalSettings.GlobalCacheHost : HostOverride).TrimEnd('/') + "/api/cache/" + Uri.EscapeDataString(key);

    /// <summary>Kept here and written through to the cache service's /api/cache/{key}, where the server reads it.</summary>
    public async Task SetValueAsync(string key, byte[] value, TimeSpan ttl)
    {
        if (key == null) throw new ArgumentNullException(nameof(key));
        RemoveExpired();
        if (value == null || ttl <= TimeSpan.Zero)
        {
            await DeleteAsync(key);
            return;
        }
        Entries[key] = (value, DateTimeOffset.UtcNow + ttl);
        using var client = new System.Net.Http.HttpClient();
        using var response = await client.PutAsync(Url(key), new System.Net.Http.ByteArrayContent(value));
        response.EnsureSuccessStatusCode();
    }

    public Task SetStringAsync(string key, string value, TimeSpan ttl)
        => SetValueAsync(key, value == null ? null : Encoding.UTF8.GetBytes(value), ttl);

    public async Task DeleteAsync(string key)
    {
        if (key == null) return;
        Entries.TryRemove(key, out _);
        using var client = new System.Net.Http.HttpClient();
        using var response = await client.DeleteAsync(Url(key));
    }

    static void RemoveExpired()
    {
        var now = DateTimeOffset.UtcNow;
        foreach (var pair in Entries)
        {
            if (pair.Value.Expires <= now) Entries.TryRemove(pair.Key, out _);
        }
    }
}
