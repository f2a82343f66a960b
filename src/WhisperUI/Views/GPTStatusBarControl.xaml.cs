/*
 * Lets the user pick, clear or open a save folder kept in AppGlobalSettings. Picking stores the
 * path and enables the reveal command, clearing turns the setting off and disables it, and reveal
 * opens the folder in the file browser. The stored path is shown after the view model loads, and
 * only if the folder still exists. The background follows a theme brush and is refreshed when the
 * window colour changes.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Windows.Storage.Pickers;
using WhisperU;

namespace WhisperUI;

public sealed partial class GPTStatusBarControl : UserControl
{
    GPTStatusBarControlViewModel VM = IOC.Container.GetInstance<GPTStatusBarControlViewModel>();

    SimpleCommand RevealExplorerCommand;
    SimpleCommand ChangeSaveFolderCommand;
    SimpleCommand UseDefaultFolderCommand;

    public GPTStatusBarControl()
    {
        // Disabled until a save folder is confirmed to exist or has just been picked.
        RevealExplorerCommand = new(OpenExplorerWindow)
        {
            CanBeExecute = false,
        };

        ChangeSaveFolderCommand = new(async _ =>
        {
            await PickFolderAsync();
        });

        UseDefaultFolderCommand = new(async _ => { RemoveSaveLocation(); });

        InitializeComponent();

        Loaded += BSPage_Loaded;
        UpdateThemeColor();

        VM.WindowAccessor.ColorChanged += WindowAccessor_ColorChanged;
    }

    private void WindowAccessor_ColorChanged(object? sender, EventArgs e) => UpdateThemeColor();
    void UpdateThemeColor()
    {
        // Skipped when the resource is missing or is not a Brush, which leaves the background
        // unchanged.
        if (Application.Current.Resources["ToggleButtonBackgroundChecked"] is Brush border)
            root.Background = border;
    }

    private async void BSPage_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
        UpdateCurrentModelFolder();
    }

    private void UpdateCurrentModelFolder()
    {
        // Only ever enables the command; a missing or deleted folder leaves its state as it was.
        if (AppGlobalSettings.UseSaveLocation && AppGlobalSettings.SaveLocationPath.IsNotEmptyItems() && Directory.Exists(AppGlobalSettings.SaveLocationPath))
        {
            RevealExplorerCommand.CanBeExecute = true;
            SaveLocationText.Text = AppGlobalSettings.SaveLocationPath;
        }
    }

    async void OpenExplorerWindow(object _)
    {
        // Rechecked on click because the folder may have been deleted after the command was
        // enabled.
        if (AppGlobalSettings.UseSaveLocation && AppGlobalSettings.SaveLocationPath is string path && path.IsNotEmptyItems() && Directory.Exists(path))
        {
            await Windows.System.Launcher.LaunchFolderPathAsync(path);
        }
    }
    void RemoveSaveLocation()
    {
        RevealExplorerCommand.CanBeExecute = false;
        AppGlobalSettings.UseSaveLocation = false;
        AppGlobalSettings.SaveLocationPath = null;
    }

    private async Task PickFolderAsync()
    {
        var folderPicker = new FolderPicker
        {
            SuggestedStartLocation = PickerLocationId.Downloads,
            FileTypeFilter = { "*" },
            CommitButtonText = Extension.Translate("UseAsDownloadLocation")
        };

        GlobalApp.Initialize(folderPicker);
        var result = await folderPicker.PickSingleFolderAsync();
        // Null means the picker was cancelled; the settings stay unchanged, but the display is
        // still refreshed below.
        if (result is not null)
        {
            RevealExplorerCommand.CanBeExecute = true;
            AppGlobalSettings.UseSaveLocation = true;
            AppGlobalSettings.SaveLocationPath = result.Path;
        }

        UpdateCurrentModelFolder();
    }
}
