/*
 * Carries the tenant and repository names for a Git repository creation request, tagged with a
 * correlation id.
 */
namespace Selmerel.DataContracts.Message_Queue.Messages;

public record CreateGitRepositoryQueueMessage(Guid CorrelationId,
    string TenantName,
    string RepositoryName);
