/*
 * Creates a cloud resource group from the message's name and location. It then replies to the
 * requester with a created message that echoes the correlation id, the group name and the storage
 * account name for the next step.
 */
using System;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Message_Queue.Messages;
using MassTransit;

namespace Selmerel.ApiFramework.Consumers;

public class CreateResourceGroupConsumer : IConsumer<CreateResourceGroupQueueMessage>
{
    private readonly ICloudResourceManager _cloudResourceManager;

    public CreateResourceGroupConsumer(ICloudResourceManager cloudResourceManager)
    {
        _cloudResourceManager = cloudResourceManager;
    }

    public async Task Consume(ConsumeContext<CreateResourceGroupQueueMessage> context)
    {
        await _cloudResourceManager.CreateResourceGroupAsync(context.Message.ResourceGroupName, context.Message.Location);
        Console.WriteLine("Resource Group Created: " + context.Message.ResourceGroupName);
        // RespondAsync answers the sender of this request instead of publishing. The storage
        // account name is passed through unchanged because this step does not use it.
        await context.RespondAsync(new ResourceGroupCreatedQueueMessage()
        {
            CorrelationId = context.Message.CorrelationId,
            ResourceGroupName = context.Message.ResourceGroupName,
            StorageAccountName = context.Message.StorageAccountName
        });
        Console.WriteLine("Resource Group Created Response Sent");
    }
}
