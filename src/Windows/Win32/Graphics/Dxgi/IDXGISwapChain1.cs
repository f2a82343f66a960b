namespace Windows.Win32.Graphics.Dxgi
{
    /// <summary>Provides presentation capabilities that are enhanced from IDXGISwapChain.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("790A45F7-0D42-4876-983A-0A55CFE6F4AA")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows8.0")]
    internal interface IDXGISwapChain1 : global::Windows.Win32.Graphics.Dxgi.IDXGIObject, global::Windows.Win32.Graphics.Dxgi.IDXGIDeviceSubObject, global::Windows.Win32.Graphics.Dxgi.IDXGISwapChain
    {
        /// <summary>
        /// All IDXGISwapChain members are redeclared first, in the same order, because the
        /// IDXGISwapChain1 slots continue after them. Adding, removing or moving any of these lines
        /// shifts every later slot.
        /// </summary>
        new unsafe void SetPrivateData(global::System.Guid* Name, uint DataSize, void* pData);

        new unsafe void SetPrivateDataInterface(global::System.Guid* Name, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnknown);

        new unsafe void GetPrivateData(global::System.Guid* Name, ref uint pDataSize, void* pData);

        new unsafe void GetParent(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppParent);

        new unsafe void GetDevice(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppDevice);

        /// <summary>
        /// Still PreserveSig, as in the base declaration, so callers keep seeing Present's raw
        /// HRESULT.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        new global::Windows.Win32.Foundation.HRESULT Present(uint SyncInterval, global::Windows.Win32.Graphics.Dxgi.DXGI_PRESENT Flags);

        new unsafe void GetBuffer(uint Buffer, global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppSurface);

        new void SetFullscreenState(global::Windows.Win32.Foundation.BOOL Fullscreen, global::Windows.Win32.Graphics.Dxgi.IDXGIOutput? pTarget);

        new unsafe void GetFullscreenState([global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.BOOL* pFullscreen, out global::Windows.Win32.Graphics.Dxgi.IDXGIOutput? ppTarget);

        new global::Windows.Win32.Graphics.Dxgi.DXGI_SWAP_CHAIN_DESC GetDesc();

        new void ResizeBuffers(uint BufferCount, uint Width, uint Height, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT NewFormat, global::Windows.Win32.Graphics.Dxgi.DXGI_SWAP_CHAIN_FLAG SwapChainFlags);

        new unsafe void ResizeTarget(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* pNewTargetParameters);

        new void GetContainingOutput(out global::Windows.Win32.Graphics.Dxgi.IDXGIOutput ppOutput);

        new unsafe void GetFrameStatistics(global::Windows.Win32.Graphics.Dxgi.DXGI_FRAME_STATISTICS* pStats);

        new uint GetLastPresentCount();

        /// <summary>
        /// From here on are the IDXGISwapChain1 additions, available from Windows 8 as the
        /// SupportedOSPlatform attribute states.
        /// </summary>
        global::Windows.Win32.Graphics.Dxgi.DXGI_SWAP_CHAIN_DESC1 GetDesc1();

        global::Windows.Win32.Graphics.Dxgi.DXGI_SWAP_CHAIN_FULLSCREEN_DESC GetFullscreenDesc();

        /// <summary>
        /// Writes the window handle through the pointer, so the caller supplies the storage.
        /// </summary>
        unsafe void GetHwnd(global::Windows.Win32.Foundation.HWND* pHwnd);

        /// <summary>
        /// refiid selects which interface of the core window ppUnk receives.
        /// </summary>
        unsafe void GetCoreWindow(global::System.Guid* refiid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppUnk);

        /// <summary>
        /// PreserveSig for the same reason as Present, so status codes are returned rather than
        /// thrown.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        unsafe global::Windows.Win32.Foundation.HRESULT Present1(uint SyncInterval, global::Windows.Win32.Graphics.Dxgi.DXGI_PRESENT PresentFlags, global::Windows.Win32.Graphics.Dxgi.DXGI_PRESENT_PARAMETERS* pPresentParameters);

        /// <summary>
        /// The native method returns a BOOL, not an HRESULT, so PreserveSig is needed to return it
        /// as is.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        global::Windows.Win32.Foundation.BOOL IsTemporaryMonoSupported();

        void GetRestrictToOutput(out global::Windows.Win32.Graphics.Dxgi.IDXGIOutput ppRestrictToOutput);

        unsafe void SetBackgroundColor(global::Windows.Win32.Graphics.Dxgi.DXGI_RGBA* pColor);

        unsafe void GetBackgroundColor(global::Windows.Win32.Graphics.Dxgi.DXGI_RGBA* pColor);

        void SetRotation(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_ROTATION Rotation);

        unsafe void GetRotation(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_ROTATION* pRotation);
    }
}
