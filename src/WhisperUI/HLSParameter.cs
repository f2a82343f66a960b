/*
 * Builds the request URL for a server-side HLS stream of the file being played, and fetches it.
 * The constructor captures the file name, the start offset, the first enabled subtitle track and
 * the user and profile ids from the playback hint and AppGlobalSettings. ToString recomputes the
 * subtitle style string on every call and formats all values into the query. GetHLSLinkAsync
 * requests that URL while the global loading indicator is shown.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI;

using dalnefen.Toolkit14;
using BReal = System.Double;
using BInt = System.Int32;
using BBool = System.Boolean;
using BLong = System.Int64;
using dalnefen.ScorpioPlayer.Core;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Controls;
using System.Linq.Expressions;

using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Microsoft.UI.Dispatching;
using dalnefen.ScorpioPlayer.Core.NewPlayback;

namespace WhisperUI;

public class HLSParameter
{
    private readonly string _filename;

    public HLSParameter(IPlaybackHintTracks hint)
    {
        this._filename = hint.TheFile.FileName;

        BLong ss = 0;
        // The start offset is duration × progress percent / 100, truncated. For example, 3600 s at
        // 25 gives 900. It stays 0 if either value is missing.
        if (hint.TheFile.DurationSeconds is { } td &&
            hint.Progress?.Value is { } p)
            ss = (BLong)(td * (p / 100));
        this.ss = ss;


        // Uses the first enabled track's Uri, escaped for the query string, or null when no track
        // is enabled.
        string? track = hint.Tracks?.Where(c=>c.IsEnabled)?.FirstOrDefault()?.Uri ;
        if (track.IsNotEmptyItems())
            track = Uri.EscapeDataString(track);
        this.track = track;




        this.UserId = AppGlobalSettings.UserID;
        this.ProfileId = AppGlobalSettings.ProfileID.ToString();
    }



    private void ApplyColor()
    {
        // This default is kept when custom colour is on but the stored value is not exactly six
        // characters.
        string color = "00FFFF";
        if (AppGlobalSettings.UseCustomFontColor)
        {
            if (AppGlobalSettings.SubtitleCustomFontColorForFFMPEG?.Length == 6)
                color = AppGlobalSettings.SubtitleCustomFontColorForFFMPEG;
        }
        else
        {
            int index = AppGlobalSettings.SubtitleStyleIndex;
            int opacity = AppGlobalSettings.SutitleOpacity;
            // The saved style index must fall within the eight entries of SubtitleStyles, or this
            // lookup throws.
            Windows.UI.Color c = SubtitleStyles[index];

            string rs = c.R.ToString("X2");
            string gs = c.G.ToString("X2");
            string bs = c.B.ToString("X2");
            // The colour is written in blue-green-red order, as the ASS &H colour in force_style
            // expects, e.g. R=FF, G=A5, B=00 gives "00A5FF".
            color = bs + gs + rs;
        }

        int fontSize = 24;
        // The font size falls back to 24 unless a positive size is saved.
        if (AppGlobalSettings.PrimarySubtitleFontSize > 0)
        {
            fontSize = (BInt)AppGlobalSettings.PrimarySubtitleFontSize;
        }       

        ts = $":force_style='Fontsize={fontSize},PrimaryColour=&H{color}&'";
        // The style is escaped here because ToString inserts ts into the query as it stands.
        ts = Uri.EscapeDataString(ts);
    }

    private string path { get; set; }
    private BLong ss { get; set; }
    public BLong StartTime { get => ss; set => ss = value; }
    private BBool escape { get; set; }
    private string? track { get; set; }
    public string? SubtitleTrack { get => track; set => track = value; }
    private string? ts { get; set; }
    private string ext { get; set; }
    private string hn { get; set; }
    private BBool baseline { get; set; }
    private string UserId { get; set; }
    private string ProfileId { get; set; }
    private BBool UseMultiProcess { get; set; }
    private string HLS { get; set; }
    private BBool UseDash { get; set; }
    public BBool UseWebPlayer { get; set; }







    public static List<Windows.UI.Color> SubtitleStyles => SubtitleStyle.GetListColors();
        

    public string IMDbID{ get; set; }
    public string TheFileKey { get; set; }




    public override string ToString()
    {
        // Each call reruns ApplyColor, so the URL reflects the current subtitle settings. Only the
        // file name is escaped here: track and ts are escaped earlier, and the other values are
        // inserted as they are.
        ApplyColor();

        string url = "https://media.example";
        return $"{url}/api/Status/HLS?path={Uri.EscapeDataString(_filename)}&ss={ss}&escape=true&track={track}&ts={ts}&uid={UserId}&pid={ProfileId}&useHtml={UseWebPlayer}&imdbId={IMDbID}&reason={Reason}";
    }



    public string GetLink()
    {
 
        return ToString();
    }

    /// <summary>
    /// Returns the response body with this instance when it is non-empty, and (null, null)
    /// otherwise. The finally block clears the loading flag even if the request throws.
    /// </summary>
    public async Task<(string result, HLSParameter? instence)> GetHLSLinkAsync()
    {
        var loading = IOC.Container.GetInstance<IGlobalLoading>();
        loading.IsBusy = true;
        try
        {

            string result = await dalnefen.ScorpioPlayer.Core.Extension.GetUrlStringAsync(ToString());
            if (result.IsNotEmptyItems())
            {
                return new(result, this);
            }
            else
            {
                return new(null, null);
            }

        }
        finally
        {
            loading.IsBusy = false;
        }



    }

    public string Reason { get; set; }
}
