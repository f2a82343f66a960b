/*
 * Builds a forwarding link for an id, tagged with the app's package name. Optionally, it follows
 * the link and returns the response body instead.
 */
using System.Net;
using dalnefen.Toolkit14;

namespace WhisperUI;

public static class ForwarderEX
{
    public static string GetLink(string id, string from = "", string reason = "", string type = "doc", bool read302 = false)
    {
        var appName = Windows.ApplicationModel.Package.Current.Id.Name;
        // The read302 flag is passed to Forwarder as the text of the boolean when set, or as an
        // empty string otherwise.
        var url1 = Forwarder.GetLink(id, appName, from, reason, type, read302 ? read302.ToString() : string.Empty);
        if (read302)
        {
            try
            {
                WebClient wc = new();
                var str = wc.DownloadString(url1);
                // The downloaded body replaces the link only when it is non-empty. On an empty
                // body or any exception, the plain link is returned.
                if (str.IsNotEmptyItems())
                {
                    return str;
                }
            }
            catch (Exception)
            {
            }
        }
        return url1;
    }
}
