/*
 * Drives a HEIC viewer page. A file comes from a command parameter or a picker, and a local HTTP
 * host returns an info text and a converted copy for it. The built item becomes SelectedItem,
 * which the save, close and info commands then use. OpenHeicFileAsync fills the item before
 * assigning it, so bindings see one complete change, and DisplayInfo depends on both the toggle
 * flag and the selected item's Info.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Pickers;

namespace WhisperUI.Apps.WhisperUI
{
    [Singleton]
    public class HeicHomePageViewModel : ViewModelBase
    {
        public SimpleCommand OpenFileCommand;
        public SimpleCommand SaveCommand;
        public SimpleCommand CloseCommand;
        public SimpleCommand InfoCommand;
        public SimpleCommand PickFileCommand;
        public Func<XamlRoot> GetXamlRootCallback;
        private readonly ICustomEvent customEvent;
        public INavigation Navigation { get; }
        public HeicHomePageViewModel(INavigation navigation, ICustomEvent customEvent)
        {
            Navigation = navigation;
            this.customEvent = customEvent;
            UseLocalDispather = true;
            InitCommands();
        }
        void InitCommands()
        {
            // The parameter may be a StorageFile handed in by a view. Anything else, including
            // null, falls back to a single-file picker, and a cancelled picker leaves sf null so
            // the command returns without opening anything.
            PickFileCommand = new SimpleCommand(async (storageFile) =>
            {
                // The busy scope stays open across the picker and both HTTP calls, and it is
                // disposed on every exit, including the early return.
                using (MakeBusy())
                {
                    StorageFile sf = storageFile as StorageFile;
                    if (sf == null)
                    {
                        FileOpenPicker picker = new FileOpenPicker();
                        picker.ViewMode = PickerViewMode.Thumbnail;
                        picker.SuggestedStartLocation = PickerLocationId.ComputerFolder;
                        picker.FileTypeFilter.Add("*");
                        GlobalApp.Initialize(picker);
                        var file = await picker.PickSingleFileAsync();
                        if (file != null)
                        {
                            sf = file;
                        }
                    }
                    // A file that GlobalApp.IsAvailable rejects is dropped silently, and
                    // SelectedItem keeps its previous value.
                    if (sf == null || !GlobalApp.IsAvailable(sf))
                    {
                        return;
                    }
                    await OpenHeicFileAsync(sf);
                }
            }
            );
            CloseCommand = new SimpleCommand(async (_) =>
            {
                this.SelectedItem = null;
            }
            );
            InfoCommand = new SimpleCommand(async (_) =>
            {
                // The backing field is flipped directly and the change is raised by hand. The
                // DisplayInfo getter still returns false while the current item has no Info.
                displayInfo = !displayInfo;
                RaisePropertyChanged(nameof(DisplayInfo));
            }
            );
            SaveCommand = new SimpleCommand(async (_) =>
            {
                FileSavePicker savePicker = new FileSavePicker();
                savePicker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
                // A source of C:\pics\cat.heic suggests the name cat. The only type offered is the
                // preferred format, so for jpg the choice is labelled jpg with the extension .jpg.
                savePicker.SuggestedFileName = Path.GetFileNameWithoutExtension(SelectedItem.Path);
                GlobalApp.Initialize(savePicker);
                savePicker.FileTypeChoices.Add(AppGlobalSettings.HeicStudioPreferFormat, new List<string>() { "." + AppGlobalSettings.HeicStudioPreferFormat });
                StorageFile file = await savePicker.PickSaveFileAsync();
                if (file != null)
                {
                    // The converted file is copied when the convert call returned a path,
                    // otherwise the original is copied. Overwrite is on because the save picker
                    // may return a file that already exists.
                    File.Copy(SelectedItem.NewPath.IfEmptyUse(SelectedItem.Path), file.Path, true);
                }
            }
            );
            OpenFileCommand = new SimpleCommand(async (file) =>
            {
                using (MakeBusy())
                {
                    // Unlike PickFileCommand, a parameter that is not a StorageFile does nothing
                    // here and no picker is shown.
                    if (file is StorageFile sf)
                    {
                        await OpenHeicFileAsync(sf);
                    }
                }
            }
            );
        }
        HeicFileItem _item;
        private async Task OpenHeicFileAsync(StorageFile sf)
        {
            HeicFileItem item = new HeicFileItem();
            item.Path = sf.Path;
            {
                // The path is escaped for the query string, so C:\a b.heic is sent as
                // C%3A%5Ca%20b.heic. Info is set only when IsNotEmptyItems accepts the response.
                string r0 = await $"{GlobalApp.Host}/api/heif/info?path={Uri.EscapeDataString(sf.Path)}".GetUrlStringAsync();
                if (r0.IsNotEmptyItems())
                {
                    item.Info = r0;
                }
            }
            // The preferred output format is passed as ext. The response is kept as NewPath, which
            // SaveCommand prefers over Path.
            string r1 = await $"{GlobalApp.Host}/api/heif/convert?path={Uri.EscapeDataString(sf.Path)}&ext={AppGlobalSettings.HeicStudioPreferFormat}".GetUrlStringAsync();
            if (r1.IsNotEmptyItems())
            {
                item.NewPath = r1;
            }
            SelectedItem = item;
        }
        public HeicFileItem SelectedItem
        {
            get => _item; set => Set(ref _item, value);
        }
        bool displayInfo;
        public bool DisplayInfo
        {
            get
            {
                var info = SelectedItem?.Info;
                return displayInfo && info.IsNotEmptyItems();
            }
            set => displayInfo = value;
        }
        public override async Task LoadAsync()
        {
            using (MakeBusy())
            using (customEvent.StartOp(nameof(HeicHomePageViewModel) + "_" + nameof(LoadAsync)))
            {
            }
        }
    }
}
