/*
 * Records a newly created resource group as a tenant resource in the multitenant database. It then
 * publishes a saved message with the correlation id and the group name so the next step can
 * proceed.
 */
using System;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Message_Queue.Messages;
using Selmerel.Oql;
using MassTransit;

namespace Selmerel.ApiFramework.Consumers;

public class SaveTenantResourceConsumer: IConsumer<SaveTenantResourceQueueMessage>
{
        public async Task Consume(ConsumeContext<SaveTenantResourceQueueMessage> context)
        {
            // The tenant is looked up by subdomain using the message's tenant name, and its Id
            // links the saved row to that tenant.
            var tenant = new TenantPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo).GetBySubdomain(context.Message.TenantName);
            var tenantResourcePersister = new TenantResourcePersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
            // The connection is opened here and disposed only when Consume ends, which is after
            // the publish as well.
            using var connection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection();
            tenantResourcePersister.Save(new TenantResource()
            {
                TenantId = tenant.Id,
                Name = context.Message.ResourceGroupName,
                ResourceType = CloudResourceType.ResourceGroup
            }, connection);
            Console.WriteLine("Tenant resource saved for Resource Group: " + context.Message.ResourceGroupName);
            await context.Publish(new TenantResourceSavedQueueMessage()
            {
                CorrelationId = context.Message.CorrelationId,
                ResourceGroupName = context.Message.ResourceGroupName
            });
            Console.WriteLine("Tenant resource saved event published");
        }
    }
