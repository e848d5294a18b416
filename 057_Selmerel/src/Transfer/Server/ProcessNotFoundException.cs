using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Thrown when a process id names no job that is running or queued on this server.
    /// </summary>
    [Serializable]
    internal class ProcessNotFoundException : ServerException
    {
        public ProcessNotFoundException(string message) : base(message)
        {
        }
    }
}
