/*
 * Lets the user pick any local file through the system open picker and stores its path in
 * SelectedItem, which the voice creation in the other part of this class uses as its source. The
 * pick command wraps the picker in a named telemetry operation and keeps IsBusy true until the
 * picker closes, even when it throws.
 */
using Windows.Storage.Pickers;
using WhisperUI.Apps.Downloader;

namespace WhisperUI;

public partial class TTSCreateVoiceControlViewModel
{
    public static TTSCreateVoiceControlViewModel Instance;
    public SimpleCommand PickLocalFileCommand;
    public Func<string> GetTextCallback;
    public Action<string> SetTextCallback;

    string myVar;
    public string SuggestFile { get; set; }
    private async Task PickFileToUseAsync()
    {
        FileOpenPicker fileOpenPicker = new()
        {
            ViewMode = PickerViewMode.List,
            SuggestedStartLocation = PickerLocationId.ComputerFolder
        };

        fileOpenPicker.FileTypeFilter.Add("*");

        GlobalApp.Initialize(fileOpenPicker);
        var file = await fileOpenPicker.PickSingleFileAsync();

        // A cancelled picker returns null, so SelectedItem keeps its earlier value.
        if (file != null)
        {
            SelectedItem = file.Path;
        }
    }

    void InitCommands()
    {
        PickLocalFileCommand = new SimpleCommand(async delegate
        {
            using (customEvent.StartOp($"{nameof(TTSCreateVoiceControlViewModel)}_{nameof(PickLocalFileCommand)}"))
            {
                try
                {
                    IsBusy = true;
                    await PickFileToUseAsync();
                }
                finally
                {
                    IsBusy = false;
                }
            }
        });
    }
}
