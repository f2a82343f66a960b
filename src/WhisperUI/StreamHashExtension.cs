/*
 * Fingerprints a random-access stream cheaply by hashing a few fixed samples instead of the whole
 * content. Streams of 8 KiB or less fall back to a hash of the file name.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using System.Security.Cryptography;
using Windows.Storage.Streams;
using Windows.Security.Cryptography;
using dalnefen.Toolkit;

namespace WhisperUI

{
    public static class StreamHashExtension
    {
        /// <summary>
        /// 异步获取流的hash值
        /// </summary>
        public static async Task<string> GetHashStringAsync(this IRandomAccessStream stream,string filename=null)
        {
            try
            {
                // Small streams are not sampled: the result is the file name's stable hash code as
                // text, or an empty string when there is no name.
                if (stream.Size <= 1024 * 8)
                {
                    if (filename != null)
                    {
                        var search = filename.GetStableHashCode().ToString();
                        return search;
                    }
                    return string.Empty;
                }

                var oldposition = stream.Position;

                using var md5 = MD5.Create();

                // Samples are read in index order: offset 4096, two thirds of the size, one third
                // of the size, then size minus 8192. For a 30000-byte stream that is 4096, 20000,
                // 10000 and 21808. The last block ends 4 KiB before the end.
                var offsets = new ulong[4];
                var strings = new StringBuilder();
                offsets[3] = stream.Size - (1024 * 8);
                offsets[2] = stream.Size / 3;
                offsets[1] = stream.Size / 3 * 2;
                offsets[0] = 1024 * 4;
                for (var index = 0; index < 4; index++)
                {
                    stream.Seek(offsets[index]);
                    var buffer = new Windows.Storage.Streams.Buffer(1024 * 4);
                    var readBuffer = await stream.ReadAsync(buffer, 1024 * 4, InputStreamOptions.None);
                    CryptographicBuffer.CopyToByteArray(readBuffer, out byte[] bytes);
                    // Each 4 KiB block gets its own MD5, so the result is four 32-character hex
                    // digests joined by ";", 131 characters in all.
                    byte[] newhash = md5.ComputeHash(bytes);

                    if (strings.Length != 0)
                        strings.Append(";");
                    for (int i = 0; i < newhash.Length; i++)
                    {
                        strings.Append(newhash[i].ToString("x2"));
                    }
                }

                // Puts the caller's read position back; on an exception the catch below returns an
                // empty string instead.
                stream.Seek(oldposition);
                return strings.ToString();
            }

            catch
            {
                return string.Empty;
            }
        }

    }
}
