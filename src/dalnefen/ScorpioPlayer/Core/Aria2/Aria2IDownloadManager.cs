/*
 * Drives an aria2 download service through AriaManager: pause, resume, delete and add-by-URL or
 * torrent calls are forwarded directly, and a one-second timer polls status into three observable
 * lists. InitAsync must run first, because it creates the AriaManager and starts the timer; before
 * that every forwarding method dereferences a null manager. Each tick fetches global speed, then
 * active, stopped and waiting tasks, and reconciles each list with Update, which dispatches adds
 * and removes to the UI thread. A per-host locker keeps ticks from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WhisperUI;
using dalnefen.Toolkit;
using System.Collections.ObjectModel;
using AriaNet.Attributes;
using MonoTorrent;

namespace dalnefen.ScorpioPlayer.Core.Aria2
{ 
    public class Aria2IDownloadManager : IDownloadManager, IDownloadSpeed
    {

        public event EventHandler<string>? Added;

        public event EventHandler<string>? MessageReceived;

        System.Threading.Timer? timer;

        AriaManager? ariaManager;

        public async System.Threading.Tasks.Task PauseAsync(string taskId)
        {
            await ariaManager.PauseTaskAsync(taskId);
        }
        public async System.Threading.Tasks.Task DeleteAsync(string taskId)
        {
            await ariaManager.RemoveTaskAsync(taskId);
        }
        public async System.Threading.Tasks.Task ContinueAsync(string taskId)
        {
            await ariaManager.UnpauseTaskAsync(taskId);
        }
        public async System.Threading.Tasks.Task DownloadAsync(string url, bool downloadNow)
        {
            await ariaManager.AddUriAsync(url);
        }

        public async System.Threading.Tasks.Task DownloadTorrentAsync(byte[] torrentBytes, bool downloadNow)
        {
            await ariaManager.AddTorrentAsync(torrentBytes);
        }

        private static readonly object _locker = new object();
        /// <summary>
        /// Reconciles a list with a fresh status array: items whose task is gone are removed,
        /// shared ones get the new status object, and new tasks are added. Example: local A and B
        /// against server B and C removes A, refreshes B and adds C.
        /// </summary>
        private static void Update(ObservableCollection<IDLItem> items, AriaStatus[] ariaStatuses)
        {
            try
            {
                // The static lock serializes reconciliation across all three lists and all
                // instances.
                lock (_locker)
                {
                    var localItems = items.OfType<AriaIDLItem>().Select(c => c.status).ToArray();
                    var toRemoveItems = localItems.Except(ariaStatuses, AriaStatusIEqualityComparer.Instance).ToArray();
                    var toAddItems = ariaStatuses.Except(localItems, AriaStatusIEqualityComparer.Instance).ToArray();
                    var common = ariaStatuses.Intersect(localItems, AriaStatusIEqualityComparer.Instance).ToArray();

                    foreach (var item in toRemoveItems)
                    {
                        var toRemoveItem = items.OfType<AriaIDLItem>().FirstOrDefault(c => c.status.TaskId == item.TaskId);
                        if (toRemoveItem is not null)
                        {
                            // Adds and removes go through the UI thread, while status updates on
                            // existing items happen on the timer thread.
                            IOC.RunAtUI(() => items.Remove(toRemoveItem));
                        }
                    }

                    foreach (var item in common)
                    {
                        var existItem = items.OfType<AriaIDLItem>().FirstOrDefault(c => c.status.TaskId == item.TaskId);
                        if(existItem is not null)
                        {
                            var cand = ariaStatuses.Where(c => c.TaskId == item.TaskId).FirstOrDefault();
                            if(cand is not null)
                            {
                                // Assigning the fresh status replaces the item's snapshot; lookups
                                // here match on TaskId.
                                existItem.status = ariaStatuses.Where(c=>c.TaskId == item.TaskId).FirstOrDefault();
                            }
                        }
                    }

                    foreach (var item in toAddItems)
                    {
                        var newItem = new AriaIDLItem(item);
                        IOC.RunAtUI(() => items.Add(newItem));
                    }
                }
            }
            catch (Exception ev)
            {
            }
        }

        public async void UpdateCurrentDirectory(string path)
        {
            // Acts only on a first run with an existing directory: it clears the flag, stops the
            // HTTP server and restarts the app instance; otherwise nothing happens.
            if(AppGlobalSettings.IsFirstTime)
            {
                if(path.IsNotEmptyItems() && Directory.Exists(path))
                {
                    AppGlobalSettings.IsFirstTime = false;
                    await IOC.Container.GetInstance<IHttpStartServer>().CancelAsync();
                    IOC.Container.GetInstance<IUnkownFunctions>().AppInstanceRestart();
                }
            }
        }

        public async Task InitAsync()
        {
            this.ariaManager = new AriaManager(GlobalApp.Host, GlobalApp.RpcSecret);
            // A due time of zero makes the first poll run at once, then once every second.
            timer = new System.Threading.Timer(_ => UpdateAsync(), null, TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1));
        }

        public ObservableCollection<IDLItem> Items { get; } = new();
        public ObservableCollection<IDLItem> Items0 { get; } = new();
        public ObservableCollection<IDLItem> Items1 { get; } = new();
        public ObservableCollection<IDLItem> Items2 { get; } = new();


        (double Download, double Upload) _speed;
        /// <summary>
        /// Holds the last polled global download and upload speeds; stays (0, 0) until a poll
        /// returns a status.
        /// </summary>
        public (double Download, double Upload) Speed => _speed;

        private async void UpdateAsync()
        {
            try
            {
                var locker = StringLockerContainer.GetLocker(GlobalApp.Host);
                // The near-zero timeout makes a tick skip its work while the previous tick still
                // holds the locker, instead of queueing behind it.
                if (locker.WaitOne(TimeSpan.FromMicroseconds(1)))
                {
                    try
                    {
                        var aria2globalStatus = await ariaManager.GetGlobalStatusAsync();
                        if (aria2globalStatus is not null)
                        {
                            this._speed = new(aria2globalStatus.DownloadSpeed, aria2globalStatus.UploadSpeed);
                        }

                        // Active, stopped and waiting tasks fill Items0, Items1 and Items2 in that
                        // order; a null reply leaves that list unchanged.
                        var ariaStatus0 = await this.ariaManager.TellActiveAsync();
                        if (ariaStatus0 is not null)
                        {
                            Update(this.Items0, ariaStatus0);
                        }

                        var ariaStatus1 = await this.ariaManager.TellStoppedAsync();
                        if (ariaStatus1 is not null)
                        {
                            Update(this.Items1, ariaStatus1);
                        }

                        var ariaStatus2 = await this.ariaManager.TellWaitingAsync();
                        if (ariaStatus2 is not null)
                        {
                            Update(this.Items2, ariaStatus2);
                        }
                    }
                    finally
                    {
                        // Releasing in finally lets the next tick run even when an RPC call
                        // throws.
                        locker.Set();
                    }
                }
            }
            catch (Exception ev)
            {
            }
        }

        public bool IsMagnetLink(string url)
        {
            // Requires both a non-empty string and a successful MonoTorrent parse; the parsed link
            // itself is discarded.
            if (url.IsNotEmptyItems() && MagnetLink.TryParse(url, out var magnetLink))
            {
                return true;
            }
            return false;
        }

        public bool IsTorrentFile(byte[] torrentBytes)
        {
            // Requires non-empty bytes that MonoTorrent can load as a torrent; the loaded torrent
            // is discarded.
            if (torrentBytes.IsNotEmptyItems() && Torrent.TryLoad(torrentBytes, out var torrent))
            {
                return true;
            }
            return false;
        }
    }
}
