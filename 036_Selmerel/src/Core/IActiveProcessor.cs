/*
 * Contract for a long-running processor that reports status and can stop, move to a server, or
 * release for failover.
 */
using System;

namespace Selmerel.Core;

public interface IActiveProcessor
{
    public DateTime UpdateDtTm { get; }
    long Id { get; }
    bool IsActive { get; }
    ErrorInfo ErrorInfo { get; set; }
    DateTime LastStatusUpdate { get; set; }
    void Stop();
    void UpdateStatus();
    void AssignToServer(string serverName);
    void ReleaseForFailover();
}
