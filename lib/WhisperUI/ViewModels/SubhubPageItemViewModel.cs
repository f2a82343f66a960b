using System;
using System.IO;
using System.Linq;
using System.Threading;
using dalnefen.Toolkit14;
using dalnefen.ScorpioPlayer.Core;
using Microsoft.UI.Xaml;

namespace WhisperUI.Apps.Downloader;

/// <summary>
/// One subtitle found by the subtitle downloader (SubhubPageViewModel) for the query / the picked video.
/// </summary>
public class SubhubPageItemViewModel : ViewModelBase
{
    string _title;

    /// <summary>
    /// Identifies the row (SubhubPageViewModel.Delete).
    /// </summary>
    public string SessionID { get; set; } = Guid.NewGuid().ToString();

    public SubtitleSelection SubtitleSelectionItem { get; set; }

    /// <summary>
    /// Cancels the work of all rows of one search.
    /// </summary>
    public CancellationTokenSource CancellationToken { get; set; }

    public IDeviceInfoProvider DeviceInfoProvider { get; set; }

    /// <summary>
    /// XamlRoot for dialogs.
    /// </summary>
    public XamlRoot Source { get; set; }

    public string Title
    {
        get => _title;
        set => Set(ref _title, value);
    }

    /// <summary>
    /// The video the subtitle is for (the subtitle is saved beside it).
    /// </summary>
    public string SelectedVideoFilePath { get; set; }

    /// <summary>
    /// <paramref name="name"/> with the characters that may not appear in a file name replaced by "_".
    /// </summary>
    public static string GetValidFileName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return "_";
        }
        var invalid = Path.GetInvalidFileNameChars();
        var cleaned = new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray()).Trim();
        return cleaned.Length == 0 ? "_" : cleaned;
    }
}
