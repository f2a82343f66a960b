/*
 * Queues image files picked by the user and runs them one by one through a stable diffusion page
 * view model taken from the container, writing results to a chosen output folder. Picking photos
 * is blocked until an output folder is set. Each accepted file path is added to Photos and, after
 * a one-second delay, RunTaskAsync is scheduled on the UI thread. RunTaskAsync drains the queue,
 * resetting and reconfiguring that view model for each file. It forwards that view model's
 * property change notifications so the progress properties here refresh.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Platform;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static System.SystemExtension;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Pickers;

namespace WhisperUI
{
    public class MegaZoomPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolved once at construction; all processing and both progress values below go through
        /// this instance.
        /// </summary>
        readonly StableDiffusionPageViewModel VM = IOC.Container.GetInstance<StableDiffusionPageViewModel>();
        public MegaZoomPageViewModel(INavigation navigation,
            dalnefen.Toolkit14.ICustomEvent customEvent) : base()
        {
            Navigation = navigation;
            this.customEvent = customEvent;
            UseLocalDispather = true;
            InitCommands();
        }
        public IRelativeProgressBar RelativeProgress { get; set; }
        public INavigation Navigation { get; }
        private readonly dalnefen.Toolkit14.ICustomEvent customEvent; 

        public string OutputFolderPath
        {
            get { return _itemPath; }
            set { Set(ref _itemPath, value); }
        }
        /// <summary>
        /// Reads the global setting directly, so ScaleTimesCommand must raise a change for it after
        /// writing.
        /// </summary>
        public bool ImageUpscaleDouble => AppGlobalSettings.ImageUpscaleDouble;

        void InitCommands()
        {
            PickPhotosCommand = new(async _ =>
            {
                using var busy = MakeBusy();
                // RunTaskAsync copies OutputFolderPath into the processing view model for each
                // file, so files are not queued without it.
                if (OutputFolderPath.IsEmptyItems())
                {
                    await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback(),
                        new LogoControl(),
                        Extension.Translate(nameof(Strings.MegaZoom_OutputFolderPathNotSet)));
                    return;
                }
                var picker = new FileOpenPicker
                {
                    FileTypeFilter = { ".jpg", ".jpeg", ".png" }
                };
                GlobalApp.Initialize(picker);
                var storageItems = await picker.PickMultipleFilesAsync();
                if (storageItems.IsNotEmptyItems())
                {
                    foreach (var storageItem in storageItems)
                    {
                        // Each accepted file schedules its own run; the _running guard in
                        // RunTaskAsync stops duplicate runs.
                        if (storageItem != null && GlobalApp.IsAvailable(storageItem))
                        {
                            await TryAddPhotoStorageItem(storageItem);
                        }
                    }
                }
            });
            ScaleTimesCommand = new(async (times) =>
            {
                using var op6 = customEvent.StartOp("MegaZoomPageViewModel_ScaleTimesCommand");
                // int.Parse throws on a non-numeric parameter; "4" clears the flag, "16" sets it,
                // and any other number leaves it unchanged but still raises the notification.
                var temp = int.Parse(times);
                if (temp == 4)
                {
                    AppGlobalSettings.ImageUpscaleDouble = false;
                }
                if (temp == 16)
                {
                    AppGlobalSettings.ImageUpscaleDouble = true;
                }
                RaisePropertyChanged(nameof(ImageUpscaleDouble));
            });
            PickFileCommand = new(async _ =>
            {
                using var op5 = customEvent.StartOp("MegaZoomPageViewModel_PickFileCommand");
                using var busy = MakeBusy();
                var picker1 = new FolderPicker();
                GlobalApp.Initialize(picker1);
                var folder = await picker1.PickSingleFolderAsync();
                // A cancelled picker yields null, which keeps the previous folder.
                if (folder != null)
                {
                    OutputFolderPath = folder.Path;
                }
            });
        }

        public System.Func<XamlRoot> GetXamlRootCallback;
        public XamlCommand<string> ScaleTimesCommand { get; set; }
        public XamlCommand<string> PickFileCommand { get; set; }
        private string _itemPath;
        public XamlCommand<string> PickPhotosCommand { get; set; }
        public string? SelectedItem 
        {
            get { return _item; } 
            set { Set(ref _item, value); } 
        }
        private string? _item;

        public ObservableCollection<string> Photos = new();
        public async Task TryAddPhotoStorageItem(IStorageItem storageItem)
        {
            if (storageItem is StorageFile photoFile &&
                    photoFile != null && GlobalApp.IsAvailable(photoFile))
            {
                Photos.Add(photoFile.Path);
                SelectedItem = photoFile.Path;
                // Fire-and-forget: if a run is already draining the queue, this later call returns
                // at once. The active loop still picks up the new path, because it re-checks
                // Photos on every pass.
                _ = Task.Run(async () =>
                {
                    await Task.Delay(1000);
                    IOC.RunAtUI(async () =>
                    {
                        await RunTaskAsync();
                    });
                });
            }
        }
        private bool _running = false;
        public double ProgressValue
        {
            get
            {
                return VM.ProgressValue;
            }
        }
        public double GlobalProgressValue
        {
            get
            {
                return VM.GlobalProgressValue;
            }
        }

        /// <summary>
        /// Delegates unchanged, so dropped items go through the same checks as picked ones.
        /// </summary>
        public async Task TryAddStorageItem(IStorageItem storageItem)
        {

            await TryAddPhotoStorageItem(storageItem);
        }
        public async Task RunTaskAsync()
        {
            // Makes repeated scheduling from TryAddPhotoStorageItem harmless while a run is
            // active.
            if (_running)
            {
                return;
            }
            _running = true;
            try
            {
                while (Photos.IsNotEmptyItems())
                {
                    // The oldest path is taken and removed before processing, so it is not handled
                    // twice. Paths added meanwhile are processed in order.
                    var temp = Photos.First();
                    Photos.Remove(temp);
                    VM.GetXamlRootCallback = GetXamlRootCallback;
                    // Resets the shared view model before it is reconfigured for the next file.
                    VM.Close();
                    VM.OutputFolderPath = OutputFolderPath;
                    // Removing before adding keeps exactly one subscription, however many files
                    // pass through the loop.
                    VM.PropertyChanged -= VM_PropertyChanged;
                    VM.PropertyChanged += VM_PropertyChanged;
                    var file = await StorageFile.GetFileFromPathAsync(temp);
                    await VM.LoadAsync();
                    await VM.TryAddPhotoStorageItem(file);
                    VM.RelativeProgress = RelativeProgress;
                    await VM.StartAsync();
                    SelectedItem = null;
                }
            }
            finally
            {
                // Reset even when a file fails, so later additions can start a new run. The
                // exception still propagates out of this method.
                _running = false;
            }
        }
        /// <summary>
        /// Nothing to prepare; the processing view model is loaded per file in RunTaskAsync.
        /// </summary>
        public override async Task LoadAsync()
        {
        }

        private void VM_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Forwards the name unchanged, so bindings to ProgressValue and GlobalProgressValue,
            // which read from the processing view model, update.
            RaisePropertyChanged(e.PropertyName);
        }
    }
}
