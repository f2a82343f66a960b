/*
 * Helpers for the settings UI: reading packaged data files, reporting the app version, loading a
 * named settings group adapted to the current platform, and dispatching named native handlers.
 * GetByNameAsync looks in RuntimeService's config map first and, for the PDF converter app only,
 * falls back to json files on disk.
 */
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Data.Json;
using Microsoft.UI.Xaml.Controls;
using dalnefen.Toolkit14;

namespace WhisperUI;
internal static class SettingsUIHelper
{
    public static (string base64iso6392tcsv, string base64ofcore14profilexml) GetLanguageDetecterFiles()
    {
        string xml = null;
        var path = "package\\base64iso6392tcsv.txt";
        // Both files are read from the package install folder and returned as raw text; a missing
        // file makes File.ReadAllText throw.
        var Base64String = File.ReadAllText(System.IO.Path.Combine(global::Windows.ApplicationModel.Package.Current.InstalledLocation.Path, path));
        path = "package\\base64ofcore14profilexml.txt";
        xml = File.ReadAllText(System.IO.Path.Combine(global::Windows.ApplicationModel.Package.Current.InstalledLocation.Path, path));
        return (Base64String, xml);
    }

    public static string PackageVersionNumber
    {
        get
        {

            var versionString = XamarinExtension.VersionString();
            // With a debugger attached the configured debugging version replaces the real one.
            if (global::System.Diagnostics.Debugger.IsAttached)
            {
                return AppGlobalSettings.AppDebuggingVersionNumber;
            }
            return versionString;
        }
    }

    public static DeviceFamily CurrentDeviceFamily
    {
        get
        {
            return DeviceFamily.Windows;
        }
    }

    /// <summary>
    /// 根据配置文件名字获取配置
    /// </summary>
    public static async Task<dalnefen.Toolkit14.SetttingsGroup> GetByNameAsync(string configName)
    {
        if (RuntimeService.RuntimeConfigs.TryGetValue(configName, out var json))
        {
            var group = json.FromJSONObject<dalnefen.Toolkit14.SetttingsGroup>();
            // Groups from the runtime configs are cleaned with no runtime flags, while groups read
            // from disk below are returned as read.
            CleanGroupInApp(group);
            return group;
        }
        if (AppGlobalSettings.IsPDFConverterApp)
        {
            // The first json file at any depth whose name matches exactly is used; if none
            // matches, configFile is null, File.Exists returns false and the method returns null.
            var configFile = Directory.GetFiles(NativeResource.PDFConverterPagesFolder, "*.json", SearchOption.AllDirectories).FirstOrDefault(c => new FileInfo(c).Name == configName);
            if (global::System.IO.File.Exists(configFile))
            {
                return global::System.IO.File.ReadAllText(configFile).FromJSONObject<dalnefen.Toolkit14.SetttingsGroup>();
            }
        }

        return null;

    }

    public static dalnefen.Toolkit14.SetttingsGroup CleanGroupInApp(this dalnefen.Toolkit14.SetttingsGroup setttingsGroup, Dictionary<string, string> runtimeFlags = null)
    {
        runtimeFlags ??= new Dictionary<string, string>();
        var currentDeviceFamily= CurrentDeviceFamily.ToString();
        // Skia macOS is checked before iOS, and every other platform takes the UWP path with the
        // device family reported as Windows.
        if (AppGlobalSettings.IsSkiaMacOSApp)
        {
            return setttingsGroup?.ApplyPlatformSkiaMacOS(PackageVersionNumber).Clean(runtimeFlags,true);
        }
        if (AppGlobalSettings.IsIOSApp)
        {
            return setttingsGroup?.ApplyPlatformIOS(PackageVersionNumber).Clean(runtimeFlags, true);
        }
        return setttingsGroup?.ApplyPlatformUWP(currentDeviceFamily, null, PackageVersionNumber).Clean(runtimeFlags, true);
    }

    public static async Task<dalnefen.Toolkit14.NativeHandlerInvokeResult> NativeHandlerExecutor(string p1, dalnefen.Toolkit14.SetttingsGroupEventArgs p2, UIElementCollection parent)
    {
        if (ConstantValues.NativeHandlers.ContainsKey(p1))
        {
            var result = ConstantValues.NativeHandlers[p1]?.Invoke(p2);

            // A registered handler that returns null yields null, the same as an unknown name.
            if (result != null)
            {
                return await result;
            }
        }
        return null;
    }
}
