using System;

namespace Windows.Win32;

/// <summary>
/// Inline buffer of 32 UTF-16 chars, laid out sequentially for use inside native structs.
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = global::System.Runtime.InteropServices.CharSet.Unicode)]internal struct __char_32
{
    /// <summary>The length of the <c>ReadOnlySpan</c> or <c>Span</c>.</summary>
    private const int SpanLength = 32;

    /// <summary>
    /// Size 64 is 32 chars × 2 bytes and must change along with SpanLength.
    /// </summary>
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64, CharSet = global::System.Runtime.InteropServices.CharSet.Unicode)]public struct ch
    {
        /// <summary>
        /// Only the first element is named; AsSpan reaches the other 31 through this field's
        /// reference.
        /// </summary>
        public char FixedElementField;
    }

    internal ch Value;

    /// <inheritdoc cref="global::System.Span{T}.Length"/>
    internal readonly int Length => SpanLength;

    /// <summary>Returns a reference to the 0th element of the instance.</summary>
    [global::System.Diagnostics.CodeAnalysis.UnscopedRef]
    internal global::System.Span<char> AsSpan() => global::System.Runtime.InteropServices.MemoryMarshal.CreateSpan(ref this.Value.FixedElementField, SpanLength);

    /// <summary>Returns a reference to the immutable 0th element of the instance.</summary>
    [global::System.Diagnostics.CodeAnalysis.UnscopedRef]
    internal readonly global::System.ReadOnlySpan<char> AsReadOnlySpan() => global::System.Runtime.InteropServices.MemoryMarshal.CreateReadOnlySpan(ref global::System.Runtime.CompilerServices.Unsafe.AsRef(in this.Value.FixedElementField), SpanLength);

    /// <summary>
    /// Returns a value indicating whether the specified <see cref="global::System.ReadOnlySpan{Char}"/> is equal to the current span.
    /// </summary>
    /// <param name="value">The <see cref="global::System.ReadOnlySpan{Char}"/> to compare with the current span.</param>
    /// <returns><see langword="true"/> if the spans are equal; otherwise, <see langword="false"/>.</returns>
    internal readonly bool Equals(global::System.ReadOnlySpan<char> value) => value.Length == SpanLength ? this.AsReadOnlySpan().SequenceEqual(value) : this.AsReadOnlySpan().SliceAtNull().SequenceEqual(value);

    /// <summary>
    /// Returns a value indicating whether the specified string is equal to the current span.
    /// </summary>
    /// <param name="value">The string to compare with the current span.</param>
    /// <returns><see langword="true"/> if the strings are equal; otherwise, <see langword="false"/>.</returns>
    internal readonly bool Equals(string value) => this.Equals(value.AsSpan());

    /// <summary>
    /// Returns the specified number of characters from the start of the current span as a <see cref="global::System.String"/>.
    /// </summary>
    /// <param name="length">The number of characters to include.</param>
    /// <returns>The string.</returns>
    internal readonly string ToString(int length) => this.AsReadOnlySpan()[..length].ToString();

    /// <inheritdoc/>
    public override readonly string ToString()
    {
        // Trims through SliceAtNull, while ToString(int) takes an exact count and ignores any
        // terminator.
        return this.AsReadOnlySpan().SliceAtNull().ToString();
    }

    /// <summary>Defines an implicit conversion of a string to a span.</summary>
    public static implicit operator __char_32(string value)
    {
        // A null string gives an empty span here, so it converts to an all-zero buffer.
        return value.AsSpan();
    }

    /// <summary>Defines an implicit conversion of a string to a span.</summary>
    public static implicit operator __char_32(global::System.ReadOnlySpan<char> value)
    {
        __char_32 result = default;
        // A span longer than 32 chars makes CopyTo throw rather than truncate.
        value.CopyTo(result.AsSpan());

        // Zeroes everything after the copied text; for exactly 32 chars this range is empty and no
        // terminator remains.
        result.AsSpan()[value.Length..].Clear();

        return result;
    }
}
