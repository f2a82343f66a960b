/*
 * Adds extension methods to the managed IDXGIOutput interface that accept in, out and ref
 * arguments instead of pointers. Each one pins its referenced values with fixed and calls the
 * interface's pointer-taking member of the same name, so callers avoid handling addresses
 * themselves. Interface arguments and results are typed as object and passed to the interface
 * member unchanged, not as raw IUnknown pointers.
 */
namespace Windows.Win32;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal static class Graphics_Dxgi_IDXGIOutput_Extensions
{
    /// <summary>
    /// pData is already a raw pointer, so only the name GUID needs pinning.
    /// </summary>
    internal static unsafe void SetPrivateData(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, in global::System.Guid Name, uint DataSize, void* pData)
    {
        fixed (global::System.Guid* _Name = &Name)
        {
            @this.SetPrivateData(_Name, DataSize, pData);
        }
    }

    internal static unsafe void SetPrivateDataInterface(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, in global::System.Guid Name, object pUnknown)
    {
        fixed (global::System.Guid* _Name = &Name)
        {
            @this.SetPrivateDataInterface(_Name, pUnknown);
        }
    }

    internal static unsafe void GetPrivateData(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, in global::System.Guid Name, ref uint pDataSize, void* pData)
    {
        fixed (global::System.Guid* _Name = &Name)
        {
            @this.GetPrivateData(_Name, ref pDataSize, pData);
        }
    }

    /// <summary>
    /// Only riid is pinned, and the parent arrives as an object through the interface member's own
    /// out parameter.
    /// </summary>
    internal static unsafe void GetParent(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, in global::System.Guid riid, out object ppParent)
    {
        fixed (global::System.Guid* _riid = &riid)
        {
            @this.GetParent(_riid, out ppParent);
        }
    }

    /// <summary>
    /// Both mode descriptions are pinned: the first is read as the mode to match and the second
    /// receives the closest match.
    /// </summary>
    internal static unsafe void FindClosestMatchingMode(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, in Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC pModeToMatch, out Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC pClosestMatch, object pConcernedDevice)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* _pClosestMatch = &pClosestMatch)
        {
            fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* __pModeToMatch = &pModeToMatch)
            {
                @this.FindClosestMatchingMode(__pModeToMatch, _pClosestMatch, pConcernedDevice);
            }
        }
    }

    internal static unsafe void GetGammaControlCapabilities(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, out Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL_CAPABILITIES pGammaCaps)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL_CAPABILITIES* _pGammaCaps = &pGammaCaps)
        {
            @this.GetGammaControlCapabilities(_pGammaCaps);
        }
    }

    /// <summary>
    /// The gamma control value is passed by address without copying it, and in keeps the caller's
    /// copy read-only here.
    /// </summary>
    internal static unsafe void SetGammaControl(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, in Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL pArray)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL* _pArray = &pArray)
        {
            @this.SetGammaControl(_pArray);
        }
    }

    internal static unsafe void GetGammaControl(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, out Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL pArray)
    {
        fixed (Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL* _pArray = &pArray)
        {
            @this.GetGammaControl(_pArray);
        }
    }

    /// <summary>
    /// The statistics are written straight into the caller's variable through the pinned address.
    /// </summary>
    internal static unsafe void GetFrameStatistics(this Windows.Win32.Graphics.Dxgi.IDXGIOutput @this, out Windows.Win32.Graphics.Dxgi.DXGI_FRAME_STATISTICS pStats)
    {
        fixed (Windows.Win32.Graphics.Dxgi.DXGI_FRAME_STATISTICS* _pStats = &pStats)
        {
            @this.GetFrameStatistics(_pStats);
        }
    }
}
