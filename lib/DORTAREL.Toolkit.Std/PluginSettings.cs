namespace DORTAREL.Toolkit.Std
{
    /// <summary>Well-known data folders of the app and its plugins.</summary>
    public static class DataPath
    {
        /// <summary>Root of the app's own data (per user, local).</summary>
        public static string Root => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DORTAREL");

        /// <summary>Folders of the Toolkit14 plugins.</summary>
        public static class PluginToolkit14
        {
            /// <summary>Folder of the WhisperUI plugin (holds its setting.json).</summary>
            public static string WhisperUIPluginDLL => Path.Combine(Root, "PluginToolkit14", "WhisperUIPluginDLL");
        }
    }

    /// <summary>Path and file helpers.</summary>
    public static class PathExtensions
    {
        /// <summary>The path joined with <paramref name="relative"/>; the folder itself when the name is empty.</summary>
        public static string TryCombinePath(this string folder, string relative)
        {
            if (string.IsNullOrEmpty(relative)) return folder;
            if (string.IsNullOrEmpty(folder)) return relative;
            return Path.Combine(folder, relative);
        }

        /// <summary>Whole text of the file (UTF-8).</summary>
        public static string ReadFileText(this string path) => File.ReadAllText(path);
    }

    /// <summary>A plugin's setting.json: sections of key / value entries.</summary>
    public class SetttingsGroupEnv
    {
        public List<Section> Settings { get; set; } = new List<Section>();

        public class Section
        {
            public string Key { get; set; }
            public List<Entry> Items { get; set; } = new List<Entry>();
        }

        public class Entry
        {
            public string Key { get; set; }
            public string ValueContent { get; set; }
        }
    }

    /// <summary>A setting key with its new content.</summary>
    public class ValueContentKey
    {
        public string Key { get; set; }
        public string Content { get; set; }
    }
}

namespace DORTAREL.Toolkit.Std.Apps
{
    using dalnefen.Toolkit14;

    /// <summary>Writes values taken from plugin settings into the app's settings.</summary>
    public class SettingViewModel
    {
        private readonly SettingsAccessor _settings;

        public SettingViewModel(SettingsAccessor settings)
        {
            _settings = settings;
        }

        /// <summary>Stores the content under the key, replacing what was there.</summary>
        public void ReplaceSettingValue(ValueContentKey value)
        {
            if (value?.Key == null) return;
            _settings.SetValue(value.Key, value.Content);
        }
    }
}
