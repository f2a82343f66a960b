namespace Windows.Win32.Graphics.Dxgi;

/// <summary>The vtable half of <see cref="IDXGISurface_unmanaged"/> (IDXGIObject, IDXGIDeviceSubObject and IDXGISurface slots).</summary>
internal unsafe partial struct IDXGISurface_unmanaged
{
    /// <summary>
    /// Slots 0–2 are IUnknown, 3–6 IDXGIObject, 7 IDXGIDeviceSubObject and 8–10 IDXGISurface. The
    /// indices must match the native vtable order.
    /// </summary>
    public global::Windows.Win32.Foundation.HRESULT QueryInterface(global::System.Guid* riid, void** ppvObject)
    {
        // The HRESULT comes back unchecked, so the caller must test it before using *ppvObject.
        return ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[0])((IDXGISurface_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), riid, ppvObject);
    }

    public uint AddRef()
    {
        return ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, uint>)lpVtbl[1])((IDXGISurface_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this));
    }

    public uint Release()
    {
        return ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, uint>)lpVtbl[2])((IDXGISurface_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this));
    }

    /// <summary>
    /// A failing HRESULT from slot 3 onward throws through ThrowOnFailure.
    /// </summary>
    public void SetPrivateData(global::System.Guid* Name, uint DataSize, void* pData)
    {
        ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, global::System.Guid*, uint, void*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[3])((IDXGISurface_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), Name, DataSize, pData).ThrowOnFailure();
    }

    public void SetPrivateDataInterface(global::System.Guid* Name, global::Windows.Win32.System.Com.IUnknown* pUnknown)
    {
        ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, global::System.Guid*, global::Windows.Win32.System.Com.IUnknown*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[4])((IDXGISurface_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), Name, pUnknown).ThrowOnFailure();
    }

    public void GetPrivateData(global::System.Guid* Name, ref uint pDataSize, void* pData)
    {
        // Pins pDataSize so the native side can read the buffer size and write the actual size
        // back.
        fixed (uint* pDataSizeLocal = &pDataSize)
        {
            ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, global::System.Guid*, uint*, void*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[5])((IDXGISurface_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), Name, pDataSizeLocal, pData).ThrowOnFailure();
        }
    }

    public void GetParent(global::System.Guid* riid, void** ppParent)
    {
        ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[6])((IDXGISurface_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), riid, ppParent).ThrowOnFailure();
    }

    /// <summary>
    /// GetDevice is the one IDXGIDeviceSubObject slot. Because of it, the surface methods start at
    /// 8 here but at 7 in IDXGIOutput.
    /// </summary>
    public void GetDevice(global::System.Guid* riid, void** ppDevice)
    {
        ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[7])((IDXGISurface_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), riid, ppDevice).ThrowOnFailure();
    }

    public void GetDesc(global::Windows.Win32.Graphics.Dxgi.DXGI_SURFACE_DESC* pDesc)
    {
        ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, global::Windows.Win32.Graphics.Dxgi.DXGI_SURFACE_DESC*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[8])((IDXGISurface_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), pDesc).ThrowOnFailure();
    }

    /// <summary>
    /// Each successful Map must be paired with Unmap. The pointer written into pLockedRect is valid
    /// only until then.
    /// </summary>
    public void Map(global::Windows.Win32.Graphics.Dxgi.DXGI_MAPPED_RECT* pLockedRect, global::Windows.Win32.Graphics.Dxgi.DXGI_MAP_FLAGS MapFlags)
    {
        ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, global::Windows.Win32.Graphics.Dxgi.DXGI_MAPPED_RECT*, global::Windows.Win32.Graphics.Dxgi.DXGI_MAP_FLAGS, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[9])((IDXGISurface_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), pLockedRect, MapFlags).ThrowOnFailure();
    }

    public void Unmap()
    {
        ((delegate* unmanaged[Stdcall]<IDXGISurface_unmanaged*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[10])((IDXGISurface_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this)).ThrowOnFailure();
    }

    /// <summary>
    /// The same static IID hook as the other interface structs.
    /// </summary>
    static ref readonly global::System.Guid global::Windows.Win32.IComIID.Guid => ref IID_Guid;
}
