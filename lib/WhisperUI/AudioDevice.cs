using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using dalnefen.Toolkit14;
using Newtonsoft.Json;

namespace WhisperUI;

/// <summary>
/// An audio input shown as a tile in the dictation / subtitle pages: a capture device, the "pick a file" entry
/// (<see cref="IsFile"/>, <see cref="Id"/> becomes the picked path) or the "go to editor" action holding the transcripts.
/// Capture devices also come as JSON from the whisper API (/api/whisper/ffmpeg/listdevicesdshow).
/// </summary>
public class AudioDevice : INotifyPropertyChanged
{
    string _id;
    string _name;
    string _description;
    bool _isFile;

    public AudioDevice()
    {
        ClickCommand = new SimpleCommand(_ => Clicked?.Invoke(this, EventArgs.Empty));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raised when the tile is clicked (<see cref="ClickCommand"/>).
    /// </summary>
    public event EventHandler Clicked;

    /// <summary>
    /// Device name as ffmpeg / the capture API knows it, or the path of the picked file.
    /// </summary>
    public string Id { get => _id; set => Set(ref _id, value); }

    public string Name { get => _name; set => Set(ref _name, value); }

    public string Description { get => _description; set => Set(ref _description, value); }

    public bool IsFile { get => _isFile; set => Set(ref _isFile, value); }

    /// <summary>
    /// Transcripts made from this input, handed to the editor.
    /// </summary>
    public TypedTranscript[] TypedTranscripts { get; set; }

    [JsonIgnore]
    public SimpleCommand ClickCommand { get; }

    /// <summary>
    /// Refreshes everything bound to this device (after <see cref="Id"/> changed to a picked file, or when it is selected).
    /// </summary>
    public void Update()
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
    }

    void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (Equals(field, value))
        {
            return;
        }
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
