using System;

namespace Windows.Win32;

/// <summary>
/// Inline array of 1025 floats; Equals compares all 1025, so a shorter span never matches.
/// </summary>
internal struct __float_1025
{
    /// <summary>The length of the <c>ReadOnlySpan</c> or <c>Span</c>.</summary>
    private const int SpanLength = 1025;

    /// <summary>
    /// Size reserves 1025 × 4 = 4100 bytes although only one float is declared.
    /// </summary>
    [global::System.Runtime.CompilerServices.UnsafeValueType]
#pragma warning disable CS0169 
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Sequential, Size = SpanLength * 4)]public struct cj
    {
        /// <summary>
        /// AsSpan reaches the remaining 1024 elements through this first one.
        /// </summary>
        public float FixedElementField;
    }
#pragma warning restore CS0169    

    internal cj Value;

    /// <inheritdoc cref="global::System.Span{T}.Length"/>
    internal readonly int Length => SpanLength;

    /// <summary>Returns a reference to the 0th element of the instance.</summary>
    [global::System.Diagnostics.CodeAnalysis.UnscopedRef]
    internal global::System.Span<float> AsSpan() => global::System.Runtime.InteropServices.MemoryMarshal.CreateSpan(ref this.Value.FixedElementField, SpanLength);

    /// <summary>Returns a reference to the immutable 0th element of the instance.</summary>
    [global::System.Diagnostics.CodeAnalysis.UnscopedRef]
    internal readonly global::System.ReadOnlySpan<float> AsReadOnlySpan() => global::System.Runtime.InteropServices.MemoryMarshal.CreateReadOnlySpan(ref global::System.Runtime.CompilerServices.Unsafe.AsRef(in this.Value.FixedElementField), SpanLength);

    /// <summary>
    /// Returns a value indicating whether the specified <see cref="global::System.ReadOnlySpan{T}"/> is equal to the current span.
    /// </summary>
    /// <param name="value">The <see cref="global::System.ReadOnlySpan{T}"/> to compare with the current span.</param>
    /// <returns><see langword="true"/> if the spans are equal; otherwise, <see langword="false"/>.</returns>
    internal readonly bool Equals(global::System.ReadOnlySpan<float> value) => this.AsReadOnlySpan().SequenceEqual(value);

    /// <summary>Defines an implicit conversion of a span to this type.</summary>
    public static implicit operator __float_1025(global::System.ReadOnlySpan<float> value)
    {
        __float_1025 result = default;
        // A span longer than 1025 makes CopyTo throw rather than truncate.
        value.CopyTo(result.AsSpan());

        // Elements past the copied values are set to zero.
        result.AsSpan()[value.Length..].Clear();

        return result;
    }
}
