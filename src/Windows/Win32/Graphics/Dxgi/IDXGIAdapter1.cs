/*
 * Extends the adapter interface with GetDesc1, which returns a DXGI_ADAPTER_DESC1. Every base
 * method is listed again in IDXGIObject's order and then IDXGIAdapter's, so GetDesc1 takes the
 * slot right after CheckInterfaceSupport.
 */
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Dxgi
{
    /// <summary>
    /// Platform analyzers warn when calls through this interface can be reached on systems older
    /// than windows6.1 without a version guard.
    /// </summary>
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("29038F61-3839-4626-91FD-086879011A05")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDXGIAdapter1 : global::Windows.Win32.Graphics.Dxgi.IDXGIObject, global::Windows.Win32.Graphics.Dxgi.IDXGIAdapter
    {
        new unsafe void SetPrivateData(global::System.Guid* Name, uint DataSize, void* pData);

        new unsafe void SetPrivateDataInterface(global::System.Guid* Name, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnknown);

        new unsafe void GetPrivateData(global::System.Guid* Name, ref uint pDataSize, void* pData);

        new unsafe void GetParent(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppParent);

        /// <summary>
        /// Keeps PreserveSig to match the IDXGIAdapter declaration. If the two differed, the same
        /// native call would throw through one interface and return a code through the other.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        new global::Windows.Win32.Foundation.HRESULT EnumOutputs(uint Output, out global::Windows.Win32.Graphics.Dxgi.IDXGIOutput? ppOutput);

        new global::Windows.Win32.Graphics.Dxgi.DXGI_ADAPTER_DESC GetDesc();

        new unsafe void CheckInterfaceSupport(global::System.Guid* InterfaceName, out long pUMDVersion);

        /// <summary>
        /// This is the only new member, sitting after all seven inherited slots. A failing HRESULT
        /// throws, and the description comes back by value.
        /// </summary>
        global::Windows.Win32.Graphics.Dxgi.DXGI_ADAPTER_DESC1 GetDesc1();
    }
}
