/*
 * Lets the user choose several files through the system file picker and gives their paths to the
 * view. PickMultipleCommand opens the picker and stores the chosen paths in both the instance
 * PickedFiles and the static PickedFilesStatic. It then raises change notifications for
 * PickedFiles and for the count label AppHost. LoadAsync clears the static copy, so any reader of
 * PickedFilesStatic sees null until a new pick is made.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Windows.Storage.Pickers;

namespace WhisperUI;

public class MultiplePickerControlViewModel : dalnefen.Toolkit14.ViewModelBase
{
    public SimpleCommand ToggleCommand;
    public SimpleCommand PickMultipleCommand;
    public Func<XamlRoot> GetXamlRootCallback;
    WhisperModelViewModel _item;
    readonly dalnefen.Toolkit14.ICustomEvent customEvent;
    readonly IHttpStartServer httpStartServer;
    public INavigation Navigation { get; }
    ObservableCollection<string> _texts = new ObservableCollection<string>();

    public MultiplePickerControlViewModel(INavigation navigation, dalnefen.Toolkit14.ICustomEvent customEvent, IHttpStartServer httpStartServer) {
        Navigation = navigation;
        this.customEvent = customEvent;
        this.httpStartServer = httpStartServer;
        UseLocalDispather = true;
        InitCommands();
    }

    public string[] PickedFiles { get; set; }

    public static string[] PickedFilesStatic { get; set; }

    /// <summary>
    /// Builds the label from the file count and a translated word; while PickedFiles is still null
    /// the count reads 0, and three picked files give "3 " followed by the translated text.
    /// </summary>
    public string AppHost => $"{PickedFiles?.Length ?? 0} {Extension.Translate("PDFConverters_Files")}";

    void InitCommands() {
        PickMultipleCommand = new SimpleCommand(async _ => {
            using var op = customEvent.StartOp("MultiplePickerControl_PickMultipleCommand");
            using var busy = MakeBusy();
            var picker = new FileOpenPicker
            {
                ViewMode = PickerViewMode.Thumbnail,
                SuggestedStartLocation = PickerLocationId.PicturesLibrary
            };
            picker.FileTypeFilter.Add("*");
            GlobalApp.Initialize(picker);
            var res = await picker.PickMultipleFilesAsync();
            // When the pick returns no files, PickedFiles becomes an empty array rather than null,
            // so after any pick it is non-null and AppHost reads 0.
            if (res.IsNotEmptyItems()) {
                PickedFiles = res.Select(c => c.Path).ToArray();
            }
            else {
                PickedFiles = Array.Empty<string>();
            }
            PickedFilesStatic = PickedFiles;
            // AppHost has no setter and is computed from PickedFiles, so it needs its own
            // notification for bound views to refresh.
            RaisePropertyChanged(nameof(PickedFiles));
            RaisePropertyChanged(nameof(AppHost));

        });
        ToggleCommand = new SimpleCommand(async _ => {
            using var op = customEvent.StartOp("MultiplePickerControl_ToggleCommand");

        });
        
    }

    public string ToggleInstallLabel { get; set; }
    public WhisperModelViewModel SelectedItem
    {
        get { return _item; }
        set { Set(nameof(SelectedItem), ref _item, value); }
    }
    public ObservableCollection<string> Texts
    {
        get { return _texts; }
        set { Set(nameof(Texts), ref _texts, value); }
    }
    public bool Installed { get; set; }

    public override async Task LoadAsync()
    {
        using (MakeBusy())
        {
            using var op = customEvent.StartOp("MultiplePickerControl_LoadAsync");
            PickedFilesStatic = null;
        }
    }
}
