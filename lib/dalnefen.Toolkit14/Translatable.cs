using System.Collections.Concurrent;

namespace dalnefen.Toolkit14;

/// <summary>A text with a translation key and its default (English) text.</summary>
public interface ITranslatable
{
    string Key { get; }
    string DisplayName { get; }
}
