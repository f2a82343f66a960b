/*
 * Turns a natural-language request into SQL, or explains an existing query, by building prompts
 * for the chatbot service around a provider that DatabaseProviderFactory picks from the
 * DatabaseType. Generation flattens a prefixed schema dictionary into SQL-like text, combines it
 * with the provider's dialect rules and quote characters into a system prompt, and sends recent
 * conversation history as attachments. Each request and each cleaned reply is appended to the one
 * AIConversationHelper the instance owns, so successive GenerateSQLAsync calls build on earlier
 * ones. Replies lose any surrounding markdown code fence before being returned.
 */
using dalnefen.Toolkit14;
using SCORPIOXINC.Toolkit.Std;
using System.Text;
using WhisperUI.Services.DatabaseProviders;

namespace WhisperUI.Services
{
    /// <summary>
    /// Service for building SQL queries using AI based on natural language input
    /// </summary>
    public class AISQLQueryBuilderService : IAISQLQueryBuilderService
    {
        private readonly ICustomEvent customEvent;
        private readonly IChatbotService chatbotService;
        /// <summary>
        /// Created once per service and never replaced, so history written by GenerateSQLAsync
        /// lasts for the instance's lifetime; ExplainSQLAsync does not touch it.
        /// </summary>
        private readonly AIConversationHelper conversationHelper;

        public AISQLQueryBuilderService(ICustomEvent customEvent, IChatbotService chatbotService)
        {
            this.customEvent = customEvent;
            this.chatbotService = chatbotService;
            this.conversationHelper = new AIConversationHelper(
                "Generate only valid SQL query. No explanations or markdown formatting.");
        }

        /// <summary>
        /// Exposes the same helper instance, so callers reach the history this service writes.
        /// </summary>
        public AIConversationHelper ConversationHelper => conversationHelper;

        /// <summary>
        /// Order matters: the request enters history before attachments are built, and the
        /// assistant reply is added only after a non-empty response, so a failed or empty call
        /// leaves the user message in history with no reply. queryType is inserted as given into
        /// both prompts. Errors go to XamarinExtension.TrackError and are rethrown.
        /// </summary>
        public async Task<string> GenerateSQLAsync(
            string naturalLanguageQuery,
            string queryType,
            Dictionary<string, List<string>> schema,
            DatabaseType databaseType = DatabaseType.MSSQL)
        {
            using var op = customEvent.StartOp("AISQLQueryBuilderService_GenerateSQLAsync");

            try
            {
                if (naturalLanguageQuery.IsEmptyItems())
                    throw new ArgumentException("Natural language query is required");

                // Get the database provider for the selected database type
                var dbProvider = DatabaseProviderFactory.GetProvider(databaseType);

                op.AddUpdate("query_type", queryType);
                op.AddUpdate("database_type", databaseType.ToString());
                op.AddUpdate("natural_language_query", naturalLanguageQuery);

                // Add user message to history
                conversationHelper.AddMessage("user", naturalLanguageQuery);

                // Build schema description (now includes views and procedures)
                string schemaDescription = BuildSchemaDescription(schema, dbProvider);

                // Build the system message with provider-specific rules
                string systemMessage = BuildSystemMessage(dbProvider, schemaDescription, queryType);

                // Build the user message
                var userMessage = $"Generate a {queryType} SQL query for: {naturalLanguageQuery}";

                // Build attachments from conversation history
                var attachments = await conversationHelper.BuildAttachments(
                    additionalText: null,
                    maxMessages: 20);

                op.AddUpdate("attachments_count", attachments.Count.ToString());

                // Add instruction about attached files
                bool hasHistory = conversationHelper.MessageCount > 1;
                // The new request is already in history, so the count must exceed one before the
                // conversation_history.txt header is written; on the first call with a fresh
                // helper the message is just the request line.
                var userMessageBuilder = new System.Text.StringBuilder();
                if (hasHistory)
                {
                    userMessageBuilder.AppendLine($"Attached files:");
                    userMessageBuilder.AppendLine($"- conversation_history.txt: Previous conversation context");
                    userMessageBuilder.AppendLine();
                }
                userMessageBuilder.AppendLine(userMessage);
                string userMessageWithFiles = userMessageBuilder.ToString();

                // Add translation instruction if needed
                var message = conversationHelper.BuildUserMessageWithInstruction(userMessageWithFiles, null);

                op.AddUpdate("message_length", message.Length.ToString());

                // Send to AI with full conversation context
                var response = await chatbotService.SendCompletionAsync(
                    message,
                    systemMessage,
                    attachments,
                    useInternet: true);

                // A non-empty reply is cleaned and returned; otherwise the
                // InvalidOperationException below is thrown inside the try, so it too is tracked
                // before being rethrown.
                if (response.IsNotEmptyItems())
                {
                    // Clean up the response (remove markdown code blocks if present)
                    var cleanedSQL = CleanSQLResponse(response);

                    op.AddUpdate("sql_generated", cleanedSQL);

                    // Add AI response to conversation history
                    conversationHelper.AddMessage("assistant", $"Generated SQL:\n{cleanedSQL}");

                    return cleanedSQL;
                }

                throw new InvalidOperationException("Empty response from AI service");
            }
            catch (Exception ex)
            {
                op.AddUpdate("error", ex.Message);
                XamarinExtension.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Build system message with provider-specific SQL rules
        /// </summary>
        private string BuildSystemMessage(IDatabaseProvider provider, string schemaDescription, string queryType)
        {
            // Fills the generation prompt from the provider's display name, dialect, syntax rules
            // and quote pair; rule 8 shows the word identifier wrapped in that pair, so a provider
            // whose quotes are square brackets yields a bracketed example.
            var identifierQuotes = provider.GetIdentifierQuotes();
            var syntaxRules = provider.GetSqlSyntaxRules();

            return $@"You are an expert SQL query generator for {provider.DisplayName}.
You will receive a natural language description of what the user wants to query, and you must generate the appropriate SQL query.

TARGET DATABASE: {provider.DisplayName} ({provider.SqlDialect})

DATABASE SCHEMA (includes tables, views, stored procedures, and functions with their definitions):
{schemaDescription}

{provider.SqlDialect} SYNTAX RULES:
{syntaxRules}

GENERAL RULES:
1. Generate only valid {provider.SqlDialect} for {provider.DisplayName}
2. Use proper table and column names from the schema provided
3. The user has requested a {queryType} type query
4. ALWAYS use fully qualified table names with schema prefix (e.g., schema.table_name) in all queries for maximum database compatibility
5. Return ONLY the SQL query, no explanations or markdown formatting
6. Use proper SQL injection prevention patterns
7. If the request is unclear, generate a reasonable query with comments explaining assumptions
8. Use {identifierQuotes.openQuote}identifier{identifierQuotes.closeQuote} syntax for identifiers with special characters or reserved words
9. If conversation history is attached, review previous queries and results for context
10. Pay attention to data types when generating queries (e.g., use proper date formats, string lengths)
11. Respect NOT NULL constraints and foreign key relationships when generating INSERT/UPDATE queries
12. For JOINs, use the foreign key relationships shown in the schema
13. You can SELECT from views just like tables - use them when they provide the needed data";
        }

        /// <summary>
        /// Sends the query with a dialect-specific analyst prompt and no attachments, outside the
        /// conversation history, so explanations never reach later generations.
        /// </summary>
        public async Task<string> ExplainSQLAsync(string sqlQuery, DatabaseType databaseType = DatabaseType.MSSQL)
        {
            using var op = customEvent.StartOp("AISQLQueryBuilderService_ExplainSQLAsync");

            try
            {
                if (sqlQuery.IsEmptyItems())
                    throw new ArgumentException("SQL query is required");

                // Get the database provider for the selected database type
                var dbProvider = DatabaseProviderFactory.GetProvider(databaseType);

                op.AddUpdate("sql_query", sqlQuery);
                op.AddUpdate("database_type", databaseType.ToString());

                var systemMessage = $@"You are an expert SQL analyst for {dbProvider.DisplayName}. Explain the provided SQL query in clear, simple terms.
Include:
1. What the query does
2. Tables and columns involved
3. Any conditions or filters
4. Performance considerations specific to {dbProvider.DisplayName}
5. Potential risks (if any)

Keep the explanation concise and helpful for developers.";

                var userMessage = $"Explain this {dbProvider.SqlDialect} query:\n\n{sqlQuery}";

                var response = await chatbotService.SendCompletionAsync(
                    userMessage,
                    systemMessage,
                    attachments: null,
                    useInternet: true);

                // Only a null reply is replaced by the fallback text; an empty string is returned
                // as is.
                return response ?? "Unable to generate explanation.";
            }
            catch (Exception ex)
            {
                op.AddUpdate("error", ex.Message);
                XamarinExtension.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Keys carry a type prefix: "TABLE:" entries become CREATE TABLE blocks; "VIEW:",
        /// "PROCEDURE:" and "FUNCTION:" entries become comment blocks; keys with no known prefix
        /// are written as tables at the end. A null or empty dictionary yields a one-line note
        /// asking for a generic query. Prefix checks are case-sensitive, so "table:Users" falls
        /// into the unprefixed group.
        /// </summary>
        private string BuildSchemaDescription(Dictionary<string, List<string>> schema, IDatabaseProvider provider)
        {
            if (schema == null || !schema.Any())
            {
                return "No schema information available. Please generate a generic query.";
            }

            var identifierQuotes = provider.GetIdentifierQuotes();

            var sb = new StringBuilder();

            // Group schema items by type
            var tables = schema.Where(kvp => kvp.Key.StartsWith("TABLE:")).ToList();
            var views = schema.Where(kvp => kvp.Key.StartsWith("VIEW:")).ToList();
            var procedures = schema.Where(kvp => kvp.Key.StartsWith("PROCEDURE:")).ToList();
            var functions = schema.Where(kvp => kvp.Key.StartsWith("FUNCTION:")).ToList();

            // Add tables section
            if (tables.Any())
            {
                // Example: key "TABLE:sales.Orders" with values "Id INT" and "Total DECIMAL"
                // becomes a CREATE TABLE line with sales.Orders inside the provider's quotes, one
                // indented line per value, each ending in a comma, then ");" and a blank line. The
                // whole name, dot included, sits inside a single pair of quotes.
                sb.AppendLine("-- TABLES --");
                foreach (var table in tables)
                {
                    var tableName = table.Key.Substring("TABLE:".Length);
                    sb.AppendLine($"CREATE TABLE {identifierQuotes.openQuote}{tableName}{identifierQuotes.closeQuote} (");
                    foreach (var col in table.Value)
                    {
                        sb.AppendLine($"    {col},");
                    }
                    sb.AppendLine(");");
                    sb.AppendLine();
                }
            }

            // Add views section
            if (views.Any())
            {
                // Views are written only as comment lines: a header naming the view, then one line
                // per column value.
                sb.AppendLine("-- VIEWS --");
                foreach (var view in views)
                {
                    var viewName = view.Key.Substring("VIEW:".Length);
                    sb.AppendLine($"-- View: {identifierQuotes.openQuote}{viewName}{identifierQuotes.closeQuote}");
                    sb.AppendLine("-- Columns:");
                    foreach (var col in view.Value)
                    {
                        sb.AppendLine($"--     {col}");
                    }
                    sb.AppendLine();
                }
            }

            // Add stored procedures section
            if (procedures.Any())
            {
                sb.AppendLine("-- STORED PROCEDURES --");
                foreach (var proc in procedures)
                {
                    var procName = proc.Key.Substring("PROCEDURE:".Length);
                    sb.AppendLine($"-- Stored Procedure: {identifierQuotes.openQuote}{procName}{identifierQuotes.closeQuote}");
                    // A procedure with no values gets "-- No parameters" instead of an empty
                    // Parameters header; functions have no such branch and print only their name
                    // line when empty.
                    if (proc.Value.Any())
                    {
                        sb.AppendLine("-- Parameters:");
                        foreach (var param in proc.Value)
                        {
                            sb.AppendLine($"--     {param}");
                        }
                    }
                    else
                    {
                        sb.AppendLine("-- No parameters");
                    }
                    sb.AppendLine();
                }
            }

            // Add functions section
            if (functions.Any())
            {
                sb.AppendLine("-- USER-DEFINED FUNCTIONS --");
                foreach (var func in functions)
                {
                    var funcName = func.Key.Substring("FUNCTION:".Length);
                    sb.AppendLine($"-- Function: {identifierQuotes.openQuote}{funcName}{identifierQuotes.closeQuote}");
                    foreach (var col in func.Value)
                    {
                        sb.AppendLine($"--     {col}");
                    }
                    sb.AppendLine();
                }
            }

            // Handle any other raw schema items that don't have type prefix (fallback)
            var otherItems = schema.Where(kvp =>
                !kvp.Key.StartsWith("TABLE:") &&
                !kvp.Key.StartsWith("VIEW:") &&
                !kvp.Key.StartsWith("PROCEDURE:") &&
                !kvp.Key.StartsWith("FUNCTION:")).ToList();

            // Unprefixed keys are emitted like tables but under no section header, after all typed
            // sections.
            if (otherItems.Any())
            {
                foreach (var item in otherItems)
                {
                    sb.AppendLine($"CREATE TABLE {identifierQuotes.openQuote}{item.Key}{identifierQuotes.closeQuote} (");
                    foreach (var col in item.Value)
                    {
                        sb.AppendLine($"    {col},");
                    }
                    sb.AppendLine(");");
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Trims, drops one leading fence and one trailing fence, then trims again; null or
        /// whitespace input comes back unchanged. Example: "```sql\nSELECT 1;\n```" loses six
        /// characters to become "\nSELECT 1;\n```", the closing three backticks go, and the final
        /// trim leaves "SELECT 1;".
        /// </summary>
        private string CleanSQLResponse(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
                return response;

            // Remove markdown code blocks if present (all SQL dialect variants)
            response = response.Trim();

            // The tagged fences are tested before the bare "```" case because each of them also
            // starts with three backticks; 6 and 8 are the lengths of "```sql" and of the two
            // eight-character tags.
            if (response.StartsWith("```sql", StringComparison.OrdinalIgnoreCase))
            {
                response = response.Substring(6);
            }
            else if (response.StartsWith("```pgsql", StringComparison.OrdinalIgnoreCase))
            {
                response = response.Substring(8); // Length of "```pgsql"
            }
            else if (response.StartsWith("```mysql", StringComparison.OrdinalIgnoreCase))
            {
                response = response.Substring(8); // Length of "```mysql"
            }
            else if (response.StartsWith("```"))
            {
                response = response.Substring(3);
            }

            // Only a fence at the very end is removed; any text after a closing fence leaves that
            // fence in place.
            if (response.EndsWith("```"))
            {
                response = response.Substring(0, response.Length - 3);
            }

            return response.Trim();
        }
    }
}
