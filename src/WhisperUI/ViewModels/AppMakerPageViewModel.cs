/*
 * Clones an existing packaging project (.wapproj) beside itself under a new name, can generate
 * that project's icon set from a chosen image, and registers the new project in the solution by
 * running `dotnet sln add`. The user supplies three values: the source project file
 * (SelectedMediaFilePath), an icon image (SelectedIconFilePath) and the new name (QueryText). The
 * repository root is taken as the third parent of the project file's path. DownloadNowCommand runs
 * the full chain in order: icons, then duplication, then solution registration. The other commands
 * each run one step on their own.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO.Compression;
using dalnefen.Toolkit14;
using Microsoft.UI;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Newtonsoft.Json;
using System.Threading.Tasks;
using WhisperUI.Services;
using Windows.Storage.Pickers;
using File = System.IO.File;
using Image = Microsoft.UI.Xaml.Controls.Image;

namespace WhisperUI;

/// <summary>
/// Holds the three user inputs shared by every command, along with the navigation and event
/// services passed in through the constructor.
/// </summary>
[Singleton]
public class AppMakerPageViewModel : ViewModelBase
{
    public SimpleCommand PlaybackCommand;
    /// <summary>
    /// Backing field for SelectedMediaFilePath, which holds the path of the chosen source project
    /// file.
    /// </summary>
    string _itemproj = null;
    /// <summary>
    /// Backing field for SelectedIconFilePath, which holds the path of the image the icons are
    /// generated from.
    /// </summary>
    string _item = null;
    public SimpleCommand PickLocalFileCommand;
    public SimpleCommand PickIconFileCommand;
    public XamlCommand<string> DuplicateProjectCommand;
    public XamlCommand<string> CreateIconCommand;
    public XamlCommand<string> AssociateSolutionCommand;
    public Func<XamlRoot> GetXamlRootCallback;
    public const string base_url = "https://gcp.lorrovex.com/api/hub";
    private string _query = null;
    public XamlCommand<string> DownloadNowCommand;
    public Dictionary<string, Microsoft.UI.Xaml.Controls.Frame> Frames = new();
    public XamlCommand<string> CloseCommand;
    private readonly IYtDlpDownloader downloadManager;
    private readonly IDeviceInfoProvider deviceInfoProvider;
    public AppMakerPageViewModel(ICustomEvent customEvent, INavigation navigation, IDeviceInfoProvider deviceInfoProvider)
    {
        // Commands are built before the services are assigned, but their bodies read CustomEvent
        // only when they run, not while they are being built.
        InitCommands();
        UseLocalDispather = true;
        CustomEvent = customEvent;
        Navigation = navigation;
        this.deviceInfoProvider = deviceInfoProvider;
    }
    private async Task PickFileToUseAsync()
    {
        FileOpenPicker fileOpenPicker = new()
        {
            FileTypeFilter = { "*" }
        };
        GlobalApp.Initialize(fileOpenPicker);
        // Resolves to null when the user cancels, and in that case the current selection is left
        // unchanged.
        var file = await fileOpenPicker.PickSingleFileAsync();
        if (file != null)
        {
            SelectStorageFile(file);
        }
    }
    public void SelectStorageFile(Windows.Storage.StorageFile theFile)
    {
        // A null file, or one that fails the GlobalApp availability check, is ignored without any
        // change.
        if (theFile != null && GlobalApp.IsAvailable(theFile))
        {
            SelectedMediaFilePath = theFile.Path;
            // Prefills the project name only when none has been typed. It uses the first
            // space-separated word of the file name. For example, "Foo (Package).wapproj" gives
            // "Foo".
            if (QueryText.IsEmptyItems())
            {
                QueryText = Path.GetFileNameWithoutExtension(theFile.Path).Split(' ').FirstOrDefault();
            }
            RaisePropertyChanged(nameof(SelectedMediaFilePath));
        }
    }
    public string SelectedMediaFilePath
    {
        get => _itemproj;
        set => Set(nameof(SelectedMediaFilePath), ref _itemproj, value);
    }
    public string SelectedIconFilePath
    {
        get => _item;
        set => Set(nameof(SelectedIconFilePath), ref _item, value);
    }
    void InitCommands()
    {
        PlaybackCommand = new(async (param) =>
        {
            // The op and the busy scope are disposed when the lambda ends, including after the
            // await.
            using var op = CustomEvent.StartOp("AppMakerPageViewModel_PlaybackCommand");
            using var _ = MakeBusy();
            if (SelectedMediaFilePath.IsNotEmptyItems())
            {
                await GlobalApp.OpenFileAsync(SelectedMediaFilePath);
            }
            return;
        });
        PickLocalFileCommand = new(async (_) =>
        {
            using var op = CustomEvent.StartOp("AppMakerPageViewModel_PickLocalFileCommand");
            try
            {
                // IsBusy is cleared in finally, so a picker failure cannot leave the page stuck
                // busy.
                IsBusy = true;
                await PickFileToUseAsync();
            }
            finally
            {
                IsBusy = false;
            }
        });
        PickIconFileCommand = new(async (_) =>
        {
            using var op = CustomEvent.StartOp("AppMakerPageViewModel_PickLocalFileCommand");
            try
            {
                IsBusy = true;
                FileOpenPicker fileOpenPicker = new()
                {
                    FileTypeFilter = { "*" }
                };
                GlobalApp.Initialize(fileOpenPicker);
                var file = await fileOpenPicker.PickSingleFileAsync();
                if (file != null)
                {
                    SelectedIconFilePath = file.Path;
                }
            }
            finally
            {
                IsBusy = false;
            }
        });
        DownloadNowCommand = new(async (param) =>
        {
            if (QueryText is { } projectName && projectName.IsNotEmptyItems())
            {
                using var _ = MakeBusy();
                // Example of the path walk: for C:\Repo\Foo\Foo (Package)\Foo (Package).wapproj,
                // Parent is the "Foo (Package)" folder. Parent.Parent is "Foo", which becomes
                // sourceProject. The third parent is C:\Repo, the root that holds WhisperUI.sln.
                if (SelectedMediaFilePath is { } source_project_file)
                {
                    var parentDir = new DirectoryInfo(source_project_file);
                    string sourceProject = parentDir.Parent.Parent.Name;
                    string slnFile = Path.Combine(parentDir.Parent.Parent.Parent.FullName, "WhisperUI.sln");
                    // Icons are generated only when an icon path is set, and this happens before
                    // the project copy.
                    if (SelectedIconFilePath is { } sourceIconFile)
                    {
                        await CreateProjectIconsAsync(sourceIconFile, projectName, parentDir.Parent.Parent.Parent.FullName);
                    }
                    var newpath = await DuplicateProjectAsync(projectName, sourceProject, parentDir.Parent.Parent.Parent.FullName);
                    // The solution is updated only when a .wapproj was found in the copied folder.
                    if (!string.IsNullOrEmpty(newpath))
                    {
                        await AssociateProjectWithSolutionAsync(slnFile, newpath);
                    }
                }
            }
        }, this, new[] { nameof(QueryText), nameof(SelectedMediaFilePath) }, new Func<object, bool>[] { (c) =>
        {
            // Enabled when either value is set. The body above still needs a non-empty name before
            // it does anything.
            return QueryText.IsNotEmptyItems() || SelectedMediaFilePath.IsNotEmptyItems();
        } });
        CloseCommand = new(async (_) =>
        {
            // Resets all three inputs to empty strings rather than null.
            QueryText = string.Empty;
            SelectedMediaFilePath = string.Empty;
            SelectedIconFilePath = string.Empty;
        });
        DuplicateProjectCommand = new(async (param) =>
        {
            // Requires both a name and a project path. This matches the enable predicate below.
            if (QueryText is { } projectName && projectName.IsNotEmptyItems() && SelectedMediaFilePath is { } source_project_file)
            {
                using var _ = MakeBusy();
                var parentDir = new DirectoryInfo(source_project_file);
                string sourceProject = parentDir.Parent.Parent.Name;
                var newpath = await DuplicateProjectAsync(projectName, sourceProject, parentDir.Parent.Parent.Parent.FullName);
                if (!string.IsNullOrEmpty(newpath))
                {
                    await ShowMessageAsync("Project Duplicated", $"Project '{projectName}' has been successfully duplicated.");
                }
            }
        }, this, new[] { nameof(QueryText), nameof(SelectedMediaFilePath) }, new Func<object, bool>[] { (c) =>
        {
            return QueryText.IsNotEmptyItems() && SelectedMediaFilePath.IsNotEmptyItems();
        } });

        CreateIconCommand = new(async (param) =>
        {
            if (QueryText is { } projectName && projectName.IsNotEmptyItems() && SelectedIconFilePath is { } sourceIconFile && SelectedMediaFilePath.IsNotEmptyItems())
            {
                using var _ = MakeBusy();
                // Even for icon-only work, the root folder comes from the project file path, so
                // that path must be set.
                var parentDir = new DirectoryInfo(SelectedMediaFilePath);
                string rootPath = parentDir.Parent.Parent.Parent.FullName;
                await CreateProjectIconsAsync(sourceIconFile, projectName, rootPath);
                await ShowMessageAsync("Icons Created", $"Icons for project '{projectName}' have been successfully created.");
            }
        }, this, new[] { nameof(QueryText), nameof(SelectedIconFilePath) }, new Func<object, bool>[] { (c) =>
        {
            return QueryText.IsNotEmptyItems() && SelectedIconFilePath.IsNotEmptyItems();
        } });

        AssociateSolutionCommand = new(async (param) =>
        {
            if (QueryText is { } projectName && projectName.IsNotEmptyItems() && SelectedMediaFilePath is { } source_project_file)
            {
                using var _ = MakeBusy();
                var parentDir = new DirectoryInfo(source_project_file);
                string rootPath = parentDir.Parent.Parent.Parent.FullName;
                string solutionPath = Path.Combine(rootPath, "WhisperUI.sln");
                // Finds the first .wapproj anywhere under Root\<name>. Directory.GetFiles throws
                // DirectoryNotFoundException if that folder does not exist yet.
                string newProjectPath = Directory.GetFiles(Path.Combine(rootPath, projectName), "*.wapproj", SearchOption.AllDirectories).FirstOrDefault();
                if (!string.IsNullOrEmpty(newProjectPath))
                {
                    await AssociateProjectWithSolutionAsync(solutionPath, newProjectPath);
                    await ShowMessageAsync("Project Associated", $"Project '{projectName}' has been successfully associated with the solution.");
                }
            }
        }, this, new[] { nameof(QueryText), nameof(SelectedMediaFilePath) }, new Func<object, bool>[] { (c) =>
        {
            return QueryText.IsNotEmptyItems() && SelectedMediaFilePath.IsNotEmptyItems();
        } });
    }
    private async Task ShowMessageAsync(string title, string content)
    {
    }
    /// <summary>
    /// Copies Root\&lt;sourceProject&gt; to Root\&lt;projectName&gt;, skipping the bin, obj and
    /// BundleArtifacts folders. It gives the copier both names and the file extensions listed in
    /// EditFiles. It then copies the project's folder under resources.shared\Images the same way.
    /// It returns the first .wapproj found recursively in the new folder, or null if there is none.
    /// </summary>
    public async Task<string> DuplicateProjectAsync(string projectName, string sourceProject, string rootPath)
    {
        string sourcePath = Path.Combine(rootPath, sourceProject);
        string destinationPath = Path.Combine(rootPath, projectName);
        string destinationDirectory = destinationPath;

        DirectoryCopier.CopyDirectory(sourcePath, destinationDirectory, true, new DirectoryCopier.DirectoryCopierConfig()
        {
            SkipDirs = ["bin", "obj", "BundleArtifacts"],
            NewProjectName = projectName,
            SourceProjectName = sourceProject,
            EditFiles = [".wapproj", ".appxmanifest", ".xml", ".user"]
        });
        string iconsOldLoc = Path.Combine(rootPath, Path.Combine("resources.shared", "Images", sourceProject));
        var iconsNewLoc = Path.Combine(rootPath, Path.Combine("resources.shared", "Images", projectName));
        // This second copy has no skip list or extension list, so only the two names are passed
        // along.
        DirectoryCopier.CopyDirectory(iconsOldLoc, iconsNewLoc, true, new DirectoryCopier.DirectoryCopierConfig() { NewProjectName = projectName, SourceProjectName = sourceProject });
        return Directory.GetFiles(destinationPath, "*.wapproj", SearchOption.AllDirectories).FirstOrDefault();
    }
    /// <summary>
    /// Writes generated images into resources.shared\Images\&lt;name&gt;\Images. It then derives
    /// the Assets logo files from the 300 px square logo among them. Edit messages are collected
    /// into iconFileEdits.
    /// </summary>
    public async Task CreateProjectIconsAsync(string iconFile, string projectName, string rootPath)
    {
        var iconFileEdits = new List<string>();
        string appXImagesPath = Path.Combine(rootPath, Path.Combine("resources.shared", "Images", projectName, "Images"));
        string assetsPath = Path.Combine(rootPath, Path.Combine("resources.shared", "Images", projectName, "Assets"));
        WinUI3IconGenerator.GenerateIconsWithLogging(iconFile, appXImagesPath, iconFileEdits);

        // Lists only the top level of the Images folder, not its subfolders.
        foreach (var file in Directory.GetFiles(appXImagesPath))
        {
            var fi = new FileInfo(file);
            // The name comparison is exact and case-sensitive. If no file has this name, no
            // AppLogo.png or AppLogo.ico is written.
            if (fi.Name == "Square150x150Logo.scale-200.png")
            {
                // Overwrites any existing AppLogo.png. File.Copy throws if the Assets folder does
                // not exist.
                File.Copy(file, Path.Combine(assetsPath, "AppLogo.png"), true);
                // The .ico is built from the original image at the standard sizes, not from the
                // copied PNG.
                IcoGenerator.GenerateIcoWithLogging(iconFile, Path.Combine(assetsPath, "AppLogo.ico"), IcoGenerator.StandardIconSizes, iconFileEdits);
            }
        }

        if (iconFileEdits.Count > 0)
        {
            foreach (var item in iconFileEdits)
            {
            }
        }
    }
    public async Task AssociateProjectWithSolutionAsync(string solutionPath, string projectPath)
    {
        await AddProjectToSolutionAsync(solutionPath, projectPath);
    }

    private async Task AddProjectToSolutionAsync(string solutionPath, string projectPath)
    {
        // ArgumentList passes each path as its own argument, so paths containing spaces or
        // parentheses need no quoting.
        var startInfo = new ProcessStartInfo
        {
            FileName = "dotnet",
            ArgumentList = { "sln", solutionPath, "add", projectPath },
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            CreateNoWindow = true
        };

        using (Process process = new() { StartInfo = startInfo })
        {
            // Both output streams are read to the end before waiting, so the exit code is checked
            // only after the process has finished writing.
            process.Start();
            string output = await process.StandardOutput.ReadToEndAsync();
            string error = await process.StandardError.ReadToEndAsync();
            await process.WaitForExitAsync();

            // A non-zero exit from `dotnet sln add` becomes an exception that carries the stderr
            // text. Callers let it propagate.
            if (process.ExitCode != 0)
            {
                throw new Exception($"Failed to add project: {error}");
            }
        }
    }

    public string QueryText
    {
        get => _query;
        set => Set(nameof(QueryText), ref _query, value);
    }
    public INavigation Navigation { get; }
    public ICustomEvent CustomEvent { get; }

    public override async Task LoadAsync()
    {
        // With a debugger attached, the inputs are prefilled with a sample project name and file
        // paths so the commands can be exercised without picking files.
        if (Debugger.IsAttached)
        {
            QueryText = "MediaInfoProbe";
            SelectedMediaFilePath = @"C:\GitHub\WhisperUI\AacStudio\AacStudio (Package)\AacStudio (Package).wapproj";
            RaisePropertyChanged(nameof(QueryText));
            RaisePropertyChanged(nameof(SelectedMediaFilePath));
            SelectedIconFilePath = @"C:\Users\devuser\Downloads\nnlogo\file.png";
        }
    }
}
