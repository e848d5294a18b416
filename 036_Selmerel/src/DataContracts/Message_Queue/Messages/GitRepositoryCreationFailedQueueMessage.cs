/*
 * Positional record carrying a correlation id and the failure reason text.
 */
namespace Selmerel.DataContracts.Message_Queue.Messages;

public record GitRepositoryCreationFailedQueueMessage(Guid CorrelationId, string Reason);
