/*
 * Declares entry points in dxgi.dll and KERNEL32.dll and pairs each function that takes an
 * interface GUID with a wrapper accepting that GUID by in reference. Each wrapper pins the GUID
 * with fixed, calls the extern overload of the same name, and returns its HRESULT unchanged, while
 * the marshaler delivers the interface through the out parameter as a managed object.
 * SupportedOSPlatform attributes record the minimum Windows version for a call, so the platform
 * analyzer can flag uses that lack a version check.
 */
namespace Windows.Win32;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal static class PInvoke
{
    /// <summary>
    /// The GUID stays pinned only for the duration of the call, which is when the native side reads
    /// it.
    /// </summary>
    internal static unsafe Windows.Win32.Foundation.HRESULT CreateDXGIFactory(in global::System.Guid riid, out object ppFactory)
    {
        fixed (global::System.Guid* _riid = &riid)
        {
            return CreateDXGIFactory(_riid, out ppFactory);
        }
    }

    [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
    internal static unsafe Windows.Win32.Foundation.HRESULT CreateDXGIFactory1(in global::System.Guid riid, out object ppFactory)
    {
        fixed (global::System.Guid* _riid = &riid)
        {
            return CreateDXGIFactory1(_riid, out ppFactory);
        }
    }

    /// <summary>
    /// Flags passes through by value, so only the GUID needs pinning.
    /// </summary>
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows8.1")]
    internal static unsafe Windows.Win32.Foundation.HRESULT CreateDXGIFactory2(Windows.Win32.Graphics.Dxgi.DXGI_CREATE_FACTORY_FLAGS Flags, in global::System.Guid riid, out object ppFactory)
    {
        fixed (global::System.Guid* _riid = &riid)
        {
            return CreateDXGIFactory2(Flags, _riid, out ppFactory);
        }
    }

    /// <summary>
    /// Follows the same pattern as the factory wrappers, with the numeric Flags forwarded as given.
    /// </summary>
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows8.1")]
    internal static unsafe Windows.Win32.Foundation.HRESULT DXGIGetDebugInterface1(uint Flags, in global::System.Guid riid, out object pDebug)
    {
        fixed (global::System.Guid* _riid = &riid)
        {
            return DXGIGetDebugInterface1(Flags, _riid, out pDebug);
        }
    }

    /// <summary>
    /// DefaultDllImportSearchPaths limits loading to the System32 directory. ExactSpelling makes
    /// the runtime bind to this exact export name without trying A or W suffixed variants.
    /// </summary>
    [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
    [global::System.Runtime.InteropServices.DllImport(@"dxgi.dll", ExactSpelling = true)]
    internal static extern unsafe Windows.Win32.Foundation.HRESULT CreateDXGIFactory(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppFactory);

    /// <summary>
    /// The out parameter is marshaled as IUnknown, so the returned interface pointer reaches the
    /// caller as a managed COM object rather than a raw pointer.
    /// </summary>
    [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
    [global::System.Runtime.InteropServices.DllImport(@"dxgi.dll", ExactSpelling = true)]
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
    internal static extern unsafe Windows.Win32.Foundation.HRESULT CreateDXGIFactory1(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppFactory);

    /// <summary>
    /// Unlike the other factory entry points, this one takes creation flags ahead of the GUID.
    /// </summary>
    [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
    [global::System.Runtime.InteropServices.DllImport(@"dxgi.dll", ExactSpelling = true)]
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows8.1")]
    internal static extern unsafe Windows.Win32.Foundation.HRESULT CreateDXGIFactory2(Windows.Win32.Graphics.Dxgi.DXGI_CREATE_FACTORY_FLAGS Flags, global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppFactory);

    [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
    [global::System.Runtime.InteropServices.DllImport(@"dxgi.dll", ExactSpelling = true)]
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows8.1")]
    internal static extern unsafe Windows.Win32.Foundation.HRESULT DXGIGetDebugInterface1(uint Flags, global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object pDebug);

    /// <summary>
    /// Takes no arguments and reports its outcome only through the returned HRESULT.
    /// </summary>
    [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
    [global::System.Runtime.InteropServices.DllImport(@"dxgi.dll", ExactSpelling = true)]
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows10.0.17134")]
    internal static extern Windows.Win32.Foundation.HRESULT DXGIDeclareAdapterRemovalSupport();

    [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
    [global::System.Runtime.InteropServices.DllImport(@"dxgi.dll", ExactSpelling = true)]
    internal static extern Windows.Win32.Foundation.HRESULT DXGIDisableVBlankVirtualization();

    /// <summary>
    /// SetLastError makes the runtime save the thread's last error after the call, so the cause of
    /// a FALSE result can be read with Marshal.GetLastWin32Error.
    /// </summary>
    [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
    [global::System.Runtime.InteropServices.DllImport(@"KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
    internal static extern Windows.Win32.Foundation.BOOL CloseHandle(Windows.Win32.Foundation.HANDLE hObject);

    /// <summary>
    /// Captures the last error the same way as CloseHandle; the caller passes a module handle and
    /// checks the BOOL result.
    /// </summary>
    [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
    [global::System.Runtime.InteropServices.DllImport(@"KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.1.2600")]
    internal static extern Windows.Win32.Foundation.BOOL FreeLibrary(Windows.Win32.Foundation.HMODULE hLibModule);
}
