namespace Windows.Win32.Foundation;

[global::System.Diagnostics.DebuggerDisplay("{Value}")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal readonly partial struct HRESULT : global::System.IEquatable<HRESULT>
{
    /// <summary>
    /// Raw 32-bit status code. Only the sign bit separates success from failure, and the rest of
    /// the bits are kept as given.
    /// </summary>
    internal readonly int Value;

    internal HRESULT(int value) => this.Value = value;

    public static implicit operator int(HRESULT value) => value.Value;

    public static explicit operator HRESULT(int value) => new HRESULT(value);

    public static bool operator ==(HRESULT left, HRESULT right) => left.Value == right.Value;

    public static bool operator !=(HRESULT left, HRESULT right) => !(left == right);

    public bool Equals(HRESULT other) => this.Value == other.Value;

    public override bool Equals(object obj) => obj is HRESULT other && this.Equals(other);

    public override int GetHashCode() => this.Value.GetHashCode();

    /// <summary>
    /// Always eight hex digits in invariant culture. For example, E_FAIL prints as 0x80004005 and
    /// S_OK as 0x00000000, because a negative int is shown by its bit pattern.
    /// </summary>
    public override string ToString() => string.Format(global::System.Globalization.CultureInfo.InvariantCulture, "0x{0:X8}", this.Value);

    /// <summary>
    /// Reinterprets the bits without overflow checks, so the int -2147467259 becomes 0x80004005
    /// instead of throwing.
    /// </summary>
    public static explicit operator uint(HRESULT value) => unchecked((uint)value.Value);

    /// <summary>
    /// Lets an unsigned literal such as 0x80070057u be cast directly, keeping the same bits as the
    /// int form.
    /// </summary>
    public static explicit operator HRESULT(uint value) => new HRESULT(unchecked((int)value));

    /// <summary>
    /// Zero and every positive code count as success, so S_FALSE (1) succeeds even though it is not
    /// S_OK.
    /// </summary>
    internal bool Succeeded => this.Value >= 0;

    internal bool Failed => this.Value < 0;

    /// <summary>Throws an exception if this <see cref="HRESULT"/> represents a failure.</summary>
    internal HRESULT ThrowOnFailure(global::System.IntPtr errorInfo = default)
    {
        // Success codes, including S_FALSE, fall through without throwing. A negative code throws
        // the exception the runtime maps to it.
        global::System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(this.Value, errorInfo);
        // Returns the same value so a caller can chain the check and still inspect which success
        // code came back.
        return this;
    }

    internal static readonly HRESULT S_OK = (HRESULT)0;

    internal static readonly HRESULT S_FALSE = (HRESULT)1;

    /// <summary>
    /// unchecked is required because these constants exceed int.MaxValue. The cast keeps the bit
    /// pattern as a negative int, which makes Failed true.
    /// </summary>
    internal static readonly HRESULT E_NOTIMPL = (HRESULT)unchecked((int)0x80004001);

    internal static readonly HRESULT E_NOINTERFACE = (HRESULT)unchecked((int)0x80004002);

    internal static readonly HRESULT E_POINTER = (HRESULT)unchecked((int)0x80004003);

    internal static readonly HRESULT E_FAIL = (HRESULT)unchecked((int)0x80004005);

    internal static readonly HRESULT E_INVALIDARG = (HRESULT)unchecked((int)0x80070057);
}

[global::System.Diagnostics.DebuggerDisplay("{Value}")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal readonly partial struct BOOL : global::System.IEquatable<BOOL>
{
    /// <summary>
    /// Four-byte Win32 boolean, not a C# bool, so it keeps the native field size inside marshalled
    /// structs.
    /// </summary>
    internal readonly int Value;

    internal BOOL(int value) => this.Value = value;

    internal BOOL(bool value) => this.Value = value ? 1 : 0;

    /// <summary>
    /// Any nonzero value reads as true, so a native TRUE of 1, 2 or -1 all convert to true.
    /// </summary>
    public static implicit operator bool(BOOL value) => value.Value != 0;

    public static implicit operator BOOL(bool value) => new BOOL(value);

    public static implicit operator int(BOOL value) => value.Value;

    public static explicit operator BOOL(int value) => new BOOL(value);

    /// <summary>
    /// Compares the raw integers, so BOOL 1 and BOOL 2 are unequal even though both convert to
    /// true. Convert to bool first when only truth matters.
    /// </summary>
    public static bool operator ==(BOOL left, BOOL right) => left.Value == right.Value;

    public static bool operator !=(BOOL left, BOOL right) => !(left == right);

    public bool Equals(BOOL other) => this.Value == other.Value;

    public override bool Equals(object obj) => obj is BOOL other && this.Equals(other);

    public override int GetHashCode() => this.Value.GetHashCode();

    public override string ToString() => $"0x{this.Value:x}";
}

[global::System.Diagnostics.DebuggerDisplay("{Value}")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal unsafe readonly partial struct HWND : global::System.IEquatable<HWND>
{
    /// <summary>
    /// Opaque pointer-sized handle. Only identity and null checks are meaningful on it.
    /// </summary>
    internal readonly void* Value;

    internal HWND(void* value) => this.Value = value;

    internal HWND(global::System.IntPtr value) : this(unchecked((void*)value))
    {
    }

    /// <summary>
    /// default is a zero pointer, the same value IsNull tests for.
    /// </summary>
    internal static HWND Null => default;

    internal bool IsNull => this.Value == default;

    public static implicit operator void*(HWND value) => value.Value;

    public static explicit operator HWND(void* value) => new HWND(value);

    public static bool operator ==(HWND left, HWND right) => left.Value == right.Value;

    public static bool operator !=(HWND left, HWND right) => !(left == right);

    public bool Equals(HWND other) => this.Value == other.Value;

    public override bool Equals(object obj) => obj is HWND other && this.Equals(other);

    /// <summary>
    /// On 64-bit processes the pointer is truncated to 32 bits. Equal handles still hash equally,
    /// which is all GetHashCode must guarantee.
    /// </summary>
    public override int GetHashCode() => unchecked((int)this.Value);

    public override string ToString() => $"0x{(nuint)this.Value:x}";

    public static implicit operator global::System.IntPtr(HWND value) => new global::System.IntPtr(value.Value);

    public static explicit operator HWND(global::System.IntPtr value) => new HWND((void*)value.ToPointer());

    public static explicit operator HWND(global::System.UIntPtr value) => new HWND((void*)value.ToPointer());
}

[global::System.Diagnostics.DebuggerDisplay("{Value}")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal unsafe readonly partial struct HANDLE : global::System.IEquatable<HANDLE>
{
    internal readonly void* Value;

    internal HANDLE(void* value) => this.Value = value;

    internal HANDLE(global::System.IntPtr value) : this(unchecked((void*)value))
    {
    }

    /// <summary>
    /// All bits set (-1), which is distinct from Null, so IsNull is false for it. Where a call can
    /// return either value, check both.
    /// </summary>
    internal static HANDLE INVALID_HANDLE_VALUE => new HANDLE((void*)-1);

    internal static HANDLE Null => default;

    internal bool IsNull => this.Value == default;

    public static implicit operator void*(HANDLE value) => value.Value;

    public static explicit operator HANDLE(void* value) => new HANDLE(value);

    public static bool operator ==(HANDLE left, HANDLE right) => left.Value == right.Value;

    public static bool operator !=(HANDLE left, HANDLE right) => !(left == right);

    public bool Equals(HANDLE other) => this.Value == other.Value;

    public override bool Equals(object obj) => obj is HANDLE other && this.Equals(other);

    public override int GetHashCode() => unchecked((int)this.Value);

    public override string ToString() => $"0x{(nuint)this.Value:x}";

    public static implicit operator global::System.IntPtr(HANDLE value) => new global::System.IntPtr(value.Value);

    public static explicit operator HANDLE(global::System.IntPtr value) => new HANDLE((void*)value.ToPointer());

    public static explicit operator HANDLE(global::System.UIntPtr value) => new HANDLE((void*)value.ToPointer());
}

[global::System.Diagnostics.DebuggerDisplay("{Value}")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal unsafe readonly partial struct HMODULE : global::System.IEquatable<HMODULE>
{
    internal readonly void* Value;

    internal HMODULE(void* value) => this.Value = value;

    internal HMODULE(global::System.IntPtr value) : this(unchecked((void*)value))
    {
    }

    internal static HMODULE Null => default;

    internal bool IsNull => this.Value == default;

    public static implicit operator void*(HMODULE value) => value.Value;

    public static explicit operator HMODULE(void* value) => new HMODULE(value);

    public static bool operator ==(HMODULE left, HMODULE right) => left.Value == right.Value;

    public static bool operator !=(HMODULE left, HMODULE right) => !(left == right);

    public bool Equals(HMODULE other) => this.Value == other.Value;

    public override bool Equals(object obj) => obj is HMODULE other && this.Equals(other);

    public override int GetHashCode() => unchecked((int)this.Value);

    public override string ToString() => $"0x{(nuint)this.Value:x}";

    public static implicit operator global::System.IntPtr(HMODULE value) => new global::System.IntPtr(value.Value);

    public static explicit operator HMODULE(global::System.IntPtr value) => new HMODULE((void*)value.ToPointer());

    public static explicit operator HMODULE(global::System.UIntPtr value) => new HMODULE((void*)value.ToPointer());

    /// <summary>
    /// HMODULE and HINSTANCE wrap the same pointer and convert implicitly in both directions.
    /// </summary>
    public static implicit operator HINSTANCE(HMODULE value) => new HINSTANCE(value.Value);
}

[global::System.Diagnostics.DebuggerDisplay("{Value}")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal unsafe readonly partial struct HINSTANCE : global::System.IEquatable<HINSTANCE>
{
    internal readonly void* Value;

    internal HINSTANCE(void* value) => this.Value = value;

    internal static HINSTANCE Null => default;

    internal bool IsNull => this.Value == default;

    public static implicit operator void*(HINSTANCE value) => value.Value;

    public static explicit operator HINSTANCE(void* value) => new HINSTANCE(value);

    public static bool operator ==(HINSTANCE left, HINSTANCE right) => left.Value == right.Value;

    public static bool operator !=(HINSTANCE left, HINSTANCE right) => !(left == right);

    public bool Equals(HINSTANCE other) => this.Value == other.Value;

    public override bool Equals(object obj) => obj is HINSTANCE other && this.Equals(other);

    public override int GetHashCode() => unchecked((int)this.Value);

    public override string ToString() => $"0x{(nuint)this.Value:x}";

    public static implicit operator global::System.IntPtr(HINSTANCE value) => new global::System.IntPtr(value.Value);

    public static explicit operator HINSTANCE(global::System.IntPtr value) => new HINSTANCE((void*)value.ToPointer());

    public static implicit operator HMODULE(HINSTANCE value) => new HMODULE(value.Value);
}

/// <summary>Describes a local identifier for an adapter.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct LUID
{
    /// <summary>Low-order bits.</summary>
    internal uint LowPart;

    /// <summary>High-order bits.</summary>
    internal int HighPart;
}

/// <summary>The RECT structure defines a rectangle by the coordinates of its upper-left and lower-right corners.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct RECT
{
    /// <summary>
    /// right and bottom are coordinates, not sizes. Width is right - left, so left 10 and right 110
    /// give a width of 100.
    /// </summary>
    internal int left;

    internal int top;

    internal int right;

    internal int bottom;
}

/// <summary>The POINT structure defines the x- and y-coordinates of a point.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal partial struct POINT
{
    internal int x;

    internal int y;
}
