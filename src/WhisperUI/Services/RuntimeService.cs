/*
 * Keeps a shared map from config file name to JSON text and answers feature-flag queries from it.
 * Init runs Restore, which fills the map from the local cache folder, shipped json files and the
 * packaged bundle, and then Refresh, which sends the server a hash of each value, has Save write
 * the returned configs to the cache folder, and merges them in. Flags are read from the
 * DefaultValue of settings in ffsp.json or ffws.json, depending on the app. Failures in Init and
 * Refresh are swallowed, leaving the map as it was.
 */
using System.Collections.Concurrent;
using static System.SystemExtension;
using dalnefen.ScorpioPlayer.Core;
using Windows.Storage;

namespace WhisperUI;

public class RuntimeService
{
    public static readonly Dictionary<string, string> RuntimeFlags = new Dictionary<string, string>();
    public static Dictionary<string, string> RuntimeConfigs = new Dictionary<string, string>();   // Refresh swaps in a whole new copy, as other threads read it

    public static bool HasFlag(string key, string value)
    {
        // The comparison ignores case, so a stored "True" matches "true"; a null lookup result
        // matches a null value.
        if (SystemHelper.TryGetValue(RuntimeFlags, key)?.ToUpperInvariant() == value?.ToUpperInvariant())
        {
            return true;
        }

        return false;
    }

    public static bool GetGlobalFeatureFlag(string flag)
    {
        var value = GetGlobalFeatureFlagStringValue(flag);
        if (SystemExtension.IsNotEmptyItems(value))
        {
            // bool.TryParse accepts "true" or "false" in any case; other text, or a missing flag,
            // gives false.
            if (bool.TryParse(value, out var outValue))
            {
                return outValue;
            }
        }

        return false;
    }

    public static string GetGlobalFeatureFlagStringValue(string flag)
    {
        var fileName = AppGlobalSettings.IsScorpioPlayerApp ? "ffsp.json" : "ffws.json";
        if (RuntimeConfigs.ContainsKey(fileName))
        {
            var json = RuntimeConfigs[fileName];
            // The whole file is deserialized on every call; nothing is cached between lookups.
            var group = json?.FromJSONObject<dalnefen.Toolkit14.SetttingsGroup>();
            var value = group?.Settings?.FirstOrDefault(c => c.Key == flag)?.DefaultValue;
            if (SystemExtension.IsNotEmptyItems(value))
            {
                return value;
            }
        }

        return null;
    }

    public static string Host => AppGlobalSettings.RuntimeConfigHost;

    private static string _folder
    {
        get
        {
            string path = "runtimetemplates";
            string folderPath = System.IO.Path.Combine(NativeResource.LocalCacheFolder, path);
            if (!System.IO.Directory.Exists(folderPath))
            {
                System.IO.Directory.CreateDirectory(folderPath);
            }

            return folderPath;
        }
    }

    public static void Init(string userId, bool firstTime)
    {
        try
        {
            // On first launch Refresh runs synchronously so server configs are in place before
            // Init returns; later launches start from the restored copy and refresh in the
            // background.
            if (firstTime)
            {
                Restore();
                Refresh(userId);
            }
            else
            {
                Restore();
                Task.Run(() => Refresh(userId));
            }
        }
        catch (Exception)
        {
        }
    }

    public static void Refresh(string userId)
    {
        try
        {
            // The server receives each config's name with a stable hash of its text rather than
            // the text itself.
            var runtimeConfigs = GetRuntimeConfigs(RuntimeConfigs.ToDictionary(c => c.Key, c => c.Value.GetStringStableHashCode().ToString()), userId, false);
            if (runtimeConfigs.IsNotEmptyItems())
            {
                // Merging into a copy keeps configs the server did not return.
                var configs = new Dictionary<string, string>(RuntimeConfigs);
                foreach (var item in runtimeConfigs)
                {
                    configs[item.Key] = item.Value;
                }
                RuntimeConfigs = configs;
            }
        }
        catch (Exception)
        {
        }
    }

    public static string GetRuntimeTemplatebundle()
    {
        var path = "package\\runtimetemplatebundle.txt";
        if (AppGlobalSettings.IsUno5App)
        {
            path = "Assets/package/runtimetemplatebundle.txt";
        }

        // This check runs after the Uno 5 one, so its path wins when both flags are set.
        if (AppGlobalSettings.IsMACCATALYSTApp)
        {
            path = "Contents/Resources/Assets/package/runtimetemplatebundle.txt";
        }

        var file = System.IO.Path.Combine(NativeResource.appxFolder, path);
        return File.Exists(file) ? File.ReadAllBytes(file).Uncompress() : null; // none shipped: the runtimetemplates folder only
    }

    static void Restore()
    {
        // Cached copies load first and overwrite; shipped files and then bundle entries only fill
        // names still missing, so cache outranks shipped files, which outrank the bundle.
        foreach (var file in System.IO.Directory.GetFiles(_folder))
        {
            var fileInfo = new System.IO.FileInfo(file);
            RuntimeConfigs[fileInfo.Name] = File.ReadAllText(file);
        }

        var shipped = System.IO.Path.Combine(NativeResource.appxFolder, "package", "runtimetemplates");
        foreach (var file in System.IO.Directory.Exists(shipped) ? System.IO.Directory.GetFiles(shipped, "*.json") : Array.Empty<string>())
        {
            RuntimeConfigs.TryAdd(System.IO.Path.GetFileName(file), File.ReadAllText(file));
        }

        var bundles = GetRuntimeTemplatebundle().FromJSONObject<Dictionary<string, string>>();
        if (bundles.IsNotEmptyItems())
        {
            foreach (var item in bundles)
            {
                if (!RuntimeConfigs.ContainsKey(item.Key))
                {
                    RuntimeConfigs[item.Key] = item.Value;
                }
            }
        }
    }

    static void Save(Dictionary<string, string> keyValuePairs)
    {
        if (keyValuePairs.IsNotEmptyItems())
        {
            var folder = System.IO.Path.GetFullPath(_folder);
            // The trailing separator stops a sibling folder whose name merely starts with the same
            // text from passing the prefix test.
            var basePath = folder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? folder : folder + System.IO.Path.DirectorySeparatorChar;
            foreach (var item in keyValuePairs)
            {
                if (string.IsNullOrEmpty(item.Key))
                {
                    continue;
                }

                // A key resolving outside the cache folder, such as one containing "..", is
                // skipped.
                var target = System.IO.Path.GetFullPath(System.IO.Path.Combine(folder, item.Key));
                if (!target.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                File.WriteAllText(target, item.Value);
            }
        }
    }

    private static Dictionary<string, string> GetRuntimeConfigs(Dictionary<string, string> hashs, string userId, bool update)
    {
        var wc = new System.Net.WebClient();
        var url = $"{Host}/api/AAA/RuntimeTemplates?zip=true&update={update}&userId={userId}";
        try
        {
            var bytes = hashs.ToJSONString().ToBytes();
            // UploadData posts the JSON of hashes as the body; the reply is compressed and is
            // decompressed before parsing.
            var response = wc.UploadData(url, bytes);
            if (response.IsNotEmptyItems())
            {
                var json = response.Uncompress();
                if (json.IsNotEmptyItems())
                {
                    var templates = json.FromJSONObject<Dictionary<string, string>>();
                    // Writing to the cache first means the next Restore starts from these
                    // templates.
                    Save(templates);
                    return templates;
                }
            }
        }
        catch (System.Net.WebException)
        {
        }

        // Only WebException ends here with null; other failures propagate to Refresh, which
        // swallows them.
        return null;
    }
}
