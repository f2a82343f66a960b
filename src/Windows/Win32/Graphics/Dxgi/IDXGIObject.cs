/*
 * Declares the base COM interface whose four methods, in this order, open the vtable of every
 * other DXGI interface here. Each of those interfaces repeats these declarations before its own
 * members.
 */
namespace Windows.Win32.Graphics.Dxgi
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("AEC22FB8-76F3-4639-9BE0-28EB43A67A2E")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDXGIObject
    {
        /// <summary>
        /// Stores DataSize bytes read from pData under the Guid that Name points to; a failing
        /// HRESULT throws.
        /// </summary>
        unsafe void SetPrivateData(global::System.Guid* Name, uint DataSize, void* pData);

        unsafe void SetPrivateDataInterface(global::System.Guid* Name, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnknown);

        /// <summary>
        /// pDataSize goes in as the buffer's capacity in bytes and comes back holding the size of
        /// the stored data.
        /// </summary>
        unsafe void GetPrivateData(global::System.Guid* Name, ref uint pDataSize, void* pData);

        /// <summary>
        /// riid selects which interface of the parent is returned in ppParent.
        /// </summary>
        unsafe void GetParent(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppParent);
    }
}
