namespace Windows.Win32;

/// <summary>Implemented by COM interface structs to expose their interface ID.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal interface IComIID
{
    /// <summary>The IID of the COM interface.</summary>
    static abstract ref readonly global::System.Guid Guid { get; }
}
