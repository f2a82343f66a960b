/*
 * Declares the COM interface for objects owned by a device, adding GetDevice after the four
 * repeated IDXGIObject slots. IDXGISurface builds on it.
 */
namespace Windows.Win32.Graphics.Dxgi
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("3D3E0379-F9DE-4D58-BB6C-18D62992F1A6")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDXGIDeviceSubObject : global::Windows.Win32.Graphics.Dxgi.IDXGIObject
    {
        new unsafe void SetPrivateData(global::System.Guid* Name, uint DataSize, void* pData);

        new unsafe void SetPrivateDataInterface(global::System.Guid* Name, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnknown);

        new unsafe void GetPrivateData(global::System.Guid* Name, ref uint pDataSize, void* pData);

        new unsafe void GetParent(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppParent);

        /// <summary>
        /// riid points to the Guid of the interface wanted from the owning device. The runtime
        /// wraps the returned pointer as an object, which the caller casts to the matching managed
        /// interface. A failing HRESULT throws.
        /// </summary>
        unsafe void GetDevice(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppDevice);
    }
}
