/*
 * Builds video info extractors that can be routed through a proxy worker chosen from a feature
 * flag, and scans TMDb video lists for a YouTube trailer entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using WhisperUI;

namespace WhisperUI;

public class YoutubeExplodeVideoExtractor : IYoutuTubeVideoExtractor
{
    /// <summary>
    /// The "ProxyWorkers" flag holds base64 of a JSON object that maps server URL to proxy URL. The
    /// pairs are shuffled and the first is used, so each call may pick a different pair. For
    /// example, with two entries either pair can be chosen. Without the flag, or with an empty key
    /// or value, the extractor keeps its defaults.
    /// </summary>
    public static RawVideoInfoExtractor CreateRawVideoInfoExtractor()
    {
        var ex = new RawVideoInfoExtractor(new HttpClientProxyWorkItem());
        var workers = extensionfeatureflag.GetFeatureFlag("ProxyWorkers");
        if (workers != null && workers.IsNotEmptyItems())
        {
            var dic = workers.FromBase64().FromJSONObject<Dictionary<string, string>>();
            var list = dic.Select(x => new QueueItem()
            {
                UserId = x.Key,
                Payload = x.Value,
            }).ToList();
            list.Shuffle();

            var se = list.FirstOrDefault();
            if (se != null && se.UserId.IsNotEmptyItems() && se.Payload.IsNotEmptyItems())
            {
                ex.ServerUrl = se.UserId;
                ex.ProxyUrl = se.Payload;
            }
        }
        return ex;
    }

    public async Task<string> GetTrailerUrlAsync(dalnefen.ScorpioPlayer.Core.IMDb.TMDbVideo[] videos)
    {
        string pickedUrl = null;

        try
        {
            // Matches site and type case-insensitively and stops at the first YouTube trailer; a
            // null array or any other exception is swallowed.
            foreach (var video in videos)
            {
                if (video.site?.ToLower() == "youtube" && video.type?.ToLower() == "trailer")
                {
                    pickedUrl = null;
                    break;
                }
            }
        }
        catch (Exception)
        {
        }
        return pickedUrl;
    }
}
