/*
 * Holds app-wide static state on the shared ConstantValues class: membership-based flags, menu and
 * feature-flag arrays, an image-name lookup, and static events with Raise helpers that fire them.
 * IsPremium and IsSUPREME read SPIMDbService.CachedMemberships on every access, and
 * UpdateMemberships starts SPIMDbService.Memberships on a background task without awaiting it.
 * GetGroup and IndexerConfigSafe turn JSON files into cleaned SetttingsGroup objects. GetGroup
 * also reads Continues and FeatureFlags when it builds a group.
 */
using dalnefen.Toolkit14;
using MoviesFinder;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;


namespace WhisperUI
{
    public static partial class ConstantValues
    {
        public static (string, string) CurrentCast;
        public static object NetworkNavController;
        public static EventHandler ProfileIconChanged;
        public static EventHandler CreateProfileItemRequested;
        public static ProfileItem[] CachedProfileItems;
        public static SetttingsGroup IndexerConfig;

        /// <summary>
        /// The match is case-sensitive, so the default InstallSource value "InstallSourceAPK" makes
        /// this true.
        /// </summary>
        public static bool IsAPK => InstallSource.Contains("APK");
        /// <summary>
        /// Loads lazily and caches on first read; if the file cannot be read or parsed,
        /// IndexerConfig stays null and the next read tries the file again.
        /// </summary>
        public static SetttingsGroup IndexerConfigSafe => IndexerConfig ??= XamarinExtension.ReadFileContent("config/indexer.json")?.FromJSONObject<SetttingsGroup>().Clean();

        /// <summary>
        /// Fire-and-forget: callers get no result and cannot observe exceptions from the task.
        /// </summary>
        public static void UpdateMemberships() => Task.Run(() => SPIMDbService.Memberships());
        public static bool IsPremium
        {
            get
            {
                // A null cache gives false; only an active membership with Type exactly 1 counts,
                // so a lone active Type 999 membership leaves this false while IsSUPREME is true.
                if (SPIMDbService.CachedMemberships is { } CachedMemberships)
                    if (CachedMemberships.Any((Membership c) => c.Type == 1 && c.IsActive))
                        return true;

                return false;
            }
        }

        public static bool IsSUPREME
        {
            get
            {
                // Any active membership with Type 999 or higher counts here, so this check is
                // independent of IsPremium.
                if (SPIMDbService.CachedMemberships is { } CachedMemberships)
                    if (CachedMemberships.Any((Membership c) => c.Type >= 999 && c.IsActive))
                        return true;

                return false;
            }
        }

        public static bool GuardEXTDOC;
        public static IdValue[] IOSExtendMenu;
        public static IIMDbProgress[] Continues;
        public static IdValue[] ExtendMenuAdvance;
        public static IdValue[] FeatureFlags;
        public static IdValue[] DeprecatedVersions;
        public static float[] HeightBufferBytes;
        public static bool SoundSinusWave;

        public static Dictionary<string, string> ImagesCaches;

        public static event EventHandler UserLoggedInLoggedOut;
        public static event EventHandler FavChanged;
        public static event EventHandler UserProfileChanged;

        public static string ImagesCachesRead(string key)
        {
            if (key.IsEmptyItems()) return null;

            // Lowercasing is only for the scheme test, so "HTTP" and "https" prefixes are both
            // treated as URLs.
            if (key.ToLower().StartsWith("http"))
                key = new Uri(key).LocalPath;

            key = new FileInfo(key).Name;

            if (RuntimeService.RuntimeConfigs != null && RuntimeService.RuntimeConfigs.ContainsKey(key))
                return RuntimeService.RuntimeConfigs[key];
            
            if (ImagesCaches != null && ImagesCaches.ContainsKey(key))
                return ImagesCaches[key];

            return null;
        }

        public static Action<string> Alert;

        public static void RaiseFavChanged() => FavChanged?.Invoke(null, EventArgs.Empty);

        public static void RaiseUserProfileChanged() => UserProfileChanged?.Invoke(null, EventArgs.Empty);

        /// <summary>
        /// The profile-icon and login events pass AppGlobalSettings.ProfileIcon as the sender,
        /// while FavChanged and UserProfileChanged pass null.
        /// </summary>
        public static void RaiseProfileIconChanged() => ProfileIconChanged?.Invoke(AppGlobalSettings.ProfileIcon, EventArgs.Empty);
        public static void RaiseCreateProfileItemRequested() => CreateProfileItemRequested?.Invoke(AppGlobalSettings.ProfileIcon, EventArgs.Empty);

        public static void RaiseUserLoggedInLoggedOut() => UserLoggedInLoggedOut?.Invoke(AppGlobalSettings.ProfileIcon, EventArgs.Empty);

        public static bool AutoPlayNextEpisode => (XamarinExtension.IsIOSVersion16() || XamarinExtension.IsDROID);

        /// <summary>
        /// Returns null when the file cannot be read or parsed. Otherwise platform rules are
        /// applied for the current app version, then the group is cleaned against extra values.
        /// </summary>
        public static SetttingsGroup GetGroup(string name, bool cleanEmptyContainer = true)
        {
            var _st = XamarinExtension.ReadFileContent(name)
                ?.FromJSONObject<SetttingsGroup>();

            var Version = XamarinExtension.VersionString();

            if (_st == null)
                return null;

            var _s = _st.ApplyPlatformIOS(Version);

            // The extra values are bool strings ("True"/"False"): HasContinue reflects Continues,
            // and IsSA is true only when FeatureFlags contains an Id of exactly "SA".
            var extendValues = new Dictionary<string, string>()
            {
                ["HasContinue"] = Continues.IsNotEmptyItems().ToString(),
                ["IsSA"] = (FeatureFlags?.Any((IdValue c) => c.Id == "SA") ?? false).ToString()
            };

            return _s.Clean(extendValues);
        }
    }
}
