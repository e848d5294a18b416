/*
 * Deletes the named storage account inside the given resource group as a rollback step. It writes
 * a console line before and after the deletion, and another on failure.
 */
using System;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Message_Queue.Messages;
using MassTransit;

namespace Selmerel.ApiFramework.Consumers;

public class DeleteStorageAccountConsumer : IConsumer<DeleteStorageAccountQueueMessage>
{
    private readonly ICloudResourceManager _cloudResourceManager;

    public DeleteStorageAccountConsumer(ICloudResourceManager cloudResourceManager)
    {
        _cloudResourceManager = cloudResourceManager;
    }

    public async Task Consume(ConsumeContext<DeleteStorageAccountQueueMessage> context)
    {
        try
        {
            Console.WriteLine("Initiating rollback: Deleting Storage Account " + context.Message.StorageAccountName + " in Resource Group " + context.Message.ResourceGroupName);
            await _cloudResourceManager.DeleteStorageAccountAsync(context.Message.ResourceGroupName, context.Message.StorageAccountName);
            Console.WriteLine("Storage Account " + context.Message.StorageAccountName + " deleted successfully.");
        }
        catch (Exception ex)
        {
            Console.WriteLine("Failed to delete Storage Account " + context.Message.StorageAccountName + ": " + ex.Message);
            // Rethrowing after the log keeps the original exception and stack, so MassTransit
            // treats the message as faulted and not as consumed.
            throw;
        }
    }
}
