using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataContracts.Server.Server_Entities;

/// <summary>
/// Wraps a <see cref="long"/> value for use as a message queue payload.
/// </summary>
[Serializable]
public record LongWrapper(long Value, string TenantName) : IQueueMessage, IHasHostname;
