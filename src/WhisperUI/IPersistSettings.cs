/*
 * Keeps settings as one text file per key: the file name is the key and the file contents are the
 * value. The root folder comes from the machine-level SCORPIOX_CONFIG_FOLDER variable, with the
 * process-level variable and then LocalApplicationData as IfEmptyUse alternatives, and
 * "ScorpioMediaServer" is added beneath it. HTTP path entries are files named with a "HTTPPaths_"
 * prefix, written by AddPath, read back by StartWith and deleted by RemovePath.
 */
using dalnefen.Toolkit14;

using SCORPIOXINC.Toolkit;

namespace WhisperUI
{
    public static class IPersistSettings
    {
        private static  string SCORPIOX_CONFIG_FOLDER = Environment.GetEnvironmentVariable("SCORPIOX_CONFIG_FOLDER", EnvironmentVariableTarget.Machine).IfEmptyUse(Environment.GetEnvironmentVariable("SCORPIOX_CONFIG_FOLDER")!);
        /// <summary>
        /// Computed once when the type is initialised, with the same root as GetAppDataPath, so
        /// GetAppDataPath("Settings") returns this folder.
        /// </summary>
        private static string _appdata = Path.Combine(SCORPIOX_CONFIG_FOLDER.IfEmptyUse(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)), "ScorpioMediaServer", "Settings");
        public static string GetAppDataPath(string folder)
        {
            var path = Path.Combine(SCORPIOX_CONFIG_FOLDER.IfEmptyUse(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)), "ScorpioMediaServer", folder);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;

        }
        /// <summary>
        /// Creates the Settings folder before any member runs, so File.WriteAllText in Set doesn't
        /// fail because the directory is missing.
        /// </summary>
        static IPersistSettings()
        {
            if (!Directory.Exists(_appdata))
            {
                Directory.CreateDirectory(_appdata);
            }
        }
        /// <summary>
        /// The default factory runs only when no file exists for the key, so environment lookups
        /// passed in by SMSAppSettings are skipped once a value has been stored. A null factory
        /// yields null.
        /// </summary>
        public static string Get(string key, Func<string>? defaulValue)
        {
            var filePath = Path.Combine(_appdata, key);
            if (File.Exists(filePath))
            {
                return File.ReadAllText(filePath);
            }
            return defaulValue?.Invoke()!;
        }
        public static string Get(string key, string defaulValue)
        {
            var filePath = Path.Combine(_appdata, key);
            if (File.Exists(filePath))
            {
                return File.ReadAllText(filePath);
            }
            return defaulValue;
        }
        /// <summary>
        /// Selects files in _appdata whose names start with the prefix and removes every
        /// "HTTPPaths_" in the name to form the key. For example, file "HTTPPaths_Movies" becomes
        /// key "Movies".
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> StartWith(string keyStartWith)
        {
            System.Collections.Generic.Dictionary<string, string> result = new System.Collections.Generic.Dictionary<string, string>();
            foreach (var file in Directory.GetFiles(_appdata).Select(c => new FileInfo(c)).Where(c => c.Name.StartsWith(keyStartWith)).ToArray())
            {
                var data = File.ReadAllText(file.FullName);
                result[file.Name.Replace("HTTPPaths_", string.Empty)] = data;
            }
            return result;
        }
        /// <summary>
        /// Set gets a full path as its key. Path.Combine returns a rooted second argument
        /// unchanged, so the file still lands at _appdata/HTTPPaths_folderName.
        /// </summary>
        public static void AddPath(string folderName, string path)
        {
            Set(Path.Combine(_appdata, "HTTPPaths_" + folderName), path);
        }
        /// <summary>
        /// Looks up the first HTTPPaths entry whose value equals path and deletes that key's file.
        /// Entries that came from environment variables have no file, so nothing is deleted for
        /// them.
        /// </summary>
        public static void RemovePath(string path)
        {
            var current = new SMSAppSettings();
            var key = current.HTTPPaths.Select(c => new QueueItem() { IMDbID = c.Key, Payload = c.Value }).FirstOrDefault(c => c.Payload == path)?.IMDbID;
            if (key.IsNotEmptyItems())
            {
                var f = Path.Combine(_appdata, "HTTPPaths_" + key);
                if (File.Exists(f))
                {
                    File.Delete(f);
                }
            }
        }


        public static void Set(string key, string value)
        {
            File.WriteAllText(Path.Combine(_appdata, key), value);
        }
    }
}
