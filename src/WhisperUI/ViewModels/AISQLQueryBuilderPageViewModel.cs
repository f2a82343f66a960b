/*
 * Turns a natural-language request into SQL and runs it against a database, showing the rows in a
 * page. The page resolves its view model, hands it the page's progress bar and opens a connection
 * settings dialog. The view model builds a prompt from the cached schema and asks AIHelper for
 * SQL, using a keyword-based fallback when the reply is unusable. It runs the SQL or asks for its
 * plan on a connection from ConnectionFactory, and stores rows as lists of column-to-value
 * dictionaries with an indented JSON copy. All operations share IsExecutingQuery, ShowProgress,
 * ProgressValue and StatusMessage. SilentAddRecord chains generation and execution and uses _turbo
 * to defer chat-history reloads until both finish.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Input;
using Data.DatabaseExporter;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Navigation;
using SixLabors.ImageSharp;
using Microsoft.UI.Xaml.Controls.Primitives;
using Windows.Storage.Pickers;
using WinRT.Interop;
using ParallaxGalleryControl;

namespace WhisperUI
{
    public sealed partial class AISQLQueryBuilderPage : Page
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the view model already exists
        /// when InitializeComponent runs and when the constructor hands it the progress bar.
        /// </summary>
        public AISQLQueryBuilderPageViewModel VM = IOC.Container.GetInstance<AISQLQueryBuilderPageViewModel>();
        
        public AISQLQueryBuilderPage()
        {
            InitializeComponent();
            // rbar is a named element created by InitializeComponent, so this assignment must come
            // after that call; the view model reaches the bar only through this reference.
            VM.RelativeProgress = rbar;
            VM.RelativeProgress.MinDuration = TimeSpan.FromSeconds(2);
        }
        
        private async void OpenSettingsDialog_Click(object sender, RoutedEventArgs e)
        {
            // The dialog gets this page's XamlRoot so it opens in the same window. The result of
            // ShowAsync is awaited but not inspected.
            var dialog = new SQLConnectionSettingsDialog
            {
                XamlRoot = this.XamlRoot
            };
            
            await dialog.ShowAsync();
        }
        
        
    }
    
    [Bindable]
    public partial class AISQLQueryBuilderPageViewModel : ObservableObject
    {
        /// <summary>
        /// Guards OnNavigatedTo so that repeated navigations to the page register the instance only
        /// once.
        /// </summary>
        private bool ispageactivated = false;
        /// <summary>
        /// On the first call only, stores this object in both static slots so other code can reach
        /// the live view model. Later calls return at once, and nothing is loaded here.
        /// </summary>
        public async Task OnNavigatedTo(NavigationEventArgs e)
        {
            if(this.ispageactivated) return;
            this.ispageactivated = true;
            Instance = this; 
            AISQLQueryBuilderPageViewModel._Instance = this;

        }
        
        /// <summary>
        /// Clears ChatHistory before refilling it from ConnectionFactory.GetChatHistory, so
        /// repeated reloads replace the list instead of appending duplicates.
        /// </summary>
        private void LoadChatHistory()
        {
            ChatHistory.Clear();
            var history = ConnectionFactory.GetChatHistory();
            foreach (var entry in history)
            {
                ChatHistory.Add(entry);
            }
        }
        
        /// <summary>
        /// Null or empty SQL leaves the clipboard as it was. Otherwise the text is placed on the
        /// system clipboard through a WinRT DataPackage.
        /// </summary>
        private void CopySQL()
        {
            if (!string.IsNullOrEmpty(GeneratedSQL))
            {
                var dataPackage = new Windows.ApplicationModel.DataTransfer.DataPackage();
                dataPackage.SetText(GeneratedSQL);
                Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(dataPackage);
            }
        }
        /// <summary>
        /// Runs GeneratedSQL on the shared connection. Text that classifies as SELECT or WITH is
        /// read row by row into dictionaries. Anything else goes through ExecuteNonQueryAsync and
        /// is shown as a one-row summary. Errors end up in ResultsStatus and StatusMessage, never
        /// thrown to the caller.
        /// </summary>
        private async Task ExecuteSQLAsync()
        {
            // Blank or whitespace-only SQL returns before any busy or progress flag is set, so the
            // UI state stays untouched.
            if (string.IsNullOrWhiteSpace(GeneratedSQL)) return;
            
            IsExecutingQuery = true;
            
            
            ShowProgress=true;
            // The fixed 50 marks "in progress" only; neither branch reports partial progress while
            // the command runs.
            ProgressValue = 50;
            try
            {
                
                var connection = ConnectionFactory.GetConnection();
                
                using var cmd = connection.CreateCommand();
                cmd.CommandText = GeneratedSQL;
                cmd.CommandTimeout = 300; // 5 minutes timeout for INSERT/UPDATE/DELETE operations
                
                // Determine query type for appropriate execution method
                var queryType = System.Text.RegularExpressions.Regex.Replace(GeneratedSQL, @"^(\s*--[^\n]*(\n|$))*", "").ToUpperInvariant().Trim();
                
                // The regex strips leading whole-line -- comments, and the blank lines around
                // them, before classifying. For example, "-- top rows\n\nselect * from t" becomes
                // "SELECT * FROM T" and takes the reader path. Only -- comments are removed, so
                // any other text in front of the keyword sends the query down the non-query
                // branch.
                if (queryType.StartsWith("SELECT") || queryType.StartsWith("WITH"))
                {
                    // SELECT and CTE queries return results
                    using var reader = await cmd.ExecuteReaderAsync();
               
                    var results = new List<Dictionary<string, object>>();
                    var columns = new List<string>();
                    
                    // Get column names
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Names go through DatabaseProviderFactory.AddColumnName, not a plain Add.
                        // The row loop reads columns[i] by ordinal, so this list must end up with
                        // one entry per field, in reader order.
                        Services.DatabaseProviders.DatabaseProviderFactory.AddColumnName(columns, reader.GetName(i));
                    }
                    
                    // Read data
                    while (await reader.ReadAsync())
                    {
                        // Each row is keyed by column name. If two entries in columns are equal,
                        // the indexer assignment keeps the later column's value.
                        var row = new Dictionary<string, object>();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // Database nulls arrive here as DBNull.Value, not null, and are stored
                            // that way.
                            row[columns[i]] = reader.GetValue(i);
                        }
                        results.Add(row);
                    }
                    
                    ShowProgress=false;
                    ProgressValue = 100;
                    
                    // Assigning QueryResults also rebuilds QueryResultsText through the setter, so
                    // the JSON view stays in step with the grid.
                    QueryResults = results;
                    // A query that returns zero rows leaves HasQueryResults false but still
                    // reports "0 row(s) returned".
                    HasQueryResults = results.Count > 0;
                    ResultsStatus = $"{results.Count} row(s) returned";
                }
                else
                {
                    // INSERT, UPDATE, DELETE, ALTER, CREATE, DROP queries
                    var rowsAffected = await cmd.ExecuteNonQueryAsync();
                    
                    ShowProgress=false;
                    ProgressValue = 100;
                    
                    // Create a result set showing the operation results
                    var operationResult = new Dictionary<string, object>
                    {
                        ["Operation"] = GetOperationType(queryType),
                        ["Rows Affected"] = rowsAffected,
                        ["Status"] = rowsAffected > 0 ? "Success" : "No rows affected"
                    };
                    
                    QueryResults = new List<Dictionary<string, object>> { operationResult };
                    HasQueryResults = true;
                    // GetOperationType receives the uppercased, comment-stripped text, so its
                    // prefix checks see the real leading keyword.
                    ResultsStatus = $"✅ {GetOperationType(queryType)} completed - {rowsAffected} row(s) affected";
                }
                
                StatusMessage = $"Query executed successfully";
            }
            catch (Exception ex)
            {
                // On failure, QueryResults and HasQueryResults keep their previous values; only
                // the status texts change.
                ShowProgress=false;
                ResultsStatus = $"❌ Error: {ex.Message}";
                StatusMessage = "Query execution failed";
            }
            finally
            {
                ShowProgress=false;
                // Runs on success and on failure, so the busy flag is always cleared when the
                // method ends.
                IsExecutingQuery = false;
            }
        }
        
        /// <summary>
        /// Expects uppercase text with no leading whitespace. For example, "DELETE FROM T" gives
        /// "DELETE", and "MERGE INTO T" matches none of the checks and gives "QUERY".
        /// </summary>
        private string GetOperationType(string sqlUpper)
        {
            if (sqlUpper.StartsWith("INSERT")) return "INSERT";
            if (sqlUpper.StartsWith("UPDATE")) return "UPDATE";
            if (sqlUpper.StartsWith("DELETE")) return "DELETE";
            if (sqlUpper.StartsWith("CREATE")) return "CREATE";
            if (sqlUpper.StartsWith("DROP")) return "DROP";
            if (sqlUpper.StartsWith("ALTER")) return "ALTER";
            return "QUERY";
        }
        
        /// <summary>
        /// Builds the CSV text in a local StringBuilder and reports the record count. An empty or
        /// null result set returns without changing the status.
        /// </summary>
        public async void ExportToCSV()
        {
            if (QueryResults == null || QueryResults.Count == 0) return;
            
            try
            {
                var csv = new StringBuilder();
                
                // Headers
                var headers = QueryResults[0].Keys;
                // The header comes from the first row's keys. Rows from ExecuteSQLAsync share one
                // column order, so each row's Values line up under these headers.
                csv.AppendLine(string.Join(",", headers.Select(h => QuoteCsvField(h))));
                
                // Data
                foreach (var row in QueryResults)
                {
                    // A null value becomes an empty field. DBNull.ToString also yields an empty
                    // string, so database nulls export as empty fields too.
                    var values = row.Values.Select(v => QuoteCsvField(v?.ToString() ?? ""));
                    csv.AppendLine(string.Join(",", values));
                }
                
                StatusMessage = $"Export prepared - {QueryResults.Count} records ready";
            }
            catch (Exception ex)
            {
                StatusMessage = $"Export failed: {ex.Message}";
            }
        }
        
        public async void ExportToJSON()
        {
            if (QueryResults == null || QueryResults.Count == 0) return;
            
            try
            {
                // Serializes the whole list of row dictionaries as indented JSON, with column
                // names as property names. Serialization errors are reported through
                // StatusMessage.
                var json = System.Text.Json.JsonSerializer.Serialize(QueryResults, new System.Text.Json.JsonSerializerOptions 
                { 
                    WriteIndented = true 
                });
                
                StatusMessage = $"Export prepared - {QueryResults.Count} records as JSON";
            }
            catch (Exception ex)
            {
                StatusMessage = $"Export failed: {ex.Message}";
            }
        }
        
        /// <summary>
        /// Only sets a status message; no file or data is produced here.
        /// </summary>
        public void ExportToExcel()
        {
            StatusMessage = "Excel export requires EPPlus library - use CSV export for now";
        }
        
        /// <summary>
        /// Quotes a field only when it holds a comma, a double quote or a newline, and doubles any
        /// inner quotes. For example, say "hi", ok becomes "say ""hi"", ok" wrapped in outer
        /// quotes. A field without those characters passes through unchanged.
        /// </summary>
        private string QuoteCsvField(string field)
        {
            if (field.Contains(',') || field.Contains('"') || field.Contains('\n'))
            {
                return $"\"{field.Replace("\"", "\"\"")}\"";
            }
            return field;
        }
        
        /// <summary>
        /// Prefixes GeneratedSQL with EXPLAIN and reads the plan the same way ExecuteSQLAsync reads
        /// rows. In PostgreSQL, plain EXPLAIN does not run the statement, and the plan arrives as
        /// text rows.
        /// </summary>
        private async Task ExplainSQLAsync()
        {
            if (string.IsNullOrWhiteSpace(GeneratedSQL)) return;
            
            IsExecutingQuery = true;
            
            ShowProgress=true;
            ProgressValue = 50;
            try
            {
                var connection = ConnectionFactory.GetConnection();
                using var cmd = connection.CreateCommand();
                cmd.CommandText = $"EXPLAIN {GeneratedSQL}";
                // A 30-second limit applies here, against 300 seconds for real execution, since
                // only a plan is requested.
                cmd.CommandTimeout = 30;
                
                using var reader = await cmd.ExecuteReaderAsync();
                
                var results = new List<Dictionary<string, object>>();
                var columns = new List<string>();
                
                // Get column names
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Names are added directly here, unlike the execution path, which goes through
                    // AddColumnName.
                    columns.Add(reader.GetName(i));
                }
                
                // Read all explain plan lines
                while (await reader.ReadAsync())
                {
                    var row = new Dictionary<string, object>();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row[columns[i]] = reader.GetValue(i);
                    }
                    results.Add(row);
                }
                
                ShowProgress=false;
                ProgressValue = 100;
                
                QueryResults = results;
                HasQueryResults = results.Count > 0;
                // The row count is not shown for plans; any plan rows replace the previous
                // results.
                ResultsStatus = $"Execution plan analysis";
                StatusMessage = "EXPLAIN completed";
            }
            catch (Exception ex)
            {
                ShowProgress=false;
                ResultsStatus = $"Error: {ex.Message}";
                StatusMessage = "EXPLAIN failed";
            }
            finally
            {
                ShowProgress=false;
                IsExecutingQuery = false;
            }
        }
        
        /// <summary>
        /// Mirrors GenerateSQLAsync step for step but returns void. SetQueryType calls it and
        /// returns before generation has finished.
        /// </summary>
        public async void GenerateSQL()
        {
            if (string.IsNullOrWhiteSpace(NaturalLanguageQuery))
            {
                StatusMessage = "Please enter a query description";
                return;
            }
            
            IsExecutingQuery = true;
            
            ShowProgress=true;
            ProgressValue = 50;
            StatusMessage = "Generating SQL...";
            
            // The discarded task lets generation start without waiting for the schema recache to
            // complete.
            _ = DatabaseSchemaService.Instance.CacheSchemaAsync(true); //recache
            
            try
            {
                var generatedSQL = await GenerateSQLFromNaturalLanguage(NaturalLanguageQuery);
                
                ShowProgress=false;
                ProgressValue = 100;
                
                // The GeneratedSQL setter also recomputes CanExecuteSQL from the new text.
                GeneratedSQL = generatedSQL;
                HasGeneratedSQL = true;
                StatusMessage = "SQL generated successfully";
                
                // Auto-save to chat history
                AddToChatHistory(NaturalLanguageQuery, generatedSQL);
            }
            catch (Exception ex)
            {
                // GenerateSQLFromNaturalLanguage handles its own errors, so this path is reached
                // mainly when saving to chat history throws. In that case GeneratedSQL has already
                // been replaced even though the status reports failure.
                ShowProgress=false;
                StatusMessage = $"SQL generation failed: {ex.Message}";
            }
            finally
            {
                IsExecutingQuery = false;
            }
        }
        
        /// <summary>
        /// Returns SQL text and does not surface AI or schema errors. It asks the model for a query
        /// grounded in the schema context, strips code fences, and checks the first keyword. Empty,
        /// non-SQL or failed replies fall through to GenerateEnhancedFallback.
        /// </summary>
        private async Task<string> GenerateSQLFromNaturalLanguage(string naturalQuery)
        {
            
            // AI-powered SQL generation using Ollama
            try
            {
                // Get database schema context
                var schemaContext = await DatabaseSchemaService.Instance.GetSchemaContextAsync();
                
                // The prompt embeds the schema context and the user's text verbatim and asks for
                // bare SQL. The cleanup below still handles fenced replies.
                var prompt = $@"You are a SQL expert. Generate a PostgreSQL query based on the user's natural language request.

{schemaContext}

User Request: {naturalQuery}

IMPORTANT:
- You may generate SQL that queries the system catalog tables (information_schema, pg_catalog, pg_tables, etc.)
- For schema/metadata queries, intelligently construct queries that H2/PostgreSQL can execute
- The database schema context has been fetched and shown above
- Only fall back if truly impossible

Return ONLY the SQL query, no explanations or markdown formatting. Make sure the query:
1. Uses proper table and column names from the schema above
2. Includes appropriate JOINs when needed
3. Uses aliases for readability
4. Includes LIMIT clauses for large result sets
5. For INSERT/UPDATE/DELETE operations, be extra careful and add WHERE clauses for UPDATE/DELETE

Response:";

                // The whole reply is awaited as one string before any cleanup.
                var result = await AIHelper.GenerateTextStreamAsync(prompt);
                
                // Clean up the generated SQL
                var cleanedSQL = result.Trim();
                
                // Remove any markdown code block formatting
                cleanedSQL = System.Text.RegularExpressions.Regex.Replace(cleanedSQL, @"```sql\n?", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                // Removes the remaining closing fence once the opening fence is gone. For example,
                // "```sql\nSELECT 1;\n```" becomes "SELECT 1;\n" and then "SELECT 1;" after the
                // trim.
                cleanedSQL = System.Text.RegularExpressions.Regex.Replace(cleanedSQL, @"```\n?", "");
                cleanedSQL = cleanedSQL.Trim();
                
                // Validate it looks like SQL (basic check)
                var sqlKeywords = new[] { "select", "insert", "update", "delete", "create", "drop", "alter", "with" };
                // This is a prefix test on the lowercased text. A reply that opens with a --
                // comment or an explanatory sentence fails it and is replaced by the fallback.
                var startsWithSql = sqlKeywords.Any(keyword => cleanedSQL.ToLowerInvariant().TrimStart().StartsWith(keyword));
                
                if (!startsWithSql)
                {
                    // If AI didn't generate valid SQL, fall back to enhanced pattern matching
                    Debug.WriteLine($"FALLBACK CALLED: AI did not generate valid SQL, starting with: {cleanedSQL.Substring(0, Math.Min(100, cleanedSQL.Length))}" );
                    return GenerateEnhancedFallback(naturalQuery);
                }
                
                return cleanedSQL;
            }
            catch (Exception ex)
            {
                // The exception is only logged; control falls out of the catch to the fallback
                // below, so callers still get SQL.
                Debug.WriteLine($"FALLBACK CALLED: AI Generation Error: {ex.Message}" );
                Debug.WriteLine($"FALLBACK: AI service unavailable, using pattern matching"
                );
                // Fallback to enhanced pattern matching only if AI is unavailable
            }
            
            return GenerateEnhancedFallback(naturalQuery);
        }
        
        /// <summary>
        /// Picks a canned statement from keywords in the request, and the first matching branch
        /// wins. For example, "update or insert rows" hits the INSERT branch. "Show all data from
        /// the cleaner table" gives the cleaner column listing. "Show sample data from both tables"
        /// gives the UNION sample.
        /// </summary>
        private string GenerateEnhancedFallback(string naturalQuery)
        {
            // Enhanced fallback pattern matching for when AI is unavailable
            var queryLower = naturalQuery.ToLowerInvariant();
            string generatedSQL;
            
            if (queryLower.Contains("insert"))
            {
                // Every example line is a -- comment. When ExecuteSQLAsync strips the leading
                // comment lines, only the closing information_schema SELECT runs, and it takes the
                // reader path.
                generatedSQL = $@"-- General INSERT template (specify table and columns)
-- INSERT INTO your_table_name (column1, column2, column3)
-- VALUES (value1, value2, value3), (value4, value5, value6);

-- Example for cleaner table:
-- INSERT INTO cleaner (customer_id, day, duration, wage, extra, first_call, back_time, end_time, seen, conversation_history, notes)
-- VALUES (-4, '2025-11-08T10:00:00+00:00', 60, 15, 5, true, '2025-11-08T10:00:00+00:00', '2025-11-08T11:00:00+00:00', true, 'Sample conversation', 'Sample notes');

-- Example for pseudo_data table:
-- INSERT INTO pseudo_data (name, description, content, some_boolean, some_time_stamp, some_value, person_tags, customer)
-- VALUES ('Sample Name', 'Sample Description', 'Sample Content', true, NOW(), 100, 'tag1,tag2', 'Sample Customer');

SELECT table_name, column_name, data_type 
FROM information_schema.columns 
WHERE table_name IN ('cleaner', 'pseudo_data') 
ORDER BY table_name, ordinal_position;";
            }
            else if (queryLower.Contains("update"))
            {
                generatedSQL = $@"-- General UPDATE template (specify table and conditions)
-- UPDATE your_table_name 
-- SET column1 = new_value1, column2 = new_value2
-- WHERE condition;

-- Example updates for cleaner table:
-- UPDATE cleaner SET seen = true, notes = 'Client reviewed' WHERE id = -7;
-- UPDATE cleaner SET wage = wage * 1.1 WHERE first_call = true;
-- UPDATE cleaner SET customer_id = -5 WHERE day = '2025-11-10';

-- Example updates for pseudo_data table:
-- UPDATE pseudo_data SET some_boolean = true, some_value = 200 WHERE name LIKE '%test%';
-- UPDATE pseudo_data SET person_tags = 'updated,tags' WHERE id = -6;

SELECT table_name, column_name, data_type 
FROM information_schema.columns 
WHERE table_name IN ('cleaner', 'pseudo_data') 
ORDER BY table_name, ordinal_position;";
            }
            else if (queryLower.Contains("cleaner") && (queryLower.Contains("table") && !queryLower.Contains("query")))
            {
                // Reached only when the text mentions cleaner and table but not "query", so a
                // request such as "query the cleaner table" skips this branch.
                generatedSQL = @"SELECT column_name, data_type, is_nullable 
FROM information_schema.columns 
WHERE table_name = 'cleaner' 
ORDER BY ordinal_position;";
            }
            else if ((queryLower.Contains("pseudo_data") || queryLower.Contains("pseudo")) && (queryLower.Contains("table") && !queryLower.Contains("query")))
            {
                generatedSQL = @"SELECT column_name, data_type, is_nullable 
FROM information_schema.columns 
WHERE table_name = 'pseudo_data' 
ORDER BY ordinal_position;";
            }
            else if ((queryLower.Contains("all") || queryLower.Contains("tables")) && (queryLower.Contains("data") || queryLower.Contains("contents") || queryLower.Contains("sample")))
            {
                // Both halves of the UNION ALL cast columns to matching shapes so the rows stack.
                // The leading -- line is stripped before classification, so this runs as a SELECT.
                generatedSQL = @"-- AI Generation failed. Showing sample data from both tables.
SELECT 
    'cleaner' as source_table,
    id,
    customer_id::text as relation_id,
    day::text as date_info,
    duration as numeric_value,
    wage as decimal_value,
    notes as text_content,
    seen as boolean_flag
FROM cleaner 
UNION ALL
SELECT 
    'pseudo_data' as source_table,
    id,
    some_value::text as relation_id,
    some_time_stamp::text as date_info,
    some_value as numeric_value,
    NULL as decimal_value,
    content as text_content,
    some_boolean as boolean_flag
FROM pseudo_data
ORDER BY source_table, id DESC
LIMIT 20;";
            }
            else
            {
            // Ultra simple fallback - no database queries
            generatedSQL = @"SELECT current_timestamp as message, 'AI failed to generate SQL. Check debug output for details.' as info;";
            }
            return generatedSQL;
        }
        
        /// <summary>
        /// Returns the editor, results and progress to their starting values and restores the
        /// default status text. Chat history is left as it is.
        /// </summary>
        public void ClearAll()
        {
            NaturalLanguageQuery = string.Empty;
            GeneratedSQL = string.Empty;
            HasGeneratedSQL = false;
            QueryResults = null;
            HasQueryResults = false;
            ResultsStatus = string.Empty;
            ShowProgress=false;
            ProgressValue = 0;
            StatusMessage = "Ready to assist you with SQL generation and data insights";
        }
        
        /// <summary>
        /// Non-string parameters are ignored. Known keys are matched case-insensitively and
        /// replaced by a preset request. Any other string is used verbatim, in its original casing,
        /// as the request. For example, "Tables" selects the tables preset, while "top customers"
        /// becomes the query itself. Generation then starts in every string case.
        /// </summary>
        public void SetQueryType(object parameter)
        {
            if (parameter is string queryType)
            {
                switch (queryType.ToLower())
                {
                    case "cleaner":
                        NaturalLanguageQuery = "Show all data from the cleaner table";
                        break;
                    case "pseudo":
                        NaturalLanguageQuery = "Show all data from the pseudo_data table";
                        break;
                    case "sample":
                        NaturalLanguageQuery = "Show sample data from both tables";
                        break;
                    case "insert":
                        NaturalLanguageQuery = "How do I insert a new record into cleaner or pseudo_data table?";
                        break;
                    case "schema":
                        NaturalLanguageQuery = "Show the structure and columns of both cleaner and pseudo_data tables";
                        break;
                    case "tables":
                        NaturalLanguageQuery = "Show all available tables and their structure";
                        break;
                    default:
                        NaturalLanguageQuery = queryType;
                        break;
                }
                GenerateSQL();
            }
        }
        
        private List<Dictionary<string, object>>? _queryResults;
        private string _resultsStatus = string.Empty;
        private bool _isExecutingQuery = false;
        
        /// <summary>
        /// The JSON text is rebuilt only when SetProperty reports a change. Assigning null clears
        /// it to an empty string.
        /// </summary>
        public List<Dictionary<string, object>>? QueryResults
        {
            get => _queryResults;
            set
            {
                if (SetProperty(ref _queryResults, value))
                {
                    QueryResultsText = value != null ? JsonSerializer.Serialize(value, new JsonSerializerOptions { WriteIndented = true }) : string.Empty;
                }
            }
        }
        
        public string ResultsStatus
        {
            get => _resultsStatus;
            set => SetProperty(ref _resultsStatus, value);
        }
        
        public bool IsExecutingQuery
        {
            get => _isExecutingQuery;
            set => SetProperty(ref _isExecutingQuery, value);
        }

        /// <summary>
        /// Assigned by the page after InitializeComponent, so it can be null before the page
        /// exists.
        /// </summary>
        public RelativeProgressBar RelativeProgress { get; internal set; }

        /// <summary>
        /// Ignores events from other senders. A StatusMessage change stops the progress bar's
        /// storyboards through StopAllStoryboardsD, and the null-conditional call skips this when
        /// no bar is attached.
        /// </summary>
        private void Solo_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(sender != this) return; 
            switch (e.PropertyName)
            {
                case nameof(this.StatusMessage):
                    this.RelativeProgress?.StopAllStoryboardsD();
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Always stores the entry through ConnectionFactory. The in-memory list is reloaded right
        /// away unless _turbo is set, in which case SilentAddRecord reloads it once at the end.
        /// </summary>
        private void AddToChatHistory(string query, string sql)
        {
            ConnectionFactory.AddChatEntry(query, sql);
            
            if (!_turbo)
                LoadChatHistory();
        }
        /// <summary>
        /// True only while SilentAddRecord runs, to hold back per-step history reloads.
        /// </summary>
        private bool _turbo = false; 
        
        /// <summary>
        /// Builds a request to insert ntodo records, listing each known table name. For example, 5
        /// with tables a and b gives "Insert 5 records or data into the database.\nUse this context
        /// of existing tables:\nFound table named: a\nFound table named: b\n". It then generates
        /// SQL, executes it, restores the user's request text and reloads history once.
        /// </summary>
        public async Task SilentAddRecord(int ntodo)
        {
            // Called without the true argument used by the interactive paths, and not awaited.
            _ = DatabaseSchemaService.Instance.CacheSchemaAsync(); //recache
            
            //List
            string context = "";

            var tables = await DatabaseSchemaService.Instance.GetAvailableTablesAsync();
            if(tables != null)
            {
                foreach(var t in tables)
                {
                    context += "Found table named: " + t + "\n"; 
                }
            }

            var stdq = NaturalLanguageQuery; 
            // The user's text is saved above because GenerateSQLAsync reads its input from
            // NaturalLanguageQuery.
            NaturalLanguageQuery = "Insert " + ntodo + " records or data into the database.\nUse this context of existing tables:\n" + context; 
            this._turbo = true; 
            await GenerateSQLAsync();
            await Task.Delay(100); //just so no conflicting queries occur
            await ExecuteSQLAsync();

            // Puts back whatever the user had typed before the silent run.
            NaturalLanguageQuery = stdq; 
            this._turbo = false; 
            LoadChatHistory();
        }
        private string _naturalLanguageQuery = string.Empty;
        private string _generatedSQL = string.Empty;
        private bool _hasGeneratedSQL = false;
        private string _queryResultsText = string.Empty;
        private bool _canExecuteSQL = false;
        private bool _canGenerateSQL = true;
        private bool _hasChatHistory = false;
        private int _chatHistoryCount = 0;
        
        public string NaturalLanguageQuery
        {
            get => _naturalLanguageQuery;
            set => SetProperty(ref _naturalLanguageQuery, value);
        }
        
        /// <summary>
        /// CanExecuteSQL is recomputed on every assignment, even when SetProperty finds the text
        /// unchanged.
        /// </summary>
        public string GeneratedSQL
        {
            get => _generatedSQL;
            set 
            { 
                SetProperty(ref _generatedSQL, value);
                CanExecuteSQL = !string.IsNullOrWhiteSpace(value);
            }
        }
        
        public bool HasGeneratedSQL
        {
            get => _hasGeneratedSQL;
            set => SetProperty(ref _hasGeneratedSQL, value);
        }
        
        public string QueryResultsText
        {
            get => _queryResultsText;
            set => SetProperty(ref _queryResultsText, value);
        }
        
        public bool CanExecuteSQL
        {
            get => _canExecuteSQL;
            set => SetProperty(ref _canExecuteSQL, value);
        }
        
        public bool CanGenerateSQL
        {
            get => _canGenerateSQL;
            set => SetProperty(ref _canGenerateSQL, value);
        }
        
        public bool HasChatHistory
        {
            get => _hasChatHistory;
            set => SetProperty(ref _hasChatHistory, value);
        }
        
        public int ChatHistoryCount
        {
            get => _chatHistoryCount;
            set => SetProperty(ref _chatHistoryCount, value);
        }
        
        /// <summary>
        /// Recomputed on each read from the connection string, with no change notification. For
        /// example, "Host=db1;Port=6000;Database=shop" shows as "db1:6000/shop". Segments must
        /// start exactly with "Host=", "Port=" or "Database=", and a missing one falls back to the
        /// fixed default. Only the text between the first and second '=' of a segment is kept.
        /// </summary>
        public string ConnectionDisplayText
        {
            get
            {
                var connectionString = ConnectionFactory.CreateConnectionString();
                var parts = connectionString.Split(';');
                var host = parts.FirstOrDefault(p => p.StartsWith("Host="))?.Split('=')[1] ?? "localhost";
                var port = parts.FirstOrDefault(p => p.StartsWith("Port="))?.Split('=')[1] ?? "5432";
                var database = parts.FirstOrDefault(p => p.StartsWith("Database="))?.Split('=')[1] ?? "ralranor";
                
                return $"{host}:{port}/{database}";
            }
        }
        
        /// <summary>
        /// Makes two AIHelper calls. The first turns the request into SQL, with the arguments 0.01
        /// and 2048 and silent: true. The second writes a short spoken-style answer. The generated
        /// SQL is executed only when its raw uppercased text starts with SELECT or WITH, and the
        /// reader's rows are not consumed. The data given to the model comes from the Results
        /// argument. Any other statement text is placed in the prompt but never executed here.
        /// </summary>
        public async Task<string> FormulateNaturalResponse(string query, object Results)
        {
                string sql = "translate this human instruciton to sql format for PostgreSQL " + query;
                string sql_result = await AIHelper.GenerateTextStreamAsync(sql, 0.01, 2048, silent: true);
                
                var connection = ConnectionFactory.GetConnection();

                using var cmd2 = connection.CreateCommand();
                cmd2.CommandText = sql_result;
                cmd2.CommandTimeout = 300; // 5 minutes timeout for INSERT/UPDATE/DELETE operations
                
                // Determine query type for appropriate execution method
                var queryType2 = sql_result.ToUpperInvariant().Trim();
                
                if (queryType2.StartsWith("SELECT") || queryType2.StartsWith("WITH"))
                {
                    // SELECT and CTE queries return results
                    using var reader = await cmd2.ExecuteReaderAsync();

                    var options = new JsonSerializerOptions
                    {
                        WriteIndented = true,
                    };

                    var jsonString = JsonSerializer.Serialize(Results, options);
                    // In the SELECT/WITH branch, query is extended with the SQL, the JSON form of
                    // Results, the schema context and style rules. The prompt below then shows
                    // that enlarged text as USER ASKED.
                    query = query + "\n\nRetrieved by the following SQL query::\n" + sql_result + "\n\nData Results (JSON):\n" + jsonString; 
                   
                    var ctx = "\"TableSchemes\": " + await DatabaseSchemaService.Instance.GetSchemaContextAsync();
                    query = query + "\n\nKnowledge about the data: " + ctx; 
                    query = query + "\n\n(Do not explain! Do not describe what you find! Respond with a text a human could hear, no lists or table presentations.)"; 
                }

                // {Results} is interpolated with ToString, so the JSON form reaches the model only
                // through query in the SELECT/WITH branch.
                var prompt = $"""
                    From this context as such:
                    USER ASKED: {query}
                    SQL USED: {sql_result}
                    DATA RETRIEVED: {Results}
                    or on context of non query and database inserting of entries or data.

                    RULES:
                    1. Be direct. Start with the answer.
                    2. If a value might be a "placeholder" (like 120 for question columns in inserts), point it out.
                    3. Summarize the total number of columns/data points affected or found.
                    4. Keep it under 3 sentences.
                    5. When applicable, state the number of added/updated entries.
                    """;
            
                // The answer is returned as produced by AIHelper, with no cleanup.
                return await AIHelper.GenerateTextStreamAsync(prompt, 0.3, 500);
        }
    
        /// <summary>
        /// The awaitable form used by GenerateSQLCommand and SilentAddRecord. It updates the same
        /// flags and history as GenerateSQL, so callers can wait for it before executing.
        /// </summary>
        private async Task GenerateSQLAsync()
        {
            if (string.IsNullOrWhiteSpace(NaturalLanguageQuery))
            {
                StatusMessage = "Please enter a query description";
                return;
            }
            
            IsExecutingQuery = true;
            ShowProgress=true;
            ProgressValue = 50;
            StatusMessage = "Generating SQL...";
            _ = DatabaseSchemaService.Instance.CacheSchemaAsync(true); //recache
            
            try
            {
                var generatedSQL = await GenerateSQLFromNaturalLanguage(NaturalLanguageQuery);
                
                ShowProgress=false;
                ProgressValue = 100;
                
                GeneratedSQL = generatedSQL;
                HasGeneratedSQL = true;
                StatusMessage = "SQL generated successfully";
                
                // Auto-save to chat history
                AddToChatHistory(NaturalLanguageQuery, generatedSQL);
            }
            catch (Exception ex)
            {
                ShowProgress=false;
                StatusMessage = $"SQL generation failed: {ex.Message}";
            }
            finally
            {
                IsExecutingQuery = false;
            }
        }
        
        private double _progressValue = 0;
        private bool _showProgress = false;
        
        public double ProgressValue
        {
            get => _progressValue;
            set => SetProperty(ref _progressValue, value);
        }
        
        public bool ShowProgress
        {
            get => _showProgress;
            set => SetProperty(ref _showProgress, value);
        }
        
        
        /// <summary>
        /// The view model has no page reference, so the dialog is rooted in the main window's
        /// content. If that root is missing, the method sets an error status and returns. The
        /// dialog receives the connection string, the SQL and the request text as its description.
        /// </summary>
        private async Task SaveQueryAsync()
        {
            if (string.IsNullOrWhiteSpace(GeneratedSQL)) return;
            
            try
            {
                // Get the currently active XamlRoot
                var xamlRoot = App.MainWindow?.Content?.XamlRoot;
                
                if (xamlRoot == null)
                {
                    StatusMessage = "❌ Could not open save dialog";
                    return;
                }
                
                var saveDialog = new SaveQueryDialog(ConnectionFactory.CreateConnectionString())
                {
                    XamlRoot = xamlRoot,
                    QueryContent = GeneratedSQL,
                    Description = NaturalLanguageQuery
                };
                
                await saveDialog.ShowAsync();
            }
            catch (Exception ex)
            {
                StatusMessage = $"❌ Failed to open save dialog: {ex.Message}";
            }
        }
        
        /// <summary>
        /// Resets the request, SQL and result fields like ClearAll does, but leaves progress and
        /// ChatHistory unchanged before reporting success.
        /// </summary>
        private async Task ClearChatHistoryAsync()
        {
            try
            {
                NaturalLanguageQuery = string.Empty;
                GeneratedSQL = string.Empty;
                HasGeneratedSQL = false;
                QueryResults = null;
                HasQueryResults = false;
                ResultsStatus = string.Empty;
                StatusMessage = "✅ Chat history cleared";
            }
            catch (Exception ex)
            {
                StatusMessage = $"❌ Error clearing chat history: {ex.Message}";
            }
        }
        
        /// <summary>
        /// Any name other than "cleaner" gets the pseudo_data description. Single quotes in the
        /// name are doubled for the SQL literal, so o'x becomes 'o''x'. A null name yields an empty
        /// literal.
        /// </summary>
        private void AddQuickTableInfo(string tableName)
        {
            var info = tableName == "cleaner" 
                ? "👥 CLEANER TABLE: Customer/employee data with scheduling, wages, call tracking, and conversation history. Key columns: id, customer_id, day, duration, wage, first_call, seen."
                : "📝 PSEUDO_DATA TABLE: Content and metadata storage with booleans, timestamps, values, tags, and foreign key relationships.";
            
            GeneratedSQL = $@"-- {info}
SELECT table_name, column_name, data_type, is_nullable 
FROM information_schema.columns 
WHERE table_name = '{tableName?.Replace("'", "''")}' 
ORDER BY ordinal_position;";
            
            NaturalLanguageQuery = $"What is the {tableName} table and what does it contain?";
            CanExecuteSQL = true;
            
            StatusMessage = $"Added {tableName} table information to editor - Execute or modify as needed";
        }


        // Simple command implementations (ICommand)
        public ICommand ExportCSVCommand => new SimpleCommand(_ => ExportToCSV());
        /// <summary>
        /// These properties are expression-bodied, so every read creates a new command object
        /// wrapping the method named in it.
        /// </summary>
        public ICommand ExportJSONCommand => new SimpleCommand(_ => ExportToJSON());
        public ICommand ExportExcelCommand => new SimpleCommand(_ => ExportToExcel());
        public ICommand ExecuteSQLCommand => new AsyncCommand(ExecuteSQLAsync);
        public ICommand ExplainSQLCommand => new AsyncCommand(ExplainSQLAsync);
        public ICommand SaveQueryCommand => new AsyncCommand(SaveQueryAsync);
        public ICommand ClearAllCommand => new SimpleCommand(_ => ClearAll());
        public ICommand ClearChatHistoryCommand => new AsyncCommand(ClearChatHistoryAsync);
        public ICommand CopySQLCommand => new SimpleCommand(_ => CopySQL());
        public ICommand GenerateSQLCommand => new AsyncCommand(GenerateSQLAsync);
        /// <summary>
        /// The command parameter is passed straight to SetQueryType, which ignores anything that is
        /// not a string.
        /// </summary>
        public ICommand SetQueryTypeCommand => new SimpleCommand(SetQueryType);
    }
}
