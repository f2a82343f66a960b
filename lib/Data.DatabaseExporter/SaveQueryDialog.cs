/*
 * A ContentDialog built entirely in code: a name box, a description box and a status line. On Save
 * it writes QueryContent to PostgreSQL through Npgsql, using the connection string passed to the
 * constructor. The caller sets QueryContent, and may set Description, before showing the dialog. A
 * blank name or any database error is shown in the status line, and the dialog stays open so the
 * user can correct it and save again.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Npgsql;

namespace Data.DatabaseExporter;

/// <summary>
/// Dialog that saves the current SQL with a name and description into the "saved_queries" table of the database
/// (created when missing).
/// </summary>
public sealed partial class SaveQueryDialog : ContentDialog
{
    private readonly string _connectionString;
    private readonly TextBox _name = new() { Header = "Name" };
    private readonly TextBox _description = new() { Header = "Description", AcceptsReturn = true, TextWrapping = TextWrapping.Wrap };
    private readonly TextBlock _status = new() { TextWrapping = TextWrapping.Wrap };

    public SaveQueryDialog(string connectionString)
    {
        _connectionString = connectionString;
        Title = "Save query";
        PrimaryButtonText = "Save";
        CloseButtonText = "Cancel";
        DefaultButton = ContentDialogButton.Primary;
        Content = new StackPanel { Spacing = 8, Children = { _name, _description, _status } };
        PrimaryButtonClick += OnSave;
    }

    /// <summary>The SQL to save.</summary>
    public string QueryContent { get; set; }

    /// <summary>What the query does (prefilled into the description box).</summary>
    public string Description
    {
        get => _description.Text;
        set => _description.Text = value ?? string.Empty;
    }

    private async void OnSave(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // The deferral makes the dialog wait for this async handler before it checks args.Cancel.
        // Completing it in finally releases the dialog on every path, including the early return.
        var deferral = args.GetDeferral();
        try
        {
            if (string.IsNullOrWhiteSpace(_name.Text))
            {
                _status.Text = "Please enter a name.";
                // Setting Cancel keeps the dialog open so a name can be typed.
                args.Cancel = true;
                return;
            }
            await using var connection = new NpgsqlConnection(_connectionString);
            await connection.OpenAsync();
            // This statement runs on every save and does nothing when the table already exists.
            // The database fills in id and created_at.
            await using (var create = new NpgsqlCommand(@"CREATE TABLE IF NOT EXISTS saved_queries (
    id SERIAL PRIMARY KEY, name TEXT NOT NULL, description TEXT, query TEXT NOT NULL, created_at TIMESTAMPTZ NOT NULL DEFAULT NOW());", connection))
                await create.ExecuteNonQueryAsync();
            await using var insert = new NpgsqlCommand("INSERT INTO saved_queries (name, description, query) VALUES (@name, @description, @query);", connection);
            // The values are bound as parameters, not spliced into the SQL text. The name is
            // stored trimmed.
            insert.Parameters.AddWithValue("name", _name.Text.Trim());
            insert.Parameters.AddWithValue("description", (object)Description ?? DBNull.Value);
            insert.Parameters.AddWithValue("query", QueryContent ?? string.Empty);
            await insert.ExecuteNonQueryAsync();
        }
        catch (Exception ex)
        {
            // Any failure while opening, creating or inserting is reported in the dialog instead
            // of being thrown out of the async void handler.
            _status.Text = ex.Message;
            args.Cancel = true;
        }
        finally
        {
            deferral.Complete();
        }
    }
}
