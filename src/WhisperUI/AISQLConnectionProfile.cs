/*
 * Holds one database connection's settings as a plain object that JSON can store and read back.
 */
using System.Text.Json.Serialization;
using WhisperUI.Services.DatabaseProviders;

namespace WhisperUI;

public class AISQLConnectionProfile
{
    public string Name { get; set; }
    public string ServerAddress { get; set; }
    public string ServerPort { get; set; }
    public string DatabaseName { get; set; }
    public int AuthTypeIndex { get; set; }
    public string Username { get; set; }
    public DatabaseType DatabaseType { get; set; }

    /// <summary>
    /// JsonIgnore keeps the password out of serialized JSON, so a profile read back from JSON has a
    /// null Password.
    /// </summary>
    [JsonIgnore] public string Password { get; set; }
}
