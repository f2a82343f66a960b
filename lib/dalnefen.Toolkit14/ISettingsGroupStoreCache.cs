namespace dalnefen.Toolkit14;

/// <summary>A settings group store that also answers from what it has already loaded, without waiting.</summary>
public interface ISettingsGroupStoreCache
{
    /// <summary>
    /// Answers only from memory and must not block or start a load.
    /// </summary>
    SetttingsGroup[] GetGroups();
}
