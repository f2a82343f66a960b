/*
 * Declares two COM factory interfaces. IDXGIFactory enumerates adapters, associates a window, and
 * creates swap chains and software adapters. IDXGIFactory1 repeats all of those slots in the same
 * order and appends EnumAdapters1 and IsCurrent. The runtime builds each vtable from the
 * interface's own member list, so IDXGIFactory1's copies must match IDXGIFactory exactly, after
 * the four IDXGIObject members. Methods without PreserveSig throw on a failing HRESULT, while
 * those with it return the code or value directly.
 */
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Dxgi
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("7B7166EC-21C7-44AE-B21A-C9AE321AE369")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDXGIFactory : global::Windows.Win32.Graphics.Dxgi.IDXGIObject
    {
        new unsafe void SetPrivateData(global::System.Guid* Name, uint DataSize, void* pData);

        new unsafe void SetPrivateDataInterface(global::System.Guid* Name, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnknown);

        new unsafe void GetPrivateData(global::System.Guid* Name, ref uint pDataSize, void* pData);

        new unsafe void GetParent(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppParent);

        /// <summary>
        /// Not PreserveSig, so asking for an index past the last adapter throws instead of
        /// returning a code. A loop over this method must catch that exception to stop, whereas
        /// EnumAdapters1 returns the code.
        /// </summary>
        void EnumAdapters(uint Adapter, out global::Windows.Win32.Graphics.Dxgi.IDXGIAdapter? ppAdapter);

        void MakeWindowAssociation(global::Windows.Win32.Foundation.HWND WindowHandle, global::Windows.Win32.Graphics.Dxgi.DXGI_MWA_FLAGS Flags);

        /// <summary>
        /// The caller supplies storage for one HWND, and the native call writes the associated
        /// window handle there.
        /// </summary>
        unsafe void GetWindowAssociation(global::Windows.Win32.Foundation.HWND* pWindowHandle);

        /// <summary>
        /// Returns the HRESULT so callers can tell success codes from failures themselves.
        /// ppSwapChain is nullable, so check the code before using it. pDesc must point to a filled
        /// DXGI_SWAP_CHAIN_DESC that stays valid for the call.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        unsafe global::Windows.Win32.Foundation.HRESULT CreateSwapChain([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pDevice, global::Windows.Win32.Graphics.Dxgi.DXGI_SWAP_CHAIN_DESC* pDesc, out global::Windows.Win32.Graphics.Dxgi.IDXGISwapChain? ppSwapChain);

        /// <summary>
        /// Module is the handle of a loaded module that supplies the software adapter. A failure
        /// throws.
        /// </summary>
        void CreateSoftwareAdapter(global::Windows.Win32.Foundation.HMODULE Module, out global::Windows.Win32.Graphics.Dxgi.IDXGIAdapter? ppAdapter);
    }

    /// <summary>
    /// Inherits from IDXGIObject and IDXGIFactory in the managed sense only. Its vtable comes
    /// solely from the list below, so the first nine entries must match those interfaces one for
    /// one.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("770AAE78-F26F-4DBA-A829-253C83D1B387")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
    internal interface IDXGIFactory1 : global::Windows.Win32.Graphics.Dxgi.IDXGIObject, global::Windows.Win32.Graphics.Dxgi.IDXGIFactory
    {
        new unsafe void SetPrivateData(global::System.Guid* Name, uint DataSize, void* pData);

        new unsafe void SetPrivateDataInterface(global::System.Guid* Name, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnknown);

        new unsafe void GetPrivateData(global::System.Guid* Name, ref uint pDataSize, void* pData);

        new unsafe void GetParent(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppParent);

        new void EnumAdapters(uint Adapter, out global::Windows.Win32.Graphics.Dxgi.IDXGIAdapter? ppAdapter);

        new void MakeWindowAssociation(global::Windows.Win32.Foundation.HWND WindowHandle, global::Windows.Win32.Graphics.Dxgi.DXGI_MWA_FLAGS Flags);

        new unsafe void GetWindowAssociation(global::Windows.Win32.Foundation.HWND* pWindowHandle);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        new unsafe global::Windows.Win32.Foundation.HRESULT CreateSwapChain([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pDevice, global::Windows.Win32.Graphics.Dxgi.DXGI_SWAP_CHAIN_DESC* pDesc, out global::Windows.Win32.Graphics.Dxgi.IDXGISwapChain? ppSwapChain);

        new void CreateSoftwareAdapter(global::Windows.Win32.Foundation.HMODULE Module, out global::Windows.Win32.Graphics.Dxgi.IDXGIAdapter? ppAdapter);

        /// <summary>
        /// Unlike EnumAdapters, this returns the HRESULT. Enumeration can run Adapter = 0, 1, 2 and
        /// stop at the first failing code without an exception; check that code before using
        /// ppAdapter.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        global::Windows.Win32.Foundation.HRESULT EnumAdapters1(uint Adapter, out global::Windows.Win32.Graphics.Dxgi.IDXGIAdapter1? ppAdapter);

        /// <summary>
        /// PreserveSig makes the native BOOL the direct return value, with no HRESULT to check and
        /// no exception to catch.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        global::Windows.Win32.Foundation.BOOL IsCurrent();
    }
}
