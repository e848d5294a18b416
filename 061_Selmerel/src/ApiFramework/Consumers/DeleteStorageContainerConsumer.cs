/*
 * Rolls back a single blob container. The container is identified by resource group, storage
 * account and container name from the message, and progress is logged to the console.
 */
using System;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Message_Queue.Messages;
using MassTransit;

namespace Selmerel.ApiFramework.Consumers;

public class DeleteStorageContainerConsumer: IConsumer<DeleteContainerQueueMessage>
{
    private readonly ICloudResourceManager _cloudResourceManager;

    public DeleteStorageContainerConsumer(ICloudResourceManager cloudResourceManager)
    {
        _cloudResourceManager = cloudResourceManager;
    }

    public async Task Consume(ConsumeContext<DeleteContainerQueueMessage> context)
    {
        try
        {
            Console.WriteLine("Initiating rollback: Deleting Container " + context.Message.ContainerName + " in Resource Group " + context.Message.ResourceGroupName);
            await _cloudResourceManager.DeleteContainerAsync(context.Message.ResourceGroupName, context.Message.StorageAccountName, context.Message.ContainerName);
            Console.WriteLine("Container " + context.Message.ContainerName + " deleted successfully.");
        }
        catch (Exception ex)
        {
            Console.WriteLine("Failed to delete Container " + context.Message.ContainerName + ": " + ex.Message);
            // The exception is logged, then rethrown as it is, so the failure still reaches
            // MassTransit and the message is not counted as handled.
            throw;
        }
    }
}
