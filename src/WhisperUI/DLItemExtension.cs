/*
 * Humanizer-based formatters that turn a byte count held in a double into readable text, either as
 * a size or as a per-second rate, with at most two decimals from "#.##". The nullable overloads
 * treat null as 0 bytes.
 */
using Humanizer;
using Humanizer.Bytes;

using System;

namespace WhisperUI;


public static class DLItemExtension
{
    public static string PerSec(this double size) => ByteSize.FromBytes(size).Per(TimeSpan.FromSeconds(1)).Humanize("#.##");
    public static string PerSec(this double? size) => ByteSize.FromBytes((size ?? 0d)).Per(TimeSpan.FromSeconds(1)).Humanize("#.##");
    public static string ByteSizeString(this double size) => ByteSize.FromBytes(size).Humanize("#.##");
    public static string ByteSizeString(this double? size) => ByteSize.FromBytes((size ?? 0)).Humanize("#.##");
}
