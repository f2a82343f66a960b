/*
 * Implements the PostgreSQL side of the provider interface with Npgsql. Each public method opens
 * its own connection from a connection string, does its work and disposes it. The schema method
 * runs catalog queries in a fixed order on one shared connection: tables first, then views through
 * GetViewsAsync, then functions and procedures through GetFunctionsAsync. All three fill one
 * dictionary whose keys are a kind prefix plus "schema.name", and whose values are text lines.
 * Query execution returns column names plus one name-to-value dictionary per row, and the
 * remaining members give fixed dialect text and quote characters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Npgsql;

namespace WhisperUI.Services.DatabaseProviders;

/// <summary>
/// PostgreSQL database provider implementation
/// </summary>
public class PostgreSQLDatabaseProvider : IDatabaseProvider
{
    /// <summary>
    /// These values are constants; DefaultPort is also the fallback port when BuildConnectionString
    /// cannot parse the port text.
    /// </summary>
    public DatabaseType DatabaseType => DatabaseType.PostgreSQL;
    public string DisplayName => "PostgreSQL";
    public int DefaultPort => 5432;
    public string SqlDialect => "PostgreSQL";

    public string BuildConnectionString(string server, string port, string database,
        bool integratedSecurity, string username, string password)
    {
        // The port arrives as text; anything int.TryParse rejects falls back to 5432, so "abc" or
        // "" yields 5432 while "6543" yields 6543.
        var portNum = int.TryParse(port, out int p) ? p : DefaultPort;

        // SslMode.Prefer makes Npgsql try an encrypted connection and continue without encryption
        // if the server does not offer one.
        var builder = new NpgsqlConnectionStringBuilder
        {
            Host = server,
            Port = portNum,
            Database = database,
            Username = username,
            Password = password,
            SslMode = SslMode.Prefer
        };

        return builder.ConnectionString;
    }

    public IDbConnection CreateConnection(string connectionString)
    {
        // The connection is returned unopened; the caller owns it and must open and dispose it.
        return new NpgsqlConnection(connectionString);
    }

    /// <summary>
    /// Success is reported as true, but no exception is caught, so a bad host, a bad login or a
    /// failing query surfaces as an exception from OpenAsync or ExecuteScalarAsync rather than as
    /// false.
    /// </summary>
    public async Task<bool> TestConnectionAsync(string connectionString)
    {
        using var connection = new NpgsqlConnection(connectionString);
        await connection.OpenAsync();

        using var command = new NpgsqlCommand("SELECT 1", connection);
        await command.ExecuteScalarAsync();

        return true;
    }

    public async Task<Dictionary<string, List<string>>> GetDatabaseSchemaAsync(string connectionString)
    {
        // Keys look like "TABLE:public.orders", "VIEW:...", "FUNCTION:..." or "PROCEDURE:...", so
        // one dictionary can hold every kind of object without name clashes.
        var schema = new Dictionary<string, List<string>>();

        using var connection = new NpgsqlConnection(connectionString);
        await connection.OpenAsync();

        // Get tables from information_schema
        using var tableCommand = new NpgsqlCommand(@"
                    SELECT table_schema, table_name
                    FROM information_schema.tables
                    WHERE table_schema NOT IN ('pg_catalog', 'information_schema')
                    AND table_type = 'BASE TABLE'
                    ORDER BY table_schema, table_name", connection);

        // Names are collected and the reader is closed before any per-table query runs, because an
        // Npgsql connection cannot start a new command while a reader is still open on it.
        var tableNames = new List<(string schema, string table)>();
        using (var reader = await tableCommand.ExecuteReaderAsync())
        {
            while (await reader.ReadAsync())
            {
                string tableSchema = reader.GetString(0);
                string tableName = reader.GetString(1);
                tableNames.Add((tableSchema, tableName));
                // The empty list is created here so a table with no returned columns still
                // appears, and so the indexer at the Add call further down never misses.
                schema[$"TABLE:{tableSchema}.{tableName}"] = new List<string>();
            }
        }

        // Get columns for each table with detailed information
        foreach (var (schemaName, tableName) in tableNames)
        {
            // The pk subquery marks primary key columns. The fk subquery follows
            // referential_constraints to the referenced key, and ordinal_position =
            // position_in_unique_constraint pairs the columns of a composite key by position.
            // string_agg joins several referenced columns with ", ", so orders.customer_id might
            // yield "FK -> public.customers.id".
            using var columnCommand = new NpgsqlCommand(@"
                        SELECT
                            c.column_name,
                            c.data_type,
                            c.character_maximum_length,
                            c.numeric_precision,
                            c.numeric_scale,
                            c.is_nullable,
                            c.column_default,
                            CASE WHEN pk.column_name IS NOT NULL THEN 'PK' ELSE '' END AS is_primary_key,
                            CASE WHEN fk.column_name IS NOT NULL THEN
                                'FK -> ' || fk.foreign_ref
                            ELSE '' END AS foreign_key_ref
                        FROM information_schema.columns c
                        LEFT JOIN (
                            SELECT kcu.table_schema, kcu.table_name, kcu.column_name
                            FROM information_schema.table_constraints tc
                            JOIN information_schema.key_column_usage kcu
                                ON tc.constraint_name = kcu.constraint_name
                                AND tc.table_schema = kcu.table_schema
                            WHERE tc.constraint_type = 'PRIMARY KEY'
                        ) pk ON c.table_schema = pk.table_schema AND c.table_name = pk.table_name AND c.column_name = pk.column_name
                        LEFT JOIN (
                            SELECT
                                kcu.table_schema,
                                kcu.table_name,
                                kcu.column_name,
                                string_agg(ccu.table_schema || '.' || ccu.table_name || '.' || ccu.column_name, ', ') AS foreign_ref
                            FROM information_schema.table_constraints tc
                            JOIN information_schema.key_column_usage kcu
                                ON tc.constraint_name = kcu.constraint_name
                                AND tc.table_schema = kcu.table_schema
                            JOIN information_schema.referential_constraints rc
                                ON rc.constraint_name = tc.constraint_name
                                AND rc.constraint_schema = tc.table_schema
                            JOIN information_schema.key_column_usage ccu
                                ON ccu.constraint_name = rc.unique_constraint_name
                                AND ccu.constraint_schema = rc.unique_constraint_schema
                                AND ccu.ordinal_position = kcu.position_in_unique_constraint
                            WHERE tc.constraint_type = 'FOREIGN KEY'
                            GROUP BY kcu.table_schema, kcu.table_name, kcu.column_name
                        ) fk ON c.table_schema = fk.table_schema AND c.table_name = fk.table_name AND c.column_name = fk.column_name
                        WHERE c.table_schema = @SchemaName AND c.table_name = @TableName
                        ORDER BY c.ordinal_position", connection);

            // Schema and table names are bound as parameters rather than spliced into the SQL
            // text.
            columnCommand.Parameters.AddWithValue("@SchemaName", schemaName);
            columnCommand.Parameters.AddWithValue("@TableName", tableName);

            // This reader is disposed at the end of each loop pass, which frees the connection for
            // the next table's command.
            using var reader = await columnCommand.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                var columnDef = BuildColumnDefinition(reader);
                schema[$"TABLE:{schemaName}.{tableName}"].Add(columnDef);
            }
        }

        // Get views
        await GetViewsAsync(connection, schema);

        // Get functions/procedures
        await GetFunctionsAsync(connection, schema);

        return schema;
    }

    /// <summary>
    /// Reads fields by ordinal, so the order must match the column query's SELECT list. A
    /// numeric(10,2) column with default 0 becomes "price NUMERIC(10,2) NOT NULL DEFAULT 0". The
    /// parts always appear in this order: type size, PRIMARY KEY, NOT NULL, DEFAULT, foreign key
    /// reference.
    /// </summary>
    private string BuildColumnDefinition(NpgsqlDataReader reader)
    {
        string columnName = reader.GetString(0);
        string dataType = reader.GetString(1);
        // SQL NULLs become null, so types without a length or precision get no size suffix.
        int? charMaxLength = reader.IsDBNull(2) ? null : reader.GetInt32(2);
        int? numPrecision = reader.IsDBNull(3) ? null : reader.GetInt32(3);
        int? numScale = reader.IsDBNull(4) ? null : reader.GetInt32(4);
        string isNullable = reader.GetString(5);
        string? columnDefault = reader.IsDBNull(6) ? null : reader.GetString(6);
        string isPrimaryKey = reader.GetString(7);
        string foreignKeyRef = reader.GetString(8);

        var builder = new System.Text.StringBuilder();
        builder.Append(columnName);
        builder.Append(" ");
        builder.Append(dataType.ToUpper());

        // Add type length/precision information
        if (charMaxLength.HasValue && charMaxLength.Value > 0)
        {
            // A character length takes priority over precision, so varchar(50) gives "(50)" and
            // the precision branch is not checked.
            builder.Append($"({charMaxLength})");
        }
        else if (numPrecision.HasValue && numScale.HasValue && numScale.Value > 0)
        {
            // Precision is shown only when scale is above zero: numeric(10,2) gives "(10,2)", but
            // integer (precision 32, scale 0) and numeric(10,0) get no suffix.
            builder.Append($"({numPrecision},{numScale})");
        }

        // Add primary key constraint
        if (isPrimaryKey == "PK")
        {
            // The pk query returns either "PK" or an empty string, so an exact match is enough
            // here.
            builder.Append(" PRIMARY KEY");
        }

        // Add NOT NULL constraint
        if (isNullable == "NO")
        {
            // information_schema reports is_nullable as "YES" or "NO".
            builder.Append(" NOT NULL");
        }

        // Add default value
        if (!string.IsNullOrEmpty(columnDefault))
        {
            // The default is appended verbatim as the server reports it, for example a
            // nextval(...) call on serial columns.
            builder.Append($" DEFAULT {columnDefault}");
        }

        // Add foreign key reference
        if (!string.IsNullOrEmpty(foreignKeyRef))
        {
            // Wrapped in brackets to set it apart from DDL keywords, e.g. " [FK ->
            // public.customers.id]".
            builder.Append($" [{foreignKeyRef}]");
        }

        return builder.ToString();
    }

    /// <summary>
    /// Uses the same collect-then-query pattern as tables, for the same reason of one open reader
    /// per connection. View columns get a lighter format: name, type, character length and NOT NULL
    /// only, with no precision, keys or defaults.
    /// </summary>
    private async Task GetViewsAsync(NpgsqlConnection connection, Dictionary<string, List<string>> schema)
    {
        using var command = new NpgsqlCommand(@"
                SELECT table_schema, table_name
                FROM information_schema.views
                WHERE table_schema NOT IN ('pg_catalog', 'information_schema')
                ORDER BY table_schema, table_name", connection);

        var viewNames = new List<(string schema, string view)>();
        using (var reader = await command.ExecuteReaderAsync())
        {
            while (await reader.ReadAsync())
            {
                string viewSchema = reader.GetString(0);
                string viewName = reader.GetString(1);
                viewNames.Add((viewSchema, viewName));
                // The empty list is created here so a view appears even if no column rows come
                // back.
                schema[$"VIEW:{viewSchema}.{viewName}"] = new List<string>();
            }
        }

        // Get columns for each view
        foreach (var (schemaName, viewName) in viewNames)
        {
            using var columnCommand = new NpgsqlCommand(@"
                    SELECT column_name, data_type, character_maximum_length, is_nullable
                    FROM information_schema.columns
                    WHERE table_schema = @SchemaName AND table_name = @ViewName
                    ORDER BY ordinal_position", connection);

            columnCommand.Parameters.AddWithValue("@SchemaName", schemaName);
            columnCommand.Parameters.AddWithValue("@ViewName", viewName);

            using var reader = await columnCommand.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                string colName = reader.GetString(0);
                string dataType = reader.GetString(1);
                int? maxLength = reader.IsDBNull(2) ? null : reader.GetInt32(2);
                string isNullable = reader.GetString(3);

                var builder = new System.Text.StringBuilder();
                builder.Append(colName);
                builder.Append(" ");
                builder.Append(dataType.ToUpper());
                if (maxLength.HasValue && maxLength.Value > 0)
                {
                    builder.Append($"({maxLength})");
                }
                if (isNullable == "NO")
                {
                    builder.Append(" NOT NULL");
                }

                // The key must be built exactly as it was when the empty list was created above,
                // or the indexer would throw.
                schema[$"VIEW:{schemaName}.{viewName}"].Add(builder.ToString());
            }
        }
    }

    /// <summary>
    /// A single pg_proc query joined to pg_namespace, skipping system schemas. Because the WHERE
    /// clause keeps only kinds 'f' and 'p', every row is labelled FUNCTION or PROCEDURE. Each entry
    /// holds three descriptive lines rather than columns.
    /// </summary>
    private async Task GetFunctionsAsync(NpgsqlConnection connection, Dictionary<string, List<string>> schema)
    {
        using var command = new NpgsqlCommand(@"
                SELECT
                    p.proname AS function_name,
                    n.nspname AS schema_name,
                    CASE
                        WHEN p.prokind = 'f' THEN 'FUNCTION'
                        WHEN p.prokind = 'p' THEN 'PROCEDURE'
                        WHEN p.prokind = 'a' THEN 'AGGREGATE'
                        WHEN p.prokind = 'w' THEN 'WINDOW'
                        ELSE 'FUNCTION'
                    END AS function_type,
                    pg_get_function_arguments(p.oid) AS arguments,
                    pg_get_function_result(p.oid) AS return_type
                FROM pg_proc p
                JOIN pg_namespace n ON p.pronamespace = n.oid
                WHERE n.nspname NOT IN ('pg_catalog', 'information_schema')
                AND p.prokind IN ('f', 'p')
                ORDER BY p.proname", connection);

        using var reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync())
        {
            string functionName = reader.GetString(0);
            string schemaName = reader.GetString(1);
            string functionType = reader.GetString(2);
            // NULL argument or result text becomes an empty string, so the lines below read
            // "Arguments: " or "Returns: " rather than failing.
            string arguments = reader.IsDBNull(3) ? "" : reader.GetString(3);
            string returnType = reader.IsDBNull(4) ? "" : reader.GetString(4);

            // The key prefix follows the type label, so procedures and functions with the same
            // name land under different keys.
            string key = functionType == "PROCEDURE"
                ? $"PROCEDURE:{schemaName}.{functionName}"
                : $"FUNCTION:{schemaName}.{functionName}";

            schema[key] = new List<string>
            {
                $"-- {functionType}",
                $"Arguments: {arguments}",
                $"Returns: {returnType}"
            };
        }
    }

    /// <summary>
    /// Runs any SQL text as given and buffers every row in memory before returning. Column names
    /// are read from the reader's metadata before the first row. Row values are raw GetValue
    /// results, so SQL NULL shows up as DBNull.Value.
    /// </summary>
    public async Task<(List<string> Columns, List<Dictionary<string, object>> Rows)> ExecuteQueryAsync(string connectionString, string sql)
    {
        var columns = new List<string>();
        var rows = new List<Dictionary<string, object>>();

        using var connection = new NpgsqlConnection(connectionString);
        await connection.OpenAsync();

        using var command = new NpgsqlCommand(sql, connection);
        using var reader = await command.ExecuteReaderAsync();

        // Get column names
        for (int i = 0; i < reader.FieldCount; i++)
        {
            // The row loop below indexes this list by field position, so it needs exactly one
            // entry per field, in field order.
            DatabaseProviderFactory.AddColumnName(columns, reader.GetName(i));
        }

        // Get rows
        while (await reader.ReadAsync())
        {
            var row = new Dictionary<string, object>();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                // Each row dictionary reuses the names from the columns list, so every row has the
                // same keys as the returned column list.
                row[columns[i]] = reader.GetValue(i);
            }
            rows.Add(row);
        }

        return (columns, rows);
    }

    public async Task<int> ExecuteNonQueryAsync(string connectionString, string sql)
    {
        using var connection = new NpgsqlConnection(connectionString);
        await connection.OpenAsync();

        using var command = new NpgsqlCommand(sql, connection);
        // Returns the count from Npgsql's ExecuteNonQueryAsync; the connection is disposed once
        // the awaited call finishes.
        return await command.ExecuteNonQueryAsync();
    }

    public string GetSqlSyntaxRules()
    {
        // Fixed text with no database access. Inside this verbatim string, each doubled quote
        // becomes a single double quote in the output.
        return @"PostgreSQL Syntax Rules:
1. Use double quotes ""TableName"" for case-sensitive identifiers (lowercase by default)
2. Use LIMIT N OFFSET M for pagination (e.g., SELECT * FROM table LIMIT 10 OFFSET 20)
3. String concatenation uses || operator (e.g., first_name || ' ' || last_name)
4. Use NOW() or CURRENT_TIMESTAMP for current date/time
5. Use COALESCE() or NULLIF() for null handling
6. Boolean values are TRUE/FALSE (native boolean type)
7. Use SERIAL or GENERATED AS IDENTITY for auto-increment columns
8. String literals use single quotes 'text', escape with ''
9. Arrays supported with ARRAY[] or {} notation
10. JSON/JSONB types supported with ->, ->> operators
11. Use ILIKE for case-insensitive pattern matching
12. Common table expressions use WITH clause
13. Use CALL to execute procedures, SELECT to call functions
14. Regular expressions use ~ operator (e.g., column ~ '^pattern')";
    }

    public (string openQuote, string closeQuote) GetIdentifierQuotes()
    {
        // PostgreSQL uses a double quote on both sides of an identifier, matching the first syntax
        // rule above.
        return ("\"", "\"");
    }
}
