/*
 * Holds the connection settings, saved profiles and export options as bindable state. Every
 * database action builds a fresh connection string from that state, opens its own SqlConnection
 * and runs one command. Profiles are stored as one JSON list under a settings key and are copied
 * field by field into the connection properties when selected. Preview, export and clipboard copy
 * all go through QueryAsync and Format, so the same table or custom query and the same CSV or JSON
 * options drive all three, with preview capped at 50 rows. Setting IsConnectionSuccessful to true
 * starts a table load in the background.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Microsoft.UI;
using Microsoft.UI.Xaml.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Windows.ApplicationModel.DataTransfer;

namespace WhisperUI;

/// <summary>
/// A saved SQL Server connection of the SQL Database Exporter.
/// </summary>
public class ConnectionProfile
{
    public string Name { get; set; }

    public string ServerAddress { get; set; }

    public string ServerPort { get; set; }

    public string DatabaseName { get; set; }

    /// <summary>
    /// 0 = Windows authentication, 1 = user name and password.
    /// </summary>
    public int AuthTypeIndex { get; set; }

    public string Username { get; set; }

    public string Password { get; set; }

    public override string ToString() => Name;
}

/// <summary>
/// SQL Database Exporter: connects to a SQL Server database (settings dialog, saved profiles), lists its tables,
/// previews a table or a custom query and exports the rows as CSV (comma, semicolon or tab) or JSON to a file
/// or the clipboard.
/// </summary>
[Singleton]
public class SQLDatabaseExporterPageViewModel : ViewModelBase
{
    /// <summary>
    /// The whole profile list is stored as one JSON string under this settings key.
    /// </summary>
    private const string ProfilesKey = "SQLDatabaseExporterProfiles";
    /// <summary>
    /// For a table the cap is sent as TOP; for a custom query it is applied by trimming rows after
    /// loading.
    /// </summary>
    private const int PreviewRowCount = 50;

    private readonly ICustomEvent customEvent;

    private string _serverAddress = "localhost";
    private string _serverPort = string.Empty;
    private string _databaseName = string.Empty;
    private int _authTypeIndex;
    private string _username = string.Empty;
    private string _password = string.Empty;
    private string _profileName = string.Empty;
    private ConnectionProfile _selectedProfile;
    private bool _isConnectionSuccessful;
    private string _tableName;
    private string _customQuery = string.Empty;
    private bool _useCustomQuery;
    private int _exportFormatIndex;
    private int _delimiterIndex;
    private bool _includeHeaders = true;
    private bool _prettyPrintJSON = true;
    private string _previewText = string.Empty;
    private string _rowCountText = string.Empty;
    private string _connectionStatus = "Not connected";
    private bool _isCopySuccess;

    public SQLDatabaseExporterPageViewModel(ICustomEvent customEvent)
    {
        this.customEvent = customEvent;

        // Stored profiles are read once, when the singleton is built.
        foreach (var profile in LoadStoredProfiles())
        {
            Profiles.Add(profile);
        }

        // Saving and deleting change Profiles, a bound observable collection, so both run on the
        // UI thread.
        SaveProfileCommand = new SimpleCommand(_ => IOC.RunAtUI(SaveProfile));
        DeleteProfileCommand = new SimpleCommand(_ => IOC.RunAtUI(DeleteProfile));
        LoadTablesCommand = new SimpleCommand(async _ => await LoadTablesAsync());
        PreviewDataCommand = new SimpleCommand(async _ => await PreviewAsync());
        ExportDataCommand = new SimpleCommand(async _ => await ExportAsync());
        CopyToClipboardCommand = new SimpleCommand(async _ => await CopyToClipboardAsync());
    }

    #region Connection

    /// <summary>
    /// Address, port and database all feed ConnectionDisplayText, so each of their setters raises
    /// it as well.
    /// </summary>
    public string ServerAddress { get => _serverAddress; set { Set(ref _serverAddress, value); RaiseConnection(); } }

    public string ServerPort { get => _serverPort; set { Set(ref _serverPort, value); RaiseConnection(); } }

    public string DatabaseName { get => _databaseName; set { Set(ref _databaseName, value); RaiseConnection(); } }

    /// <summary>
    /// 0 = Windows authentication, 1 = user name and password.
    /// </summary>
    public int AuthTypeIndex { get => _authTypeIndex; set => Set(ref _authTypeIndex, value); }

    public string Username { get => _username; set => Set(ref _username, value); }

    public string Password { get => _password; set => Set(ref _password, value); }

    public bool IsConnectionSuccessful
    {
        get => _isConnectionSuccessful;
        set
        {
            Set(ref _isConnectionSuccessful, value);
            // LoadTablesAsync later replaces this text with the table count or a failure message.
            ConnectionStatus = value ? "Connected" : "Not connected";
            // The brush is a computed property, raised on the UI thread, and a new brush is
            // created on each read.
            IOC.RunAtUI(() => RaisePropertyChanged(nameof(ConnectionStatusColor)));
            if (value)
            {
                // The task is not awaited; LoadTablesAsync catches and tracks its own errors.
                _ = LoadTablesAsync();
            }
        }
    }

    public string ConnectionStatus { get => _connectionStatus; set => Set(ref _connectionStatus, value); }

    public Brush ConnectionStatusColor => new SolidColorBrush(IsConnectionSuccessful ? Colors.LimeGreen : Colors.Gray);

    /// <summary>
    /// For example, server "db1", port "1433" and database "Sales" give "db1,1433 / Sales"; with no
    /// database only the address is shown.
    /// </summary>
    public string ConnectionDisplayText => string.IsNullOrWhiteSpace(DatabaseName)
        ? ServerAddress ?? string.Empty
        : $"{ServerAddress}{(string.IsNullOrWhiteSpace(ServerPort) ? string.Empty : "," + ServerPort)} / {DatabaseName}";

    void RaiseConnection() => RaisePropertyChanged(nameof(ConnectionDisplayText));

    public string BuildConnectionString()
    {
        if (string.IsNullOrWhiteSpace(ServerAddress))
        {
            // Callers catch this like any other failure and show its message in the status,
            // preview or row count text.
            throw new InvalidOperationException("Enter the server address in the connection settings");
        }
        var dataSource = ServerAddress;
        // A port that is not a whole number is dropped and only the address is used. A valid one
        // uses the "host,port" form, for example "db1,1433".
        if (!string.IsNullOrWhiteSpace(ServerPort) && int.TryParse(ServerPort, out int port))
        {
            dataSource = $"{ServerAddress},{port}";
        }
        var builder = new SqlConnectionStringBuilder
        {
            DataSource = dataSource,
            InitialCatalog = DatabaseName,
            IntegratedSecurity = AuthTypeIndex == 0
        };
        if (AuthTypeIndex == 1)
        {
            builder.UserID = Username;
            builder.Password = Password;
        }
        return builder.ConnectionString;
    }

    #endregion

    #region Profiles

    public ObservableCollection<ConnectionProfile> Profiles { get; } = new();

    public string ProfileName { get => _profileName; set => Set(ref _profileName, value); }

    public ConnectionProfile SelectedProfile
    {
        get => _selectedProfile;
        set
        {
            // Selecting a profile copies its fields into the live settings, raising their
            // notifications. The profile object is not linked afterwards, so later edits reach it
            // only through Save.
            Set(ref _selectedProfile, value);
            if (value != null)
            {
                ServerAddress = value.ServerAddress;
                ServerPort = value.ServerPort;
                DatabaseName = value.DatabaseName;
                AuthTypeIndex = value.AuthTypeIndex;
                Username = value.Username;
                Password = value.Password;
                ProfileName = value.Name;
            }
        }
    }

    public SimpleCommand SaveProfileCommand;

    public SimpleCommand DeleteProfileCommand;

    void SaveProfile()
    {
        if (string.IsNullOrWhiteSpace(ProfileName))
        {
            return;
        }
        // Names match case-sensitively. An existing name is updated in place and a new name is
        // appended.
        var profile = Profiles.FirstOrDefault(p => p.Name == ProfileName);
        if (profile == null)
        {
            profile = new ConnectionProfile { Name = ProfileName };
            Profiles.Add(profile);
        }
        profile.ServerAddress = ServerAddress;
        profile.ServerPort = ServerPort;
        profile.DatabaseName = DatabaseName;
        profile.AuthTypeIndex = AuthTypeIndex;
        profile.Username = Username;
        profile.Password = Password;
        StoreProfiles();
        customEvent.TrackEvent("SQLDatabaseExporter_SaveProfile");
    }

    void DeleteProfile()
    {
        if (SelectedProfile != null)
        {
            Profiles.Remove(SelectedProfile);
            // The selection is cleared through the field, leaving the connection fields unchanged,
            // and the change is then raised by hand.
            _selectedProfile = null;
            RaisePropertyChanged(nameof(SelectedProfile));
            StoreProfiles();
        }
    }

    static List<ConnectionProfile> LoadStoredProfiles()
    {
        try
        {
            var json = SettingService.Get<string>(ProfilesKey, null);
            if (!string.IsNullOrEmpty(json))
            {
                return JsonConvert.DeserializeObject<List<ConnectionProfile>>(json) ?? new();
            }
        }
        catch (Exception)
        {
        }
        return new();
    }

    void StoreProfiles()
    {
        // The whole list is rewritten on each save or delete.
        SettingService.Set(ProfilesKey, JsonConvert.SerializeObject(Profiles.ToList()));
    }

    #endregion

    #region Tables, preview and export

    public ObservableCollection<string> AvailableTables { get; } = new();

    /// <summary>
    /// The table to export ("schema.table").
    /// </summary>
    public string TableName { get => _tableName; set => Set(ref _tableName, value); }

    public bool UseCustomQuery
    {
        get => _useCustomQuery;
        set
        {
            Set(ref _useCustomQuery, value);
            RaisePropertyChanged(nameof(ShowCustomQuery));
        }
    }

    public bool ShowCustomQuery => UseCustomQuery;

    public string CustomQuery { get => _customQuery; set => Set(ref _customQuery, value); }

    /// <summary>
    /// 0 = CSV, 1 = JSON.
    /// </summary>
    public int ExportFormatIndex
    {
        get => _exportFormatIndex;
        set
        {
            Set(ref _exportFormatIndex, value);
            RaisePropertyChanged(nameof(ShowCSVOptions));
            RaisePropertyChanged(nameof(ShowJSONOptions));
        }
    }

    public bool ShowCSVOptions => ExportFormatIndex == 0;

    public bool ShowJSONOptions => ExportFormatIndex == 1;

    /// <summary>
    /// 0 = comma, 1 = semicolon, 2 = tab.
    /// </summary>
    public int DelimiterIndex { get => _delimiterIndex; set => Set(ref _delimiterIndex, value); }

    public bool IncludeHeaders { get => _includeHeaders; set => Set(ref _includeHeaders, value); }

    public bool PrettyPrintJSON { get => _prettyPrintJSON; set => Set(ref _prettyPrintJSON, value); }

    public string PreviewText
    {
        get => _previewText;
        set
        {
            Set(ref _previewText, value);
            RaisePropertyChanged(nameof(ShowPreview));
        }
    }

    public bool ShowPreview => !string.IsNullOrEmpty(PreviewText);

    public string RowCountText { get => _rowCountText; set => Set(ref _rowCountText, value); }

    public bool IsCopySuccess { get => _isCopySuccess; set => Set(ref _isCopySuccess, value); }

    public SimpleCommand LoadTablesCommand;

    public SimpleCommand PreviewDataCommand;

    public SimpleCommand ExportDataCommand;

    public SimpleCommand CopyToClipboardCommand;

    async Task LoadTablesAsync()
    {
        using var busy = MakeBusy();
        try
        {
            var tables = new List<string>();
            using (var connection = new SqlConnection(BuildConnectionString()))
            {
                await connection.OpenAsync();
                // Both base tables and views are listed, ordered by schema and then by name.
                using var command = new SqlCommand(
                    "SELECT TABLE_SCHEMA, TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE IN ('BASE TABLE', 'VIEW') ORDER BY TABLE_SCHEMA, TABLE_NAME",
                    connection);
                using var reader = await command.ExecuteReaderAsync();
                while (await reader.ReadAsync())
                {
                    // Names are joined as schema.table, the form that BuildQuery splits on dots.
                    tables.Add($"{reader.GetString(0)}.{reader.GetString(1)}");
                }
            }
            IOC.RunAtUI(() =>
            {
                AvailableTables.Clear();
                foreach (var table in tables)
                {
                    AvailableTables.Add(table);
                }
                // The current selection is kept while it still exists; otherwise the first table
                // is chosen, or null when there are none.
                if (TableName == null || !tables.Contains(TableName))
                {
                    TableName = tables.FirstOrDefault();
                }
                ConnectionStatus = $"Connected ({tables.Count} tables)";
            });
        }
        catch (Exception ex)
        {
            customEvent.TrackError(ex);
            // Only the status text changes here; IsConnectionSuccessful keeps its value.
            ConnectionStatus = $"Connection failed: {ex.Message}";
        }
    }

    string BuildQuery(int? top)
    {
        if (UseCustomQuery)
        {
            // A custom query is sent as written, without TOP; QueryAsync applies the row cap after
            // loading.
            return CustomQuery;
        }
        if (string.IsNullOrWhiteSpace(TableName))
        {
            return null;
        }
        // Each dot-separated part is bracketed with "]" doubled, so dbo.Order]s becomes
        // [dbo].[Order]]s]. A dot inside a name splits it into more parts.
        var quoted = string.Join(".", TableName.Split('.').Select(p => "[" + p.Replace("]", "]]") + "]"));
        return top.HasValue ? $"SELECT TOP {top.Value} * FROM {quoted}" : $"SELECT * FROM {quoted}";
    }

    async Task<DataTable> QueryAsync(int? top)
    {
        var sql = BuildQuery(top);
        // Null or blank SQL means no table is chosen or the custom query is empty; callers then
        // return without output.
        if (string.IsNullOrWhiteSpace(sql))
        {
            return null;
        }
        var table = new DataTable();
        using var connection = new SqlConnection(BuildConnectionString());
        await connection.OpenAsync();
        using var command = new SqlCommand(sql, connection);
        using var reader = await command.ExecuteReaderAsync();
        // Load reads every row of the first result set into the table, building its columns from
        // the reader.
        table.Load(reader);
        // A custom query fetches its full result, which is then cut from the end down to the cap.
        // For example, 80 rows become 50 for preview.
        if (top.HasValue && UseCustomQuery)
        {
            while (table.Rows.Count > top.Value)
            {
                table.Rows.RemoveAt(table.Rows.Count - 1);
            }
        }
        return table;
    }

    async Task PreviewAsync()
    {
        using var busy = MakeBusy();
        using var op = customEvent.StartOp(nameof(SQLDatabaseExporterPageViewModel) + "_Preview");
        try
        {
            var table = await QueryAsync(PreviewRowCount);
            if (table == null)
            {
                return;
            }
            var text = Format(table);
            IOC.RunAtUI(() =>
            {
                PreviewText = text;
                // The count is taken after the cap, so it is at most 50.
                RowCountText = $"{table.Rows.Count} rows (preview)";
            });
        }
        catch (Exception ex)
        {
            customEvent.TrackError(ex);
            IOC.RunAtUI(() => PreviewText = $"Error: {ex.Message}");
        }
    }

    async Task ExportAsync()
    {
        using var busy = MakeBusy();
        using var op = customEvent.StartOp(nameof(SQLDatabaseExporterPageViewModel) + "_Export");
        try
        {
            var table = await QueryAsync(null);
            if (table == null)
            {
                return;
            }
            var text = Format(table);

            var picker = new Windows.Storage.Pickers.FileSavePicker
            {
                SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.DocumentsLibrary,
                SuggestedFileName = string.IsNullOrWhiteSpace(TableName) || UseCustomQuery ? "export" : TableName,
            };
            if (ExportFormatIndex == 1)
            {
                picker.FileTypeChoices.Add("JSON", new List<string> { ".json" });
            }
            else
            {
                // A tab delimiter gets the .tsv extension; comma and semicolon both get .csv.
                picker.FileTypeChoices.Add("CSV", new List<string> { DelimiterIndex == 2 ? ".tsv" : ".csv" });
            }
            GlobalApp.Initialize(picker);
            var file = await picker.PickSaveFileAsync();
            if (file != null)
            {
                // The file is written with a UTF-8 byte order mark, replacing any existing
                // content.
                await File.WriteAllTextAsync(file.Path, text, new UTF8Encoding(true));
                // A cancelled picker leaves RowCountText unchanged.
                RowCountText = $"{table.Rows.Count} rows exported";
            }
        }
        catch (Exception ex)
        {
            customEvent.TrackError(ex);
            RowCountText = $"Error: {ex.Message}";
        }
    }

    async Task CopyToClipboardAsync()
    {
        using var busy = MakeBusy();
        try
        {
            var table = await QueryAsync(null);
            if (table == null)
            {
                return;
            }
            var text = Format(table);
            // The clipboard is set on the UI thread, and the success flag stays true for two
            // seconds before turning off.
            IOC.RunAtUI(async () =>
            {
                var package = new DataPackage();
                package.SetText(text);
                Clipboard.SetContent(package);
                RowCountText = $"{table.Rows.Count} rows copied";
                IsCopySuccess = true;
                await Task.Delay(2000);
                IsCopySuccess = false;
            });
        }
        catch (Exception ex)
        {
            customEvent.TrackError(ex);
            RowCountText = $"Error: {ex.Message}";
        }
    }

    /// <summary>
    /// Any index other than 1 produces CSV.
    /// </summary>
    internal string Format(DataTable table) => ExportFormatIndex == 1 ? ToJson(table) : ToCsv(table);

    string ToCsv(DataTable table)
    {
        // Any index other than 1 or 2 falls back to a comma.
        var delimiter = DelimiterIndex switch { 1 => ";", 2 => "\t", _ => "," };
        var sb = new StringBuilder();
        if (IncludeHeaders)
        {
            sb.AppendLine(string.Join(delimiter, table.Columns.Cast<DataColumn>().Select(c => Escape(c.ColumnName, delimiter))));
        }
        foreach (DataRow row in table.Rows)
        {
            // Each value is turned into text by ToText and then escaped against the chosen
            // delimiter.
            sb.AppendLine(string.Join(delimiter, row.ItemArray.Select(v => Escape(ToText(v), delimiter))));
        }
        return sb.ToString();
    }

    static string Escape(string value, string delimiter)
    {
        // A value containing the delimiter, a quote or a line break is wrapped in quotes with
        // inner quotes doubled, so a"b,c becomes "a""b,c".
        if (value.Contains(delimiter) || value.Contains('"') || value.Contains('\n') || value.Contains('\r'))
        {
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
        return value;
    }

    /// <summary>
    /// Null and DBNull both become empty text, so CSV cannot tell null from an empty string. Dates
    /// use the round-trip "o" format, binary becomes Base64, and numbers use the invariant culture,
    /// so the decimal separator is always ".".
    /// </summary>
    static string ToText(object value) => value switch
    {
        null or DBNull => string.Empty,
        DateTime d => d.ToString("o", CultureInfo.InvariantCulture),
        byte[] bytes => Convert.ToBase64String(bytes),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString()
    };

    string ToJson(DataTable table)
    {
        var array = new JArray();
        foreach (DataRow row in table.Rows)
        {
            var item = new JObject();
            foreach (DataColumn column in table.Columns)
            {
                var value = row[column];
                // DBNull becomes a JSON null, and other values are serialized by Json.NET's
                // defaults. A repeated column name overwrites the earlier key in the same object.
                item[column.ColumnName] = value is DBNull ? JValue.CreateNull() : JToken.FromObject(value);
            }
            array.Add(item);
        }
        // PrettyPrintJSON chooses indented or single-line output.
        return array.ToString(PrettyPrintJSON ? Formatting.Indented : Formatting.None);
    }

    #endregion
}
