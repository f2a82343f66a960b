using System.Text;

namespace Data.DatabaseExporter;

/// <summary>Reads (and caches) the tables and columns of the connected database, to give the AI the schema.</summary>
public class DatabaseSchemaService
{
    public static DatabaseSchemaService Instance { get; } = new DatabaseSchemaService();

    private readonly SemaphoreSlim _gate = new(1, 1);
    private Dictionary<string, List<(string Column, string Type, bool Nullable)>> _schema;

    /// <summary>Loads the schema of the user tables; keeps the cached one unless <paramref name="force"/>.</summary>
    public async Task CacheSchemaAsync(bool force = false)
    {
        await _gate.WaitAsync().ConfigureAwait(false);
        try
        {
            if (_schema != null && !force) return;
            var schema = new Dictionary<string, List<(string, string, bool)>>(StringComparer.OrdinalIgnoreCase);
            var connection = ConnectionFactory.GetConnection();
            using var cmd = connection.CreateCommand();
            cmd.CommandText = @"SELECT table_name, column_name, data_type, is_nullable
FROM information_schema.columns
WHERE table_schema NOT IN ('pg_catalog', 'information_schema')
ORDER BY table_name, ordinal_position;";
            using var reader = await cmd.ExecuteReaderAsync().ConfigureAwait(false);
            while (await reader.ReadAsync().ConfigureAwait(false))
            {
                var table = reader.GetString(0);
                if (!schema.TryGetValue(table, out var columns))
                    schema[table] = columns = new List<(string, string, bool)>();
                columns.Add((reader.GetString(1), reader.GetString(2), string.Equals(reader.GetString(3), "YES", StringComparison.OrdinalIgnoreCase)));
            }
            _schema = schema;
        }
        finally
        {
            _gate.Release();
        }
    }

    /// <summary>Names of the user tables.</summary>
    public async Task<List<string>> GetAvailableTablesAsync()
    {
        await CacheSchemaAsync().ConfigureAwait(false);
        return _schema.Keys.OrderBy(k => k).ToList();
    }

    /// <summary>The schema as text for a prompt: one line per table with its columns and types.</summary>
    public async Task<string> GetSchemaContextAsync()
    {
        await CacheSchemaAsync().ConfigureAwait(false);
        var sb = new StringBuilder("Database schema:\n");
        foreach (var table in _schema.OrderBy(t => t.Key))
        {
            sb.Append("Table ").Append(table.Key).Append(": ");
            sb.AppendLine(string.Join(", ", table.Value.Select(c => $"{c.Column} {c.Type}{(c.Nullable ? "" : " NOT NULL")}")));
        }
        return sb.ToString();
    }
}
