/*
 * Lets the user pick several files and publishes their paths both on the instance and in the
 * static PickedFilesStatic, so code without a reference to this view model can read the latest
 * selection. LoadAsync resets the static copy to null, and each later pick replaces it with the
 * new array.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.System;

namespace WhisperUI.Apps.WhisperUI
{
    public class PDFConvertDialogViewModel : ViewModelBase
    {
        public SimpleCommand ToggleCommand;
        public SimpleCommand PickMultipleCommand;
        public Func<XamlRoot> GetXamlRootCallback;
        public INavigation Navigation { get; }
        public string[] PickedFiles { get; set; }
        public static string[] PickedFilesStatic { get; set; }
        /// <summary>
        /// The label is derived from the count: three picked files give "3 Files", and no pick yet
        /// gives "0 Files". It has no setter, so its change is raised from the pick command.
        /// </summary>
        public string AppHost => $"{PickedFiles?.Length ?? 0} Files";
        ObservableCollection<string> _texts = new ObservableCollection<string>();

        private readonly ICustomEvent customEvent;
        private readonly IHttpStartServer httpStartServer;

        public PDFConvertDialogViewModel(INavigation navigation, ICustomEvent customEvent, IHttpStartServer httpStartServer)
        {
            Navigation = navigation;
            this.customEvent = customEvent;
            this.httpStartServer = httpStartServer;
            UseLocalDispather = true;
            InitCommands();
        }
        void InitCommands()
        {
            PickMultipleCommand = new SimpleCommand(async (_) =>
            {
                using (customEvent.StartOp($"{nameof(PDFConvertDialogViewModel)}_{nameof(PickMultipleCommand)}"))
                {
                    using (MakeBusy())
                    {
                        var picker = new FileOpenPicker();
                        picker.ViewMode = PickerViewMode.Thumbnail;
                        picker.SuggestedStartLocation = PickerLocationId.ComputerFolder;
                        picker.FileTypeFilter.Add("*");
                        GlobalApp.Initialize(picker);
                        var pickedFiles = await picker.PickMultipleFilesAsync();
                        // A cancelled or empty pick stores an empty array rather than null. After
                        // any pick PickedFilesStatic is non-null, while after LoadAsync it stays
                        // null until the next pick.
                        if (pickedFiles.IsNotEmptyItems())
                        {
                            this.PickedFiles = pickedFiles.Select(c => c.Path).ToArray();
                        }
                        else
                        {
                            this.PickedFiles = Array.Empty<string>();
                        }
                        PickedFilesStatic = this.PickedFiles;
                        // PickedFiles is an auto-property without notification, so both it and the
                        // derived AppHost are raised by hand after the assignment.
                        RaisePropertyChanged(nameof(PickedFiles));
                        RaisePropertyChanged(nameof(AppHost));
                    }
                }
            });
            ToggleCommand = new SimpleCommand(async (_) =>
            {
                // This only opens and closes a tracking operation through StartOp, and nothing
                // else runs inside it.
                using (customEvent.StartOp($"{nameof(PDFConvertDialogViewModel)}_{nameof(ToggleCommand)}"))
                {
                }
            }
            );
        }
        public string ToggleInstallLabel { get; set; }
        public WhisperModelViewModel SelectedItem { get => _item; set => Set(ref _item, value); }
        WhisperModelViewModel _item;
        public ObservableCollection<string> Texts { get => _texts; set => Set(ref _texts, value); }
        public bool Installed { get; set; }
        public override async Task LoadAsync()
        {
            using (MakeBusy())
            using (customEvent.StartOp(nameof(PDFConvertDialogViewModel) + "_" + nameof(LoadAsync)))
            {
                // The shared static selection is cleared whenever the dialog loads, so files
                // picked in an earlier dialog are not read as current.
                PickedFilesStatic = null;
            }
        }
    }
}
