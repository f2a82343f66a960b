using System;
using System.Linq;

namespace WhisperUI;

/// <summary>
/// Builds the short links the apps open for help pages, store pages and documents: one link id on the
/// app's link service, with the asking app and the reason as query values (the service answers with a
/// redirect, or with the target address itself when read302 is asked for).
/// </summary>
public static class Forwarder
{
    public static string GetLink(string id, string app, string from = "", string reason = "", string type = "doc", string read302 = "")
    {
        var query = new[] { ("app", app), ("from", from), ("reason", reason), ("type", type), ("read302", read302) }
            .Where(c => !string.IsNullOrEmpty(c.Item2))
            .Select(c => c.Item1 + "=" + Uri.EscapeDataString(c.Item2));
        var url = ConstantValues.DefaultCDN.TrimEnd('/') + "/link/" + Uri.EscapeDataString(id ?? string.Empty);
        var q = string.Join("&", query);
        return q.Length > 0 ? url + "?" + q : url;
    }
}
