/*
 * Persisted state of one cloud resource saga instance, keyed by CorrelationId: the current state
 * name, storage resource names, location, tenant, access key, and the failure stage and reason.
 */
using MassTransit;

namespace Selmerel.ApiFramework.Saga
{
    public class CloudResourceSagaState : SagaStateMachineInstance, ISaga
    {
        public Guid CorrelationId { get; set; }
        public string CurrentState { get; set; }
        public string ResourceGroupName { get; set; }
        public string StorageAccountName { get; set; }
        public string ContainerName { get; set; }
        public string Location { get; set; }
        public string TenantName { get; set; }
        public string FailureStage { get; set; }
        public string FailureReason { get; set; }
        public string AccessKey { get; set; }
    }
}
