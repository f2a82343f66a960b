/*
 * Declares the COM interface for a surface. Its vtable runs IDXGIObject's four slots, then
 * GetDevice from IDXGIDeviceSubObject, then GetDesc, Map and Unmap.
 */
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Dxgi
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("CAFCB56C-6AC3-4889-BF47-9E23BBD260EC")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDXGISurface : global::Windows.Win32.Graphics.Dxgi.IDXGIObject, global::Windows.Win32.Graphics.Dxgi.IDXGIDeviceSubObject
    {
        new unsafe void SetPrivateData(global::System.Guid* Name, uint DataSize, void* pData);

        new unsafe void SetPrivateDataInterface(global::System.Guid* Name, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnknown);

        new unsafe void GetPrivateData(global::System.Guid* Name, ref uint pDataSize, void* pData);

        new unsafe void GetParent(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppParent);

        /// <summary>
        /// Redeclared so the IDXGIDeviceSubObject slot stays at position five.
        /// </summary>
        new unsafe void GetDevice(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppDevice);

        /// <summary>
        /// The surface description comes back by value, and a failing HRESULT throws.
        /// </summary>
        global::Windows.Win32.Graphics.Dxgi.DXGI_SURFACE_DESC GetDesc();

        /// <summary>
        /// Fills the DXGI_MAPPED_RECT the caller points to. Its contents are usable only until
        /// Unmap, and every successful Map needs a matching Unmap.
        /// </summary>
        unsafe void Map(global::Windows.Win32.Graphics.Dxgi.DXGI_MAPPED_RECT* pLockedRect, global::Windows.Win32.Graphics.Dxgi.DXGI_MAP_FLAGS MapFlags);

        /// <summary>
        /// Ends the mapping made by Map. Anything read from the mapped rect must not be used after
        /// this call.
        /// </summary>
        void Unmap();
    }
}
