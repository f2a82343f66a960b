namespace Windows.Win32.Graphics.Dxgi
{
    /// <summary>An IDXGISwapChain interface implements one or more surfaces for storing rendered data before presenting it to an output.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("310D36A0-D2E7-4C0A-AA04-6A9D23B8886A")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDXGISwapChain : global::Windows.Win32.Graphics.Dxgi.IDXGIObject, global::Windows.Win32.Graphics.Dxgi.IDXGIDeviceSubObject
    {
        /// <summary>
        /// A ComImport interface takes its vtable only from its own declarations. The inherited
        /// IDXGIObject and IDXGIDeviceSubObject methods are therefore redeclared with new, in
        /// native slot order, ahead of the swap chain's own.
        /// </summary>
        new unsafe void SetPrivateData(global::System.Guid* Name, uint DataSize, void* pData);

        new unsafe void SetPrivateDataInterface(global::System.Guid* Name, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnknown);

        new unsafe void GetPrivateData(global::System.Guid* Name, ref uint pDataSize, void* pData);

        new unsafe void GetParent(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppParent);

        new unsafe void GetDevice(global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppDevice);

        /// <summary>
        /// PreserveSig returns the raw HRESULT, so success codes other than S_OK and failure codes
        /// reach the caller instead of being dropped or thrown.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        global::Windows.Win32.Foundation.HRESULT Present(uint SyncInterval, global::Windows.Win32.Graphics.Dxgi.DXGI_PRESENT Flags);

        unsafe void GetBuffer(uint Buffer, global::System.Guid* riid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppSurface);

        void SetFullscreenState(global::Windows.Win32.Foundation.BOOL Fullscreen, global::Windows.Win32.Graphics.Dxgi.IDXGIOutput? pTarget);

        /// <summary>
        /// pFullscreen is optional and may be null when only the target output is wanted.
        /// </summary>
        unsafe void GetFullscreenState([global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.BOOL* pFullscreen, out global::Windows.Win32.Graphics.Dxgi.IDXGIOutput? ppTarget);

        /// <summary>
        /// Without PreserveSig, the native out-parameter becomes the return value and a failing
        /// HRESULT throws.
        /// </summary>
        global::Windows.Win32.Graphics.Dxgi.DXGI_SWAP_CHAIN_DESC GetDesc();

        void ResizeBuffers(uint BufferCount, uint Width, uint Height, global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT NewFormat, global::Windows.Win32.Graphics.Dxgi.DXGI_SWAP_CHAIN_FLAG SwapChainFlags);

        unsafe void ResizeTarget(global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC* pNewTargetParameters);

        void GetContainingOutput(out global::Windows.Win32.Graphics.Dxgi.IDXGIOutput ppOutput);

        unsafe void GetFrameStatistics(global::Windows.Win32.Graphics.Dxgi.DXGI_FRAME_STATISTICS* pStats);

        uint GetLastPresentCount();
    }
}
