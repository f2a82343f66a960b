using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace dalnefen.ScorpioPlayer.Core
{
    /// <summary>Requests of the Scorpio streaming (LAN file server) protocol; a request code of 0 ends the session.</summary>
    public enum SocketAction
    {
        None = 0,
        Get_Videos_Info = 1,
        Set_First_Video_File = 2,
        Get_First_Video_FileLength = 3,
        Get_First_Video_File_Bytes_4_32 = 4,
        Get_Video_File_Bytes_4_32 = 5,
        Set_Video_File_Position = 6,
        Get_Subtitles = 7,
        Get_Folders_Info = 8,
        Get_Folders_Info2 = 9,
        Get_Files_Info = 10,
        Get_Target_Path_Info = 11,
    }

    /// <summary>A TcpListener that tells whether it is listening.</summary>
    public class ActiveTcpListener : TcpListener
    {
        public ActiveTcpListener(IPAddress localaddr, int port) : base(localaddr, port) { }
        public ActiveTcpListener(IPEndPoint localEP) : base(localEP) { }

        public bool IsActive => Active;
    }

    /// <summary>Reads the protocol's values; strings are a 32-bit byte count followed by UTF-8 bytes.</summary>
    public class BinaryReader2 : BinaryReader
    {
        public BinaryReader2(Stream input) : base(input, Encoding.UTF8, true) { }

        /// <summary>Reads a length-prefixed UTF-8 string and adds the bytes read to <paramref name="bytesIn"/>.</summary>
        public string ReadString(ref int bytesIn)
        {
            var length = ReadInt32();
            var bytes = ReadBytes(length);
            if (bytes.Length != length) throw new EndOfStreamException();
            bytesIn += 4 + length;
            return Encoding.UTF8.GetString(bytes);
        }
    }

    /// <summary>Writes the protocol's values; strings are a 32-bit byte count followed by UTF-8 bytes.</summary>
    public class BinaryWriter2 : BinaryWriter
    {
        public BinaryWriter2(Stream output) : base(output, Encoding.UTF8, true) { }

        /// <summary>Writes a length-prefixed UTF-8 string and adds the bytes written to <paramref name="bytesOut"/>.</summary>
        public void Write(string value, ref int bytesOut)
        {
            var bytes = Encoding.UTF8.GetBytes(value ?? "");
            Write(bytes.Length);
            Write(bytes);
            bytesOut += 4 + bytes.Length;
        }
    }

    /// <summary>A file the streaming server offers.</summary>
    public class ScorpioServerFile
    {
        public string Name { get; set; }
        public string FileType { get; set; }
        public string ContentType { get; set; }
        public string Folder { get; set; }
        public string FullName { get; set; }
    }

    /// <summary>A folder the streaming server offers.</summary>
    public class ScorpioServerFolder
    {
        public string Name { get; set; }
        public string FullName { get; set; }
        public int VideoCount { get; set; }
        public int FolderCount { get; set; }
    }

    /// <summary>What the server answers to Get_Target_Path_Info.</summary>
    public class ScorpioStreamingServerInfo
    {
        public int Version { get; set; }
        public string Platform { get; set; }
    }

    public static class MediaServer
    {
        public static class EX
        {
            /// <summary>The folder's entry, or null when it can't be read or holds neither videos nor sub folders.</summary>
            public static ScorpioServerFolder GetScorpioServerFolder(string path)
            {
                try
                {
                    var di = new DirectoryInfo(path);
                    if (!di.Exists || di.Attributes.HasFlag(FileAttributes.Hidden)) return null;
                    var videos = di.EnumerateFiles().Count(f => Extension.IsVideoType(f.Extension));
                    var folders = di.EnumerateDirectories().Count();
                    if (videos == 0 && folders == 0) return null;
                    return new ScorpioServerFolder { Name = di.Name, FullName = di.FullName, VideoCount = videos, FolderCount = folders };
                }
                catch (Exception ex) when (ex is UnauthorizedAccessException || ex is IOException || ex is System.Security.SecurityException)
                {
                    return null;
                }
            }
        }
    }
}
