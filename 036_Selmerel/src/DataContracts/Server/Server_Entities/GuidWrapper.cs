using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataContracts.Server.Server_Entities;

/// <summary>
/// Wraps a <see cref="Guid"/> for use as a message queue payload.
/// </summary>
[Serializable]
public record GuidWrapper(Guid JobId, string TenantName) : IQueueMessage, IHasHostname;
