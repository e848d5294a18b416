/*
 * Removes the Service Bus queues that belong to a single running instance, using the map from
 * consumer type to configuration that each subclass returns from GetConfigurations.
 * DeleteEndpointSpecificQueues keeps only the instance-specific entries, starts one delete for
 * each queue and one for each non-blank fault queue, and blocks until they all finish.
 * GenericConsumerConfigurations returns the dictionary it was constructed with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Azure.Messaging.ServiceBus;
using Azure.Messaging.ServiceBus.Administration;
using MultitenantLandlordService.Services;

namespace Selmerel.ApiFramework.Consumers;

public abstract class ConsumerConfigurations
{
    public abstract Dictionary<Type, ConsumerConfiguration> GetConfigurations();

    public void DeleteEndpointSpecificQueues(AppConfig appConfig)
    {
        var connectionString = appConfig.AzureServiceBusConfig?.ConnectionString;
        // Nothing happens unless the transport is Azure Service Bus and a connection string is
        // present, because the administration client cannot be built without one.
        if (appConfig.QueueTransport != MassTransitTransport.AzureServiceBus || string.IsNullOrEmpty(connectionString))
            return;

        var serviceBusAdministrationClient = new ServiceBusAdministrationClient(connectionString);
        var configurations = GetConfigurations();
        var deleteTasks = new List<Task>();

        var instanceSpecificConfigs = configurations.Values
            .Where(config => config.IsInstanceSpecificEndpoint);

        foreach (var config in instanceSpecificConfigs)
        {
            deleteTasks.Add(DeleteQueueAsync(serviceBusAdministrationClient, config.QueueName));

            if (!string.IsNullOrWhiteSpace(config.FaultHandlerQueueName))
            {
                deleteTasks.Add(DeleteQueueAsync(serviceBusAdministrationClient, config.FaultHandlerQueueName));
            }
        }

        try
        {
            // The deletes run concurrently and are waited on synchronously. Anything that escapes
            // the per-queue handlers is reported as a handled exception and does not reach the
            // caller.
            Task.WhenAll(deleteTasks).GetAwaiter().GetResult();

        }
        catch (Exception e)
        {
            JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(e));
        }
    }

    private async Task DeleteQueueAsync(ServiceBusAdministrationClient adminClient, string queueName)
    {
        try
        {
            // A queue that is already gone raises MessagingEntityNotFound and is ignored silently,
            // so repeating the cleanup is harmless. Other failures are reported and not rethrown,
            // so one failed delete leaves the other tasks in WhenAll unaffected.
            await adminClient.DeleteQueueAsync(queueName);
            JaldaLinContext.EventManager.RaiseEvent(new CleanUpOperationEvent($"Deleted queue {queueName}"));
        }
        catch (ServiceBusException ex) when (ex.Reason == ServiceBusFailureReason.MessagingEntityNotFound)
        {
        }
        catch (Exception ex)
        {
            JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
        }
    }
}
internal class GenericConsumerConfigurations: ConsumerConfigurations
{
    private readonly Dictionary<Type, ConsumerConfiguration> _configurations;

    public GenericConsumerConfigurations(Dictionary<Type, ConsumerConfiguration> configurations)
    {
        _configurations = configurations;
    }

    public override Dictionary<Type, ConsumerConfiguration> GetConfigurations()
    {
        return _configurations;
    }
}
