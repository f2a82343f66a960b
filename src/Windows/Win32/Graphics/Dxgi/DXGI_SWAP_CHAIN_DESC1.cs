/*
 * Holds swap chain settings as a value type. Unlike DXGI_SWAP_CHAIN_DESC, it gives width, height
 * and format as separate fields, adds stereo, scaling and alpha mode, and has no window or
 * windowed field.
 */
namespace Windows.Win32.Graphics.Dxgi;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal struct DXGI_SWAP_CHAIN_DESC1
{
    internal uint Width;

    internal uint Height;

    internal Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format;

    internal Windows.Win32.Foundation.BOOL Stereo;

    internal Windows.Win32.Graphics.Dxgi.Common.DXGI_SAMPLE_DESC SampleDesc;

    internal DXGI_USAGE BufferUsage;

    internal uint BufferCount;

    internal DXGI_SCALING Scaling;

    internal DXGI_SWAP_EFFECT SwapEffect;

    internal Windows.Win32.Graphics.Dxgi.Common.DXGI_ALPHA_MODE AlphaMode;

    private DXGI_SWAP_CHAIN_FLAG _Flags;

    /// <summary>
    /// Flags sits behind a private field, and the readonly getter avoids defensive copies on
    /// readonly instances.
    /// </summary>
    internal DXGI_SWAP_CHAIN_FLAG Flags { readonly get => this._Flags; set => this._Flags = value; }
}
