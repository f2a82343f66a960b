using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace WhisperUI.Services.DatabaseProviders;

/// <summary>
/// Database engines the SQL apps can talk to. The values follow the order of the
/// database type ComboBox in SQLConnectionSettingsDialog (SelectedIndex is cast to this enum).
/// </summary>
public enum DatabaseType
{
    MSSQL = 0,
    MySQL = 1,
    PostgreSQL = 2,
}

/// <summary>
/// One database engine: connection strings, schema reading, query running and the SQL dialect rules given to the AI.
/// </summary>
public interface IDatabaseProvider
{
    DatabaseType DatabaseType { get; }

    string DisplayName { get; }

    int DefaultPort { get; }

    string SqlDialect { get; }

    string BuildConnectionString(string server, string port, string database, bool integratedSecurity, string username, string password);

    IDbConnection CreateConnection(string connectionString);

    Task<bool> TestConnectionAsync(string connectionString);

    Task<Dictionary<string, List<string>>> GetDatabaseSchemaAsync(string connectionString);

    Task<(List<string> Columns, List<Dictionary<string, object>> Rows)> ExecuteQueryAsync(string connectionString, string sql);

    Task<int> ExecuteNonQueryAsync(string connectionString, string sql);

    string GetSqlSyntaxRules();

    (string openQuote, string closeQuote) GetIdentifierQuotes();
}
