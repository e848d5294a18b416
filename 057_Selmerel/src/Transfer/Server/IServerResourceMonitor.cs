using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// The component that samples the machine's hardware resources; the server owns and disposes
    /// it.
    /// </summary>
    public interface IServerResourceMonitor : IServerComponent, IProcessor, IDisposable
    {
    }
}
