/*
 * Returns the shared ConstantValues.NativeHandlers dictionary itself, so handlers registered
 * there, such as the REALDEBRID connect handler, are visible through this accessor.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using dalnefen.Toolkit14;

namespace WhisperUI;

public class nativeHandlersAccessor : INativeHandlersAccessor
{
    public Dictionary<string, Func<SetttingsGroupEventArgs, Task<NativeHandlerInvokeResult>>> NativeHandlers { get => ConstantValues.NativeHandlers; }
}
