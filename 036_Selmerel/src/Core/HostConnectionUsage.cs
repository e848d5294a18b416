using Selmerel.Core;

namespace Selmerel.Core{
public enum HostConnectionUsage
{
    /// <summary>
    /// Each value is a bit, but the enum has no Flags attribute.
    /// </summary>
    None = 0,
    ReadNoWait = 1,
    WriteWait = 2,
    WriteNoWait = 4,
    ReadWait = 8,
    Priority = 16,
    /// <summary>
    /// A connection that is not a repository connection.
    /// </summary>
    Other = 32,
    /// <summary>
    /// A connection for the system's own work; it does not wait while repository connections are
    /// suspended.
    /// </summary>
    System = 64,
    /// <summary>
    /// A repository connection whose failed commands are retried on a new connection.
    /// </summary>
    Repository = 128,
    /// <summary>
    /// A repository connection used for reads, retried on a new connection when it fails.
    /// </summary>
    RepositoryRead = 256
}}
