/*
 * Gathers app-wide helpers. Telemetry goes to the ICustomEvent registered in the IoC container.
 * Translation is passed to Extension, and local data folders sit under the user's local
 * application data. The Windows and macOS flags follow the running OS, and every other platform
 * flag is fixed to false. One display request is kept in a static field so the screen can be held
 * on and released again.
 */
using System.Collections.Concurrent;

namespace dalnefen.Toolkit14;

/// <summary>Details of a timed telemetry operation (see ICustomEvent.StartOp).</summary>
public interface IOperationDetails : IDisposable
{
    ConcurrentDictionary<string, string> Details { get; }
}

/// <summary>App-wide helpers: telemetry shortcuts, save folders, platform facts.</summary>
public static partial class XamarinExtension
{
    /// <summary>
    /// This is resolved on each access, so a later registration is picked up. It is null while
    /// nothing is registered, which makes the telemetry calls do nothing.
    /// </summary>
    static ICustomEvent CustomEvent => IoCContainer.Instancce.IsRegistered(typeof(ICustomEvent)) ? IoCContainer.Instancce.GetInstance<ICustomEvent>() : null;

    /// <summary>Adds a detail to an operation started with ICustomEvent.StartOp.</summary>
    public static void AddUpdate(IDisposable operation, string key, string value)
    {
        // Operations without a details dictionary, and null keys, are ignored; a repeated key
        // overwrites the earlier value.
        if (operation is IOperationDetails details && key != null)
        {
            details.Details[key] = value;
        }
    }

    public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
    {
        CustomEvent?.TrackError(exception, properties);
    }

    public static string Translate(string key) => Extension.Translate(key);

    public static string Translate(ITranslatable translatable) => Extension.Translate(translatable);

    public static bool IsIOS => false;

    /// <summary>A folder of the app's local data (created when missing).</summary>
    public static string GetSaveFolder(string name)
    {
        var root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WhisperUI");
        // For name "cache" this gives <LocalApplicationData>/WhisperUI/cache; a null or empty name
        // gives the WhisperUI root itself.
        var folder = string.IsNullOrEmpty(name) ? root : Path.Combine(root, name);
        // Nothing happens when the folder already exists.
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static bool IsUWP => OperatingSystem.IsWindows();
    public static bool IsMacOS => OperatingSystem.IsMacOS();
    public static bool IsDROID => false;
    public static bool IsDROIDTV => false;
    public static bool IsiPad => false;
    public static bool IsM1 => false;
    public static bool IsWASM => false;
    public static bool IsIOSVersion16() => false;
    public static bool IsiPhoneX => false;

    /// <summary>The app's version number.</summary>
    public static string VersionString() => WhisperUI.AppInfo.PackageVersionNumber;

    /// <summary>Width of the main window.</summary>
    public static double GetWindowWidth() => IoCContainer.Instancce.GetInstance<WhisperUI.IWindowAccessor>()?.Width ?? 0;

    /// <summary>
    /// This is set by the first keep-on call and cleared by a release.
    /// </summary>
    static global::Windows.System.Display.DisplayRequest _displayRequest;

    /// <summary>Keeps the display on (or lets it turn off again).</summary>
    public static void KeepScreenOn(bool keepOn)
    {
        try
        {
            // Only a keep-on call with no request held creates one, and only a release call with a
            // request held releases it, so repeated calls of either kind do nothing.
            if (keepOn && _displayRequest == null)
            {
                _displayRequest = new global::Windows.System.Display.DisplayRequest();
                _displayRequest.RequestActive();
            }
            else if (!keepOn && _displayRequest != null)
            {
                _displayRequest.RequestRelease();
                _displayRequest = null;
            }
        }
        catch (Exception)
        {
        }
    }
}
