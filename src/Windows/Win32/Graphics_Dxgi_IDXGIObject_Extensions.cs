using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dxgi;

namespace Windows.Win32;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal static unsafe class Graphics_Dxgi_IDXGIObject_Extensions
{
    /// <summary>
    ///  <para>Set application-defined data to the object and associate that data with an application-defined GUID.</para>
    /// </summary>
    /// <param name="Name">
    /// <para>Type: <b>REFGUID</b></para>
    /// <para>Guid to associate with the data.</para>
    /// </param>
    /// <param name="DataSize">
    /// <para>Type: <b>UINT</b></para>
    /// <para>Size of the data to set.</para>
    /// </param>
    /// <param name="pData">
    /// <para>Type: <b>const void*</b></para>
    /// <para>A reference to the data to be stored with the object.</para>
    /// </param>
    /// <remarks>
    ///  <para>If you store a data item that is based on the IUnknown class, <b>SetPrivateData</b> adds a reference to that object. You must release the stored object when you are done.</para>
    /// </remarks>
    internal static void SetPrivateData(this IDXGIObject @this, in global::System.Guid Name, uint DataSize, void* pData)
    {
        fixed (global::System.Guid* pName = &Name)
        {
            @this.SetPrivateData(pName, DataSize, pData);
        }
    }

    /// <summary>
    ///  <para>Set the interface on this object and associate it with an application-defined GUID.</para>
    /// </summary>
    /// <param name="Name">
    /// <para>Type: <b>REFGUID</b></para>
    /// <para>Guid to associate with the data.</para>
    /// </param>
    /// <param name="pUnknown">
    /// <para>Type: <b><a href="https://docs.microsoft.com/uwp/win32-and-com/nn-unknwn-iunknown">IUnknown</a>*</b></para>
    /// <para>A reference to an interface to be stored with the object. This value can be <b>NULL</b>.</para>
    /// </param>
    /// <remarks>
    ///  <para><b>SetPrivateDataInterface</b> adds a reference to the input interface indicated by <em>pUnknown</em>; it releases the stored interface when the data associated with <em>Name</em> is changed or when the object is destroyed. To unset an
    /// existing GUID, pass in <b>NULL</b> as <em>pUnknown</em>.</para>
    /// </remarks>
    internal static void SetPrivateDataInterface(this IDXGIObject @this, in global::System.Guid Name, object pUnknown)
    {
        fixed (global::System.Guid* pName = &Name)
        {
            @this.SetPrivateDataInterface(pName, pUnknown);
        }
    }

    /// <summary>
    ///  <para>Get the application-defined data from the object.</para>
    /// </summary>
    /// <param name="Name">
    /// <para>Type: <b>REFGUID</b></para>
    /// <para>GUID associated with the data.</para>
    /// </param>
    /// <param name="pDataSize">
    /// <para>Type: <b>UINT*</b></para>
    /// <para>Size of the data.</para>
    /// </param>
    /// <param name="pData">
    /// <para>Type: <b>void*</b></para>
    /// <para>The data stored with the object.</para>
    /// </param>
    internal static void GetPrivateData(this IDXGIObject @this, in global::System.Guid Name, ref uint pDataSize, void* pData)
    {
        fixed (global::System.Guid* pName = &Name)
        {
            @this.GetPrivateData(pName, ref pDataSize, pData);
        }
    }

    /// <summary>
    ///  <para>Get the parent object.</para>
    /// </summary>
    /// <param name="riid">
    /// <para>Type: <b>REFIID</b></para>
    /// <para>Type identifier of the parent object for which to retrieve the interface.</para>
    /// </param>
    /// <param name="ppParent">
    /// <para>Type: <b>void**</b></para>
    /// <para>Address of a reference to the parent object's interface.</para>
    /// </param>
    internal static void GetParent(this IDXGIObject @this, in global::System.Guid riid, out object ppParent)
    {
        fixed (global::System.Guid* pRiid = &riid)
        {
            @this.GetParent(pRiid, out ppParent);
        }
    }
}
