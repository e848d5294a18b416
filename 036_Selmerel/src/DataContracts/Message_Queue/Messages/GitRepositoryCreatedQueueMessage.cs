/*
 * Positional record pairing a correlation id and tenant id with the created repository's info.
 */
using Selmerel.DataContracts.Base;

namespace Selmerel.DataContracts.Message_Queue.Messages;

public record GitRepositoryCreatedQueueMessage(Guid CorrelationId, string TenantId, CloudGitRepositoryInfo repositoryInfo);
