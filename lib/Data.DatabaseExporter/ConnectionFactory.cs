using System.Data.Common;
using dalnefen.Toolkit14;
using Newtonsoft.Json;
using Npgsql;

namespace Data.DatabaseExporter;

/// <summary>One question asked to the SQL builder and the SQL it produced.</summary>
public class ChatEntry
{
    public string Query { get; set; }
    public string Sql { get; set; }
    public DateTime Timestamp { get; set; }
}

/// <summary>
/// PostgreSQL connection of the SQL query builder (host, port, database and credentials come from the app settings
/// "SQLQueryBuilder_Host", "_Port", "_Database", "_Username", "_Password") and the builder's question history,
/// kept in a JSON file in the user's local app data.
/// </summary>
public static class ConnectionFactory
{
    private const string Prefix = "SQLQueryBuilder_";
    private static readonly object Sync = new();
    private static NpgsqlConnection _connection;
    private static string _connectionString;

    private static SettingsAccessor Settings
    {
        get
        {
            try { return WhisperUI.IOC.Container.GetInstance<SettingsAccessor>(); }
            catch { return null; }
        }
    }

    private static string Setting(string name, string fallback)
    {
        var value = Settings?.GetValue(Prefix + name, fallback);
        return string.IsNullOrEmpty(value) ? fallback : value;
    }

    /// <summary>Npgsql connection string built from the settings.</summary>
    public static string CreateConnectionString()
    {
        var builder = new NpgsqlConnectionStringBuilder
        {
            Host = Setting("Host", "localhost"),
            Port = int.TryParse(Setting("Port", "5432"), out var port) ? port : 5432,
            Database = Setting("Database", "postgres"),
            Username = Setting("Username", "postgres"),
            Password = Setting("Password", string.Empty),
        };
        return builder.ConnectionString;
    }

    /// <summary>An open connection to the configured database (shared; reopened when the settings change or it broke).</summary>
    public static DbConnection GetConnection()
    {
        lock (Sync)
        {
            var cs = CreateConnectionString();
            if (_connection == null || _connectionString != cs || _connection.State is System.Data.ConnectionState.Broken or System.Data.ConnectionState.Closed)
            {
                _connection?.Dispose();
                _connection = new NpgsqlConnection(cs);
                _connectionString = cs;
                _connection.Open();
            }
            return _connection;
        }
    }

    private static string HistoryFile
    {
        get
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AISQLQueryBuilder");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, "chathistory.json");
        }
    }

    /// <summary>Earlier questions with their SQL, newest first.</summary>
    public static List<ChatEntry> GetChatHistory()
    {
        lock (Sync)
        {
            var file = HistoryFile;
            if (!File.Exists(file)) return new List<ChatEntry>();
            try
            {
                return (JsonConvert.DeserializeObject<List<ChatEntry>>(File.ReadAllText(file)) ?? new List<ChatEntry>())
                    .OrderByDescending(e => e.Timestamp).ToList();
            }
            catch (JsonException)
            {
                return new List<ChatEntry>();
            }
        }
    }

    /// <summary>Adds a question and its SQL to the history.</summary>
    public static void AddChatEntry(string query, string sql)
    {
        var history = GetChatHistory();
        history.Insert(0, new ChatEntry { Query = query, Sql = sql, Timestamp = DateTime.Now });
        lock (Sync)
            File.WriteAllText(HistoryFile, JsonConvert.SerializeObject(history, Formatting.Indented));
    }
}
