/*
 * Copies a directory tree into a destination, optionally swapping one project name for another in
 * file and folder names and inside files with chosen extensions. CopyDirectory handles one level's
 * files, then calls itself for each subdirectory not in SkipDirs, passing the same config down.
 * When a target file already exists, DirectoryCopierOverwriteConfig decides whether to replace it,
 * checking hash, then size, then plain overwrite.
 */
using dalnefen.Toolkit;

using System.IO;

namespace WhisperUI;

public class DirectoryCopier
{
    public static void CopyDirectory(string sourceDir, string destinationDir, bool recursive, DirectoryCopierConfig config)
    {
        // Get the subdirectories for the specified directory.
        var dir = new DirectoryInfo(sourceDir);
        if (!dir.Exists)
        {
            throw new DirectoryNotFoundException(
                "Source directory not found: " + sourceDir);
        }

        // Subdirectories are listed before the destination is created, so a destination made
        // directly inside the source is not in this list and is not copied into itself.
        var dirs = dir.GetDirectories();
        // If the destination directory doesn't exist, create it.
        Directory.CreateDirectory(destinationDir);

        // Get the files in the directory and copy them to the new location.
        var files = dir.GetFiles();
        foreach (var file in files)
        {
            var tempPath = Path.Combine(destinationDir, file.Name);
            // Example: with SourceProjectName "Demo" and NewProjectName "Acme", Demo.csproj lands
            // as Acme.csproj; every occurrence in the name is replaced.
            if (config.SourceProjectName.IsNotEmptyItems() && config.NewProjectName.IsNotEmptyItems())
            {
                tempPath = Path.Combine(destinationDir, file.Name.Replace(config.SourceProjectName, config.NewProjectName));

            }
            // With no OverwriteConfig every file is copied over any existing target. With one, a
            // missing target is copied, and an existing target is kept unless the first enabled
            // check (MD5, then size, then Overwrite) says to replace it.
            if (config.OverwriteConfig != null)
            {
                var fileInfo = new FileInfo(tempPath);
                if (fileInfo != null && fileInfo.Exists)
                {
                    if (config.OverwriteConfig.CheckMD5)
                    {
                        bool differs;
                        // Both streams are closed before CopyTo, so the target file is no longer
                        // open when it is overwritten.
                        using (var bufferStream1 = File.OpenRead(tempPath))
                        {
                            using (var bufferStream2 = File.OpenRead(file.FullName))
                            {
                                var md5_1 = bufferStream2.GetMD5String();
                                var md5_2 = bufferStream1.GetMD5String();
                                differs = md5_1 != md5_2;
                            }
                        }
                        if (differs)
                        {
                            file.CopyTo(tempPath, true);
                        }
                        // 如果文件已存在,计算文件的 MD5 值
                    }
                    else if (config.OverwriteConfig.CheckSize)
                    {
                        if (file.Length != fileInfo.Length)
                            file.CopyTo(tempPath, true);
                    }
                    else if (config.OverwriteConfig.Overwrite)
                    {
                        file.CopyTo(tempPath, true);
                    }
                }
                else
                {
                    file.CopyTo(tempPath, true);
                }
            }
            else
            {
                file.CopyTo(tempPath, true);
            }

            // The rewrite runs on the destination file whether or not this pass copied it.
            // EditFiles entries need the leading dot, because Path.GetExtension returns values
            // like ".cs", and they are matched case-sensitively.
            if (config.SourceProjectName.IsNotEmptyItems() && config.NewProjectName.IsNotEmptyItems())
            {
                if (config.EditFiles.IsNotEmptyItems())
                {
                    var extensionName = Path.GetExtension(tempPath);
                    if (config.EditFiles.Contains(extensionName))
                    {
                        var content = File.ReadAllText(tempPath);
                        File.WriteAllText(tempPath, content.Replace(config.SourceProjectName, config.NewProjectName));
                    }
                }
            }
        }

        // If copying subdirectories, copy them and their contents to new location.
        if (recursive)
        {
            foreach (var subdir in dirs)
            {
                // SkipDirs holds bare folder names, not paths, so a listed name is skipped at
                // every depth.
                if (config.SkipDirs.IsNotEmptyItems())
                {
                    if (config.SkipDirs.Contains(subdir.Name)) continue;
                }
                var tempPath = Path.Combine(destinationDir, subdir.Name);
                if (config.SourceProjectName.IsNotEmptyItems() && config.NewProjectName.IsNotEmptyItems())
                {
                    tempPath = Path.Combine(destinationDir, subdir.Name.Replace(config.SourceProjectName, config.NewProjectName));

                }
                // The renamed path becomes the child's destination, and recursion always passes
                // true.
                CopyDirectory(subdir.FullName, tempPath, true, config);
            }
        }
    }
    public class DirectoryCopierConfig
    {
        public string[] SkipDirs;
        public string SourceProjectName;
        public string NewProjectName;
        public string[] EditFiles;
        public DirectoryCopierOverwriteConfig OverwriteConfig;
    }
    public class DirectoryCopierOverwriteConfig
    {
        public bool Overwrite { get; set; }
        public bool CheckSize { get; set; }
        public bool CheckMD5 { get; set; }
    }
}
