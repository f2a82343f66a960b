/*
 * Declares the COM interface for a display output. After the four IDXGIObject slots it adds mode
 * queries, vblank waiting, exclusive ownership, gamma control, display-surface access and frame
 * statistics.
 */
namespace Windows.Win32.Graphics.Dxgi
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("AE02EEDB-C735-4690-8D52-5A8DC20213AA")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDXGIOutput : global::Windows.Win32.Graphics.Dxgi.IDXGIObject
    {
        new unsafe void SetPrivateData(global::System.Guid* Name, uint DataSize, void* pData);

        new unsafe void SetPrivateDataInterface(global::System.Guid* Name, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnknown);

        new unsafe void GetPrivateData(global::System.Guid* Name, ref uint pDataSize, void* pData);

        new unsafe void GetParent(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppParent);

        global::Windows.Win32.Graphics.Dxgi.DXGI_OUTPUT_DESC GetDesc();

        /// <summary>
        /// Two calls are usual. First pass null for pDesc to get the mode count in pNumModes. Then
        /// allocate that many DXGI_MODE_DESC entries, for example 12, and call again with pNumModes
        /// set to 12 so at most 12 are written.
        /// </summary>
        unsafe void GetDisplayModeList(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT EnumFormat, global::Windows.Win32.Graphics.Dxgi.DXGI_ENUM_MODES Flags, ref uint pNumModes, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* pDesc);

        /// <summary>
        /// Both descriptors are caller-owned memory, and pConcernedDevice may be null.
        /// </summary>
        unsafe void FindClosestMatchingMode(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* pModeToMatch, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* pClosestMatch, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object? pConcernedDevice);

        void WaitForVBlank();

        /// <summary>
        /// Each successful TakeOwnership is paired with a later ReleaseOwnership. Exclusive is
        /// passed to the native call unchanged.
        /// </summary>
        void TakeOwnership([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pDevice, global::Windows.Win32.Foundation.BOOL Exclusive);

        /// <summary>
        /// Void with PreserveSig, so nothing comes back and no HRESULT is checked.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void ReleaseOwnership();

        /// <summary>
        /// Writes the output's gamma capabilities into the struct the caller points to.
        /// </summary>
        unsafe void GetGammaControlCapabilities(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL_CAPABILITIES* pGammaCaps);

        /// <summary>
        /// Reads the curve from the caller's DXGI_GAMMA_CONTROL, while GetGammaControl fills a
        /// caller-owned struct of the same type.
        /// </summary>
        unsafe void SetGammaControl(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL* pArray);

        unsafe void GetGammaControl(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_GAMMA_CONTROL* pArray);

        void SetDisplaySurface(global::Windows.Win32.Graphics.Dxgi.IDXGISurface? pScanoutSurface);

        /// <summary>
        /// The caller supplies the destination surface, and the native call fills it; a failure
        /// throws.
        /// </summary>
        void GetDisplaySurfaceData(global::Windows.Win32.Graphics.Dxgi.IDXGISurface? pDestination);

        /// <summary>
        /// Fills the caller-allocated DXGI_FRAME_STATISTICS; a failing HRESULT throws instead of
        /// leaving a code to check.
        /// </summary>
        unsafe void GetFrameStatistics(global::Windows.Win32.Graphics.Dxgi.DXGI_FRAME_STATISTICS* pStats);
    }
}
