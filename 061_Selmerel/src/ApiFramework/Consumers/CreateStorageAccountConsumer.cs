/*
 * Creates a storage account in the message's resource group and location through the cloud
 * resource manager and logs to the console before and after. It then responds to the requester
 * with the correlation id, the account name and the group name.
 */
using System;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Message_Queue.Messages;
using MassTransit;

namespace Selmerel.ApiFramework.Consumers;

public class CreateStorageAccountConsumer : IConsumer<CreateStorageAccountQueueMessage>
{
    private readonly ICloudResourceManager _cloudResourceManager;

    public CreateStorageAccountConsumer(ICloudResourceManager cloudResourceManager)
    {
        _cloudResourceManager = cloudResourceManager;
    }

    public async Task Consume(ConsumeContext<CreateStorageAccountQueueMessage> context)
    {
        Console.WriteLine($"Starting creation of Storage Account {context.Message.StorageAccountName} in Resource Group {context.Message.ResourceGroupName} at Location {context.Message.Location}");
        // If creation throws, no response is sent and the exception leaves Consume for MassTransit
        // to handle.
        await _cloudResourceManager.CreateStorageAccountAsync(context.Message.ResourceGroupName, context.Message.StorageAccountName, context.Message.Location);
        Console.WriteLine("Storage Account " + context.Message.StorageAccountName + " created successfully.");
        // The reply is sent only after the creation call has completed, so it confirms that the
        // account exists.
        await context.RespondAsync(new StorageAccountCreatedQueueMessage()
        {
            CorrelationId = context.Message.CorrelationId,
            StorageAccountName = context.Message.StorageAccountName,
            ResourceGroupName = context.Message.ResourceGroupName
        });
    }
}
