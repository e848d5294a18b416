/*
 * Deletes the resource group named in the message, which the log text calls a rollback step.
 * Progress and any failure are written to the console.
 */
using System;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Message_Queue.Messages;
using MassTransit;

namespace Selmerel.ApiFramework.Consumers;

public class DeleteResourceGroupConsumer : IConsumer<DeleteResourceGroupQueueMessage>
{
    private readonly ICloudResourceManager _cloudResourceManager;

    public DeleteResourceGroupConsumer(ICloudResourceManager cloudResourceManager)
    {
        _cloudResourceManager = cloudResourceManager;
    }

    public async Task Consume(ConsumeContext<DeleteResourceGroupQueueMessage> context)
    {
        try
        {
            Console.WriteLine("Initiating rollback: Deleting Resource Group " + context.Message.ResourceGroupName);
            await _cloudResourceManager.DeleteResourceGroupAsync(context.Message.ResourceGroupName);
            Console.WriteLine("Resource Group " + context.Message.ResourceGroupName + " deleted successfully.");
        }
        catch (Exception ex)
        {
            Console.WriteLine("Failed to delete Resource Group " + context.Message.ResourceGroupName + ": " + ex.Message);
            // The failure is logged and then rethrown unchanged, so the exception still leaves
            // Consume and MassTransit sees the message as failed, not handled.
            throw;
        }
    }
}
