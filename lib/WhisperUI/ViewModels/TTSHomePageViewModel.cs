using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;

namespace WhisperUI;

/// <summary>
/// The home page of the text-to-speech apps (<see cref="TTSHomePage"/>): creates a project (a folder and a name, asked with
/// <see cref="NewProjectControl"/>) or opens a project file, and opens it on the TTS timeline page (<see cref="ChatTTSPage"/>).
/// </summary>
public class TTSHomePageViewModel : ViewModelBase
{
    private readonly INavigation navigation;
    private readonly ICustomEvent customEvent;

    public TTSHomePageViewModel(INavigation navigation, ICustomEvent customEvent)
    {
        this.navigation = navigation;
        this.customEvent = customEvent;

        NewProjectCommand = new SimpleCommand(async _ =>
        {
            using var op = customEvent.StartOp("TTSHomePageViewModel_NewProjectCommand");
            var control = new NewProjectControl();
            await WinUI3Helper.DisplayDialogAsync(GetXamlRootCallback?.Invoke(), "LocoTTS_Code_NewProject", control,
                new WinUI3Helper.DialogButtonAction("Ok", async () =>
                {
                    await CreateProjectAsync(control.VM.SelectedItem, control.VM.ProjectName);
                }),
                cancel: new WinUI3Helper.DialogButtonAction("Cancel", () => { }));
        });

        OpenProjectCommand = new SimpleCommand(async _ =>
        {
            using var op = customEvent.StartOp("TTSHomePageViewModel_OpenProjectCommand");
            var picker = new Windows.Storage.Pickers.FileOpenPicker
            {
                SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.DocumentsLibrary
            };
            picker.FileTypeFilter.Add(".json");
            GlobalApp.Initialize(picker);
            var file = await picker.PickSingleFileAsync();
            if (file != null)
            {
                await OpenProjectAsync(file.Path);
            }
        });
    }

    public Func<XamlRoot> GetXamlRootCallback;

    public SimpleCommand NewProjectCommand;

    public SimpleCommand OpenProjectCommand;

    /// <summary>
    /// Writes a new empty project "<paramref name="name"/>.json" into <paramref name="folder"/> and opens it.
    /// </summary>
    public async Task CreateProjectAsync(string folder, string name)
    {
        if (folder.IsEmptyItems() || name.IsEmptyItems())
        {
            return;
        }
        var fileName = string.Concat(name.Trim().Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
        var project = new TTSProject { ProjectName = name.Trim() };
        var path = Path.Combine(folder, fileName + ".json");
        await GlobalApp.WriteAllTextAsync(path, project.ToJSONString(true, true));
        Open(path, project);
    }

    /// <summary>
    /// Reads the project file at <paramref name="path"/> and opens it.
    /// </summary>
    public async Task OpenProjectAsync(string path)
    {
        var project = (await File.ReadAllTextAsync(path)).TryFromJSONObject<TTSProject>();
        if (project != null)
        {
            project.ProjectName ??= Path.GetFileNameWithoutExtension(path);
            Open(path, project);
        }
    }

    private void Open(string path, TTSProject project)
    {
        navigation.Navigate(typeof(ChatTTSPage), new TTSProjectViewModel { Path = path, Project = project });
    }
}
