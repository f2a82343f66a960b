/*
 * Polls a directory tree on a timer and raises FileChanged when the set of file paths under it
 * differs from the last poll. The constructor starts a timer that first fires after three seconds
 * and then every intervalSecond seconds. Each tick walks the tree with GetFiles, joins the paths
 * with commas and compares a stable hash of that string to _currentHash. Only paths enter the
 * hash, so added, deleted and renamed files register, but writes inside an existing file do not.
 */
using dalnefen.Toolkit14;

public class FileMonitor : IDisposable
{
    public event EventHandler<EventArgs>? FileChanged;

    private System.Threading.Timer? Timer;
    private string? _currentHash;
    public FileMonitor(string path, int intervalSecond = 30)
    {
        this.Timer = new System.Threading.Timer(state =>
        {
            // Any exception in a tick is swallowed, so _currentHash stays as it was and the timer
            // keeps firing.
            try
            {
                var files = this.GetFiles(path);
                var fsHash = string.Join(",", files).GetStringStableHashCode().ToString();  // joins all file paths into a single string and hashes it
                if (fsHash != _currentHash)
                {
                    // The event is raised only when a previous hash is held, as judged by
                    // IsNotEmptyItems; otherwise the new hash is just stored as the baseline.
                    if (_currentHash.IsNotEmptyItems())
                    {
                        _currentHash = fsHash;
                        FileChanged?.Invoke(this, EventArgs.Empty);
                    }                    
                    else                    
                        _currentHash = fsHash;
                     
                }
            }
            catch (Exception)
            {


            }
        }, null, TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(intervalSecond));
    }

    public void Dispose()
    {
        try
        {
            this.Timer?.Dispose();
        }
        catch (Exception)
        {
        }

    }
    /// <summary>
    /// Walks the tree breadth-first with a queue and yields paths lazily, one directory at a time.
    /// If a directory's subdirectories or files can't be listed, the exception goes to standard
    /// error and that part is skipped instead of ending the walk.
    /// </summary>
    public IEnumerable<string> GetFiles(string path)
    {
        Queue<string> queue = new Queue<string>();
        queue.Enqueue(path);
        while (queue.Count > 0)
        {
            path = queue.Dequeue();
            try
            {
                foreach (string subDir in Directory.GetDirectories(path))
                {
                    queue.Enqueue(subDir);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }

            string[]? files = null;
            try
            {
                files = Directory.GetFiles(path);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
            if (files != null)
            {
                for (int i = 0; i < files.Length; i++)
                {
                    yield return files[i];
                }
            }
        }
    }
}
