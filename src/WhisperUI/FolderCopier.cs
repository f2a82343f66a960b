namespace WhisperUI
{
    using System.IO;

    class FolderCopier
    {
        /// <summary>
        /// Copies only the files from the source folder to the destination folder.
        /// </summary>
        /// <param name="source">The path to the source folder.</param>
        /// <param name="destination">The path to the destination folder.</param>
        /// <param name="overwrite">If true, overwrite existing files; otherwise, skip them.</param>
        public static void CopyFolderFiles(string source, string destination, bool overwrite = false)
        {
            // Create the destination folder if it doesn't exist.
            if (!Directory.Exists(destination))
            {
                // The destination is created even when the source is missing, so callers always
                // get the folder.
                Directory.CreateDirectory(destination);
            }

            // Stop if the source folder doesn't exist.
            if (!Directory.Exists(source))
            {
                return;
            }

            // Iterate over each file in the source folder.
            foreach (string sourceFilePath in Directory.GetFiles(source))
            {
                string fileName = Path.GetFileName(sourceFilePath);
                string destFilePath = Path.Combine(destination, fileName);

                // Copy the file if it doesn't exist at the destination or if overwrite is enabled.
                if (!File.Exists(destFilePath) || overwrite)
                {
                    // Always true here because the check above already decided whether an existing
                    // file may be replaced.
                    File.Copy(sourceFilePath, destFilePath, true);
                }
            }
        }
    }
}
