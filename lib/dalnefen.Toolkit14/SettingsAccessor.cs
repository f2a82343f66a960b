namespace dalnefen.Toolkit14;

/// <summary>String-keyed access to the app's settings store (used by the settings pages).</summary>
public interface SettingsAccessor
{
    string GetValue(string key);
    string GetValue(string key, string defaultValue);
    void SetValue(string key, string value);
    /// <summary>
    /// defaultValue applies when the key has no stored value.
    /// </summary>
    bool GetBool(string key, bool defaultValue = false);
    int GetInt(string key);
    double GetDouble(string key);
    void ResetAll();
}
