/*
 * Creates a tenant's Git repository as a MassTransit state machine. A start message records the
 * tenant, repository name and organization in the saga state and publishes a creation request, and
 * the saga then waits in CreatingRepository. A created reply stores the repository id and saves
 * the repository as a cloud resource to the tenant database and then the landlord database, making
 * it the organization default when the tenant has an organization. A failure reply asks the
 * repository manager to delete the repository. Both outcomes finalize the instance.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Message_Queue.Messages;
using MassTransit;

namespace Selmerel.ApiFramework.Saga;

public class TenantGitRepositorySaga : MassTransitStateMachine<TenantGitRepositorySagaState>
{
    private DataContracts.IGitRepositoryManager _gitRepositoryManager;
    public State CreatingRepository { get; private set; }
    public State Completed { get; private set; }
    public State Failed { get; private set; }

    public Event<StartRepositoryCreationSagaQueueMessage> StartSaga { get; private set; }
    public Event<GitRepositoryCreatedQueueMessage> RepositoryCreated { get; private set; }
    public Event<GitRepositoryCreationFailedQueueMessage> RepositoryCreationFailed { get; private set; }
    
    public TenantGitRepositorySaga(DataContracts.IGitRepositoryManager gitRepositoryManager)
    {
        _gitRepositoryManager = gitRepositoryManager;
        // The current state's name is stored in CurrentState, so an instance loaded from storage
        // resumes in the right state.
        InstanceState(x => x.CurrentState);

        // All three events use the message CorrelationId as the saga id, so replies must carry the
        // same id that the start message passed on in the creation request.
        Event(() => StartSaga, x => { x.CorrelateById(m => m.Message.CorrelationId); });
        Event(() => RepositoryCreated, x => { x.CorrelateById(m => m.Message.CorrelationId); });
        Event(() => RepositoryCreationFailed, x => { x.CorrelateById(m => m.Message.CorrelationId); });

        // Only a start message can create an instance; it is accepted while the instance is still
        // in the initial state.
        Initially(
            When(StartSaga)
                .ThenAsync(async context =>
                {
                    // Initialize saga state
                    context.Saga.RepositoryName = context.Message.RepositoryName;
                    context.Saga.TenantName = context.Message.TenantName;
                    context.Saga.OrganizationId = context.Message.OrganizationId;
                    
                    await context.Publish(new CreateGitRepositoryQueueMessage(context.Message.CorrelationId ,context.Message.TenantName, context.Message.RepositoryName));
                })
                .TransitionTo(CreatingRepository)
        );

        During(CreatingRepository,
            When(RepositoryCreated)
                .Then(context =>
                {
                    context.Saga.RepositoryId = context.Message.repositoryInfo.RepositoryId;
                    // If this save throws, the behavior stops here and the TransitionTo and
                    // Finalize steps after it do not run.
                    SaveGitRepository(context.Message.repositoryInfo, context.Saga.TenantName);
                })
                .TransitionTo(Completed)
                .Finalize(),
            
            When(RepositoryCreationFailed)
                .ThenAsync(async context =>
                {
                    await RollbackChanges(context.Saga);
                })
                .TransitionTo(Failed)
                .Finalize()
        );
        

        // Finalized instances are marked completed, so the saga repository can remove them after
        // either Completed or Failed is reached.
        SetCompletedWhenFinalized();

    }
private void SaveGitRepository(DataContracts.Base.CloudGitRepositoryInfo messageRepositoryInfo, string tenantName)
{
    Console.WriteLine($"Saving repository to database for Tenant: {tenantName}");

    // The tenant record supplies both the database the resource is saved to and the organization
    // id written into it.
    var tenantInfo = LoadTenantInfo(tenantName);
    var cloudResource = BuildCloudResource(messageRepositoryInfo, tenantInfo);

    // Save to tenant database
    SaveToDatabase(tenantInfo.ServerDbInfo, cloudResource);
    Console.WriteLine($"Repository saved to tenant repository database for Tenant: {tenantName}");

    // Save to landlord database
    SaveToDatabase(JaldaLinContext.MultitenantConfig.TenantDbInfo, cloudResource);
    Console.WriteLine($"Repository saved to landlord repository database for Tenant: {tenantName}");

    SetOrganizationDefaults(cloudResource);
}

private void SetOrganizationDefaults(Core.Multitenancy.CloudResource cloudResource)
{
    // A tenant without an organization gets no default repository.
    if (!cloudResource.OrganizationId.HasValue)
        return;

    var persister =
        new Oql.OrganizationPersister(
            Selmerel.Core.JaldaLinContext.MultitenantConfig.TenantDbInfo);
    persister.SetDefaultGitRepo(cloudResource);
    Console.WriteLine(
        $"Repository set as default for organization for organization: {cloudResource.OrganizationId}");
}
private static void SaveToDatabase(DatabaseInfo dbInfo, Core.Multitenancy.CloudResource cloudResource)
{
    var persister = new Oql.CloudResourcePersister(dbInfo);

    using (var landlordConnection = dbInfo.CreateAndOpenConnection())
    {
        persister.Save(cloudResource, landlordConnection);
    }
}
        
private static Core.Multitenancy.CloudResource BuildCloudResource(
    DataContracts.Base.CloudGitRepositoryInfo messageRepositoryInfo,
    DataContracts.TenantInfo tenantInfo)
{
    // The whole repository info message is serialized to XML and kept as the resource's Data.
    var xml = Core.XmlConverter.ClassObjectToXml(messageRepositoryInfo, null, null);
    return new Core.Multitenancy.CloudResource
    {
        Name = messageRepositoryInfo.RepositoryName,
        ResourceType = Core.Multitenancy.CloudResourceType.GitRepository,
        Data = xml,
        OrganizationId = tenantInfo.OrganizationId
    };
}
        
private static DataContracts.TenantInfo LoadTenantInfo(string tenantName)
{
    var tenantPersister = new Oql.TenantPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);

    using (var tenantConnection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection())
    {
        // Tenant name is the lookup key: when several rows match, the first is used, and when none
        // match, an exception is thrown.
        var tenantInfo = tenantPersister.Query(new DataContracts.TenantInfoFilter() { Name = tenantName },
            tenantConnection).FirstOrDefault();

        if (tenantInfo == null)
            throw new Exception("Cloud server: " + tenantName + " not found");

        return tenantInfo;
    }
}
    
private async Task RollbackChanges(TenantGitRepositorySagaState state)
{
    Console.WriteLine($"Rolling back repository creation for Tenant: {state.TenantName}");
    
    await _gitRepositoryManager.DeleteRepositoryAsync(state.TenantName, state.RepositoryId);
}

}
