/*
 * Plain holder pairing message text with a TimeSpan.
 */
using System;

namespace WhisperUI;

public class TimedMessage
{
    public string Message { get; set; }
    public TimeSpan Time { get; set; }
}
