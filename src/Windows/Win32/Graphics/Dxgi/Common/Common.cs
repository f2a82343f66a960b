namespace Windows.Win32.Graphics.Dxgi.Common;

/// <summary>Represents an RGB color.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct DXGI_RGB
{
    /// <summary>A value representing the color of the red component. The range of this value is between 0 and 1.</summary>
    internal float Red;

    /// <summary>A value representing the color of the green component. The range of this value is between 0 and 1.</summary>
    internal float Green;

    /// <summary>A value representing the color of the blue component. The range of this value is between 0 and 1.</summary>
    internal float Blue;
}

/// <summary>Represents a rational number.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct DXGI_RATIONAL
{
    /// <summary>An unsigned integer value representing the top of the rational number.</summary>
    internal uint Numerator;

    /// <summary>An unsigned integer value representing the bottom of the rational number.</summary>
    internal uint Denominator;
}

/// <summary>Describes multi-sampling parameters for a resource.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct DXGI_SAMPLE_DESC
{
    /// <summary>The number of multisamples per pixel.</summary>
    internal uint Count;

    /// <summary>The image quality level.</summary>
    internal uint Quality;
}

/// <summary>Describes a display mode.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct DXGI_MODE_DESC
{
    /// <summary>A value that describes the resolution width.</summary>
    internal uint Width;

    /// <summary>A value describing the resolution height.</summary>
    internal uint Height;

    /// <summary>A DXGI_RATIONAL structure describing the refresh rate in hertz.</summary>
    internal global::Windows.Win32.Graphics.Dxgi.Common.DXGI_RATIONAL RefreshRate;

    /// <summary>A DXGI_FORMAT structure describing the display format.</summary>
    internal global::Windows.Win32.Graphics.Dxgi.Common.DXGI_FORMAT Format;

    /// <summary>A member of the DXGI_MODE_SCANLINE_ORDER enumerated type describing the scanline drawing mode.</summary>
    internal global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_SCANLINE_ORDER ScanlineOrdering;

    /// <summary>A member of the DXGI_MODE_SCALING enumerated type describing the scaling mode.</summary>
    internal global::Windows.Win32.Graphics.Dxgi.Common.DXGI_MODE_SCALING Scaling;
}

/// <summary>Controls the settings of a gamma curve.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct DXGI_GAMMA_CONTROL
{
    /// <summary>A DXGI_RGB structure with scalar values that are applied to rgb values before being sent to the gamma look up table.</summary>
    internal global::Windows.Win32.Graphics.Dxgi.Common.DXGI_RGB Scale;

    /// <summary>A DXGI_RGB structure with offset values that are applied to the rgb values before being sent to the gamma look up table.</summary>
    internal global::Windows.Win32.Graphics.Dxgi.Common.DXGI_RGB Offset;

    /// <summary>An array of DXGI_RGB structures that control the points of a gamma curve.</summary>
    internal global::Windows.Win32.Graphics.Dxgi.Common.__DXGI_RGB_1025 GammaCurve;
}

/// <summary>Controls the gamma capabilities of an adapter.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct DXGI_GAMMA_CONTROL_CAPABILITIES
{
    /// <summary>True if scaling and offset operations are supported during gamma correction; otherwise, false.</summary>
    internal global::Windows.Win32.Foundation.BOOL ScaleAndOffsetSupported;

    /// <summary>A value describing the maximum range of the control-point positions.</summary>
    internal float MaxConvertedValue;

    /// <summary>A value describing the minimum range of the control-point positions.</summary>
    internal float MinConvertedValue;

    /// <summary>A value describing the number of control points in the array.</summary>
    internal uint NumGammaControlPoints;

    /// <summary>An array of values describing control points; the maximum length of control points is 1025.</summary>
    internal global::Windows.Win32.__float_1025 ControlPointPositions;
}

/// <summary>Flags indicating the method the raster uses to create an image on a surface.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum DXGI_MODE_SCANLINE_ORDER
{
    /// <summary>
    /// These numbers cross the native boundary unchanged inside DXGI_MODE_DESC, so they must not be
    /// renumbered. 0 lets a zeroed descriptor read as unspecified.
    /// </summary>
    DXGI_MODE_SCANLINE_ORDER_UNSPECIFIED = 0,

    DXGI_MODE_SCANLINE_ORDER_PROGRESSIVE = 1,

    DXGI_MODE_SCANLINE_ORDER_UPPER_FIELD_FIRST = 2,

    DXGI_MODE_SCANLINE_ORDER_LOWER_FIELD_FIRST = 3,
}

/// <summary>Flags indicating how an image is stretched to fit a given monitor's resolution.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum DXGI_MODE_SCALING
{
    /// <summary>
    /// Explicit values match the native enum; a zero-initialised field means unspecified.
    /// </summary>
    DXGI_MODE_SCALING_UNSPECIFIED = 0,

    DXGI_MODE_SCALING_CENTERED = 1,

    DXGI_MODE_SCALING_STRETCHED = 2,
}

/// <summary>Flags that indicate how the back buffers should be rotated to fit the physical rotation of a monitor.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum DXGI_MODE_ROTATION
{
    /// <summary>
    /// UNSPECIFIED is 0 and IDENTITY is 1, so a zeroed DXGI_OUTPUT_DESC does not claim any
    /// rotation.
    /// </summary>
    DXGI_MODE_ROTATION_UNSPECIFIED = 0,

    DXGI_MODE_ROTATION_IDENTITY = 1,

    /// <summary>
    /// Successive values, not degrees. Degrees are (value - 1) * 90, so ROTATE90 (2) gives 90 and
    /// ROTATE270 (4) gives 270.
    /// </summary>
    DXGI_MODE_ROTATION_ROTATE90 = 2,

    DXGI_MODE_ROTATION_ROTATE180 = 3,

    DXGI_MODE_ROTATION_ROTATE270 = 4,
}

/// <summary>Identifies the alpha value, transparency behavior, of a surface.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum DXGI_ALPHA_MODE : uint
{
    /// <summary>
    /// Backed by uint to match the unsigned native field. The values are not flags and must not be
    /// combined.
    /// </summary>
    DXGI_ALPHA_MODE_UNSPECIFIED = 0U,

    DXGI_ALPHA_MODE_PREMULTIPLIED = 1U,

    DXGI_ALPHA_MODE_STRAIGHT = 2U,

    DXGI_ALPHA_MODE_IGNORE = 3U,
}
