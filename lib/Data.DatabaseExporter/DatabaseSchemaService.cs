using System.Text;

namespace Data.DatabaseExporter;

/// <summary>
/// Reads (and caches) the tables, views and routines of the connected database through its engine's provider,
/// to give the AI the schema.
/// </summary>
public class DatabaseSchemaService
{
    public static DatabaseSchemaService Instance { get; } = new DatabaseSchemaService();

    private readonly SemaphoreSlim _gate = new(1, 1);
    private Dictionary<string, List<string>> _schema;
    private string _schemaConnection;

    /// <summary>Loads the schema; keeps the cached one (for the same connection) unless <paramref name="force"/>.</summary>
    public async Task CacheSchemaAsync(bool force = false)
    {
        var (provider, cs) = ConnectionFactory.GetCurrent();
        await _gate.WaitAsync().ConfigureAwait(false);
        try
        {
            if (_schema != null && !force && _schemaConnection == cs) return;
            _schema = await provider.GetDatabaseSchemaAsync(cs).ConfigureAwait(false) ?? new Dictionary<string, List<string>>();
            _schemaConnection = cs;
        }
        finally
        {
            _gate.Release();
        }
    }

    /// <summary>Names of the tables ("schema.table").</summary>
    public async Task<List<string>> GetAvailableTablesAsync()
    {
        await CacheSchemaAsync().ConfigureAwait(false);
        return _schema.Keys.Where(k => k.StartsWith("TABLE:", StringComparison.OrdinalIgnoreCase))
            .Select(k => k.Substring("TABLE:".Length)).OrderBy(k => k).ToList();
    }

    /// <summary>The schema as text for a prompt: each table, view or routine with its columns or definition.</summary>
    public async Task<string> GetSchemaContextAsync()
    {
        await CacheSchemaAsync().ConfigureAwait(false);
        var sb = new StringBuilder("Database schema:\n");
        foreach (var entry in _schema.OrderBy(e => e.Key))
        {
            var colon = entry.Key.IndexOf(':');
            var kind = colon > 0 ? entry.Key.Substring(0, colon) : "OBJECT";
            var name = colon > 0 ? entry.Key.Substring(colon + 1) : entry.Key;
            sb.Append(kind).Append(' ').Append(name).Append(": ");
            sb.AppendLine(string.Join(", ", entry.Value ?? new List<string>()));
        }
        return sb.ToString();
    }
}
