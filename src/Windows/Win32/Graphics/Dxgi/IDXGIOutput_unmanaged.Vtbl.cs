namespace Windows.Win32.Graphics.Dxgi;

/// <summary>The vtable half of <see cref="IDXGIOutput_unmanaged"/> (IDXGIObject and IDXGIOutput slots).</summary>
internal unsafe partial struct IDXGIOutput_unmanaged
{
    /// <summary>
    /// Slots 0–2 are IUnknown, 3–6 IDXGIObject and 7–18 IDXGIOutput. Each index must match the
    /// native vtable order, so renumbering or reordering a call invokes the wrong function.
    /// </summary>
    public global::Windows.Win32.Foundation.HRESULT QueryInterface(global::System.Guid* riid, void** ppvObject)
    {
        // Unsafe.AsPointer(ref this) passes the struct's own address as the COM this pointer.
        // These members are valid only when called through a pointer to the native object, never
        // on a copy of the struct.
        return ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[0])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), riid, ppvObject);
    }

    /// <summary>
    /// AddRef and Release return the new reference count, not an HRESULT, so nothing is checked.
    /// Each AddRef needs a matching Release.
    /// </summary>
    public uint AddRef()
    {
        return ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, uint>)lpVtbl[1])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this));
    }

    public uint Release()
    {
        return ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, uint>)lpVtbl[2])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this));
    }

    /// <summary>
    /// From slot 3 onward, a failing HRESULT becomes an exception through ThrowOnFailure; only the
    /// IUnknown slots hand back their raw result.
    /// </summary>
    public void SetPrivateData(global::System.Guid* Name, uint DataSize, void* pData)
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::System.Guid*, uint, void*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[3])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), Name, DataSize, pData).ThrowOnFailure();
    }

    public void SetPrivateDataInterface(global::System.Guid* Name, global::Windows.Win32.System.Com.IUnknown* pUnknown)
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::System.Guid*, global::Windows.Win32.System.Com.IUnknown*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[4])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), Name, pUnknown).ThrowOnFailure();
    }

    /// <summary>
    /// pDataSize is in/out: the caller passes the buffer size and the callee writes back the size
    /// of the stored data.
    /// </summary>
    public void GetPrivateData(global::System.Guid* Name, ref uint pDataSize, void* pData)
    {
        // Pins the ref argument so the native call can write the size back through a stable
        // address.
        fixed (uint* pDataSizeLocal = &pDataSize)
        {
            ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::System.Guid*, uint*, void*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[5])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), Name, pDataSizeLocal, pData).ThrowOnFailure();
        }
    }

    public void GetParent(global::System.Guid* riid, void** ppParent)
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[6])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), riid, ppParent).ThrowOnFailure();
    }

    public void GetDesc(global::Windows.Win32.Graphics.Dxgi.DXGI_OUTPUT_DESC* pDesc)
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::Windows.Win32.Graphics.Dxgi.DXGI_OUTPUT_DESC*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[7])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), pDesc).ThrowOnFailure();
    }

    /// <summary>
    /// pDesc is optional and may be null.
    /// </summary>
    public void GetDisplayModeList(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT EnumFormat, global::Windows.Win32.Graphics.Dxgi.DXGI_ENUM_MODES Flags, uint* pNumModes, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* pDesc)
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT, global::Windows.Win32.Graphics.Dxgi.DXGI_ENUM_MODES, uint*, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[8])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), EnumFormat, Flags, pNumModes, pDesc).ThrowOnFailure();
    }

    /// <summary>
    /// pConcernedDevice is optional and may be null.
    /// </summary>
    public void FindClosestMatchingMode(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* pModeToMatch, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* pClosestMatch, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.System.Com.IUnknown* pConcernedDevice)
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC*, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC*, global::Windows.Win32.System.Com.IUnknown*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[9])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), pModeToMatch, pClosestMatch, pConcernedDevice).ThrowOnFailure();
    }

    /// <summary>
    /// Blocks the calling thread until the output's next vertical blank.
    /// </summary>
    public void WaitForVBlank()
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[10])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this)).ThrowOnFailure();
    }

    public void TakeOwnership(global::Windows.Win32.System.Com.IUnknown* pDevice, global::Windows.Win32.Foundation.BOOL Exclusive)
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::Windows.Win32.System.Com.IUnknown*, global::Windows.Win32.Foundation.BOOL, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[11])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), pDevice, Exclusive).ThrowOnFailure();
    }

    /// <summary>
    /// The native slot returns void, so unlike its neighbours there is no HRESULT to check.
    /// </summary>
    public void ReleaseOwnership()
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, void>)lpVtbl[12])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this));
    }

    public void GetGammaControlCapabilities(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL_CAPABILITIES* pGammaCaps)
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL_CAPABILITIES*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[13])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), pGammaCaps).ThrowOnFailure();
    }

    public void SetGammaControl(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL* pArray)
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[14])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), pArray).ThrowOnFailure();
    }

    public void GetGammaControl(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL* pArray)
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[15])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), pArray).ThrowOnFailure();
    }

    public void SetDisplaySurface(global::Windows.Win32.Graphics.Dxgi.IDXGISurface_unmanaged* pScanoutSurface)
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::Windows.Win32.Graphics.Dxgi.IDXGISurface_unmanaged*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[16])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), pScanoutSurface).ThrowOnFailure();
    }

    public void GetDisplaySurfaceData(global::Windows.Win32.Graphics.Dxgi.IDXGISurface_unmanaged* pDestination)
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::Windows.Win32.Graphics.Dxgi.IDXGISurface_unmanaged*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[17])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), pDestination).ThrowOnFailure();
    }

    public void GetFrameStatistics(global::Windows.Win32.Graphics.Dxgi.DXGI_FRAME_STATISTICS* pStats)
    {
        ((delegate* unmanaged[Stdcall]<IDXGIOutput_unmanaged*, global::Windows.Win32.Graphics.Dxgi.DXGI_FRAME_STATISTICS*, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[18])((IDXGIOutput_unmanaged*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), pStats).ThrowOnFailure();
    }

    /// <summary>
    /// Exposes this interface's IID statically through IComIID, so generic code can get it from the
    /// type alone.
    /// </summary>
    static ref readonly global::System.Guid global::Windows.Win32.IComIID.Guid => ref IID_Guid;
}
