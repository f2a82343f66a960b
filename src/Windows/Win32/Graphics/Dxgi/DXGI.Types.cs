namespace Windows.Win32.Graphics.Dxgi;

/// <summary>Flags for surface and resource creation options.</summary>
[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum DXGI_USAGE : uint
{
    /// <summary>
    /// The low four bits hold a single CPU-access value, not independent flags. The usage bits
    /// start at 0x10.
    /// </summary>
    DXGI_CPU_ACCESS_NONE = 0x00000000,

    DXGI_CPU_ACCESS_DYNAMIC = 0x00000001,

    DXGI_CPU_ACCESS_READ_WRITE = 0x00000002,

    /// <summary>
    /// SCRATCH (3) equals DYNAMIC | READ_WRITE numerically, so HasFlag(DYNAMIC) is also true for
    /// it. Compare (usage &amp; DXGI_CPU_ACCESS_FIELD) with the exact value instead.
    /// </summary>
    DXGI_CPU_ACCESS_SCRATCH = 0x00000003,

    /// <summary>
    /// Mask that isolates the CPU-access value from the usage bits above it.
    /// </summary>
    DXGI_CPU_ACCESS_FIELD = 0x0000000F,

    DXGI_USAGE_SHADER_INPUT = 0x00000010,

    DXGI_USAGE_RENDER_TARGET_OUTPUT = 0x00000020,

    DXGI_USAGE_BACK_BUFFER = 0x00000040,

    DXGI_USAGE_SHARED = 0x00000080,

    DXGI_USAGE_READ_ONLY = 0x00000100,

    DXGI_USAGE_DISCARD_ON_PRESENT = 0x00000200,

    DXGI_USAGE_UNORDERED_ACCESS = 0x00000400,
}

/// <summary>Options for handling pixels in a display surface after calling IDXGISwapChain1::Present1.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum DXGI_SWAP_EFFECT
{
    /// <summary>
    /// Value 2 is skipped. The numbers must match the native enum, so none is implied by position.
    /// </summary>
    DXGI_SWAP_EFFECT_DISCARD = 0,

    DXGI_SWAP_EFFECT_SEQUENTIAL = 1,

    DXGI_SWAP_EFFECT_FLIP_SEQUENTIAL = 3,

    DXGI_SWAP_EFFECT_FLIP_DISCARD = 4,
}

/// <summary>Options for swap-chain behavior.</summary>
[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum DXGI_SWAP_CHAIN_FLAG
{
    /// <summary>
    /// Each option is a distinct power of two, so options combine with | and are passed to native
    /// code as one integer.
    /// </summary>
    DXGI_SWAP_CHAIN_FLAG_NONPREROTATED = 1,

    DXGI_SWAP_CHAIN_FLAG_ALLOW_MODE_SWITCH = 2,

    DXGI_SWAP_CHAIN_FLAG_GDI_COMPATIBLE = 4,

    DXGI_SWAP_CHAIN_FLAG_RESTRICTED_CONTENT = 8,

    DXGI_SWAP_CHAIN_FLAG_RESTRICT_SHARED_RESOURCE_DRIVER = 16,

    DXGI_SWAP_CHAIN_FLAG_DISPLAY_ONLY = 32,

    DXGI_SWAP_CHAIN_FLAG_FRAME_LATENCY_WAITABLE_OBJECT = 64,

    DXGI_SWAP_CHAIN_FLAG_FOREGROUND_LAYER = 128,

    DXGI_SWAP_CHAIN_FLAG_FULLSCREEN_VIDEO = 256,

    DXGI_SWAP_CHAIN_FLAG_YUV_VIDEO = 512,

    DXGI_SWAP_CHAIN_FLAG_HW_PROTECTED = 1024,

    DXGI_SWAP_CHAIN_FLAG_ALLOW_TEARING = 2048,

    DXGI_SWAP_CHAIN_FLAG_RESTRICTED_TO_ALL_HOLOGRAPHIC_DISPLAYS = 4096,
}

/// <summary>Identifies resize behavior when the back-buffer size does not match the size of the target output.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum DXGI_SCALING
{
    DXGI_SCALING_STRETCH = 0,

    DXGI_SCALING_NONE = 1,

    DXGI_SCALING_ASPECT_RATIO_STRETCH = 2,
}

/// <summary>CPU read-write flags for IDXGISurface::Map.</summary>
[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum DXGI_MAP_FLAGS : uint
{
    /// <summary>
    /// Bit flags that combine with |. For example, READ | WRITE is 3.
    /// </summary>
    DXGI_MAP_READ = 0x00000001,

    DXGI_MAP_WRITE = 0x00000002,

    DXGI_MAP_DISCARD = 0x00000004,
}

/// <summary>Flags for IDXGIFactory::MakeWindowAssociation.</summary>
[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum DXGI_MWA_FLAGS : uint
{
    /// <summary>
    /// DXGI_MWA_VALID (7) is the OR of the three flags above (1 | 2 | 4). Any bit outside it is not
    /// a defined option.
    /// </summary>
    DXGI_MWA_NO_WINDOW_CHANGES = 0x00000001,

    DXGI_MWA_NO_ALT_ENTER = 0x00000002,

    DXGI_MWA_NO_PRINT_SCREEN = 0x00000004,

    DXGI_MWA_VALID = 0x00000007,
}

/// <summary>Options for IDXGIOutput::GetDisplayModeList.</summary>
[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum DXGI_ENUM_MODES : uint
{
    DXGI_ENUM_MODES_INTERLACED = 0x00000001,

    DXGI_ENUM_MODES_SCALING = 0x00000002,

    DXGI_ENUM_MODES_STEREO = 0x00000004,

    DXGI_ENUM_MODES_DISABLED_STEREO = 0x00000008,
}

/// <summary>Options for presenting frames to the output.</summary>
[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum DXGI_PRESENT : uint
{
    DXGI_PRESENT_TEST = 0x00000001,

    DXGI_PRESENT_DO_NOT_SEQUENCE = 0x00000002,

    DXGI_PRESENT_RESTART = 0x00000004,

    DXGI_PRESENT_DO_NOT_WAIT = 0x00000008,

    DXGI_PRESENT_STEREO_PREFER_RIGHT = 0x00000010,

    DXGI_PRESENT_STEREO_TEMPORARY_MONO = 0x00000020,

    DXGI_PRESENT_RESTRICT_TO_OUTPUT = 0x00000040,

    /// <summary>
    /// 0x80 is skipped between RESTRICT_TO_OUTPUT and USE_DURATION, so the explicit numbers must
    /// stay as written.
    /// </summary>
    DXGI_PRESENT_USE_DURATION = 0x00000100,

    DXGI_PRESENT_ALLOW_TEARING = 0x00000200,
}

/// <summary>Flags for CreateDXGIFactory2.</summary>
[global::System.Flags]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum DXGI_CREATE_FACTORY_FLAGS : uint
{
    /// <summary>
    /// The only defined flag; 0 requests no options.
    /// </summary>
    DXGI_CREATE_FACTORY_DEBUG = 0x00000001,
}

/// <summary>Describes timing and presentation statistics for a frame.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct DXGI_FRAME_STATISTICS
{
    /// <summary>A value that represents the running total count of times that an image was presented to the monitor since the computer booted.</summary>
    internal uint PresentCount;

    /// <summary>A value that represents the running total count of v-blanks at which the last image was presented to the monitor.</summary>
    internal uint PresentRefreshCount;

    /// <summary>A value that represents the running total count of v-blanks when the scheduler last sampled the machine time.</summary>
    internal uint SyncRefreshCount;

    /// <summary>A value that represents the high-resolution performance counter timer (QueryPerformanceCounter).</summary>
    internal long SyncQPCTime;

    /// <summary>Reserved. Always returns 0.</summary>
    internal long SyncGPUTime;
}

/// <summary>Describes a mapped rectangle that is used to access a surface.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal unsafe partial struct DXGI_MAPPED_RECT
{
    /// <summary>A value that describes the width, in bytes, of the surface.</summary>
    internal int Pitch;

    /// <summary>A pointer to the image buffer of the surface.</summary>
    internal byte* pBits;
}

/// <summary>Represents a color value with alpha, which is used for transparency.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct DXGI_RGBA
{
    /// <summary>
    /// Struct fields are laid out in declaration order and read by native code at fixed offsets, so
    /// they must not be reordered.
    /// </summary>
    internal float r;

    internal float g;

    internal float b;

    internal float a;
}

/// <summary>Describes a surface.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct DXGI_SURFACE_DESC
{
    /// <summary>
    /// Field order and types fix the native offsets. Format and SampleDesc follow the two uint
    /// sizes directly.
    /// </summary>
    internal uint Width;

    internal uint Height;

    internal global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format;

    internal global::Windows.Win32.Graphics.Dxgi.Common.DXGI_SAMPLE_DESC SampleDesc;
}

/// <summary>Describes full-screen mode for a swap chain.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct DXGI_SWAP_CHAIN_FULLSCREEN_DESC
{
    internal global::Windows.Win32.Graphics.Dxgi.Common.DXGI_RATIONAL RefreshRate;

    internal global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_SCANLINE_ORDER ScanlineOrdering;

    internal global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_SCALING Scaling;

    /// <summary>
    /// A four-byte BOOL rather than bool, so the struct size and offsets match the native layout.
    /// </summary>
    internal global::Windows.Win32.Foundation.BOOL Windowed;
}

/// <summary>Describes information about present that helps the operating system optimize presentation.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal unsafe partial struct DXGI_PRESENT_PARAMETERS
{
    /// <summary>The number of updated rectangles that you update in the back buffer for the presented frame.</summary>
    internal uint DirtyRectsCount;

    /// <summary>A list of updated rectangles that you update in the back buffer for the presented frame.</summary>
    internal global::Windows.Win32.Foundation.RECT* pDirtyRects;

    /// <summary>A pointer to the scrolled rectangle.</summary>
    internal global::Windows.Win32.Foundation.RECT* pScrollRect;

    /// <summary>A pointer to the offset of the scrolled area.</summary>
    internal global::Windows.Win32.Foundation.POINT* pScrollOffset;
}

/// <summary>Describes an output or physical connection between the adapter (video card) and a device.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct DXGI_OUTPUT_DESC
{
    /// <summary>A string that contains the name of the output device.</summary>
    internal global::Windows.Win32.__char_32 DeviceName;

    /// <summary>A RECT structure containing the bounds of the output in desktop coordinates.</summary>
    internal global::Windows.Win32.Foundation.RECT DesktopCoordinates;

    /// <summary>True if the output is attached to the desktop; otherwise, false.</summary>
    internal global::Windows.Win32.Foundation.BOOL AttachedToDesktop;

    /// <summary>A member of the DXGI_MODE_ROTATION enumerated type describing on how an image is rotated by the output.</summary>
    internal global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_ROTATION Rotation;

    /// <summary>An HMONITOR handle that represents the display monitor.</summary>
    internal global::Windows.Win32.Graphics.Gdi.HMONITOR Monitor;
}

/// <summary>Describes an adapter (or video card) by using DXGI 1.0.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct DXGI_ADAPTER_DESC
{
    /// <summary>A string that contains the adapter description.</summary>
    internal global::Windows.Win32.__char_128 Description;

    /// <summary>The PCI ID or ACPI ID of the hardware vendor.</summary>
    internal uint VendorId;

    /// <summary>The PCI ID or ACPI ID of the hardware device.</summary>
    internal uint DeviceId;

    /// <summary>The PCI ID or ACPI ID of the subsystem.</summary>
    internal uint SubSysId;

    /// <summary>The PCI ID or ACPI ID of the adapter's revision number.</summary>
    internal uint Revision;

    /// <summary>The number of bytes of dedicated video memory that are not shared with the CPU.</summary>
    internal nuint DedicatedVideoMemory;

    /// <summary>The number of bytes of dedicated system memory that are not shared with the CPU.</summary>
    internal nuint DedicatedSystemMemory;

    /// <summary>The number of bytes of shared system memory.</summary>
    internal nuint SharedSystemMemory;

    /// <summary>A unique value that identifies the adapter.</summary>
    internal global::Windows.Win32.Foundation.LUID AdapterLuid;
}

/// <summary>Describes an adapter (or video card) by using DXGI 1.1.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct DXGI_ADAPTER_DESC1
{
    /// <summary>
    /// The fields match DXGI_ADAPTER_DESC in the same order, with Flags appended, so the two must
    /// keep an identical prefix.
    /// </summary>
    internal global::Windows.Win32.__char_128 Description;

    internal uint VendorId;

    internal uint DeviceId;

    internal uint SubSysId;

    internal uint Revision;

    /// <summary>
    /// nuint is 4 bytes in 32-bit processes and 8 in 64-bit ones, matching the native SIZE_T width.
    /// Large memory sizes fit only in 64-bit processes.
    /// </summary>
    internal nuint DedicatedVideoMemory;

    internal nuint DedicatedSystemMemory;

    internal nuint SharedSystemMemory;

    internal global::Windows.Win32.Foundation.LUID AdapterLuid;

    /// <summary>A value of the DXGI_ADAPTER_FLAG enumerated type that describes the adapter type.</summary>
    internal uint Flags;
}
