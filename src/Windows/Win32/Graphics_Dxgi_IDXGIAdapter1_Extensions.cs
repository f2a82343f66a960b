using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dxgi;

namespace Windows.Win32;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal static unsafe class Graphics_Dxgi_IDXGIAdapter1_Extensions
{
    /// <inheritdoc cref="IDXGIObject.SetPrivateData" />
    internal static void SetPrivateData(this IDXGIAdapter1 @this, in global::System.Guid Name, uint DataSize, void* pData)
    {
        fixed (global::System.Guid* pName = &Name)
        {
            @this.SetPrivateData(pName, DataSize, pData);
        }
    }

    /// <inheritdoc cref="IDXGIObject.SetPrivateDataInterface" />
    internal static void SetPrivateDataInterface(this IDXGIAdapter1 @this, in global::System.Guid Name, object pUnknown)
    {
        fixed (global::System.Guid* pName = &Name)
        {
            @this.SetPrivateDataInterface(pName, pUnknown);
        }
    }

    /// <inheritdoc cref="IDXGIObject.GetPrivateData" />
    internal static void GetPrivateData(this IDXGIAdapter1 @this, in global::System.Guid Name, ref uint pDataSize, void* pData)
    {
        fixed (global::System.Guid* pName = &Name)
        {
            @this.GetPrivateData(pName, ref pDataSize, pData);
        }
    }

    /// <inheritdoc cref="IDXGIObject.GetParent" />
    internal static void GetParent(this IDXGIAdapter1 @this, in global::System.Guid riid, out object ppParent)
    {
        fixed (global::System.Guid* pRiid = &riid)
        {
            @this.GetParent(pRiid, out ppParent);
        }
    }

    /// <inheritdoc cref="IDXGIAdapter.CheckInterfaceSupport" />
    internal static void CheckInterfaceSupport(this IDXGIAdapter1 @this, in global::System.Guid InterfaceName, out long pUMDVersion)
    {
        fixed (global::System.Guid* pInterfaceName = &InterfaceName)
        {
            @this.CheckInterfaceSupport(pInterfaceName, out pUMDVersion);
        }
    }
}
