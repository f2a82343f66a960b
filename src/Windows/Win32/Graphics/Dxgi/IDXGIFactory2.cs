/*
 * Declares the COM factory interface that adds swap-chain creation for window handles, core
 * windows and composition, plus stereo and occlusion status notifications. Its vtable holds
 * IDXGIObject's four slots, IDXGIFactory's five and IDXGIFactory1's two, followed by the new
 * members, so every repeated declaration must keep that order. Each Register method returns a
 * cookie, and passing it to the matching Unregister method ends that notification.
 */
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Dxgi
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("50C83A1C-E072-4C48-87B0-3630FA36A6D0")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows8.0")]
    internal interface IDXGIFactory2 : global::Windows.Win32.Graphics.Dxgi.IDXGIObject, global::Windows.Win32.Graphics.Dxgi.IDXGIFactory, global::Windows.Win32.Graphics.Dxgi.IDXGIFactory1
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

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        new global::Windows.Win32.Foundation.HRESULT EnumAdapters1(uint Adapter, out global::Windows.Win32.Graphics.Dxgi.IDXGIAdapter1? ppAdapter);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        new global::Windows.Win32.Foundation.BOOL IsCurrent();

        /// <summary>
        /// Returns the native BOOL directly; no HRESULT is read.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        global::Windows.Win32.Foundation.BOOL IsWindowedStereoEnabled();

        /// <summary>
        /// pDesc must point to a filled DXGI_SWAP_CHAIN_DESC1. pFullscreenDesc may be null, as the
        /// Optional marker allows, and pRestrictToOutput may be null. A failing HRESULT throws, so
        /// after a normal return ppSwapChain holds the new swap chain.
        /// </summary>
        unsafe void CreateSwapChainForHwnd([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pDevice, global::Windows.Win32.Foundation.HWND hWnd, global::Windows.Win32.Graphics.Dxgi.DXGI_SWAP_CHAIN_DESC1* pDesc, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Graphics.Dxgi.DXGI_SWAP_CHAIN_FULLSCREEN_DESC* pFullscreenDesc, global::Windows.Win32.Graphics.Dxgi.IDXGIOutput? pRestrictToOutput, out global::Windows.Win32.Graphics.Dxgi.IDXGISwapChain1? ppSwapChain);

        /// <summary>
        /// pWindow is marshaled as a plain IUnknown, so any COM object is accepted. Unlike the Hwnd
        /// variant, this method takes no fullscreen description.
        /// </summary>
        unsafe void CreateSwapChainForCoreWindow([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pDevice, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pWindow, global::Windows.Win32.Graphics.Dxgi.DXGI_SWAP_CHAIN_DESC1* pDesc, global::Windows.Win32.Graphics.Dxgi.IDXGIOutput? pRestrictToOutput, out global::Windows.Win32.Graphics.Dxgi.IDXGISwapChain1? ppSwapChain);

        /// <summary>
        /// The LUID of the adapter behind the shared resource hResource is written to the LUID the
        /// caller points to.
        /// </summary>
        unsafe void GetSharedResourceAdapterLuid(global::Windows.Win32.Foundation.HANDLE hResource, global::Windows.Win32.Foundation.LUID* pLuid);

        /// <summary>
        /// wMsg is the message the window receives on a stereo status change. Keep pdwCookie for
        /// UnregisterStereoStatus.
        /// </summary>
        void RegisterStereoStatusWindow(global::Windows.Win32.Foundation.HWND WindowHandle, uint wMsg, out uint pdwCookie);

        /// <summary>
        /// Notifies through the event handle rather than a window message; the cookie pairs with
        /// UnregisterStereoStatus in the same way.
        /// </summary>
        void RegisterStereoStatusEvent(global::Windows.Win32.Foundation.HANDLE hEvent, out uint pdwCookie);

        /// <summary>
        /// Void with PreserveSig, so nothing is returned and no HRESULT is checked or thrown.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void UnregisterStereoStatus(uint dwCookie);

        /// <summary>
        /// Follows the same pattern as the stereo registration but for occlusion changes; the
        /// cookie goes to UnregisterOcclusionStatus.
        /// </summary>
        void RegisterOcclusionStatusWindow(global::Windows.Win32.Foundation.HWND WindowHandle, uint wMsg, out uint pdwCookie);

        void RegisterOcclusionStatusEvent(global::Windows.Win32.Foundation.HANDLE hEvent, out uint pdwCookie);

        /// <summary>
        /// Like UnregisterStereoStatus, this is void with PreserveSig, so it gives the caller
        /// nothing to check.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void UnregisterOcclusionStatus(uint dwCookie);

        /// <summary>
        /// Takes no window at all. pRestrictToOutput may be null, as in the other creation methods,
        /// and a failing HRESULT throws.
        /// </summary>
        unsafe void CreateSwapChainForComposition([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pDevice, global::Windows.Win32.Graphics.Dxgi.DXGI_SWAP_CHAIN_DESC1* pDesc, global::Windows.Win32.Graphics.Dxgi.IDXGIOutput? pRestrictToOutput, out global::Windows.Win32.Graphics.Dxgi.IDXGISwapChain1? ppSwapChain);
    }
}
