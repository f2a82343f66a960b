/*
 * Stores settings groups as JSON, one file per group named by the group id, in a configs folder
 * under the user's save folder, or in a shared configs folder when no user id is set. Results are
 * cached in memory per folder path. GetGroups only reads that cache, while GetGroupsAsync fills it
 * by loading every file in the folder. Saving a group that has an id, deleting an existing file,
 * and clearing all empty the whole cache, so the next async read goes back to disk.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;

namespace WhisperUI
{
    public class LocalSettingsGroupStore : ISettingsGroupStore, ISettingsGroupStoreCache
    {
        private Dictionary<string, SetttingsGroup[]> _cachedGroups = new Dictionary<string, SetttingsGroup[]>();
        /// <summary>
        /// Computed on every access, so a change to AppGlobalSettings.UserID switches both the
        /// folder and the cache key.
        /// </summary>
        private string _folder => XamarinExtension.GetSaveFolder(AppGlobalSettings.UserID.IsNotEmptyItems() ? AppGlobalSettings.UserID + "/" + "configs" : "configs");
        /// <summary>
        /// Never reads the disk: it returns null when the folder is missing or when GetGroupsAsync
        /// has not yet cached a non-empty result for it.
        /// </summary>
        public SetttingsGroup[] GetGroups()
        {
            if (!Directory.Exists(_folder))
                return null;

            var val = _cachedGroups.TryGetValue(_folder);
            if (val.IsNotEmptyItems())
                return val;

            return null;

        }
        public async Task<SetttingsGroup[]> GetGroupsAsync()
        {
            if (!Directory.Exists(_folder))
                return null;


            var val = _cachedGroups.TryGetValue(_folder);
            if (val.IsNotEmptyItems())
                return val;

            var ls = Directory.GetFiles(_folder);
            if (ls != null)
            {
                var groups = new List<SetttingsGroup>();
                foreach (var l in ls)
                {
                    try
                    {
                        // A file that fails to read or parse is skipped by the empty catch below.
                        var group = (await File.ReadAllTextAsync(l)).FromJSONObjectEX<SetttingsGroup>();
                       

                        // While GuardEXTDOC is false, a group marked as an external EXTDOC runtime
                        // is deleted from disk and left out of the result. Both values are
                        // compared as exact strings, so a lowercase "true" does not match.
                        if(  group.RuntimeSettings?.TryGetValue("RuntimeType") == "EXTDOC" 
                            && group.RuntimeSettings?.TryGetValue("External") == "True"
                            && ConstantValues.GuardEXTDOC == false)
                        {
                            File.Delete(l);
                            continue;
                        }



                        groups.Add(group);
                    }
                    catch { }
                }

                var rss = groups.ToArray();

                // An empty result is not cached, so an empty folder is scanned again on every
                // call.
                if(rss.IsNotEmptyItems())
                    _cachedGroups[_folder] = rss;


                return rss;
            }

            return null;
        }

        public async Task<SetttingsGroup> GetGroupAsync(string id)
        {
            var ss = await GetGroupsAsync();
            if (ss.IsNotEmptyItems())
            {
                // The ID is read from the parsed content, not the file name; if several groups
                // share an ID, the first one in directory order wins.
                var s = ss.FirstOrDefault(d => d.ID == id);
                if (s != null)
                    return s;
            }

            return null;
        }

        public async Task<bool> SaveGroupsAsync(SetttingsGroup group)
        {
            return await SaveGroupsAsync(group, group.ToJSONStringEX());
        }


        public async Task<bool> SaveGroupsAsync(SetttingsGroup group, string str)
        {
            var id = group?.ID;
            if (id != null)
            {

                // The cache is cleared before the write, so even if the write throws, the old
                // cached array is not served afterwards.
                _cachedGroups.Clear();


                // The file name is the group id itself, so saving a group whose id already exists
                // overwrites that file.
                await GlobalApp.WriteAllTextAsync(Path.Combine(_folder, id), str);
                return true;
            }
            return false;
        }

        public async Task<bool> DeleteGroupAsync(string group)
        {
            if (!Directory.Exists(_folder))
                return false;
            if (group != null)
            {
                var id = group;
                var path = Path.Combine(_folder, id);
                if (File.Exists(path))
                {
                    File.Delete(path);
#pragma warning disable CS4014 
                    // The group's favorites entry is removed in the background without being
                    // awaited, and its errors never reach this method.
                    Task.Run(async () => {

                       await GlobalApp.Finder.DeleteAsync($"IXREVIK_Favorites_{AppGlobalSettings.UserID}_{id}");
                    });
#pragma warning restore CS4014 

                    _cachedGroups.Clear();
                }
                // Returns true for any non-null id, whether or not a file was there.
                return true;
            }
            return false;
        }

        public async Task ClearAsync()
        {
            if (!Directory.Exists(_folder))
                return;

            // Removes the folder recursively, together with every group file in it.
            Directory.Delete(_folder, true);

            _cachedGroups.Clear();
        }
    }

}
