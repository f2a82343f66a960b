namespace Windows.Win32.Graphics.Gdi;

[global::System.Diagnostics.DebuggerDisplay("{Value}")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal readonly partial struct HMONITOR : global::System.IEquatable<HMONITOR>
{
    internal readonly nint Value;

    internal HMONITOR(nint value) => this.Value = value;

    /// <summary>
    /// Null is the zero handle, the same value IsNull checks for.
    /// </summary>
    internal static HMONITOR Null => default;

    internal bool IsNull => this.Value == default;

    public static implicit operator nint(HMONITOR value) => value.Value;

    /// <summary>
    /// The conversion from nint is explicit so a plain integer is not taken for a handle by
    /// accident.
    /// </summary>
    public static explicit operator HMONITOR(nint value) => new HMONITOR(value);

    public static bool operator ==(HMONITOR left, HMONITOR right) => left.Value == right.Value;

    public static bool operator !=(HMONITOR left, HMONITOR right) => !(left == right);

    public bool Equals(HMONITOR other) => this.Value == other.Value;

    public override bool Equals(object obj) => obj is HMONITOR other && this.Equals(other);

    public override int GetHashCode() => this.Value.GetHashCode();

    /// <summary>
    /// Prints lower-case hex with a 0x prefix; a Value of 65537 prints as 0x10001.
    /// </summary>
    public override string ToString() => $"0x{this.Value:x}";
}
