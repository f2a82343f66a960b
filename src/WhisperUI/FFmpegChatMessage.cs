/*
 * Holds the display data for one chat message (text, header, icon, role, timestamp string, brushes
 * and font settings) as plain settable properties with no behavior.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.Mime;
using System.Text.Json;
using System.Text.Json.Serialization;
using Windows.Storage;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Windows.Storage.Streams;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using dalnefen.ScorpioPlayer.Core;
using System.Runtime.CompilerServices;
 
namespace WhisperUI;
public class FFmpegChatMessage
{
    public string Header { get; set; }
    public string Content { get; set; }
    public string Icon { get; set; }
    /// <summary>
    /// These are WinUI XAML brushes, so create them on the UI thread.
    /// </summary>
    public SolidColorBrush IconColor { get; set; }
    public SolidColorBrush ContentColor { get; set; }
    public string Timestamp { get; set; }
    public string Role { get; set; }
    /// <summary>
    /// Font defaults apply unless a caller overrides them: Segoe UI at size 14.
    /// </summary>
    public string FontFamily { get; set; } = "Segoe UI";
    public double FontSize { get; set; } = 14;
}
