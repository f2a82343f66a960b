/*
 * Passes the IMDb id, refresh flag and Jackett config straight to
 * PianyuanObjControllerService.GetPYAsync and returns its result array unchanged.
 */
using BD.WTTS.Models.Impl.JackettMetadata;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using WhisperUI;
using dalnefen.ScorpioPlayer.Core;

namespace WhisperUI;

public class JackettHelper : IJackettHelper
{
    public async Task<PianyuanObj[]> GetPYAsync(string imdbid, bool refresh, JackettConfig config)
    {
        return await PianyuanObjControllerService.GetPYAsync(imdbid, refresh, config);
    }
}
