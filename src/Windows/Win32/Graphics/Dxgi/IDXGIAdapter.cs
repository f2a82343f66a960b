/*
 * Declares the managed COM view of a DXGI adapter. Its vtable slots are IDXGIObject's four
 * methods, then output enumeration, the adapter description and an interface-support check.
 * Casting a COM object to this interface queries it for the Guid shown.
 */
using Windows.Win32.Foundation;

namespace Windows.Win32.Graphics.Dxgi
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("2411E7E1-12AC-4CCF-BD14-9798E8534DC0")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDXGIAdapter : global::Windows.Win32.Graphics.Dxgi.IDXGIObject
    {
        /// <summary>
        /// The four inherited members are declared again with new because a ComImport interface
        /// builds its vtable only from its own member list. Dropping or reordering them would shift
        /// every later slot.
        /// </summary>
        new unsafe void SetPrivateData(global::System.Guid* Name, uint DataSize, void* pData);

        new unsafe void SetPrivateDataInterface(global::System.Guid* Name, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnknown);

        new unsafe void GetPrivateData(global::System.Guid* Name, ref uint pDataSize, void* pData);

        new unsafe void GetParent(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppParent);

        /// <summary>
        /// PreserveSig returns the HRESULT instead of throwing. A loop over Output = 0, 1, 2 can
        /// therefore stop on the failure code for the first index that has no output.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        global::Windows.Win32.Foundation.HRESULT EnumOutputs(uint Output, out global::Windows.Win32.Graphics.Dxgi.IDXGIOutput? ppOutput);

        /// <summary>
        /// Without PreserveSig, the native out-pointer becomes this return value and a failing
        /// HRESULT is thrown as an exception.
        /// </summary>
        global::Windows.Win32.Graphics.Dxgi.DXGI_ADAPTER_DESC GetDesc();

        unsafe void CheckInterfaceSupport(global::System.Guid* InterfaceName, out long pUMDVersion);
    }
}
