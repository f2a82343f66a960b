/*
 * Holds swap chain settings as a value type whose fields keep declaration order: buffer mode,
 * sampling, usage, buffer count, target window, windowed state, swap effect and flags.
 */
namespace Windows.Win32.Graphics.Dxgi;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal struct DXGI_SWAP_CHAIN_DESC
{
    internal Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_DESC BufferDesc;

    internal Windows.Win32.Graphics.Dxgi.Common.DXGI_SAMPLE_DESC SampleDesc;

    internal DXGI_USAGE BufferUsage;

    internal uint BufferCount;

    internal Windows.Win32.Foundation.HWND OutputWindow;

    internal Windows.Win32.Foundation.BOOL Windowed;

    internal DXGI_SWAP_EFFECT SwapEffect;

    private DXGI_SWAP_CHAIN_FLAG _Flags;

    /// <summary>
    /// The readonly getter lets Flags be read through in parameters or readonly fields without a
    /// defensive copy.
    /// </summary>
    internal DXGI_SWAP_CHAIN_FLAG Flags { readonly get => this._Flags; set => this._Flags = value; }
}
