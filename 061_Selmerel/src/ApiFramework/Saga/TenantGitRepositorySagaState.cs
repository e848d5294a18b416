/*
 * Persisted state of one tenant Git repository saga: the current state name plus the tenant,
 * repository and organization fields the saga fills.
 */
using MassTransit;

namespace Selmerel.ApiFramework.Saga
{
    public class TenantGitRepositorySagaState : SagaStateMachineInstance, ISaga
    {
        public Guid CorrelationId { get; set; }
        public string CurrentState { get; set; }
        public string TenantName { get; set; }
        public string RepositoryName { get; set; }
        public string RepositoryId { get; set; }
        public Guid? OrganizationId { get; set; }
    }
}
