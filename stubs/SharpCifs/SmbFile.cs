// Stand-in for the SharpCifs.Std SMB client library (not served here): an SMB file addressed by smb://host/share/path.
// Files are read through the operating system's own SMB client (UNC path \\host\share\path, works on Windows);
// no SMB protocol code of its own, so without an OS SMB client the calls fail with IOException.
using System;
using System.IO;
using System.Linq;

namespace SharpCifs.Smb
{
    /// <summary>Credentials for an SMB share (domain may be null).</summary>
    public class NtlmPasswordAuthentication
    {
        public NtlmPasswordAuthentication(string domain, string username, string password)
        {
            Domain = domain;
            Username = username;
            Password = password;
        }

        public string Domain { get; }
        public string Username { get; }
        public string Password { get; }
    }

    public class SmbFile
    {
        public SmbFile(string url, NtlmPasswordAuthentication auth = null)
        {
            if (string.IsNullOrWhiteSpace(url)) throw new ArgumentNullException(nameof(url));
            Url = url;
            Auth = auth;
        }

        public string Url { get; }
        public NtlmPasswordAuthentication Auth { get; }

        /// <summary>\\host\share\path of the smb:// url.</summary>
        public string UncPath
        {
            get
            {
                var u = new Uri(Url);
                return @"\\" + u.Host + Uri.UnescapeDataString(u.AbsolutePath).Replace('/', '\\').TrimEnd('\\');
            }
        }

        /// <summary>Last segment of the url (directories end with '/').</summary>
        public string GetName()
        {
            var trimmed = Url.TrimEnd('/');
            var name = Uri.UnescapeDataString(trimmed.Substring(trimmed.LastIndexOf('/') + 1));
            return Url.EndsWith("/") ? name + "/" : name;
        }

        public bool IsDirectory() => Url.EndsWith("/") || Directory.Exists(UncPath);

        public long Length() => File.Exists(UncPath) ? new FileInfo(UncPath).Length : 0;

        public SmbFile[] ListFiles()
        {
            var dir = new DirectoryInfo(UncPath);
            var baseUrl = Url.EndsWith("/") ? Url : Url + "/";
            return dir.EnumerateFileSystemInfos()
                .Select(i => new SmbFile(baseUrl + Uri.EscapeDataString(i.Name) + (i is DirectoryInfo ? "/" : ""), Auth))
                .ToArray();
        }

        public Stream GetInputStream() => new FileStream(UncPath, FileMode.Open, FileAccess.Read, FileShare.Read, 81920, true);
    }
}
