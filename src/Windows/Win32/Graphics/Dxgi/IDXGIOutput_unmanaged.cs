/*
 * Models a COM object as a struct whose only field is its function table pointer, so a pointer to
 * this struct can stand for the native interface pointer. The methods here take in, out and ref
 * parameters, pin each referenced value with fixed, and forward the raw addresses to the
 * pointer-taking overloads of the same name. Pinning stops the garbage collector from moving that
 * storage while native code reads or writes it, and each pin ends when its fixed block exits.
 */
namespace Windows.Win32.Graphics.Dxgi;

[global::System.Runtime.InteropServices.Guid("AE02EEDB-C735-4690-8D52-5A8DC20213AA")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal unsafe partial struct IDXGIOutput_unmanaged : IComIID
{
    /// <summary>
    /// As the first field, this sits at offset zero, matching the COM layout in which an object
    /// begins with a pointer to its method table.
    /// </summary>
    private void** lpVtbl;

    /// <summary>
    /// Spells the same value as the Guid attribute on the struct, so the two must stay equal.
    /// </summary>
    internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0xAE02EEDB, 0xC735, 0x4690, 0x8D, 0x52, 0x5A, 0x8D, 0xC2, 0x02, 0x13, 0xAA);

    /// <summary>
    /// Unlike the other wrappers here, it returns the HRESULT, so the caller should check it before
    /// using ppObject.
    /// </summary>
    internal Windows.Win32.Foundation.HRESULT QueryInterface(in global::System.Guid riid, out void* ppvObject)
    {
        fixed (void** _ppvObject = &ppvObject)
        {
            fixed (global::System.Guid* _riid = &riid)
            {
                return QueryInterface(_riid, _ppvObject);
            }
        }
    }

    internal void SetPrivateData(in global::System.Guid Name, uint DataSize, void* pData)
    {
        fixed (global::System.Guid* _Name = &Name)
        {
            SetPrivateData(_Name, DataSize, pData);
        }
    }

    internal void SetPrivateDataInterface(in global::System.Guid Name, Windows.Win32.System.Com.IUnknown* pUnknown)
    {
        fixed (global::System.Guid* _Name = &Name)
        {
            SetPrivateDataInterface(_Name, pUnknown);
        }
    }

    /// <summary>
    /// pDataSize stays a ref, so the size goes in and whatever size the native side writes back
    /// reaches the caller's variable.
    /// </summary>
    internal void GetPrivateData(in global::System.Guid Name, ref uint pDataSize, void* pData)
    {
        fixed (global::System.Guid* _Name = &Name)
        {
            GetPrivateData(_Name, ref pDataSize, pData);
        }
    }

    internal void GetParent(in global::System.Guid riid, out void* ppParent)
    {
        fixed (void** _ppParent = &ppParent)
        {
            fixed (global::System.Guid* _riid = &riid)
            {
                GetParent(_riid, _ppParent);
            }
        }
    }

    /// <summary>
    /// The device pointer is passed through unpinned because it is already a raw pointer.
    /// </summary>
    internal void FindClosestMatchingMode(in Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC pModeToMatch, out Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC pClosestMatch, Windows.Win32.System.Com.IUnknown* pConcernedDevice)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* _pClosestMatch = &pClosestMatch)
        {
            fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* __pModeToMatch = &pModeToMatch)
            {
                FindClosestMatchingMode(__pModeToMatch, _pClosestMatch, pConcernedDevice);
            }
        }
    }

    internal void GetGammaControlCapabilities(out Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL_CAPABILITIES pGammaCaps)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL_CAPABILITIES* _pGammaCaps = &pGammaCaps)
        {
            GetGammaControlCapabilities(_pGammaCaps);
        }
    }

    internal void SetGammaControl(in Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL pArray)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL* _pArray = &pArray)
        {
            SetGammaControl(_pArray);
        }
    }

    internal void GetGammaControl(out Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL pArray)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL* _pArray = &pArray)
        {
            GetGammaControl(_pArray);
        }
    }

    internal void GetFrameStatistics(out DXGI_FRAME_STATISTICS pStats)
    {
        fixed (DXGI_FRAME_STATISTICS* _pStats = &pStats)
        {
            GetFrameStatistics(_pStats);
        }
    }
}
