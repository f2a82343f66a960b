/*
 * Static, app-wide state and helpers. They hold RPC host, port and secret values, the window used
 * to parent file pickers, and a cache of FinderServiceX instances. Most file helpers branch on
 * platform flags from AppGlobalSettings. The future-access-list helpers share one
 * NoFutureAccessList check. When the system list is unavailable they store plain paths in settings
 * under "FutureAccessList_" plus the key, so reads and writes always use the same store. Pickers
 * need Initialize after Window is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.AccessCache;
using Windows.Storage.Pickers;
using Windows.System;
using Microsoft.UI.Xaml;
using WinRT.Interop;
using System.Collections.Concurrent;
using MoviesFinder;
using dalnefen.Toolkit14;

namespace WhisperUI;

public static partial class GlobalApp
{
    public static string? Host;

    public static string? RpcPort;

    /// <summary>
    /// Regenerated on each process start: a random GUID string is run through the stable hash and
    /// written as decimal text.
    /// </summary>
    public static string RpcSecret = Guid.NewGuid().ToString().GetStringStableHashCode().ToString();

    public static Guid CurrentGuid { get; } = Guid.Parse("00000000-0000-0000-0000-000000000002");

    public static object? Window;

    /// <summary>
    /// Hours, minutes, seconds and milliseconds, with escaped separators; 1 h 2 min 3.5 s formats
    /// as "01:02:03.500".
    /// </summary>
    public const string TIMESPANFORMAT = @"hh\:mm\:ss\.fff";

    public static FinderServiceX Finder
    {
        get
        {
            // One service per user and profile pair: user 7 with profile 2 uses key "7_2".
            // Switching profile creates a new service and leaves earlier ones cached. Concurrent
            // first reads may run the factory twice, but only one result is stored.
            return _cachedFinder.GetOrAdd($"{AppGlobalSettings.UserID}_{AppGlobalSettings.ProfileID}", (_) =>
            {
                return FinderServiceX.Create(AppGlobalSettings.UserID, AppGlobalSettings.ProfileID, null);
            });
        }
    }

    private static ConcurrentDictionary<string, FinderServiceX> _cachedFinder = new ConcurrentDictionary<string, FinderServiceX>();

    public static Microsoft.UI.Xaml.Media.FontFamily? SymbolFontFamily
    {
        get => Microsoft.UI.Xaml.Application.Current.Resources["SymbolThemeFontFamily"] as Microsoft.UI.Xaml.Media.FontFamily;
    }

    public static ResourceDictionary Resources
    {
        get => Microsoft.UI.Xaml.Application.Current.Resources;
    }

    /// <summary>
    /// Picker extensions that attach the main window handle before the picker is shown.
    /// </summary>
    public static void Initialize(this FileOpenPicker picker)
    {
        InitializeCore(picker);
    }

    public static void Initialize(this FileSavePicker picker)
    {
        InitializeCore(picker);
    }

    public static void Initialize(this FolderPicker picker)
    {
        InitializeCore(picker);
    }

    public static bool IsAvailable(this StorageFile file)
    {
        if (file != null)
        {
            // On Uno 5, macOS Skia only checks that the path is non-empty, and other targets check
            // that the file exists on disk. Elsewhere StorageFile.IsAvailable decides. A null file
            // is never available.
            if (AppGlobalSettings.IsUno5App)
            {
                if (AppGlobalSettings.IsSkiaMacOSApp)
                {
                    return file.Path.IsNotEmptyItems();
                }
                else
                {
                    if (file.Path.IsNotEmptyItems() && System.IO.File.Exists(file.Path))
                    {
                        return true;
                    }
                    return false;
                }
            }
            return file.IsAvailable;
        }
        return false;
    }

    public static void InitializeCore(object picker)
    {
        // With no Window set, the picker is left unparented and nothing happens.
        if (Window != null)
        {
            var hwnd = WindowNative.GetWindowHandle(Window);

            InitializeWithWindow.Initialize(picker, hwnd);
        }
    }

    public static async Task WriteAllTextAsync(string path, string? contents, CancellationToken cancellationToken = default)
    {
        await System.IO.File.WriteAllTextAsync(path, contents, cancellationToken);
    }

    public static async Task OpenFileAsync(string path)
    {
        if (path.IsNotEmptyItems())
        {
            // Folders and files take separate launch paths. iOS and macOS open the raw path as a
            // Uri. Other targets first resolve a storage item from the path. An empty path does
            // nothing.
            if (System.IO.Directory.Exists(path))
            {
                if (AppGlobalSettings.IsIOSApp || AppGlobalSettings.IsSkiaMacOSApp)
                {
                    await Launcher.LaunchUriAsync(new Uri(path));
                }
                else
                {
                    StorageFolder folder = await StorageFolder.GetFolderFromPathAsync(path);
                    await Launcher.LaunchFolderAsync(folder);
                }
            }
            else
            {
                if (AppGlobalSettings.IsIOSApp || AppGlobalSettings.IsSkiaMacOSApp)
                {
                    await Launcher.LaunchUriAsync(new Uri(path));
                }
                else
                {
                    var file = await StorageFile.GetFileFromPathAsync(path);
                    await Launcher.LaunchFileAsync(file);
                }
            }
        }
    }

    public static bool HasNotepad
    {
        get
        {
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
                return false;
            }

            return System.IO.File.Exists(@"C:\Windows\System32\notepad.exe");
        }
    }

    public static void DisplayNotePad(this string text)
    {
        if (AppGlobalSettings.IsSkiaMacOSApp)
        {
            // On macOS Skia the text is always written to a temporary .txt file and opened, even
            // when it is empty.
            var newFile = SystemExtension.GetTmpFileWithExtension("txt");
            System.IO.File.WriteAllText(newFile, text);
            OpenFileAsync(newFile);
        }
        else
        {
            if (text.IsEmptyItems())
            {
                return;
            }

            var notepadPath = @"C:\Windows\System32\notepad.exe";

            // Text naming an existing file opens that file directly. Any other text goes to a new
            // temporary file first.
            if (System.IO.File.Exists(text))
            {
                System.Diagnostics.Process.Start(notepadPath, text);
            }
            else
            {
                var tempFile = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllText(tempFile, text);
                System.Diagnostics.Process.Start(notepadPath, tempFile);
            }
        }
    }

    static bool NoFutureAccessList
    {
        get
        {
            try
            {
                return StorageApplicationPermissions.FutureAccessList == null;
            }
            catch (Exception)
            {
                return true; // unpackaged (WindowsPackageType None): the setting FutureAccessList_<key>, as on macOS
            }
        }
    }

    public static void RemoveFutureAccessList(string key)
    {
        if (AppGlobalSettings.IsSkiaMacOSApp || NoFutureAccessList)
        {
            // Removal in settings mode writes an empty string, so later lookups return "" rather
            // than null.
            AppGlobalSettings.CurrentSettingsAccessor.SetValue($"FutureAccessList_" + key, string.Empty);
            return;
        }

        StorageApplicationPermissions.FutureAccessList.Remove(key);
    }

    public static void AddUpdateFutureAccessList(string key, StorageFolder value)
    {
        if (AppGlobalSettings.IsSkiaMacOSApp || NoFutureAccessList)
        {
            AppGlobalSettings.CurrentSettingsAccessor.SetValue($"FutureAccessList_" + key, value.Path);
            return;
        }

        // AddOrReplace overwrites any entry already stored under the same key.
        StorageApplicationPermissions.FutureAccessList.AddOrReplace(key, value);
    }

    public static void AddUpdateFutureAccessList(string key, IStorageItem value)
    {
        if (AppGlobalSettings.IsSkiaMacOSApp || NoFutureAccessList)
        {
            AppGlobalSettings.CurrentSettingsAccessor.SetValue($"FutureAccessList_" + key, value.Path);
            return;
        }

        StorageApplicationPermissions.FutureAccessList.AddOrReplace(key, value);
    }

    public static async Task<string?> GetFutureAccessListFolderAsync(string key)
    {
        if (AppGlobalSettings.IsSkiaMacOSApp || NoFutureAccessList)
        {
            // Settings mode returns the stored path as written, with no check that it still
            // exists.
            return AppGlobalSettings.CurrentSettingsAccessor.GetValue($"FutureAccessList_" + key);
        }
        // A missing token makes FirstOrDefault return a default entry with no token. Unknown keys
        // therefore return null without GetFolderAsync being called.
        if (StorageApplicationPermissions.FutureAccessList.Entries.FirstOrDefault(c => c.Token == key).Token.IsNotEmptyItems())
        {
            var folder = await StorageApplicationPermissions.FutureAccessList.GetFolderAsync(key);
            return folder?.Path;
        }
        return null;
    }
}
