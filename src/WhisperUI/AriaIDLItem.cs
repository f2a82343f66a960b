/*
 * Adapts AriaNet status records to the app's IDLItem and IDLItemFile interfaces. AriaIDLItem wraps
 * one AriaStatus, and its Files property builds a fresh AriaIDLItemFile wrapper for each status
 * file on every read. Lengths and speeds arrive as strings and are parsed with double.Parse at
 * each read. Pause, start and stop resolve IDownloadManager from the IOC container on each call
 * and pass along the status's TaskId.
 */
using AriaNet.Attributes;
using dalnefen.Toolkit14;
using MoviesFinder;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;

namespace WhisperUI;

public class AriaIDLItemFile : IDLItemFile
{
    private readonly AriaFile ariaFile;

    public AriaIDLItemFile(AriaFile ariaFile)
    {
        this.ariaFile = ariaFile;
    }

    public string Name
    {
        get
        {
            var path = ariaFile.Path;
            // A null or empty path yields an empty name instead of letting FileInfo throw;
            // otherwise only the last path segment is returned.
            if (path != null && path.IsNotEmptyItems())
            {
                return new FileInfo(path).Name;
            }
            return string.Empty;
        }
    }

    public double Progress
    {
        get
        {
            // Percentage complete: CompletedLength "512" over Length "2048" gives 0.25 * 100 = 25.
            // A zero length returns 0, so the division never runs.
            var completedLength = double.Parse(ariaFile.CompletedLength);
            var length = double.Parse(ariaFile.Length);
            if (length == 0) return 0;
            return completedLength / length * 100;
        }
    }

    public double Size
    {
        get
        {
            // Unlike Progress, this falls back to 0 when the length text is null, empty, or
            // AsDouble gives no number.
            if (ariaFile.Length is { } length && length.IsNotEmptyItems())
            {
                if (length.AsDouble() is { } v) return v;
            }
            return 0;
        }
    }

    public string Bits { get => string.Empty; }
}

public class AriaIDLItem : IDLItem, IDLItemFile
{
    /// <summary>
    /// Public and mutable, so the wrapped status can be swapped to refresh every derived property.
    /// </summary>
    public AriaStatus status;

    public AriaIDLItem(AriaStatus status)
    {
        this.status = status;
    }

    public string OverviewStatus => string.Empty;

    public int Count => status.Files?.Count ?? 0;

    public string State => status.Status;

    public string Trackers => string.Empty;

    public string InfoHash => string.Empty;

    /// <summary>
    /// Each read allocates new wrappers, so Name below enumerates and sorts a freshly built array.
    /// </summary>
    public IDLItemFile[] Files => status.Files?.Select(c => new AriaIDLItemFile(c)).ToArray() ?? Array.Empty<IDLItemFile>();

    public (string SavePath, string MetadataPath, string ContainingDirectory) Paths => (string.Empty, string.Empty, string.Empty);

    public (double Seeding, double Leeching) Peers => (0, 0);

    public (double Download, double Upload) Speed => (double.Parse(status.DownloadSpeed), double.Parse(status.UploadSpeed));

    public (double Download, double Upload) CurrentTransferSize => (double.Parse(status.CompletedLength), double.Parse(status.UploadLength));

    public string Name
    {
        get
        {
            if (Files.IsNotEmptyItems())
            {
                // Uses the largest file's name: with files of sizes 10 and 700, the 700 one wins.
                // With no files or an empty name, the TaskId is returned.
                if (Files.OrderByDescending(c => c.Size).FirstOrDefault()?.Name is string n && n.IsNotEmptyItems())
                {
                    return n;
                }
            }
            return status.TaskId;
        }
    }

    public double Progress
    {
        get
        {
            var completedLength = double.Parse(status.CompletedLength);
            var length = double.Parse(status.TotalLength);
            if (length == 0) return 0;
            return completedLength / length * 100;
        }
    }

    public double Size => double.Parse(status.TotalLength);

    public string Bits => status.Bitfield;

    /// <summary>
    /// Resolved from the container on every access, so no manager instance is held by the item.
    /// </summary>
    private IDownloadManager dm => IOC.Container.GetInstance<IDownloadManager>();

    public async Task PauseAsync()
    {
        await dm.PauseAsync(status.TaskId);
    }

    public async Task StartAsync()
    {
        await dm.ContinueAsync(status.TaskId);
    }

    public async Task StopAsync()
    {
        // Stopping removes the task through DeleteAsync rather than only halting it.
        await dm.DeleteAsync(status.TaskId);
    }
}
