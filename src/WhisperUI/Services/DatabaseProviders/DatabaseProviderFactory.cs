using System;
using System.Collections.Generic;

namespace WhisperUI.Services.DatabaseProviders
{
    /// <summary>
    /// Each database type maps to one provider instance, shared by every caller for the life of the
    /// process.
    /// </summary>
    public static class DatabaseProviderFactory
    {
        private static readonly Dictionary<DatabaseType, IDatabaseProvider> _providers = new()
        {
            { DatabaseType.MSSQL, new MSSQLDatabaseProvider() },
            { DatabaseType.PostgreSQL, new PostgreSQLDatabaseProvider() },
            { DatabaseType.MySQL, new MySQLDatabaseProvider() }
        };

        /// <summary>
        /// Adds a result column's name to <paramref name="columns"/>; a repeated name gets _1, _2 ... so that each row keeps every column's value
        /// </summary>
        public static void AddColumnName(List<string> columns, string name)
        {
            // The suffix counts up from the original name, not from the last candidate. For
            // example, with ["Id", "Name", "Name_1"], adding "Name" tries "Name_1", then adds
            // "Name_2".
            var uniqueName = name;
            int suffix = 1;
            while (columns.Contains(uniqueName))
            {
                uniqueName = $"{name}_{suffix++}";
            }
            columns.Add(uniqueName);
        }

        /// <summary>
        /// Gets a specific database provider by type
        /// </summary>
        public static IDatabaseProvider GetProvider(DatabaseType databaseType)
        {
            if (_providers.TryGetValue(databaseType, out var provider))
            {
                return provider;
            }

            // Any DatabaseType value without an entry, such as one cast from an integer, ends
            // here.
            throw new ArgumentException($"Unsupported database type: {databaseType}");
        }

        /// <summary>
        /// Gets all available providers
        /// </summary>
        public static IEnumerable<IDatabaseProvider> GetAllProviders()
        {
            return _providers.Values;
        }

        /// <summary>
        /// Gets available database options for UI display
        /// </summary>
        public static IEnumerable<(DatabaseType Type, string DisplayName)> GetDatabaseTypeOptions()
        {
            // This runs lazily, so the tuples are produced only when the caller enumerates them.
            foreach (var provider in _providers.Values)
            {
                yield return (provider.DatabaseType, provider.DisplayName);
            }
        }
    }
}
