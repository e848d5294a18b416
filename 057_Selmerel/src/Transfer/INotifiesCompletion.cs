/*
 * Raises a Completed event carrying plain EventArgs.
 */
using Selmerel.Core;
using System;
using System.Collections.Concurrent;

namespace Selmerel.Transfer
{
    public interface INotifiesCompletion
    {
        event EventHandler<EventArgs> Completed;
    }

}
