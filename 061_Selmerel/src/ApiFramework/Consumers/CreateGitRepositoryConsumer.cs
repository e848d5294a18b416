/*
 * Handles a request to create a Git repository. The injected repository manager creates a
 * repository with the message's name, and the consumer then publishes a created message with the
 * correlation id, tenant name and repository info, or a failed message with the correlation id and
 * the exception text.
 */
using Selmerel.DataContracts;
using Selmerel.DataContracts.Message_Queue.Messages;
using MassTransit;

namespace Selmerel.ApiFramework.Consumers;

public class CreateGitRepositoryConsumer : IConsumer<CreateGitRepositoryQueueMessage>
{
    private readonly IGitRepositoryManager _repositoryManager;

    public CreateGitRepositoryConsumer(IGitRepositoryManager repositoryManager)
    {
        _repositoryManager = repositoryManager;
    }

    public async Task Consume(ConsumeContext<CreateGitRepositoryQueueMessage> context)
    {
        try
        {
            var gitRepositoryInfo = await _repositoryManager.CreateRepositoryAsync(context.Message.RepositoryName);
            await context.Publish(new GitRepositoryCreatedQueueMessage(context.Message.CorrelationId, context.Message.TenantName, gitRepositoryInfo));
        }
        catch (Exception exception)
        {
            // Any failure lands here, including one from publishing the success message, so no
            // exception leaves Consume.
            await context.Publish(new GitRepositoryCreationFailedQueueMessage(context.Message.CorrelationId, exception.Message));
        }
    }
}
