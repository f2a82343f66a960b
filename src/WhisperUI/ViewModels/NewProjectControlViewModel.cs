/*
 * Lets the user choose a project folder and holds its path and a project name as bindable
 * properties. The constructor stores its dependencies, publishes itself through the static
 * Instance field and builds the pick command. The command opens a folder picker starting at the
 * Desktop and keeps IsBusy set while the picker is open. When a folder is chosen, its path is
 * written into SelectedItem.
 */
using dalnefen.Toolkit14;

namespace WhisperUI;

public class NewProjectControlViewModel : ViewModelBase
{
    string myVar;
    public INavigation Navigation { get; }
    public IWindowAccessor WindowAccessor { get; }
    private Action _cancelResponseCallback;
    private readonly ICustomEvent customEvent;
    /// <summary>
    /// Each construction overwrites this, so it points at the most recently created view model.
    /// </summary>
    public static NewProjectControlViewModel Instance;
    public NewProjectControlViewModel(INavigation navigation, ICustomEvent customEvent, IWindowAccessor windowAccessor)
    {
        Instance = this;
        Navigation = navigation;
        this.customEvent = customEvent;
        WindowAccessor = windowAccessor;

        UseLocalDispather = true;
        // PickLocalFileCommand is assigned only here, so it is non-null once construction
        // finishes.
        InitCommands();
    }
    public string SuggestFile { set; get; }
    public SimpleCommand PickLocalFileCommand;
    private void InitCommands()
    {
        PickLocalFileCommand = new SimpleCommand(async _ =>
        {
            using (customEvent.StartOp("NewProjectControlViewModel_PickLocalFileCommand"))
            {
                try
                {
                    IsBusy = true;

                    var folderPicker = new Windows.Storage.Pickers.FolderPicker
                    {
                        SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.Desktop
                    };
                    // A WinRT picker needs at least one file type filter entry before it is shown,
                    // so the wildcard is added.
                    folderPicker.FileTypeFilter.Add("*");
                    GlobalApp.Initialize(folderPicker);

                    Windows.Storage.StorageFolder folder = await folderPicker.PickSingleFolderAsync();
                    // If the user cancels, the picker returns null and SelectedItem keeps its
                    // previous value.
                    if (folder != null)
                    {
                        SelectedItem = folder.Path;
                    }
                }
                finally
                {
                    // Because this runs in finally, IsBusy is cleared even when the picker throws.
                    IsBusy = false;
                }
            }
        });
    }

    string _item;
    /// <summary>
    /// path to project
    /// </summary>
    public string SelectedItem
    {
        get { return _item; }
        set
        {
            Set(nameof(SelectedItem), ref _item, value);
        }
    }
    string _item2;
    /// <summary>
    /// project name
    /// </summary>
    public string ProjectName
    {
        get { return _item2; }
        set { Set(nameof(ProjectName), ref _item2, value); }
    }

    bool _isResponding;
    public bool IsResponding
    {
        get { return _isResponding; }
        set
        {
            Set(nameof(IsResponding), ref _isResponding, value);
        }
    }
    bool _isReady;
    public bool IsReady
    {
        get { return _isReady; }
        set
        {
            Set(nameof(IsReady), ref _isReady, value);
        }
    }

    public override async Task LoadAsync()
    {
        using (MakeBusy())
        {
            using (customEvent.StartOp("NewProjectControlViewModel_LoadAsync"))
            {

            }
        }
    }

}
