/*
 * Result types for a photo operation: a success flag, session id and message, plus output files
 * carrying path, name, content type, size and raw bytes.
 */
using System.Collections.Generic;
using System.IO.Compression;
using System.Net.Http;
using System.Text.Json;
using dalnefen.ScorpioPlayer.Core;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI.Services;

public class PhotoOpsResult
{
    public bool Success { get; set; }
    public string SessionId { get; set; }
    /// <summary>
    /// Starts empty, so callers can add files without a null check.
    /// </summary>
    public List<PhotoOpsOutputFile> OutputFiles { get; set; } = new();
    public string Message { get; set; }
}

public class PhotoOpsOutputFile
{
    public string FilePath { get; set; }
    public string FileName { get; set; }
    public string ContentType { get; set; }
    public int Size { get; set; }
    public byte[] Bytes { get; set; }
}
