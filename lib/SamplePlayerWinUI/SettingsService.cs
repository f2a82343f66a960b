using Microsoft.UI.Xaml.Controls;
using Newtonsoft.Json;

namespace SamplePlayerWinUI;

/// <summary>Reads settings objects, each kept in its own JSON file.</summary>
public interface ISettingsService
{
    /// <summary>The settings stored for <typeparamref name="T"/>; a new default object when nothing is stored.</summary>
    T GetFile<T>() where T : new();
}

/// <summary>Stable Diffusion settings; <see cref="Grid"/> is the panel showing them, when one was built.</summary>
public class SdSetttingsGroup
{
    [JsonIgnore]
    public Grid Grid { get; set; }
}
