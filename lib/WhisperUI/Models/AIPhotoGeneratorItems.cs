using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.UI.Xaml.Media.Imaging;

namespace WhisperUI;

/// <summary>
/// A style button of the AI Photo Generator; <see cref="PromptModifier"/> is added to the prompt when it is selected.
/// </summary>
public class StylePresetItem : INotifyPropertyChanged
{
    bool _isSelected;

    public event PropertyChangedEventHandler PropertyChanged;

    public string Key { get; set; }

    public string DisplayName { get; set; }

    /// <summary>
    /// Segoe Fluent Icons glyph.
    /// </summary>
    public string Glyph { get; set; }

    public string PromptModifier { get; set; }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (_isSelected != value)
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
    }
}

/// <summary>
/// A generated image kept in the AI Photo Generator history (newest first, <see cref="Index"/> is its position).
/// </summary>
public class ImageHistoryItem : INotifyPropertyChanged
{
    int _index;

    public event PropertyChangedEventHandler PropertyChanged;

    public int Index
    {
        get => _index;
        set
        {
            if (_index != value)
            {
                _index = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Index)));
            }
        }
    }

    public BitmapImage Thumbnail { get; set; }

    public byte[] ImageBytes { get; set; }

    public string Prompt { get; set; }
}
