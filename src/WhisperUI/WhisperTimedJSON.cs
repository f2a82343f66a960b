/*
 * Holds a timed transcript: its detected language and an ordered array of segments, each with a
 * start time, an end time and text.
 */
using System;
using System.Text.Json;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Resources;
using Windows.Storage;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using dalnefen.Toolkit;

namespace WhisperUI;

public class WhisperTimedJSON
{
    public Segment[] Segments { get; set; }
    public string Language { get; set; }


    public class Segment
    {
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public string Text { get; set; }
    }
}
