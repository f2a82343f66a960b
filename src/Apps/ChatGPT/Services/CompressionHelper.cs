/*
 * GZip helpers that turn a byte array into its compressed form and back, entirely in memory.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.IO;
using System.Linq;

namespace Apps.ChatGPT.Services;

public static class CompressionHelper
{
    public static byte[] Compress(byte[] data)
    {
        using var decompressedStream = new MemoryStream();
        // The inner using must end before ToArray, because disposing the GZip stream writes the
        // final block. ToArray still works on the memory stream after it has been disposed.
        using (var compressionStream = new GZipStream(decompressedStream, CompressionMode.Compress))
        {
            compressionStream.Write(data, 0, data.Length);
            compressionStream.Flush();  // Ensure all data is flushed
        }
        return decompressedStream.ToArray();
    }

    public static byte[] Decompress(byte[] data)
    {
        using var compressedStream = new MemoryStream(data);
        using var decompressionStream = new GZipStream(compressedStream, CompressionMode.Decompress);
        using var resultStream = new MemoryStream();
        decompressionStream.CopyTo(resultStream);
        return resultStream.ToArray();
    }
}
