/*
 * Adds extension methods to the managed IDXGISurface interface. They turn in and out arguments
 * into pinned pointers and forward them to the members of the same name, adding GetDevice and Map
 * to the shared private-data and parent helpers.
 */
namespace Windows.Win32;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal static class Graphics_Dxgi_IDXGISurface_Extensions
{
    internal static unsafe void SetPrivateData(this Windows.Win32.Graphics.Dxgi.IDXGISurface @this, in global::System.Guid Name, uint DataSize, void* pData)
    {
        fixed (global::System.Guid* _Name = &Name)
        {
            @this.SetPrivateData(_Name, DataSize, pData);
        }
    }

    internal static unsafe void SetPrivateDataInterface(this Windows.Win32.Graphics.Dxgi.IDXGISurface @this, in global::System.Guid Name, object pUnknown)
    {
        fixed (global::System.Guid* _Name = &Name)
        {
            @this.SetPrivateDataInterface(_Name, pUnknown);
        }
    }

    /// <summary>
    /// pDataSize stays a ref, so the native side can report a size back into the caller's variable.
    /// </summary>
    internal static unsafe void GetPrivateData(this Windows.Win32.Graphics.Dxgi.IDXGISurface @this, in global::System.Guid Name, ref uint pDataSize, void* pData)
    {
        fixed (global::System.Guid* _Name = &Name)
        {
            @this.GetPrivateData(_Name, ref pDataSize, pData);
        }
    }

    internal static unsafe void GetParent(this Windows.Win32.Graphics.Dxgi.IDXGISurface @this, in global::System.Guid riid, out object ppParent)
    {
        fixed (global::System.Guid* _riid = &riid)
        {
            @this.GetParent(_riid, out ppParent);
        }
    }

    /// <summary>
    /// Only riid needs pinning, and the device comes back as an object through the interface
    /// member's out parameter.
    /// </summary>
    internal static unsafe void GetDevice(this Windows.Win32.Graphics.Dxgi.IDXGISurface @this, in global::System.Guid riid, out object ppDevice)
    {
        fixed (global::System.Guid* _riid = &riid)
        {
            @this.GetDevice(_riid, out ppDevice);
        }
    }

    /// <summary>
    /// The mapped rectangle is written into the caller's variable through its pinned address, while
    /// MapFlags passes by value.
    /// </summary>
    internal static unsafe void Map(this Windows.Win32.Graphics.Dxgi.IDXGISurface @this, out Windows.Win32.Graphics.Dxgi.DXGI_MAPPED_RECT pLockedRect, Windows.Win32.Graphics.Dxgi.DXGI_MAP_FLAGS MapFlags)
    {
        fixed (Windows.Win32.Graphics.Dxgi.DXGI_MAPPED_RECT* _pLockedRect = &pLockedRect)
        {
            @this.Map(_pLockedRect, MapFlags);
        }
    }
}
