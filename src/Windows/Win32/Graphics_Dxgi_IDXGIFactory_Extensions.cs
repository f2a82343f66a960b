using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dxgi;

namespace Windows.Win32;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal static unsafe class Graphics_Dxgi_IDXGIFactory_Extensions
{
    /// <inheritdoc cref="IDXGIObject.SetPrivateData" />
    internal static void SetPrivateData(this IDXGIFactory @this, in global::System.Guid Name, uint DataSize, void* pData)
    {
        fixed (global::System.Guid* pName = &Name)
        {
            @this.SetPrivateData(pName, DataSize, pData);
        }
    }

    /// <inheritdoc cref="IDXGIObject.SetPrivateDataInterface" />
    internal static void SetPrivateDataInterface(this IDXGIFactory @this, in global::System.Guid Name, object pUnknown)
    {
        fixed (global::System.Guid* pName = &Name)
        {
            @this.SetPrivateDataInterface(pName, pUnknown);
        }
    }

    /// <inheritdoc cref="IDXGIObject.GetPrivateData" />
    internal static void GetPrivateData(this IDXGIFactory @this, in global::System.Guid Name, ref uint pDataSize, void* pData)
    {
        fixed (global::System.Guid* pName = &Name)
        {
            @this.GetPrivateData(pName, ref pDataSize, pData);
        }
    }

    /// <inheritdoc cref="IDXGIObject.GetParent" />
    internal static void GetParent(this IDXGIFactory @this, in global::System.Guid riid, out object ppParent)
    {
        fixed (global::System.Guid* pRiid = &riid)
        {
            @this.GetParent(pRiid, out ppParent);
        }
    }

    /// <inheritdoc cref="IDXGIFactory.GetWindowAssociation" />
    internal static void GetWindowAssociation(this IDXGIFactory @this, out HWND pWindowHandle)
    {
        fixed (HWND* pWindowHandlelocal = &pWindowHandle)
        {
            @this.GetWindowAssociation(pWindowHandlelocal);
        }
    }

    /// <inheritdoc cref="IDXGIFactory.CreateSwapChain" />
    internal static HRESULT CreateSwapChain(this IDXGIFactory @this, object pDevice, in DXGI_SWAP_CHAIN_DESC pDesc, out IDXGISwapChain ppSwapChain)
    {
        fixed (DXGI_SWAP_CHAIN_DESC* pDescLocal = &pDesc)
        {
            return @this.CreateSwapChain(pDevice, pDescLocal, out ppSwapChain);
        }
    }

    /// <inheritdoc cref="IDXGIFactory.CreateSoftwareAdapter" />
    internal static void CreateSoftwareAdapter(this IDXGIFactory @this, SafeHandle Module, out IDXGIAdapter ppAdapter)
    {
        var HModulelocal = false;
        try
        {
            HMODULE HModule;
            if (Module != null)
            {
                Module.DangerousAddRef(ref HModulelocal);
                HModule = (HMODULE)Module.DangerousGetHandle();
            }
            else
            {
                throw new ArgumentNullException(nameof(Module));
            }
            @this.CreateSoftwareAdapter(HModule, out ppAdapter);
        }
        finally
        {
            if (HModulelocal)
            {
                Module.DangerousRelease();
            }
        }
    }
}
