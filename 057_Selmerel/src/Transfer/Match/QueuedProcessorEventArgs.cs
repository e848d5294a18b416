/*
 * Carries one queued input item and the result ProcessItem returned.
 */
namespace Selmerel.Transfer.Match;

using System;

internal class QueuedProcessorEventArgs<T> : EventArgs
{
    public T Item;
    public object Result;
}
