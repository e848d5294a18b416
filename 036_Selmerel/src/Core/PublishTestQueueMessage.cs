/*
 * Record for a queue message that carries only a tenant name.
 */
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.Core;

public record PublishTestQueueMessage(string TenantName) : IQueueMessage, IHasHostname;
