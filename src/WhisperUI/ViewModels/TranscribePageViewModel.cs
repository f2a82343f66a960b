/*
 * Backs the transcribe page. Its commands open the models, dictation, live recording or editor
 * pages, or transcribe a chosen file and open the result in the editor. Each command sets IsBusy
 * inside try and clears it in finally, so the flag drops even when navigation or transcription
 * throws.
 */
using WhisperUI;
using System;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Pickers;

namespace WhisperUI;

public class TranscribePageViewModel : dalnefen.Toolkit14.ViewModelBase
{
    public INavigation Navigation { get; }
    public TranscribePageViewModel(INavigation navigation,dalnefen.Toolkit14.ICustomEvent customEvent)
    {
        Navigation = navigation;
        this.customEvent = customEvent;
        this.UseLocalDispather = true;
        InitCommands();
    }

 
    /// <summary>
    /// Commands are public fields, and they stay null until the constructor calls InitCommands.
    /// </summary>
    public SimpleCommand PickFileCommand;
    public SimpleCommand EditorCommand;
    public SimpleCommand RecodingCommand;
    public SimpleCommand DictationPageCommand;
    public SimpleCommand ModelsCommand;

    private void InitCommands()
    {
        ModelsCommand = new SimpleCommand(async (object _) =>
        {
            try
            {
                IsBusy = true;
                Navigation.Navigate(typeof(ModelsPage)); 
            }
            finally
            {
                IsBusy = false;
            }

        });

        DictationPageCommand = new SimpleCommand((async (object _) =>
        {
            try
            {
                IsBusy = true;
                Navigation.Navigate(typeof(DictationPage)); 
            }
            finally
            {
                IsBusy = false;
            }

        }));

        RecodingCommand = new SimpleCommand(async (object _) =>
        {

            try
            {
                IsBusy = true;
                // When this flag is set, recording goes to DictationPage instead of LiveHomePage;
                // the return still passes through finally, so IsBusy is cleared.
                if (AppGlobalSettings.IsSkiaMacOSApp)
                {
                    Navigation.Navigate(typeof(DictationPage));
                    return;
                }

                Navigation.Navigate(typeof(LiveHomePage));
            }
            finally
            {
                IsBusy = false;
            }
        }); 

        EditorCommand = new SimpleCommand(async (object _) =>
        {
            try
            {
                IsBusy = true;
                Navigation.Navigate(typeof(EditorPage)); 
            }
            finally
            {
                IsBusy = false;
            }

        }); 
         
        // A StorageFile parameter is used as it is. Any other value, including null, opens a
        // picker that lists every file type and starts in the Videos library; cancelling it yields
        // null, and the command ends without navigating.
        PickFileCommand = new SimpleCommand(async (object storageFile) =>
        {

            try
            {
                var file = storageFile as StorageFile;


                if (file == null)
                {
                    FileOpenPicker openPicker = new FileOpenPicker();
                    openPicker.ViewMode = PickerViewMode.Thumbnail;
                    openPicker.SuggestedStartLocation = PickerLocationId.VideosLibrary;
                    openPicker.FileTypeFilter.Add("*");
                    GlobalApp.Initialize(openPicker);
                    file = await openPicker.PickSingleFileAsync();
                }


                if (file != null)
                {
                    // IsBusy is set only once a file is in hand, so the page is not marked busy
                    // while the picker is open.
                    IsBusy = true;

                    // The using declaration keeps this operation scope open to the end of the if
                    // block, so it covers both the transcription and the navigation.
                    using var _ = customEvent.StartOp("PickFileCommand_TranscribeTheFileAsync");
                    var json = await CLIToolBox.TranscribeTheFileAsync(file);
                    // Only a non-empty result opens the editor, which receives the JSON and the
                    // file's display name.
                    if (json.IsNotEmptyItems())
                    {
                        Navigation.Navigate(typeof(EditorPage), new TranscribeResult() { JSON = json, DisplayName = file.DisplayName }); 
                    }
                } 
            }
            finally
            {
                IsBusy = false;
            }
        }); 
    } 
 
    public object SelectedItem
    {
        get { return _item; }
        set { Set(ref _item, value); }
    }
    object _item;

 
    private readonly dalnefen.Toolkit14.ICustomEvent customEvent;

    public override async Task LoadAsync()
    {
        // The inner scope is disposed before the busy scope, in reverse order of creation.
        using (MakeBusy())
        {
            using (customEvent.StartOp("TranscribePageViewModel_LoadAsync"))
            {

            }
        }
    }
} 
