/*
 * Disposable timer raising Elapsed, with settable Interval and read-only Delay.
 */
using System;

namespace Selmerel.Core;

public interface ISelmerelTimer:IDisposable
{
   
    event EventHandler<EventArgs> Elapsed;
    
    void Start();
    long Interval { get; set; }
    long Delay { get; }


}
