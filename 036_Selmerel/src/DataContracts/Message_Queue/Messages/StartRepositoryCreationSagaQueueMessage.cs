/*
 * Carries the data that starts a repository creation saga, tagged by correlation id; the
 * organization id may be null.
 */
namespace Selmerel.DataContracts.Message_Queue.Messages;

public record StartRepositoryCreationSagaQueueMessage(Guid CorrelationId,
    string TenantName,
    Guid? OrganizationId,
    string RepositoryName);
