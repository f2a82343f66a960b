using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WhisperUI.Tests;

/// <summary>Loads stubs/WinRTCom (built here with cc) for WinRT.Runtime's COM imports before any test runs, so that
/// code which touches WinRT (ApplicationData, Package) throws where it is called instead of ending the test host.</summary>
static class WinRTComStandIn
{
    [ModuleInitializer]
    internal static void Load()
    {
        // Windows provides the real COM libraries.
        if (OperatingSystem.IsWindows()) return;
        var library = Path.Combine(AppContext.BaseDirectory, "libwinrtcom.so");
        // A library already in the output folder is reused, so cc runs only when it is absent.
        if (!File.Exists(library))
        {
            var source = Path.Combine(StandInServerFixture.RepoRoot, "stubs", "WinRTCom", "winrtcom.c");
            using var cc = Process.Start("cc", $"-shared -fPIC -o \"{library}\" \"{source}\"");
            cc.WaitForExit();
        }
        // Only the COM api-set imports are redirected; returning IntPtr.Zero leaves every other
        // library to the default probing.
        NativeLibrary.SetDllImportResolver(typeof(WinRT.IObjectReference).Assembly, (name, _, _) =>
            name.StartsWith("api-ms-win-core-com", StringComparison.OrdinalIgnoreCase) ? NativeLibrary.Load(library) : IntPtr.Zero);
    }
}
