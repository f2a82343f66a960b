/*
 * Keeps the list of shared folder paths shown on the paths page. PickFolderCommand opens a folder
 * picker in the Videos library and stores the chosen path through IPersistSettings, keyed by the
 * folder's name. It then calls LoadAsync, which rebuilds Items from appSettings.HTTPPaths.
 * RemovePath deletes a path from both the stored settings and Items.
 */
using dalnefen.Toolkit14;
using Microsoft.Windows.ApplicationModel.Resources;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;

namespace WhisperUI
{
    class FileMonitor
    {
        public string Path { get; set; }
        public FileSystemWatcher Watcher { get; set; }
    }
    public class PathsControlViewModel : ViewModelBase
    {
        private readonly IHostNavigator hostNavigator;
        private readonly ISysTray sysTray;
        private readonly ISMSAppSettings appSettings;
        private readonly IMessageHub _messageHub;
        ConcurrentBag<FileMonitor> fileMonitors = new ConcurrentBag<FileMonitor>();
        public PathsControlViewModel(IHostNavigator hostNavigator,
            ISysTray sysTray,
            ISMSAppSettings appSettings, ICustomEvent customEvent,
            IMessageHub messageHub)
        {
            // The command reads CustomEvent only when it runs, so it can be built before the
            // dependencies are stored.
            InitCommands();
            this.hostNavigator = hostNavigator;
            this.sysTray = sysTray;
            this.appSettings = appSettings;
            this.CustomEvent = customEvent;
            this._messageHub = messageHub;
        }
        public SimpleCommand PickFolderCommand { get; set; }
        private void InitCommands()
        {
            this.PickFolderCommand = new SimpleCommand(async (p) =>
            {
                this.CustomEvent.TrackEvent("HTTPControlViewModel_PickFolderCommand", new Dictionary<string, string>());
                var folderPicker = new Windows.Storage.Pickers.FolderPicker
                {
                    SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.VideosLibrary,
                    CommitButtonText = Extension.Translate("UseAsSharingLocation")
                };
                folderPicker.FileTypeFilter.Add("*");
                GlobalApp.Initialize(folderPicker);

                var folder = await folderPicker.PickSingleFolderAsync();
                if (folder != null)
                {
                    // The folder name becomes the settings key. For example, the path
                    // C:\Videos\Clips is stored under "Clips".
                    var basepath = folder.Path;
                    this.CustomEvent.TrackEvent("TCPIPControlViewModel_PickFolderCommand", new Dictionary<string, string>()
                    {
                         {"BasePath",basepath },
                    });
                    //add to appsettings
                    IPersistSettings.AddPath(new DirectoryInfo(basepath).Name, basepath);
                    // This rebuilds Items from appSettings.HTTPPaths after the new path has been
                    // added through IPersistSettings.
                    await this.LoadAsync();
                }
            });
        }
        public void Alert(string message)
        {

        }
        public ICustomEvent CustomEvent { get; }
        public override async Task LoadAsync()
        {
            this.CustomEvent.TrackEvent("PathsControlViewModel_LoadAsync", new Dictionary<string, string>());
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Entries whose directory no longer exists are left out of the list but stay in the
            // settings. If two entries share a key, the later one wins.
            foreach (var item in this.appSettings.HTTPPaths)
            {
                if (Directory.Exists(item.Value))
                {
                    dict[item.Key] = item.Value;
                }
            }
            // Only the paths are shown. The collection is replaced rather than changed in place,
            // so the change notification below is needed for bindings to see the new instance.
            this.Items = new ObservableCollection<string>(dict.Select(c => c.Value));
            this.RaisePropertyChanged(nameof(Items));
        }

        public ObservableCollection<string> Items { get; set; }

        public void RemovePath(string path)
        {
            // Items must already have been set by LoadAsync. A path that is not in Items is
            // ignored and stays in the settings.
            var item = this.Items.FirstOrDefault(c => c == path);
            if (item != null)
            {
                IPersistSettings.RemovePath(path);
                this.Items.Remove(item);
            }
        }
    }
}
