/*
 * Forwards size-allocation notifications to a client only when its width or height has really
 * changed. Each call goes through Throttling.Run with a shared token source. The deferred check
 * then compares the client's current size with the last size it reported.
 */
using System;
using System.Threading;

namespace JaldaLin;

public class SizeAllocatedMixin
{
    /// <summary>
    /// Passed by ref to Throttling.Run, which may therefore replace it between calls.
    /// </summary>
    private CancellationTokenSource _cts;
    
    private readonly ISizeAllocatedMixinClient _client;
    private readonly double _delay;
    
    private double _width;
    private double _height;

    public SizeAllocatedMixin(ISizeAllocatedMixinClient client, double delay = 20)
    {
        _delay = delay;
        _cts = new CancellationTokenSource();
        _client = client;
    }
    
    public void OnSizeAllocated()
    {
        Throttling.Run(_delay, ref _cts, OnSizeAllocatedThrottle);
    }
    
    private void OnSizeAllocatedThrottle()
    {
        double width = _client.Width;
        double height = _client.Height;
        
        // The last size starts at 0×0, so the first non-zero size is always reported. The
        // tolerance is 0.1, so a width going from 100 to 100.05 is ignored.
        if (Math.Abs(width - _width) < 0.1 && Math.Abs(height - _height) < 0.1)
        {
            return;
        }
        
        _client.OnSizeAllocatedMixin(width, height);
        
        // Stored only after a report, so small drifts are measured against the last reported size,
        // not the last seen one.
        _width = width;
        _height = height;
    }
}
