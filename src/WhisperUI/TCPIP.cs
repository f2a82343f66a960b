/*
 * Runs a TCP file server that lets a client browse media files below BasePath, pick one, read it
 * in sized chunks and fetch matching subtitle files. Start opens the listener and starts a
 * one-second timer that turns the shared byte counters into rate text. It then accepts clients in
 * a loop and serves each one on its own task. Each session reads an Int32 action code, handles it
 * and repeats until it reads 0. The file chosen by Set_First_Video_File is per-session state, and
 * the length, position and byte-read actions depend on it. Stop and the exception handlers close
 * the listener and clear IsRunning.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SCORPIOXINC.Toolkit.Std;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading.Tasks;
using static System.Math;
using Task = System.Threading.Tasks.Task;
using Timer = System.Threading.Timer;

namespace WhisperUI
{
    public class TCPIP : ViewModelBase
    {
        /// <summary>
        /// Fires once a second while running, and is null after Stop.
        /// </summary>
        private Timer timer;
        bool _running;
        /// <summary>
        /// Listener for the current run, kept as a field so that Stop and the catch blocks can
        /// close it.
        /// </summary>
        dalnefen.ScorpioPlayer.Core.ActiveTcpListener server;

        /// <summary>
        /// Stops and closes the listener socket, disposes the rate timer and clears IsRunning.
        /// Sessions that are already connected check server.IsActive before each action and end at
        /// their next request.
        /// </summary>
        public void Stop()
        {
            server?.Stop();
            server?.Server.Close();
            server?.Server.Dispose();

            timer?.Dispose();
            timer = null;
            IsRunning = false;
        }

        /// <summary>
        /// Root directory that listings and name lookups are resolved against, and that
        /// IsUnderBasePath compares full paths with. It must be set before clients send requests
        /// that use it.
        /// </summary>
        public string BasePath { get; set; }
        public string BytesOutPerSecText { get; set; }
        public string BytesInPerSecText { get; set; }
        /// <summary>
        /// Returns this same instance; the session lambdas read BasePath through it.
        /// </summary>
        public TCPIP ViewModel { get => this; }

        public bool IsRunning { get => _running; set => Set("IsRunning", ref _running, value); }

        /// <summary>
        /// Because this is async void, control returns to the caller at the first await. Failures
        /// are handled by the catch blocks below rather than passed back to the caller.
        /// </summary>
        public async void Start(IPAddress localAddr, int port)
        {
            try
            {
                server = new dalnefen.ScorpioPlayer.Core.ActiveTcpListener(localAddr, port);
                server.Start();
                // These counters are shared by the timer callback and every session task. Sessions
                // add the bytes they send or receive, and the timer reads and zeroes them each
                // second.
                var bytesOut = 0;
                var bytesIn = 0;
                timer = new Timer(async _ =>
                {
                    #region KBPerSec

                    // Scales to MB/s above 1024 kB and resets the counter either way. For example,
                    // 2,097,152 bytes gives 2048 kB, so the text is "2.0 MB/s", while 512,000
                    // bytes gives "500.0 kB/s".
                    if ((bytesOut / 1024d) is var outKB && outKB > 1024d)
                    {
                        BytesOutPerSecText = $"{(bytesOut / 1024d / 1024d).ToString("0.0")} MB/s";
                        bytesOut = 0;
                    }
                    else
                    {
                        BytesOutPerSecText = $"{(bytesOut / 1024d).ToString("0.0")} kB/s";
                        bytesOut = 0;
                    }

                    // The same scaling and reset are applied to received bytes.
                    if ((bytesIn / 1024d) is var inKB && inKB > 1024d)
                    {
                        BytesInPerSecText = $"{(bytesIn / 1024d / 1024d).ToString("0.0")} MB/s";
                        bytesIn = 0;
                    }
                    else
                    {
                        BytesInPerSecText = $"{(bytesIn / 1024d).ToString("0.0")} kB/s";
                        bytesIn = 0;
                    }

                    #endregion
                }, null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));

                WriteLine($"waiting for connection...");
                IsRunning = true;
                while (true)
                {
                    // Each accepted client is served on a thread-pool task that is not awaited, so
                    // the loop goes straight back to accepting.
                    TcpClient client = await server.AcceptTcpClientAsync();

                    _ = Task.Run(() =>
                    {
                        WriteLine($"session #{Task.CurrentId} connected.");

                        // The reader, the writer and the open file belong to this session alone.
                        NetworkStream stream = client.GetStream();
                        var reader = new dalnefen.ScorpioPlayer.Core.BinaryReader2(stream);
                        var writer = new dalnefen.ScorpioPlayer.Core.BinaryWriter2(stream);
                        FileStream fs = null;
                        BinaryReader fileReader = null;
                        try
                        {
                        var pr = 0;
                        // Every request starts with an Int32 action code, and a code of 0 ends the
                        // session normally.
                        while ((pr = reader.ReadInt32()) != 0)
                        {
                            var action = (dalnefen.ScorpioPlayer.Core.SocketAction)pr; // use client.Available may be inaccurate
                            // This is checked before each action so that a stopped server ends the
                            // session. The exception leaves through the finally block below, which
                            // releases the file and the client.
                            if (server.IsActive == false) throw new ObjectDisposedException("server stopped.");
                            switch (action)
                            {
                                // file related
                                case dalnefen.ScorpioPlayer.Core.SocketAction.Get_First_Video_FileLength:
                                    // Needs a file opened by Set_First_Video_File earlier in the
                                    // same session. The length is sent as an 8-byte unsigned value
                                    // and counted as 8 bytes.
                                    writer.Write((UInt64)fs.Length);
                                    bytesOut += 8;
                                    writer.Flush();
                                    break;
                                case dalnefen.ScorpioPlayer.Core.SocketAction.Get_First_Video_File_Bytes_4_32:
                                {
                                    // Reads from the file's current position, which earlier reads
                                    // advance and Set_Video_File_Position moves.
                                    var size = reader.ReadUInt32();

                                    fileReader = new BinaryReader(fs);
                                    // readSize is the number of bytes left in the file, capped at
                                    // the requested size.
                                    UInt32 readSize = (UInt32)System.Math.Min(fs.Length - fs.Position, (long)size);
                                    if (size == readSize)
                                    {
                                        var bytes = fileReader.ReadBytes((int)size);
                                        writer.Write(bytes);
                                        bytesOut += bytes.Length;
                                        writer.Flush();
                                    }
                                    else // bytes size be smaller due to eof
                                    {
                                        // Near the end of the file the reply is still padded out
                                        // to size bytes. With a 1000-byte file at position 900 and
                                        // a request of 256, 100 file bytes are followed by 156
                                        // zero bytes, and only the 100 real bytes are counted.
                                        var tempBytes = fileReader.ReadBytes((int)readSize);
                                        var bytes = new byte[size];
                                        tempBytes.CopyTo(bytes, 0);

                                        writer.Write(bytes);
                                        bytesOut += tempBytes.Length;
                                        writer.Flush();
                                    }
                                    break;
                                }
                                case dalnefen.ScorpioPlayer.Core.SocketAction.Get_Video_File_Bytes_4_32:
                                {
                                    // The request carries the chunk size first and then the
                                    // absolute position to seek to, and they must be read in that
                                    // order.
                                    UInt32 size = reader.ReadUInt32();
                                    UInt64 position = reader.ReadUInt64();
                                    fs.Position = (long)position;
                                    fileReader = new BinaryReader(fs);
                                    UInt32 readSize = (uint)System.Math.Min(fs.Length - fs.Position, (long)size);
                                    if (size == readSize)
                                    {
                                        var bytes = fileReader.ReadBytes((int)size);
                                        writer.Write(bytes);
                                        bytesOut += bytes.Length;
                                        writer.Flush();
                                    }
                                    else // bytes size be smaller due to eof
                                    {
                                        var tempBytes = fileReader.ReadBytes((int)readSize);
                                        var bytes = new byte[size];
                                        tempBytes.CopyTo(bytes, 0);

                                        writer.Write(bytes);
                                        bytesOut += tempBytes.Length;
                                        writer.Flush();
                                    }
                                    break;
                                }
                                case dalnefen.ScorpioPlayer.Core.SocketAction.Set_Video_File_Position:
                                {
                                    // Only moves the file position; nothing is sent back.
                                    UInt64 position = reader.ReadUInt64();
                                    fs.Position = (long)position;
                                    break;
                                }

                                case dalnefen.ScorpioPlayer.Core.SocketAction.Get_Videos_Info:
                                {
                                    // Lists only the files directly in BasePath, as JSON with
                                    // name, extension and content type, and without a folder or
                                    // full path.
                                    var data = JsonConvert.SerializeObject(Directory.GetFiles(ViewModel.BasePath).Select(c => new FileInfo(c)).Select(c => new dalnefen.ScorpioPlayer.Core.ScorpioServerFile
                                    {
                                        Name = c.Name,
                                        FileType = c.Extension,
                                        ContentType = c.Extension.GetContentType()
                                    }));

                                    writer.Write(data, ref bytesOut);
                                    writer.Flush();

                                    break;
                                }
                                case dalnefen.ScorpioPlayer.Core.SocketAction.Set_First_Video_File:
                                {
                                    // Closes the file from any earlier selection, so a session
                                    // holds at most one open file.
                                    if (fs is not null)
                                    {
                                        fs.Dispose();
                                        fs = null;
                                    }

                                    // The request is a JSON ScorpioServerFile. A FullName must
                                    // resolve inside BasePath, or an UnauthorizedAccessException
                                    // ends the session. Otherwise Folder names a subfolder of
                                    // BasePath and Name a file inside it, or, with no Folder, Name
                                    // is looked up among BasePath's own files. If nothing matches,
                                    // First throws and the session ends.
                                    var json = reader.ReadString(ref bytesIn);
                                    var sf = JsonConvert.DeserializeObject<dalnefen.ScorpioPlayer.Core.ScorpioServerFile>(json);

                                    // fp use full path 
                                    if (sf.FullName is not null) fs = IsUnderBasePath(sf.FullName) ? new FileInfo(sf.FullName).OpenRead() : throw new UnauthorizedAccessException(sf.FullName);
                                    else if (string.IsNullOrEmpty(sf.Folder) == false) fs = Directory.GetDirectories(ViewModel.BasePath).Select(c => new DirectoryInfo(c)).First(c => c.Name == sf.Folder).GetFiles().First(c => c.Name == sf.Name).OpenRead();
                                    else fs = Directory.GetFiles(ViewModel.BasePath).Select(c => new FileInfo(c)).First(c => c.Name == sf.Name).OpenRead();

                                    break;
                                }
                                case dalnefen.ScorpioPlayer.Core.SocketAction.Get_Subtitles:
                                {
                                    // Matches files in the video's directory whose names contain
                                    // the video name with its extension removed and whose
                                    // extension counts as a subtitle type. For example,
                                    // "movie.mp4" with FileType ".mp4" becomes "movie", which
                                    // matches "movie.en.srt". A FullName outside BasePath yields
                                    // no files.
                                    var template = reader.ReadString(ref bytesIn);
                                    var sf = JsonConvert.DeserializeObject<dalnefen.ScorpioPlayer.Core.ScorpioServerFile>(template);
                                    IEnumerable<FileInfo> result = default;
                                    if (sf.FullName is not null) result = IsUnderBasePath(sf.FullName) ? new FileInfo(sf.FullName).Directory.GetFiles().Where(c => c.Name.Contains(sf.Name.Replace(sf.FileType, string.Empty))).Where(c => c.Extension.IsSubtitleType()) : Enumerable.Empty<FileInfo>();
                                    else if (string.IsNullOrEmpty(sf.Folder) == false) result = Directory.GetDirectories(ViewModel.BasePath).Select(c => new DirectoryInfo(c)).First(c => c.Name == sf.Folder).GetFiles().Where(c => c.Name.Contains(sf.Name.Replace(sf.FileType, string.Empty))).Where(c => c.Extension.IsSubtitleType());
                                    else result = Directory.GetFiles(ViewModel.BasePath).Select(c => new FileInfo(c)).Where(c => c.Name.Contains(sf.Name.Replace(sf.FileType, string.Empty))).Where(c => c.Extension.IsSubtitleType());

                                    // Each matching subtitle file is read whole and sent
                                    // Base64-encoded with its name, all in a single JSON reply.
                                    var paths = new List<SubtitlePackage>();

                                    foreach (var item in result) paths.Add(new SubtitlePackage { Base64 = Convert.ToBase64String(File.ReadAllBytes(item.FullName)), Name = item.Name });
                                    var data = JsonConvert.SerializeObject(paths);

                                    writer.Write(data, ref bytesOut);
                                    writer.Flush();

                                    break;
                                }

                                case dalnefen.ScorpioPlayer.Core.SocketAction.Get_Folders_Info:
                                {
                                    // Each subfolder of BasePath is mapped by
                                    // GetScorpioServerFolder, and folders that map to null are
                                    // left out.
                                    var data = JsonConvert.SerializeObject(Directory.GetDirectories(ViewModel.BasePath).Select(c => dalnefen.ScorpioPlayer.Core.MediaServer.EX.GetScorpioServerFolder(c)).Where(c => c is not null));
                                    writer.Write(data, ref bytesOut);
                                    writer.Flush();
                                    break;
                                }
                                case dalnefen.ScorpioPlayer.Core.SocketAction.Get_Folders_Info2:
                                {
                                    var folderName = reader.ReadString(ref bytesIn);
                                    // A folder outside BasePath gets an empty JSON array rather
                                    // than an error.
                                    var data = JsonConvert.SerializeObject((IsUnderBasePath(folderName) ? Directory.GetDirectories(folderName) : Array.Empty<string>()).Select(c => dalnefen.ScorpioPlayer.Core.MediaServer.EX.GetScorpioServerFolder(c)).Where(c => c is not null));
                                    writer.Write(data, ref bytesOut);
                                    writer.Flush();
                                    break;
                                }

                                case dalnefen.ScorpioPlayer.Core.SocketAction.Get_Files_Info:
                                {
                                    var str = reader.ReadString(ref bytesIn);
                                    // str is either the full path of an existing folder inside
                                    // BasePath, which is listed directly, or else the name of a
                                    // subfolder directly under BasePath. A name with no match
                                    // makes First throw and ends the session.
                                    if (Directory.Exists(str) && IsUnderBasePath(str)) // str is parent full fold name
                                    {
                                        var folderName = new DirectoryInfo(str);
                                        var data = JsonConvert.SerializeObject(Directory.GetFiles(str).Select(c => new FileInfo(c)).Select(c => new dalnefen.ScorpioPlayer.Core.ScorpioServerFile
                                        {
                                            Name = c.Name,
                                            ContentType = c.Extension.GetContentType(),
                                            FileType = c.Extension,
                                            Folder = folderName.Name,
                                            FullName = c.FullName
                                        }));
                                        writer.Write(data, ref bytesOut);
                                    }
                                    else
                                    {
                                        var folder = Directory.GetDirectories(ViewModel.BasePath).Select(c => new DirectoryInfo(c)).First(c => c.Name == str);
                                        var data = JsonConvert.SerializeObject(folder.GetFiles().Select(c => new dalnefen.ScorpioPlayer.Core.ScorpioServerFile
                                        {
                                            Name = c.Name,
                                            ContentType = c.Extension.GetContentType(),
                                            FileType = c.Extension,
                                            Folder = folder.Name,
                                            FullName = c.FullName
                                        }));
                                        writer.Write(data, ref bytesOut);
                                    }
                                    break;
                                }
                                case dalnefen.ScorpioPlayer.Core.SocketAction.Get_Target_Path_Info:
                                {
                                    // Sends a fixed server description, version 3 on the Windows
                                    // desktop platform; no request data is read for this action.
                                    writer.Write(JsonConvert.SerializeObject(new dalnefen.ScorpioPlayer.Core.ScorpioStreamingServerInfo { Version = 3, Platform = "Windows_Desktop" }), ref bytesOut);
                                    writer.Flush();
                                    break;
                                }
                            }
                        }
                        // Reached only when the client sends 0; any exception skips this message.
                        WriteLine($"session #{Task.CurrentId} disconnected.");
                        }
                        finally
                        {
                            // Runs on every exit path, closing the selected file and the
                            // connection.
                            fs?.Dispose();
                            client.Dispose();
                        }
                    });
                }
            }
            catch (SocketException ex)
            {
                // This case is shown in a message box, and the method returns without touching the
                // listener or IsRunning.
                if (ex.ErrorCode == 10048) // address already being used
                {
                    IoCContainer.Instancce.GetInstance<IMessageBox>().Show(ex.Message);
                    return;
                }

                // Other socket errors are only logged; the listener, the timer and IsRunning are
                // left as they are.
                WriteLine($"SocketException: {ex.Message}");
            }

            catch (ObjectDisposedException)
            {
                // Reached when the listener is disposed, as after Stop. The listener is closed,
                // IsRunning is cleared and only a log line is written.
                server?.Stop();
                server?.Server.Close();
                server?.Server.Dispose();
                WriteLine($"server #{Task.CurrentId} stopped.");
                IsRunning = false;
            }
            catch (Exception ee)
            {
                // Any other failure is shown to the user, then the listener is closed and
                // IsRunning is cleared.
                IoCContainer.Instancce.GetInstance<IMessageBox>().Show(ee.Message);
                server?.Stop();
                server?.Server.Close();
                server?.Server.Dispose();
                WriteLine($"server #{Task.CurrentId} stopped.");
                IsRunning = false;
            }
        }

        /// <summary>
        /// Log lines go through the IMessageHub taken from the container, tagged with this type's
        /// full name as their source.
        /// </summary>
        private void WriteLine(string v) => IoCContainer.Instancce.GetInstance<IMessageHub>().WriteLine(GetType().FullName, v);

        /// <summary>
        /// Both paths are made absolute and given exactly one trailing separator, so a sibling
        /// folder that shares a prefix does not match. For example, with root "C:\media\", the path
        /// "C:\media2\a.mp4" becomes "C:\media2\a.mp4\" and fails, while BasePath itself passes.
        /// The comparison ignores case. BasePath must be set, because it is resolved on every call.
        /// </summary>
        private bool IsUnderBasePath(string path)
        {
            var root = Path.GetFullPath(BasePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
