// Stand-in for the maker's runtime configuration host (RuntimeService.Refresh, setting RuntimeConfigHost) and the
// token service its feature flags name:
//  POST /api/AAA/RuntimeTemplates?zip=true&update=..&userId=..  answers the GZip-compressed JSON dictionary
//       file name -> text that RuntimeService.GetRuntimeConfigs uncompresses: the files of runtimetemplates/ (ffws.json:
//       the feature flags, BuyProMinSizeMB and the token endpoints; whispermodels.json, gptmodels.json: the model
//       catalogues), "{host}" in them replaced by this server's address.
//  POST /api/AAA/Token/{service}  issues a bearer token for 30 minutes ({token, expires_in}, as ApiTokenSource reads
//       it); the cloud endpoints of this server accept only such a token (ApiTokens.IsIssued).
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Text;
using System.Text.Json;

namespace StandInServer;

public static class ApiTokens
{
    static readonly ConcurrentDictionary<string, DateTime> Issued = new();

    public static bool IsIssued(HttpRequest req)
    {
        var auth = req.Headers.Authorization.ToString();
        return auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
            && Issued.TryGetValue(auth[7..].Trim(), out var expires) && expires > DateTime.UtcNow;
    }

    public static void MapRuntimeConfigEndpoints(this WebApplication app)
    {
        app.MapPost("/api/AAA/RuntimeTemplates", (HttpRequest req) =>
        {
            var host = $"{req.Scheme}://{req.Host}";
            var templates = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "runtimetemplates"), "*.json")
                .ToDictionary(Path.GetFileName, f => File.ReadAllText(f).Replace("{host}", host));
            using var zipped = new MemoryStream();
            using (var gzip = new GZipStream(zipped, CompressionLevel.Optimal))
                gzip.Write(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(templates)));
            return Results.Bytes(zipped.ToArray(), "application/octet-stream");
        });

        app.MapPost("/api/AAA/Token/{service}", (string service) =>
        {
            var token = $"{service}-{Guid.NewGuid():N}";
            Issued[token] = DateTime.UtcNow.AddMinutes(30);
            return Results.Json(new { token, expires_in = 1800 });
        });
    }
}
