/*
 * A disposable processor that exposes a settable progress value as a double and raises trace
 * items.
 */
using System;

namespace Selmerel.Core;

public interface IUiProcessor : IProcessor, IDisposable
{
    double PercentComplete { get; set; }
    event EventHandler<TraceItemEventArgs> WriteTrace;
}
