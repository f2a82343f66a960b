/*
 * Adapts two delegates to the indicator interface: Start runs the first, Stop the second, and a
 * null delegate makes that call do nothing.
 */
using System;
using dalnefen.Toolkit14;

namespace WhisperUI;

public class DefaultIndicator : IIndicator
{
    private readonly Action start;
    private readonly Action end;

    public DefaultIndicator(Action start, Action end)
    {
        this.start = start;
        this.end = end;
    }
    public void Start()
    {
        start?.Invoke();
    }

    public void Stop()
    {
        end?.Invoke();
    }
}
