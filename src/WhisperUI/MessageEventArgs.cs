/*
 * Event data that carries a text message and the source it came from.
 */
using System;

namespace WhisperUI
{
    public class MessageEventArgs:EventArgs
    {
        public string Source { get; set; }
        public string Message { get; set; }
    }
}
