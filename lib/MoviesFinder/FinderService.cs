using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Newtonsoft.Json;

namespace MoviesFinder
{
    /// <summary>One entry of the finder key/value store.</summary>
    public class KeyValue
    {
        public string Key { get; set; }
        public string Value { get; set; }

        /// <summary>Parts of the key split at '_' (e.g. SMF_Devices_{user}_{device code}): P1..P4, P4 keeps the rest.</summary>
        public string P1 => Part(0);
        public string P2 => Part(1);
        public string P3 => Part(2);
        public string P4 => Part(3);
        string Part(int i) { var parts = Key?.Split('_', 4); return parts != null && parts.Length > i ? parts[i] : null; }

        public KeyValue() { }
        public KeyValue(string key, string value) { Key = key; Value = value; }

        public override string ToString() => $"{Key}={Value}";
    }

    /// <summary>
    /// The finder store: keeps the user's small records (profiles, paired devices, watched / position / recent
    /// markers, favorites, job metadata) as string values under prefixed keys. Keys are looked up by prefix.
    /// The store is kept in a JSON file under the local application data folder and shared by all instances.
    /// </summary>
    public class FinderServiceX
    {
        static readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
        static ConcurrentDictionary<string, string> _store;

        public static string StorePath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "MoviesFinder", "finder.json");

        public static FinderServiceX Create() => new FinderServiceX();

        /// <summary>A finder addressing the records of <paramref name="userId"/> ("" = records not tied to a user).</summary>
        public static FinderServiceX Create(string userId) => new FinderServiceX { UserID = userId ?? "" };

        /// <summary>A finder addressing the records of a user and one of their profiles; <paramref name="context"/> is reserved (callers pass null).</summary>
        public static FinderServiceX Create(string userId, int profileId, object context) => new FinderServiceX { UserID = userId ?? "", ProfileID = profileId };

        /// <summary>The user's profile this finder was created for (0 = the user's own records).</summary>
        public int ProfileID { get; set; }

        public static FinderServiceX Default { get; } = new FinderServiceX();

        /// <summary>User whose records are addressed; defaults to the signed in user.</summary>
        public string UserID { get => _userId ?? WhisperUI.AppGlobalSettings.UserID ?? ""; set => _userId = value; }
        string _userId;

        public string UserProfileKey => $"SMF_UserProfiles_{UserID}";
        public string DevicesKey => $"SMF_Devices_{UserID}";
        public string WatchedKey => $"SMF_Watched_{ProfileUserPart()}";
        public string PositionKey => $"SMF_Position_{ProfileUserPart()}";
        public string RecentKey => $"SMF_Recent_{ProfileUserPart()}";

        /// <summary>User part of the per-profile marker keys; profile 0 keeps the plain user id.</summary>
        string ProfileUserPart() => ProfileID == 0 ? UserID : $"{ProfileID}#{UserID}";

        public string DevicesKeyFull(string deviceCode) => $"{DevicesKey}_{deviceCode}";
        public string WatchedKeyFull(string imdbId, long season, long episode) => $"{WatchedKey}_{imdbId}_{season}_{episode}";
        public string WatchedKeyDeleteFull(string imdbId, long season, long episode) => WatchedKeyFull(imdbId, season, episode);
        public string PositionKeyFull(string imdbId, long length, long season, long episode) => $"{PositionKey}_{imdbId}_{length}_{season}_{episode}";
        public string RecentKeyFull(string imdbId, long length, long season, long episode) => $"{RecentKey}_{imdbId}_{length}_{season}_{episode}";

        /// <summary>Last values read for <see cref="UserProfileKey"/>.</summary>
        public KeyValue[] UserProfiles { get; set; }
        /// <summary>Last values read for <see cref="DevicesKey"/>.</summary>
        public List<KeyValue> Devices { get; set; } = new List<KeyValue>();
        /// <summary>Last values read for <see cref="WatchedKey"/>.</summary>
        public KeyValue[] Watched { get; set; }

        static async Task<ConcurrentDictionary<string, string>> LoadAsync()
        {
            if (_store != null) return _store;
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (_store == null)
                {
                    Dictionary<string, string> data = null;
                    if (File.Exists(StorePath))
                    {
                        try { data = JsonConvert.DeserializeObject<Dictionary<string, string>>(await File.ReadAllTextAsync(StorePath).ConfigureAwait(false)); }
                        catch (JsonException) { data = null; }
                    }
                    _store = new ConcurrentDictionary<string, string>(data ?? new Dictionary<string, string>());
                }
                return _store;
            }
            finally { _lock.Release(); }
        }

        static async Task SaveAsync()
        {
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(StorePath)!);
                var tmp = StorePath + ".tmp";
                await File.WriteAllTextAsync(tmp, JsonConvert.SerializeObject(_store, Formatting.Indented)).ConfigureAwait(false);
                File.Move(tmp, StorePath, true);
            }
            finally { _lock.Release(); }
        }

        /// <summary>All entries whose key starts with <paramref name="keyPrefix"/>.</summary>
        public async Task<KeyValue[]> GetValuesAsync(string keyPrefix, bool exactMatch = false, CancellationToken? cancellationToken = null)
        {
            cancellationToken?.ThrowIfCancellationRequested();
            var store = await LoadAsync().ConfigureAwait(false);
            var result = store.Where(c => exactMatch ? c.Key == keyPrefix : c.Key.StartsWith(keyPrefix ?? "", StringComparison.Ordinal))
                              .OrderBy(c => c.Key, StringComparer.Ordinal)
                              .Select(c => new KeyValue(c.Key, c.Value)).ToArray();
            if (keyPrefix == UserProfileKey) UserProfiles = result;
            else if (keyPrefix == DevicesKey) Devices = result.ToList();
            else if (keyPrefix == WatchedKey) Watched = result;
            return result;
        }

        public async Task<string> GetValueAsync(string key)
        {
            var store = await LoadAsync().ConfigureAwait(false);
            return store.TryGetValue(key, out var v) ? v : null;
        }

        public async Task<bool> SetValueAsync(string key, string value)
        {
            if (string.IsNullOrEmpty(key)) return false;
            var store = await LoadAsync().ConfigureAwait(false);
            store[key] = value;
            await SaveAsync().ConfigureAwait(false);
            return true;
        }

        public async Task<bool> DeleteAsync(string key)
        {
            if (string.IsNullOrEmpty(key)) return false;
            var store = await LoadAsync().ConfigureAwait(false);
            var removed = store.TryRemove(key, out _);
            if (removed) await SaveAsync().ConfigureAwait(false);
            return removed;
        }

        /// <summary>Returns the stored value of <paramref name="key"/>, storing <paramref name="factory"/>'s value first when absent.</summary>
        public async Task<string> GetOrAdd(string key, Func<string> factory)
        {
            var store = await LoadAsync().ConfigureAwait(false);
            if (store.TryGetValue(key, out var v)) return v;
            v = factory();
            await SetValueAsync(key, v).ConfigureAwait(false);
            return v;
        }
    }

    /// <summary>Static access to the shared finder store (<see cref="FinderServiceX.Default"/>).</summary>
    public static class FinderService
    {
        static FinderServiceX F => FinderServiceX.Default;
        public static string UserProfileKey => F.UserProfileKey;
        public static string DevicesKey => F.DevicesKey;
        public static string WatchedKey => F.WatchedKey;
        public static string WatchedKeyFull(string imdbId, long season, long episode) => F.WatchedKeyFull(imdbId, season, episode);
        public static string WatchedKeyDeleteFull(string imdbId, long season, long episode) => F.WatchedKeyDeleteFull(imdbId, season, episode);
        public static Task<KeyValue[]> GetValuesAsync(string keyPrefix, bool exactMatch = false, CancellationToken? cancellationToken = null) => F.GetValuesAsync(keyPrefix, exactMatch, cancellationToken);
        public static Task<bool> SetValueAsync(string key, string value) => F.SetValueAsync(key, value);
        public static Task<bool> DeleteAsync(string key) => F.DeleteAsync(key);
    }
}
