namespace Windows.Win32.System.Com;

/// <summary>Enables clients to get pointers to other interfaces on a given object through the QueryInterface method, and manage the existence of the object through the AddRef and Release methods.</summary>
[global::System.Runtime.InteropServices.Guid("00000000-0000-0000-C000-000000000046")]
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal unsafe partial struct IUnknown : global::Windows.Win32.IComIID
{
    /// <summary>
    /// The vtable pointer is the only field, so the struct overlays a native COM object whose first
    /// word points to its vtable.
    /// </summary>
    private void** lpVtbl;

    /// <summary>
    /// Pins the in and out refs for the pointer overload. On success, ppvObject holds an added
    /// reference that the caller must Release.
    /// </summary>
    internal global::Windows.Win32.Foundation.HRESULT QueryInterface(in global::System.Guid riid, out void* ppvObject)
    {
        fixed (void** ppvObjectLocal = &ppvObject)
        fixed (global::System.Guid* riidLocal = &riid)
        {
            return this.QueryInterface(riidLocal, ppvObjectLocal);
        }
    }

    public global::Windows.Win32.Foundation.HRESULT QueryInterface(global::System.Guid* riid, void** ppvObject)
    {
        return ((delegate* unmanaged[Stdcall]<IUnknown*, global::System.Guid*, void**, global::Windows.Win32.Foundation.HRESULT>)lpVtbl[0])((IUnknown*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this), riid, ppvObject);
    }

    public uint AddRef()
    {
        return ((delegate* unmanaged[Stdcall]<IUnknown*, uint>)lpVtbl[1])((IUnknown*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this));
    }

    public uint Release()
    {
        return ((delegate* unmanaged[Stdcall]<IUnknown*, uint>)lpVtbl[2])((IUnknown*)global::System.Runtime.CompilerServices.Unsafe.AsPointer(ref this));
    }

    /// <summary>
    /// Holds the same IID as the Guid attribute on this struct, built from its numeric fields.
    /// </summary>
    internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0x00000000, 0x0000, 0x0000, 0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46);

    static ref readonly global::System.Guid global::Windows.Win32.IComIID.Guid => ref IID_Guid;
}
