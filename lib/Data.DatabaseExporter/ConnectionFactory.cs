using System.Data.Common;
using dalnefen.Toolkit14;
using Newtonsoft.Json;
using Npgsql;
using WhisperUI.Services.DatabaseProviders;

namespace Data.DatabaseExporter;

/// <summary>One question asked to the SQL builder and the SQL it produced.</summary>
public class ChatEntry
{
    public string Query { get; set; }
    public string Sql { get; set; }
    public DateTime Timestamp { get; set; }
}

/// <summary>
/// Database connection of the SQL query builder and the builder's question history (a JSON file in the user's
/// local app data). The connection is the one set up in SQLConnectionSettingsDialog (engine, server, port, database,
/// authentication on <see cref="WhisperUI.AISQLQueryBuilderPageViewModel.Instance"/>), built by that engine's
/// <see cref="IDatabaseProvider"/>; when no server is set there, a PostgreSQL connection from the app settings
/// "SQLQueryBuilder_Host", "_Port", "_Database", "_Username", "_Password" is used.
/// </summary>
public static class ConnectionFactory
{
    private const string Prefix = "SQLQueryBuilder_";
    private static readonly object Sync = new();
    private static DbConnection _connection;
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

    /// <summary>The engine and connection string in use (see the class summary).</summary>
    public static (IDatabaseProvider Provider, string ConnectionString) GetCurrent()
    {
        var vm = WhisperUI.AISQLQueryBuilderPageViewModel.Instance;
        if (vm != null && !string.IsNullOrWhiteSpace(vm.ServerAddress))
        {
            var provider = DatabaseProviderFactory.GetProvider(vm.DatabaseType);
            var cs = provider.BuildConnectionString(vm.ServerAddress, vm.ServerPort, vm.DatabaseName, vm.AuthTypeIndex == 0, vm.Username, vm.Password);
            return (provider, cs);
        }

        var builder = new NpgsqlConnectionStringBuilder
        {
            Host = Setting("Host", "localhost"),
            Port = int.TryParse(Setting("Port", "5432"), out var port) ? port : 5432,
            Database = Setting("Database", "postgres"),
            Username = Setting("Username", "postgres"),
            Password = Setting("Password", string.Empty),
        };
        return (DatabaseProviderFactory.GetProvider(DatabaseType.PostgreSQL), builder.ConnectionString);
    }

    /// <summary>Connection string of the connection in use.</summary>
    public static string CreateConnectionString() => GetCurrent().ConnectionString;

    /// <summary>An open connection to the database in use (shared; reopened when the settings change or it broke).</summary>
    public static DbConnection GetConnection()
    {
        lock (Sync)
        {
            var (provider, cs) = GetCurrent();
            if (_connection == null || _connectionString != cs || _connection.State is System.Data.ConnectionState.Broken or System.Data.ConnectionState.Closed)
            {
                _connection?.Dispose();
                _connection = provider.CreateConnection(cs) as DbConnection
                    ?? throw new NotSupportedException($"{provider.DisplayName} does not give a DbConnection.");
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
