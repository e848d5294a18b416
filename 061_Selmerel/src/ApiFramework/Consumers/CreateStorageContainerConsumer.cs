/*
 * Creates three blob containers in the given storage account: the one named in the message, plus
 * fixed ones named deployment and staging. It then publishes a created message that also carries
 * the account's access keys, fetched from the cloud resource manager.
 */
using System;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Message_Queue.Messages;
using MassTransit;

namespace Selmerel.ApiFramework.Consumers;

public class CreateStorageContainerConsumer : IConsumer<CreateStorageContainerQueueMessage>
{
    private readonly ICloudResourceManager _cloudResourceManager;

    public CreateStorageContainerConsumer(ICloudResourceManager cloudResourceManager)
    {
        _cloudResourceManager = cloudResourceManager;
    }

    public async Task Consume(ConsumeContext<CreateStorageContainerQueueMessage> context)
    {
        // The containers are created one after another. If any call throws, the later containers
        // are not created and nothing is published.
        await _cloudResourceManager.CreateContainerAsync(context.Message.ResourceGroupName, context.Message.StorageAccountName, context.Message.ContainerName);
        await _cloudResourceManager.CreateContainerAsync(context.Message.ResourceGroupName, context.Message.StorageAccountName, "deployment");
        await _cloudResourceManager.CreateContainerAsync(context.Message.ResourceGroupName, context.Message.StorageAccountName, "staging");
        Console.WriteLine("All 3 Containers Created: {0}, {1}, {2}", context.Message.ContainerName, "deployment", "staging");
        // The access keys are awaited while the message object is built, so a failure to fetch
        // them also prevents the publish. This step publishes, whereas the resource group and
        // storage account steps respond.
        await context.Publish(new StorageContainerCreatedQueueMessage()
        {
            CorrelationId = context.Message.CorrelationId,
            ResourceGroupName = context.Message.ResourceGroupName,
            ContainerName = context.Message.ContainerName,
            AccessKeys = await _cloudResourceManager.GetStorageAccountAccessKeysAsync(context.Message.ResourceGroupName, context.Message.StorageAccountName)
        });
        Console.WriteLine("Storage Container Created Event Published");
    }
}
