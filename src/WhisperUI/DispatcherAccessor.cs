/*
 * Holds a settable DispatcherQueue behind IDispatcherAccessor; it stays null until something
 * assigns it.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Dispatching;
namespace WhisperUI;

public class DispatcherAccessor : IDispatcherAccessor
{
    public DispatcherQueue Dispatcher { get; set; }
}
