using System.IO;

namespace TagLib
{
    /// <summary>Lets TagLib read (and, when the stream is writable, save) tags of an already opened stream.</summary>
    public class StreamFileAbstraction : File.IFileAbstraction
    {
        public StreamFileAbstraction(string name, Stream readStream, Stream writeStream)
        {
            Name = name;
            ReadStream = readStream;
            WriteStream = writeStream ?? (readStream != null && readStream.CanWrite ? readStream : null);
        }

        public string Name { get; }
        public Stream ReadStream { get; }
        public Stream WriteStream { get; }

        /// <summary>The streams belong to the caller, who disposes them.</summary>
        public void CloseStream(Stream stream)
        {
            stream?.Flush();
        }
    }
}
