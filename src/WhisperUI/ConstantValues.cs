/*
 * Holds session-wide defaults and a string-keyed registry of native handlers. Also holds helpers
 * that fill a settings group with file entries for a title, and helpers that parse key/value pairs
 * from URI fragments or query strings. LoadFilesAsync resolves its services from IOC.Container and
 * resets, then reloads, PlaybackButtonControlViewModel.Progress. It then takes files either from a
 * JSON "Extra" payload or from the instant debrid service, and writes them to group.Settings
 * through ToExtractRuntimeConfig.
 */
using dalnefen.Toolkit14;
using Newtonsoft.Json.Linq;
using static System.SystemExtension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WhisperUI
{
    public static partial class ConstantValues
    {
        public static int TrailerPlayed = 0;
        public static int TrailerPlayedReview = 1;
        public static string InstallSource = "InstallSourceAPK";
        public static DateTime LastTouched = DateTime.Now;

        public static string DefaultCDN = "https://img.cdn.example";
        /// <summary>
        /// Set once when the class is initialized, so every read in one process run sees the same
        /// GUID.
        /// </summary>
        public static string SessionId = Guid.NewGuid().ToString();
        /// <summary>
        /// The reference is readonly but the contents are not; keys use the default case-sensitive
        /// comparer.
        /// </summary>
        public static readonly Dictionary<string, Func<SetttingsGroupEventArgs, Task<NativeHandlerInvokeResult>>> NativeHandlers = new Dictionary<string, Func<SetttingsGroupEventArgs, Task<NativeHandlerInvokeResult>>>();
        
        
         internal static async Task  LoadFilesAsync(string finder,SetttingsGroup group,string imdbid,Dictionary<string,string> payloadsDict){
            

            var id = imdbid;
                            var basic = await IOC.Container. GetInstance<IIMDbIItemStore<IMovieBasic>>(). RequestItemAsync(id);
                            
                                var apps = IOC.Container.GetInstance<IAppSettings>();
                                
                                
                                
                                // Progress is cleared before the await, so during the fetch
                                // readers see no progress rather than the previous title's.
                                PlaybackButtonControlViewModel.Progress=null;
                                PlaybackButtonControlViewModel.Progress =await IOC.Container.GetInstance<ISPIMDbService>(). GetMyProgressAsync(apps.UserID,apps.ProfileID, id);
                                
                            var extraString = SystemExtension.GetStringValueByKey(payloadsDict, "Extra");

                            // The Files branch is taken only when finder is "Files" and Extra
                            // parses as a JSON array; the string is then deserialized again as
                            // TheFile[].
                            if (finder=="Files"&& extraString .IsNotEmptyItems()&&
                                 extraString.TryFromJSONObject<JArray>() is JArray proper)
                            {
                                
                                group.Settings = extraString.FromJSONObject<TheFile[]>().ToList().ToExtractRuntimeConfig();

                            }
                            else
                            {
                                // Each finder name turns on one Only flag, e.g. "Radarr" sets only
                                // OnlyUseRadarr. Any other finder, including "Files" without a
                                // usable Extra array, sets none.
                                var debird = IOC.Container.GetInstance<IInstantDebridService>();
                                var debirdsettings = await debird.GetSettingsAsync();
                                var config = new InstantDebridConfig()
                                {
                                    UseHostedJackett = debirdsettings.UseHostedJackett,
                                   UseHostedResources=   debirdsettings.UseHostedResources,
                                   UseHostedSonarr=   debirdsettings.UseHostedSonarr,
                                   UseHostedRadarr=   debirdsettings.UseHostedRadarr,

                                    OnlyUseSonarr = finder == "Sonarr",
                                    OnlyUseRadarr = finder == "Radarr",
                                    OnlyUseResources = finder == "SCORPIO+",
                                    OnlyUseJackett = finder == "Jackett",
                                    Season = (basic?.IsTVShow ?? false) ? 1 : 0
                                };
                                // Season comes from SeasonIndex when present, else 1 for a TV show
                                // and 0 otherwise; Episode defaults to 0. For a show with neither
                                // index, the request uses Season 1, Episode 0. int.Parse throws on
                                // non-numeric payload values.
                                var seasonString = SystemExtension.GetStringValueByKey(payloadsDict, "SeasonIndex").IfEmptyUse(((basic?.IsTVShow ?? false) ? 1 : 0).ToString());
                                var episodeString = SystemExtension.GetStringValueByKey(payloadsDict, "EpisodeIndex").IfEmptyUse("0");
                                if (seasonString.IsNotEmptyItems())
                                {
                                    config.Season = int.Parse(seasonString);
                                }
                                if (episodeString.IsNotEmptyItems())
                                {
                                    config.Episode = int.Parse(episodeString);
                                }
                                var thefiles = await debird. GetTheFilesAsync(id, config);
                                // When the service returns no files, group.Settings keeps its
                                // previous value.
                                if (thefiles.IsNotEmptyItems())
                                {
                                    group.Settings = thefiles.ToList().ToExtractRuntimeConfig();
                                }
                            }
        }
        
        internal static Dictionary<string, string> ParseUriFragment(string queryString)
        {
            return new Uri(queryString)
                .Fragment
                .TrimStart('?').TrimStart('#')
                .Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(k => k.Split('='))
                .Where(k => k.Length == 2)
                .ToDictionary(a => a[0], a => Uri.UnescapeDataString(a[1]), StringComparer.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Same parsing on a raw string with an optional leading '?' or '#', e.g. "?a=1&amp;b=2"
        /// gives a="1" and b="2".
        /// </summary>
        internal static Dictionary<string, string> ParseQueryString(string q)
        {
            return q
                .TrimStart('?').TrimStart('#')
                .Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(k => k.Split('='))
                .Where(k => k.Length == 2)
                .ToDictionary(a => a[0], a => Uri.UnescapeDataString(a[1]), StringComparer.OrdinalIgnoreCase);
        }
        
        

    }
}
