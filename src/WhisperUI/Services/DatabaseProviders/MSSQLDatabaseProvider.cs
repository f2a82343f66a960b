/*
 * Implements the provider contract for Microsoft SQL Server on top of SqlClient. It builds
 * connection strings, opens connections and runs arbitrary SQL, returning either a column list
 * with name-to-value rows or an affected-row count. GetDatabaseSchemaAsync reads the catalog on
 * one open connection. It fills a single dictionary in a fixed order: tables, views, stored
 * procedures, then functions. Each entry is keyed by a kind prefix plus schema and name, and holds
 * one readable definition line per column or parameter. Every method that talks to the server
 * opens its own connection from the string it is given and disposes it before returning.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Threading.Tasks;

namespace WhisperUI.Services.DatabaseProviders
{
    /// <summary>
    /// Holds no per-instance state beyond constant properties, so one instance can serve any number
    /// of connection strings.
    /// </summary>
    public class MSSQLDatabaseProvider : IDatabaseProvider
    {
        public DatabaseType DatabaseType => DatabaseType.MSSQL;
        public string DisplayName => "Microsoft SQL Server";
        public int DefaultPort => 1433;
        public string SqlDialect => "T-SQL";

        /// <summary>
        /// The port is only written into the data source when it parses as an integer and differs
        /// from 1433. Blank, non-numeric and default ports all leave the bare server name.
        /// </summary>
        public string BuildConnectionString(string server, string port, string database, bool integratedSecurity, string username, string password)
        {
            var dataSource = server;
            if (!string.IsNullOrWhiteSpace(port) && int.TryParse(port, out var portNum) && portNum != DefaultPort)
            {
                // Uses SQL Server's "server,port" form. For example, server "db01" with port
                // "1435" gives "db01,1435", while port "1433" or "abc" gives just "db01".
                dataSource = $"{server},{portNum}";
            }

            // The builder quotes values that contain characters such as semicolons, so a database
            // name or password cannot split into extra connection-string keywords.
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = dataSource,
                InitialCatalog = database,
                IntegratedSecurity = integratedSecurity
            };

            // With integrated security the user name and password arguments are ignored entirely,
            // and no UserID or Password keys are emitted.
            if (!integratedSecurity)
            {
                builder.UserID = username;
                builder.Password = password;
            }

            return builder.ConnectionString;
        }

        /// <summary>
        /// Returns an unopened connection; the caller owns it and must open and dispose it.
        /// </summary>
        public IDbConnection CreateConnection(string connectionString)
        {
            return new SqlConnection(connectionString);
        }

        /// <summary>
        /// Success yields true; failure surfaces as an exception from OpenAsync or
        /// ExecuteScalarAsync, because no path in this method returns false.
        /// </summary>
        public async Task<bool> TestConnectionAsync(string connectionString)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                await connection.OpenAsync();
                using (var command = new SqlCommand("SELECT 1", connection))
                {
                    await command.ExecuteScalarAsync();
                }
                return true;
            }
        }

        /// <summary>
        /// Keys take the form "TABLE:schema.name", "VIEW:…", "PROCEDURE:…" or "FUNCTION:…". A
        /// repeated key is overwritten by the indexer rather than rejected, and an empty database
        /// yields an empty dictionary.
        /// </summary>
        public async Task<Dictionary<string, List<string>>> GetDatabaseSchemaAsync(string connectionString)
        {
            var schema = new Dictionary<string, List<string>>();

            using (var connection = new SqlConnection(connectionString))
            {
                await connection.OpenAsync();

                // Get all tables
                var getTablesCommand = new SqlCommand(@"
                    SELECT TABLE_SCHEMA, TABLE_NAME
                    FROM INFORMATION_SCHEMA.TABLES
                    WHERE TABLE_TYPE = 'BASE TABLE'", connection);

                // Names are collected into a list and queried only after the reader closes,
                // because a connection without MARS allows only one open reader at a time.
                var tableNames = new List<(string Schema, string Name)>();
                using (var reader = await getTablesCommand.ExecuteReaderAsync())
                {
                    while (await reader.ReadAsync())
                    {
                        var schemaName = reader.GetString(0);
                        var tableName = reader.GetString(1);
                        tableNames.Add((schemaName, tableName));
                        // Each table gets an empty list up front, so a table whose column query
                        // returns nothing still appears in the result.
                        schema[$"TABLE:{schemaName}.{tableName}"] = new List<string>();
                    }
                }

                // Get columns for each table
                foreach (var (schemaName, tableName) in tableNames)
                {
                    // Both LEFT JOINs keep every column, adding "PK" when the column belongs to a
                    // primary key and an "FK -> schema.table.column" text when it is part of a
                    // foreign key. For composite keys, the referencing and referenced columns are
                    // paired by ORDINAL_POSITION.
                    var getColumnsCommand = new SqlCommand(@"
                        SELECT
                            c.COLUMN_NAME,
                            c.DATA_TYPE,
                            c.CHARACTER_MAXIMUM_LENGTH,
                            c.NUMERIC_PRECISION,
                            c.NUMERIC_SCALE,
                            c.IS_NULLABLE,
                            c.COLUMN_DEFAULT,
                            CASE WHEN pk.COLUMN_NAME IS NOT NULL THEN 'PK' ELSE '' END AS IS_PRIMARY_KEY,
                            CASE WHEN fk.COLUMN_NAME IS NOT NULL THEN
                                'FK -> ' + fk.REFERENCED_SCHEMA + '.' + fk.REFERENCED_TABLE + '.' + fk.REFERENCED_COLUMN
                            ELSE '' END AS FOREIGN_KEY_REF
                        FROM INFORMATION_SCHEMA.COLUMNS c
                        LEFT JOIN (
                            SELECT ku.TABLE_SCHEMA, ku.TABLE_NAME, ku.COLUMN_NAME
                            FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS tc
                            JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE ku
                                ON tc.CONSTRAINT_NAME = ku.CONSTRAINT_NAME
                                AND tc.TABLE_SCHEMA = ku.TABLE_SCHEMA
                            WHERE tc.CONSTRAINT_TYPE = 'PRIMARY KEY'
                        ) pk ON c.TABLE_SCHEMA = pk.TABLE_SCHEMA AND c.TABLE_NAME = pk.TABLE_NAME AND c.COLUMN_NAME = pk.COLUMN_NAME
                        LEFT JOIN (
                            SELECT
                                fk.TABLE_SCHEMA,
                                fk.TABLE_NAME,
                                cu.COLUMN_NAME,
                                pk.TABLE_SCHEMA AS REFERENCED_SCHEMA,
                                pk.TABLE_NAME AS REFERENCED_TABLE,
                                pt.COLUMN_NAME AS REFERENCED_COLUMN
                            FROM INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS rc
                            JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS fk
                                ON rc.CONSTRAINT_NAME = fk.CONSTRAINT_NAME
                                AND rc.CONSTRAINT_SCHEMA = fk.CONSTRAINT_SCHEMA
                            JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS pk
                                ON rc.UNIQUE_CONSTRAINT_NAME = pk.CONSTRAINT_NAME
                                AND rc.UNIQUE_CONSTRAINT_SCHEMA = pk.CONSTRAINT_SCHEMA
                            JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE cu
                                ON fk.CONSTRAINT_NAME = cu.CONSTRAINT_NAME
                                AND fk.TABLE_SCHEMA = cu.TABLE_SCHEMA
                            JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE pt
                                ON pk.CONSTRAINT_NAME = pt.CONSTRAINT_NAME
                                AND pk.TABLE_SCHEMA = pt.TABLE_SCHEMA
                                AND cu.ORDINAL_POSITION = pt.ORDINAL_POSITION
                        ) fk ON c.TABLE_SCHEMA = fk.TABLE_SCHEMA AND c.TABLE_NAME = fk.TABLE_NAME AND c.COLUMN_NAME = fk.COLUMN_NAME
                        WHERE c.TABLE_SCHEMA = @SchemaName AND c.TABLE_NAME = @TableName
                        ORDER BY c.ORDINAL_POSITION", connection);

                    // Schema and table names are passed as parameters rather than spliced into the
                    // SQL text.
                    getColumnsCommand.Parameters.AddWithValue("@SchemaName", schemaName);
                    getColumnsCommand.Parameters.AddWithValue("@TableName", tableName);

                    using (var reader = await getColumnsCommand.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            // BuildColumnDefinition reads by ordinal, so it depends on the exact
                            // column order of the SELECT above.
                            var columnDef = BuildColumnDefinition(reader);
                            schema[$"TABLE:{schemaName}.{tableName}"].Add(columnDef);
                        }
                    }
                }

                // Get views
                await GetViewsAsync(connection, schema);

                // Get stored procedures
                await GetStoredProceduresAsync(connection, schema);

                // Get functions
                await GetFunctionsAsync(connection, schema);
            }

            return schema;
        }

        /// <summary>
        /// Produces one line per column in this order: name, upper-cased type, optional size,
        /// PRIMARY KEY, NOT NULL, DEFAULT, FK reference. Example: nvarchar length 50, PK, not
        /// nullable gives "Name NVARCHAR(50) PRIMARY KEY NOT NULL".
        /// </summary>
        private string BuildColumnDefinition(SqlDataReader reader)
        {
            var columnName = reader.GetString(0);
            var dataType = reader.GetString(1);
            // Nullable reads matter here: CHARACTER_MAXIMUM_LENGTH is NULL for non-character
            // types, and the precision and scale columns are NULL for non-numeric ones.
            var maxLength = reader.IsDBNull(2) ? (int?)null : reader.GetInt32(2);
            var precision = reader.IsDBNull(3) ? (byte?)null : reader.GetByte(3);
            var scale = reader.IsDBNull(4) ? (int?)null : reader.GetInt32(4);
            var isNullable = reader.GetString(5);
            var defaultValue = reader.IsDBNull(6) ? null : reader.GetString(6);
            var isPrimaryKey = reader.GetString(7);
            var foreignKeyRef = reader.GetString(8);

            var definition = new StringBuilder($"{columnName}");
            definition.Append($" {dataType.ToUpper()}");

            // Add length/precision info for specific types
            if (maxLength.HasValue && maxLength > 0 && maxLength != int.MaxValue)
            {
                // A length of -1, used for MAX types, fails the "> 0" test, and int.MaxValue is
                // excluded too, so neither gets a size suffix.
                definition.Append($"({maxLength})");
            }
            else if (precision.HasValue && scale.HasValue && scale > 0)
            {
                // Reached only when no character length applied and the scale is positive. Decimal
                // precision 10, scale 2 gives "(10,2)", while int, with scale 0, gets no suffix.
                definition.Append($"({precision},{scale})");
            }

            // Add constraints
            if (isPrimaryKey == "PK")
            {
                // The comparisons match the exact literals produced by the query and
                // INFORMATION_SCHEMA ("PK", "NO"). Anything else, including an empty string, adds
                // nothing.
                definition.Append(" PRIMARY KEY");
            }
            if (isNullable == "NO")
            {
                definition.Append(" NOT NULL");
            }
            if (!string.IsNullOrEmpty(defaultValue))
            {
                // The default is appended as stored in the catalog text. A stored "((0))", for
                // instance, becomes "DEFAULT ((0))".
                definition.Append($" DEFAULT {defaultValue}");
            }
            if (!string.IsNullOrEmpty(foreignKeyRef))
            {
                // Wrapped in brackets, for example "[FK -> dbo.Customers.Id]".
                definition.Append($" [{foreignKeyRef}]");
            }

            return definition.ToString();
        }

        /// <summary>
        /// Views go through the same two-pass pattern as tables: names first with the reader
        /// closed, then one column query per view on the same connection.
        /// </summary>
        private async Task GetViewsAsync(SqlConnection connection, Dictionary<string, List<string>> schema)
        {
            var getViewsCommand = new SqlCommand(@"
                SELECT TABLE_SCHEMA, TABLE_NAME
                FROM INFORMATION_SCHEMA.VIEWS", connection);

            var viewNames = new List<(string Schema, string Name)>();
            using (var reader = await getViewsCommand.ExecuteReaderAsync())
            {
                while (await reader.ReadAsync())
                {
                    var schemaName = reader.GetString(0);
                    var viewName = reader.GetString(1);
                    viewNames.Add((schemaName, viewName));
                    // Pre-creating the list keeps views with no returned columns visible under
                    // their "VIEW:" key.
                    schema[$"VIEW:{schemaName}.{viewName}"] = new List<string>();
                }
            }

            // Get columns for each view
            foreach (var (schemaName, viewName) in viewNames)
            {
                // Only name, type, length and nullability are read for views. No precision, key or
                // default information appears in these lines.
                var getColumnsCommand = new SqlCommand(@"
                    SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, IS_NULLABLE
                    FROM INFORMATION_SCHEMA.COLUMNS
                    WHERE TABLE_SCHEMA = @SchemaName AND TABLE_NAME = @ViewName
                    ORDER BY ORDINAL_POSITION", connection);

                getColumnsCommand.Parameters.AddWithValue("@SchemaName", schemaName);
                getColumnsCommand.Parameters.AddWithValue("@ViewName", viewName);

                using (var reader = await getColumnsCommand.ExecuteReaderAsync())
                {
                    while (await reader.ReadAsync())
                    {
                        var columnName = reader.GetString(0);
                        var dataType = reader.GetString(1);
                        var maxLength = reader.IsDBNull(2) ? (int?)null : reader.GetInt32(2);
                        var isNullable = reader.GetString(3);

                        var definition = new StringBuilder($"{columnName}");
                        definition.Append($" {dataType.ToUpper()}");
                        if (maxLength.HasValue && maxLength > 0 && maxLength != int.MaxValue)
                        {
                            definition.Append($"({maxLength})");
                        }
                        if (isNullable == "NO")
                        {
                            definition.Append(" NOT NULL");
                        }

                        schema[$"VIEW:{schemaName}.{viewName}"].Add(definition.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// is_ms_shipped = 0 leaves out procedures installed with SQL Server itself, keeping
        /// user-defined ones only. Names are returned in alphabetical order.
        /// </summary>
        private async Task GetStoredProceduresAsync(SqlConnection connection, Dictionary<string, List<string>> schema)
        {
            var getProceduresCommand = new SqlCommand(@"
                SELECT
                    p.name AS ProcedureName,
                    SCHEMA_NAME(p.schema_id) AS SchemaName
                FROM sys.procedures p
                WHERE p.is_ms_shipped = 0
                ORDER BY p.name", connection);

            var procNames = new List<(string Schema, string Name)>();
            using (var reader = await getProceduresCommand.ExecuteReaderAsync())
            {
                while (await reader.ReadAsync())
                {
                    var procName = reader.GetString(0);
                    var schemaName = reader.GetString(1);
                    procNames.Add((schemaName, procName));
                    schema[$"PROCEDURE:{schemaName}.{procName}"] = new List<string>();
                }
            }

            // Get parameters for each procedure
            foreach (var (schemaName, procName) in procNames)
            {
                // Parameters come back in declaration order. A procedure without parameters keeps
                // its empty list.
                var getParamsCommand = new SqlCommand(@"
                    SELECT
                        par.name AS ParameterName,
                        TYPE_NAME(par.user_type_id) AS DataType,
                        par.max_length,
                        par.is_output
                    FROM sys.procedures p
                    JOIN sys.parameters par ON p.object_id = par.object_id
                    WHERE p.name = @ProcName AND SCHEMA_NAME(p.schema_id) = @SchemaName
                    ORDER BY par.parameter_id", connection);

                getParamsCommand.Parameters.AddWithValue("@ProcName", procName);
                getParamsCommand.Parameters.AddWithValue("@SchemaName", schemaName);

                using (var reader = await getParamsCommand.ExecuteReaderAsync())
                {
                    while (await reader.ReadAsync())
                    {
                        var paramName = reader.GetString(0);
                        var dataType = reader.GetString(1);
                        // sys.parameters.max_length is a smallint, hence GetInt16 rather than
                        // GetInt32.
                        var maxLength = reader.GetInt16(2);
                        var isOutput = reader.GetBoolean(3);

                        var definition = new StringBuilder($"{paramName}");
                        definition.Append($" {dataType.ToUpper()}");
                        // Only lengths from 1 to 7999 are shown. The value -1, used for MAX types,
                        // and fixed sizes of 8000 or more get no suffix.
                        if (maxLength > 0 && maxLength < 8000)
                        {
                            definition.Append($"({maxLength})");
                        }
                        if (isOutput)
                        {
                            definition.Append(" OUTPUT");
                        }

                        // Parameter names in sys.parameters include their "@" prefix, so lines
                        // read like "@Id INT" or "@Result INT OUTPUT".
                        schema[$"PROCEDURE:{schemaName}.{procName}"].Add(definition.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// The CASE maps the three object type codes to readable labels. Since the WHERE clause
        /// admits only those codes, the ELSE branch is not reached by this query.
        /// </summary>
        private async Task GetFunctionsAsync(SqlConnection connection, Dictionary<string, List<string>> schema)
        {
            var getFunctionsCommand = new SqlCommand(@"
                SELECT
                    o.name AS FunctionName,
                    SCHEMA_NAME(o.schema_id) AS SchemaName,
                    CASE o.type
                        WHEN 'FN' THEN 'SCALAR'
                        WHEN 'IF' THEN 'INLINE TABLE'
                        WHEN 'TF' THEN 'TABLE'
                        ELSE o.type
                    END AS FunctionType
                FROM sys.objects o
                WHERE o.type IN ('FN', 'IF', 'TF') AND o.is_ms_shipped = 0
                ORDER BY o.name", connection);

            var funcNames = new List<(string Schema, string Name, string Type)>();
            using (var reader = await getFunctionsCommand.ExecuteReaderAsync())
            {
                while (await reader.ReadAsync())
                {
                    var funcName = reader.GetString(0);
                    var schemaName = reader.GetString(1);
                    var funcType = reader.GetString(2);
                    funcNames.Add((schemaName, funcName, funcType));
                    // The first line of every function entry is a marker such as "-- SCALAR
                    // FUNCTION". Parameter lines and, for scalar functions, a RETURNS line follow
                    // it.
                    schema[$"FUNCTION:{schemaName}.{funcName}"] = new List<string> { $"-- {funcType} FUNCTION" };
                }
            }

            // Get parameters and return type for each function
            foreach (var (schemaName, funcName, funcType) in funcNames)
            {
                // Get parameters
                var getParamsCommand = new SqlCommand(@"
                    SELECT
                        par.name AS ParameterName,
                        TYPE_NAME(par.user_type_id) AS DataType,
                        par.max_length,
                        par.is_output
                    FROM sys.objects o
                    JOIN sys.parameters par ON o.object_id = par.object_id
                    WHERE o.name = @FuncName AND SCHEMA_NAME(o.schema_id) = @SchemaName
                        AND par.parameter_id > 0
                    ORDER BY par.parameter_id", connection);

                // The query's "parameter_id > 0" filter skips the return-value row, which has id
                // 0. That row is read separately below and only for scalar functions.
                getParamsCommand.Parameters.AddWithValue("@FuncName", funcName);
                getParamsCommand.Parameters.AddWithValue("@SchemaName", schemaName);

                using (var reader = await getParamsCommand.ExecuteReaderAsync())
                {
                    while (await reader.ReadAsync())
                    {
                        var paramName = reader.GetString(0);
                        var dataType = reader.GetString(1);
                        var maxLength = reader.GetInt16(2);

                        var definition = new StringBuilder($"{paramName}");
                        definition.Append($" {dataType.ToUpper()}");
                        if (maxLength > 0 && maxLength < 8000)
                        {
                            definition.Append($"({maxLength})");
                        }

                        schema[$"FUNCTION:{schemaName}.{funcName}"].Add(definition.ToString());
                    }
                }

                // Get return type for scalar functions
                if (funcType == "SCALAR")
                {
                    // For scalar functions the parameter_id 0 row carries the return type.
                    // Table-valued functions get no RETURNS line.
                    var getReturnTypeCommand = new SqlCommand(@"
                        SELECT TYPE_NAME(ret.user_type_id) AS ReturnType
                        FROM sys.objects o
                        JOIN sys.parameters ret ON o.object_id = ret.object_id AND ret.parameter_id = 0
                        WHERE o.name = @FuncName AND SCHEMA_NAME(o.schema_id) = @SchemaName", connection);

                    getReturnTypeCommand.Parameters.AddWithValue("@FuncName", funcName);
                    getReturnTypeCommand.Parameters.AddWithValue("@SchemaName", schemaName);

                    // The "as string" cast yields null when no row or a DBNull comes back. The
                    // emptiness check then skips the RETURNS line instead of throwing.
                    var returnType = await getReturnTypeCommand.ExecuteScalarAsync() as string;
                    if (!string.IsNullOrEmpty(returnType))
                    {
                        schema[$"FUNCTION:{schemaName}.{funcName}"].Add($"RETURNS {returnType.ToUpper()}");
                    }
                }
            }
        }

        /// <summary>
        /// All rows are buffered in memory before the connection closes. Values are raw provider
        /// objects, so SQL NULL arrives as DBNull.Value rather than null.
        /// </summary>
        public async Task<(List<string> Columns, List<Dictionary<string, object>> Rows)> ExecuteQueryAsync(string connectionString, string sql)
        {
            var columns = new List<string>();
            var rows = new List<Dictionary<string, object>>();

            using (var connection = new SqlConnection(connectionString))
            {
                await connection.OpenAsync();
                using (var command = new SqlCommand(sql, connection))
                using (var reader = await command.ExecuteReaderAsync())
                {
                    // Column names are registered through the shared factory helper before any row
                    // is read, and the header is built even when the result set has no rows.
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        DatabaseProviderFactory.AddColumnName(columns, reader.GetName(i));
                    }

                    while (await reader.ReadAsync())
                    {
                        var row = new Dictionary<string, object>();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // Row keys are taken from the columns list by position, pairing each
                            // field with the name recorded for it above.
                            row[columns[i]] = reader.GetValue(i);
                        }
                        rows.Add(row);
                    }
                }
            }

            return (columns, rows);
        }

        /// <summary>
        /// Returns the count reported by SqlCommand. For statements other than INSERT, UPDATE and
        /// DELETE, that count is -1.
        /// </summary>
        public async Task<int> ExecuteNonQueryAsync(string connectionString, string sql)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                await connection.OpenAsync();
                using (var command = new SqlCommand(sql, connection))
                {
                    return await command.ExecuteNonQueryAsync();
                }
            }
        }

        /// <summary>
        /// Fixed text describing T-SQL conventions such as TOP instead of LIMIT and bracket
        /// quoting. It matches the identifier quotes returned below.
        /// </summary>
        public string GetSqlSyntaxRules()
        {
            return @"T-SQL (Microsoft SQL Server) Syntax Rules:
1. Use square brackets [TableName] for identifiers with special characters or reserved words
2. Use TOP N instead of LIMIT N for limiting rows (e.g., SELECT TOP 10 * FROM Table)
3. String concatenation uses + operator (e.g., FirstName + ' ' + LastName)
4. Use GETDATE() for current date/time, DATEADD/DATEDIFF for date arithmetic
5. Use ISNULL() or COALESCE() for null handling
6. Boolean values are represented as 1/0 (BIT type)
7. Use IDENTITY for auto-increment columns
8. String literals use single quotes 'text'
9. Use OFFSET/FETCH for pagination (e.g., OFFSET 10 ROWS FETCH NEXT 10 ROWS ONLY)
10. Common table expressions use WITH clause
11. Use EXEC or EXECUTE to call stored procedures
12. Table variables declared with DECLARE @TableVar TABLE (...)";
        }

        /// <summary>
        /// Square brackets are the T-SQL delimiters for identifiers, for example [Order Details].
        /// </summary>
        public (string openQuote, string closeQuote) GetIdentifierQuotes()
        {
            return ("[", "]");
        }
    }
}
