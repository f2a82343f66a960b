using System;

namespace Windows.Win32;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal static class InlineArrayIndexerExtensions
{
    /// <summary>
    /// Returns the part of a <see cref="ReadOnlySpan{Char}"/> that comes before the first null character
    /// </summary>
    internal static ReadOnlySpan<char> SliceAtNull(this ReadOnlySpan<char> value)
    {
        // With no null character present, the whole span is returned unchanged. An empty span
        // returns empty.
        int index = value.IndexOf('\0');

        return index < 0 ? value : value.Slice(0, index);
    }
}
