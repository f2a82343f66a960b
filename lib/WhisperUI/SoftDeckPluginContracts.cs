using System.ComponentModel;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace WhisperUI;

/// <summary>
/// An editor control of a SoftDeck button; <see cref="Id"/> names its saved json ({Id}.json in the profile folder).
/// </summary>
public interface ISoftDeckPluginItem
{
    string Id { get; set; }
}

/// <summary>
/// A SoftDeck editor that saves its settings; raises PropertyChanged when they change.
/// </summary>
public interface ISoftDeckPluginItemSaver : INotifyPropertyChanged
{
    string Id { get; set; }

    /// <summary>
    /// Button caption.
    /// </summary>
    string Title { get; set; }

    /// <summary>
    /// Returns the json to write for this button at <paramref name="location"/>, or null/empty for nothing to save.
    /// </summary>
    Task<string> SaveAsync(SoftDeckLocation location, SoftDeckPluginItem plugin);
}

/// <summary>
/// A SoftDeck editor that restores its settings from the saved json.
/// </summary>
public interface ISoftDeckPluginItemLoader
{
    string Id { get; set; }

    Task LoadAsync(JObject json, SoftDeckPluginItemHandler handler);
}

/// <summary>
/// A SoftDeck editor whose button does something when pressed.
/// </summary>
public interface ISoftDeckPluginItemExecuter
{
    Task ExecuteAsync();

    /// <summary>
    /// The saved settings (IconPath, ...).
    /// </summary>
    JObject GetPayload();
}
