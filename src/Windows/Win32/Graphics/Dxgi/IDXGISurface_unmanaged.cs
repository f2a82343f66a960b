namespace Windows.Win32.Graphics.Dxgi;

[global::System.Runtime.InteropServices.Guid("CAFCB56C-6AC3-4889-BF47-9E23BBD260EC")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal unsafe partial struct IDXGISurface_unmanaged : global::Windows.Win32.IComIID
{
    /// <summary>
    /// The vtable pointer must stay the only and first field, so that a pointer to this struct is
    /// the COM interface pointer itself and slots are read from the object's own table.
    /// </summary>
    private void** lpVtbl;

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal global::Windows.Win32.Foundation.HRESULT QueryInterface(in global::System.Guid riid, out void* ppvObject)
    {
        // Pins both the caller's GUID and the output slot so the native call gets fixed addresses
        // and writes the interface pointer straight into ppvObject.
        fixed (global::System.Guid* pRiid = &riid)
        fixed (void** _ppvObject__native = &ppvObject)
            return QueryInterface(pRiid, _ppvObject__native);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal void SetPrivateData(in global::System.Guid Name, uint DataSize, void* pData)
    {
        fixed (global::System.Guid* pName = &Name)
            SetPrivateData(pName, DataSize, pData);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal void SetPrivateDataInterface(in global::System.Guid Name, global::Windows.Win32.System.Com.IUnknown* pUnknown)
    {
        fixed (global::System.Guid* pName = &Name)
            SetPrivateDataInterface(pName, pUnknown);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal void GetPrivateData(in global::System.Guid Name, ref uint pDataSize, void* pData)
    {
        // The size is passed by reference because the call reads it as the buffer size and may
        // write back a different size.
        fixed (global::System.Guid* pName = &Name)
            GetPrivateData(pName, ref pDataSize, pData);
    }

    /// <summary>Gets the parent object.</summary>
    /// <param name="riid">Type: __In__ REFIID<br /> The identifier of the parent object. This identifier can be obtained by using the __uuidof__ operator. For example, in C++, the identifier of the __ID3D10Device__ interface can be obtained by using __uuidof__(__ID3D10Device__). In C, this identifier is available as __IID_ID3D10Device__. You can then pass this identifier to __GetParent__ as the first parameter.</param>
    /// <param name="ppParent">Type: __Out__<br /> A pointer to the parent object.</param>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal void GetParent(in global::System.Guid riid, out void* ppParent)
    {
        fixed (void** _ppParent__native = &ppParent)
        fixed (global::System.Guid* pRiid = &riid)
            GetParent(pRiid, _ppParent__native);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal void GetDevice(in global::System.Guid riid, out void* ppDevice)
    {
        fixed (void** _ppDevice__native = &ppDevice)
        fixed (global::System.Guid* pRiid = &riid)
            GetDevice(pRiid, _ppDevice__native);
    }

    /// <summary>Gets the data contained in a surface, and denies the GPU access to that surface.</summary>
    /// <param name="pLockedRect">Type: __Out__<br /> A pointer to the surface data (see DXGI_MAPPED_RECT).</param>
    /// <param name="MapFlags">Type: __In__<br /> Flags indicating the R/W options for locking the surface (see DXGI_MAP_FLAG).</param>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal void Map(out DXGI_MAPPED_RECT pLockedRect, DXGI_MAP_FLAGS MapFlags)
    {
        // Pins the caller's struct so the native call fills it in place, with no copy afterwards.
        fixed (DXGI_MAPPED_RECT* _pLockedRect__native = &pLockedRect)
            Map(_pLockedRect__native, MapFlags);
    }

    /// <summary>
    /// Must stay equal to the Guid attribute above, since both name this interface when COM casts
    /// are made.
    /// </summary>
    internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0xCAFCB56C, 0x6AC3, 0x4889, 0xBF, 0x47, 0x9E, 0x23, 0xBB, 0xD2, 0x60, 0xEC);
}
