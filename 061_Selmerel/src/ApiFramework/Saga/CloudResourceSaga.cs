/*
 * Provisions cloud storage for a tenant as a MassTransit state machine, with one saga instance per
 * CorrelationId whose CurrentState names the step it is waiting on. The start message stores the
 * names on the instance and requests a storage account. Each success reply moves the instance to
 * the next state and publishes the next command. After the container reply, a cloud connection
 * record is written to the tenant's server database and to the multitenant database before tenant
 * resource saving is requested. When that save is confirmed, the deployment and staging
 * directories are pointed at cloud storage, the tenant is activated and the instance is finalized,
 * while a fault at any step records the stage and reason, publishes a resource group deletion and
 * moves to Failed.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Message_Queue.Messages;
using Selmerel.OData;
using Selmerel.Oql;
using Selmerel.Transfer;
using MassTransit;
using System;
using System.Linq;
using CloudResource = Selmerel.Core.Multitenancy.CloudResource;

namespace Selmerel.ApiFramework.Saga;

/// <summary>
/// Each During block handles only the success and fault events of the step whose reply the instance
/// is waiting for, so the same reply arriving in another state does not reach these handlers.
/// </summary>
public class CloudResourceSaga : MassTransitStateMachine<CloudResourceSagaState>
{
    /// <summary>
    /// Used only by ActivateTenant, on the success path after the tenant resource is saved.
    /// </summary>
    private readonly ITenantManagementService _tenantManagementService;
    public Event<StartCloudStorageResourceCreationSagaQueueMessage> StartCloudStorageSagaMessageReceivedEvent { get; private set; }
    public Event<ResourceGroupCreatedQueueMessage> ResourceGroupCreatedEvent { get; private set; }
    public Event<StorageAccountCreatedQueueMessage> StorageAccountCreatedEvent { get; private set; }
    public Event<StorageContainerCreatedQueueMessage> StorageContainerCreatedEvent { get; private set; }
    public Event<TenantResourceSavedQueueMessage> TenantResourceSavedEvent { get; private set; }

    /// <summary>
    /// MassTransit publishes Fault&lt;T&gt; when a consumer of command T fails; the original
    /// command is carried in Message.Message, which is why these events correlate and read names
    /// through that nested property.
    /// </summary>
    public Event<Fault<CreateResourceGroupQueueMessage>> CreateResourceGroupFailed { get; private set; }
    public Event<Fault<CreateStorageAccountQueueMessage>> CreateStorageAccountFailed { get; private set; }
    public Event<Fault<CreateStorageContainerQueueMessage>> CreateContainerFailed { get; private set; }
    public Event<Fault<SaveTenantResourceQueueMessage>> SaveTenantResourceFailed { get; private set; }

    /// <summary>
    /// No transition below targets CreatingResourceGroup; its name serves only as the FailureStage
    /// label for a resource group fault.
    /// </summary>
    public State CreatingResourceGroup { get; private set; }
    public State CreatingStorageAccount { get; private set; }
    public State CreatingContainer { get; private set; }
    public State SavingTenantResource { get; private set; }
    /// <summary>
    /// Failed is not the final state, so SetCompletedWhenFinalized does not remove failed instances
    /// and their FailureStage and FailureReason stay readable.
    /// </summary>
    public State Failed { get; private set; }

    public CloudResourceSaga(ITenantManagementService tenantManagementService)
    {
        _tenantManagementService = tenantManagementService;

        InstanceState(x => x.CurrentState);

        Event(() => StartCloudStorageSagaMessageReceivedEvent, x =>
        {
            // The start message's CorrelationId becomes the instance id, and every command
            // published below carries that same id so replies and faults find this instance.
            x.CorrelateById(m => m.Message.CorrelationId);
        });

        Event(() => ResourceGroupCreatedEvent, x =>
        {
            x.CorrelateById(m => m.Message.CorrelationId);
        });

        Event(() => StorageAccountCreatedEvent, x =>
        {
            x.CorrelateById(m => m.Message.CorrelationId);
        });

        Event(() => StorageContainerCreatedEvent, x =>
        {
            x.CorrelateById(m => m.Message.CorrelationId);
        });
        // Faults correlate through the CorrelationId of the command that failed, which the saga
        // filled from its own id when publishing it.
        Event(() => CreateResourceGroupFailed, x => 
            x.CorrelateById(m => m.Message.Message.CorrelationId));
        Event(() => CreateStorageAccountFailed,x => 
            x.CorrelateById(m => m.Message.Message.CorrelationId));
        Event(() => CreateContainerFailed, x => 
            x.CorrelateById(m => m.Message.Message.CorrelationId));
        
        
        Event(() => TenantResourceSavedEvent, x =>
        {
            x.CorrelateById(m => m.Message.CorrelationId);
        });

        Event(() => SaveTenantResourceFailed,  x => 
            x.CorrelateById(m => m.Message.Message.CorrelationId));


        // Handlers here run for an instance still in the Initial state, which includes one just
        // created for the incoming message. After storing the names, the instance moves to
        // CreatingStorageAccount and publishes the storage account command, taking the group and
        // account names from the start message and the location from the instance.
        Initially(
            When(StartCloudStorageSagaMessageReceivedEvent)
                .Then(context =>
                    {
                        // The names are kept on the instance because later steps read them from
                        // there, for example ContainerName for the container command, TenantName
                        // for tenant lookups and ResourceGroupName for rollbacks.
                        context.Saga.ResourceGroupName = context.Message.ResourceGroupName;
                        context.Saga.StorageAccountName = context.Message.StorageAccountName;
                        context.Saga.ContainerName = context.Message.ContainerName;
                        context.Saga.Location = context.Message.Location;
                        context.Saga.TenantName = context.Message.TenantName;
                    })
                    .TransitionTo(CreatingStorageAccount)
                    .Publish(context => new CreateStorageAccountQueueMessage
                        {
                            CorrelationId = context.Message.CorrelationId,
                            ResourceGroupName = context.Message.ResourceGroupName,
                            StorageAccountName = context.Message.StorageAccountName,
                            Location = context.Saga.Location
                        }),

            When(CreateResourceGroupFailed)
                .ThenAsync(async context =>
                {
                    // An instance created by this fault has no stored names, so the group to
                    // delete is taken from the faulted command itself.
                    Console.WriteLine($"Create Resource Group {context.Message.Message.ResourceGroupName} fault received. Rolling back...");
                    context.Saga.FailureStage = nameof(CreatingResourceGroup);
                    // FailureReason keeps only the first exception's message, or "Unknown error"
                    // when the fault carries no exceptions.
                    context.Saga.FailureReason = context.Message.Exceptions.FirstOrDefault()?.Message ?? "Unknown error";
                    // The deletion is only published; the instance moves to Failed without waiting
                    // for any reply to it.
                    await context.Publish(new DeleteResourceGroupQueueMessage
                    {
                        CorrelationId = context.Saga.CorrelationId,
                        ResourceGroupName = context.Message.Message.ResourceGroupName,
                    });
                })
                .TransitionTo(Failed)
            );

        // On success, the container command takes the group and account names from the reply and
        // the container name from the instance.
        During(CreatingStorageAccount,
            When(StorageAccountCreatedEvent)
                .Then(context =>
                {
                    Console.WriteLine($"Storage Account Created: {context.Message.StorageAccountName}, Event Received");
                })
                .TransitionTo(CreatingContainer)
                .Publish(context => new CreateStorageContainerQueueMessage
                {
                    CorrelationId = context.Message.CorrelationId,
                    ResourceGroupName = context.Message.ResourceGroupName,
                    StorageAccountName = context.Message.StorageAccountName,
                    ContainerName = context.Saga.ContainerName
                }),

            When(CreateStorageAccountFailed)
                .ThenAsync(async context =>
                {
                    Console.WriteLine($"Failed to create Storage Account {context.Message.Message.StorageAccountName}. Rolling back...");
                    // The stage label is the name of the state the fault arrived in, so
                    // FailureStage reads as "CreatingStorageAccount".
                    context.Saga.FailureStage = nameof(CreatingStorageAccount);
                    context.Saga.FailureReason = context.Message.Exceptions.FirstOrDefault()?.Message ?? "Unknown error";
                    // The group name comes from the instance, where it was stored by the start
                    // message.
                    await context.Publish(new DeleteResourceGroupQueueMessage
                    {
                        CorrelationId = context.Saga.CorrelationId,
                        ResourceGroupName = context.Saga.ResourceGroupName,
                    });
                })
                .TransitionTo(Failed)
        );

        During(CreatingContainer,
            When(StorageContainerCreatedEvent)
                .Then(context =>
                {
                    Console.WriteLine($"Storage Container Created: {context.Message.ContainerName} Event Received");
                    // The tenant is found by treating the stored TenantName as its subdomain in
                    // the multitenant database.
                    var tenantInfo = new TenantPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo)
                        .GetBySubdomain(context.Saga.TenantName);
                    // First() throws when the reply carries no access keys; an exception in this
                    // block stops the chain, so neither the transition nor the SaveTenantResource
                    // publish happens.
                    context.Saga.AccessKey = context.Message.AccessKeys.First();
                    // The connection record is written synchronously before the transition, so
                    // tenant resource saving is only requested once both database writes have
                    // returned.
                    SaveServerCloudConnectionToTenantRepository(tenantInfo, context.Saga);

                })
                .TransitionTo(SavingTenantResource)
                .Publish(context => new SaveTenantResourceQueueMessage
                {
                    CorrelationId = context.Message.CorrelationId,
                    ResourceGroupName = context.Message.ResourceGroupName,
                    TenantName = context.Saga.TenantName,
                }),
            When(CreateContainerFailed)
                .ThenAsync(async context =>
                {
                    Console.WriteLine($"Create Storage Container fault received {context.Message.Message.ContainerName}. Rolling back...");
                    context.Saga.FailureStage = nameof(CreatingContainer);
                    context.Saga.FailureReason = context.Message.Exceptions.FirstOrDefault()?.Message ?? "Unknown error";
                    await context.Publish(new DeleteResourceGroupQueueMessage
                    {
                        CorrelationId = context.Saga.CorrelationId,
                        ResourceGroupName = context.Saga.ResourceGroupName,
                    });
                })
                .TransitionTo(Failed));


        During(SavingTenantResource,
            When(TenantResourceSavedEvent)
                .Then(context =>
                {
                    Console.WriteLine("Tenant resource saved successfully. Event Received");
                    // The tenant is read again here rather than kept on the instance; only its
                    // subdomain is stored on the saga.
                    var tenantInfo = new TenantPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo)
                        .GetBySubdomain(context.Saga.TenantName);
                    // Directories are set before activation, so an activated tenant already has
                    // its deployment and staging paths on cloud storage.
                    SetDeploymentAndStagingDirectories(tenantInfo);
                    Console.WriteLine("Deployment and Staging directories set");
                    ActivateTenant(tenantInfo);
                    Console.WriteLine("Tenant activated");
                })
                .Finalize(),
            When(SaveTenantResourceFailed)
                .ThenAsync(async context => 
                {
                    Console.WriteLine("Save tenant resource faulted. Initiating rollback...");
                    context.Saga.FailureStage = nameof(SavingTenantResource);
                    context.Saga.FailureReason = context.Message.Exceptions.FirstOrDefault()?.Message ?? "Unknown error";
                    // The rollback deletes the same resource group as the earlier faults, using
                    // the name stored on the instance.
                    await context.Publish(new DeleteResourceGroupQueueMessage
                    {
                        CorrelationId = context.Saga.CorrelationId,
                        ResourceGroupName = context.Saga.ResourceGroupName
                    });
                })
                .TransitionTo(Failed)
        );

        // Finalize on the success path moves the instance to the final state, and this call then
        // marks it completed so the repository can remove it.
        SetCompletedWhenFinalized();
    }

    /// <summary>
    /// One record is built and saved first to the tenant's server database, then to the multitenant
    /// database, and then optionally marked as default. Each save opens its own connection, so a
    /// failure in the second save leaves the first record written.
    /// </summary>
    private void SaveServerCloudConnectionToTenantRepository(TenantInfo tenantInfo,
        CloudResourceSagaState contextSaga)
    {
        var cloudResource = CreateCloudResource(tenantInfo, contextSaga);
        SaveToDatabase(tenantInfo.ServerDbInfo, cloudResource);
        SaveToDatabase(JaldaLinContext.MultitenantConfig.TenantDbInfo, cloudResource);
        SetDefault(cloudResource);
    }

    private void SetDefault(CloudResource cloudResource)
    {
        // Default storage is set only for records tied to an organization; a tenant without
        // OrganizationId keeps whatever default it had.
        if (cloudResource.OrganizationId is null)
        {
            return;
        }

        new OrganizationPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo)
            .SetDefaultStorage(cloudResource);
        Console.WriteLine($"Repository set as default for organization for organization: {cloudResource.OrganizationId}");
    }

    private static void SaveToDatabase(DatabaseInfo dbInfo, CloudResource cloudResource)
    {
        // The persister writes through the connection opened below, which is disposed when the
        // method returns.
        var cloudResourcePersister = new CloudResourcePersister(dbInfo);

        using var connection = dbInfo.CreateAndOpenConnection();
        cloudResourcePersister.Save(cloudResource, connection);
    }

    /// <summary>
    /// Create CloudResource to save to db.
    /// Cloud resource should contain cloud connection info, same that is used in shared
    /// connection file, because we use the same infra to connect and transfer file.
    /// </summary>
    private static CloudResource CreateCloudResource(TenantInfo tenantInfo, CloudResourceSagaState contextSaga)
    {
        // The connection info is built in the same shape as a shared file-transfer connection: the
        // storage account name is the consumer key and the access key from the container reply is
        // the consumer secret.
        var cloudConnectInfo = new FtpConnectInfo()
        {
            Authentication = new WebAuthentication()
            {
                AuthenticationMethod = AuthenticationMethod.AccessKey,
                ConsumerKey = new() { Value = contextSaga.StorageAccountName },
                ConsumerSecret = new() { Value = contextSaga.AccessKey }
            },
            sharedConnectionName = "CloudStorage",
            ProviderType = Selmerel.Core.Files.FSProviderType.AmazonS3
        };

        // The connection info is stored as XML in the record's Data field rather than as separate
        // columns.
        var dataValue = XmlConverter.ClassObjectToXml(cloudConnectInfo);

        // The record is named after the container, and its OrganizationId decides whether
        // SetDefault does anything.
        var cloudResource = new CloudResource
        {
            Name = contextSaga.ContainerName,
            ResourceType = CloudResourceType.CloudFileConnection,
            Data = dataValue,
            OrganizationId = tenantInfo.OrganizationId
        };

        return cloudResource;
    }

    private void UpdateTenantWithError(CloudResourceSagaState contextSaga)
    {
        var tenantPersister = new TenantPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
        var tenant = tenantPersister.GetBySubdomain(contextSaga.TenantName);
        tenant.ErrorInfo = new ErrorInfo(contextSaga.FailureReason);
        
        using var serverConnection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection();
        tenantPersister.Update(tenant, serverConnection);
    }


    private void SetDeploymentAndStagingDirectories(TenantInfo tenantInfo)
    {
        var clusterSettingsPersister = new ClusterSettingsPersister(tenantInfo.ServerDbInfo);

        using var serverConnection = tenantInfo.ServerDbInfo.CreateAndOpenConnection();
        // Only the first cluster settings row on the tenant's server is loaded and changed.
        var clusterSettings = clusterSettingsPersister.LoadFirst(serverConnection);
        // Both directories sit under CloudStorage, the same name given as sharedConnectionName in
        // CreateCloudResource, behind the UriPath.STR_Prot_Cp prefix.
        clusterSettings.DeploymentDirectory = new(UriPath.STR_Prot_Cp + "CloudStorage\\deployment", true);
        clusterSettings.StagingDirectory = new(UriPath.STR_Prot_Cp + "CloudStorage\\staging", true);
        clusterSettingsPersister.Update(clusterSettings, serverConnection);
    }

    private bool TenantResourceGroupExists(string tenantName)
    {
        var tenantInfo = new TenantPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo).GetBySubdomain(tenantName);
        var tenantResourcePersister =
            new TenantResourcePersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
        using var con = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection();
        return tenantResourcePersister.Query(new TenantResourceFilter
            {
                TenantId = tenantInfo.Id,
                ResourceType = CloudResourceType.ResourceGroup
            }, con)
            .Any();
    }

    private void ActivateTenant(TenantInfo tenantInfo)
    {
        // Activation is left to the injected service; this saga only supplies the TenantInfo it
        // looked up by subdomain.
        _tenantManagementService.ActivateTenant(tenantInfo);
    }
}
