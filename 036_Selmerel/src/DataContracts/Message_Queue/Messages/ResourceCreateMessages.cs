/*
 * Plain data classes for messages about creating and deleting resource groups, storage accounts
 * and containers, and about saving tenant resources. Each class has a CorrelationId Guid, and most
 * share the resource group and account names. Only
 * StartCloudStorageResourceCreationSagaQueueMessage and SaveTenantResourceQueueMessage implement
 * IQueueMessage and IHasHostname. No property has an initializer, so string and array values stay
 * null until a sender assigns them.
 */
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataContracts.Message_Queue.Messages
{
    public class StartCloudStorageResourceCreationSagaQueueMessage : IQueueMessage, IHasHostname
    {
        public Guid CorrelationId { get; init; }
        public string TenantName { get; init; }
        public string ResourceGroupName { get; init; }
        public string Location { get; init; }
        public string StorageAccountName { get; init; }
        public string ContainerName { get; init; }
    }

    public class CreateResourceGroupQueueMessage
    {
        public Guid CorrelationId { get; init; }
        public string ResourceGroupName { get; init; }
        public string StorageAccountName { get; init; }
        /// <summary>
        /// Unlike the other properties here, Location has a setter and can still change after the
        /// object is built.
        /// </summary>
        public string Location { get; set; }
    }

    public class DeleteResourceGroupQueueMessage
    {
        public Guid CorrelationId { get; init; }
        public string ResourceGroupName { get; init; }
    }

    // Storage Account Messages
    public class CreateStorageAccountQueueMessage
    {
        /// <summary>
        /// Every property in this class is settable, not init-only.
        /// </summary>
        public Guid CorrelationId { get; set; }
        public string ResourceGroupName { get; set; }
        public string StorageAccountName { get; set; }
        public string Location { get; set; }
    }

    public class DeleteStorageAccountQueueMessage
    {
        public Guid CorrelationId { get; init; }
        /// <summary>
        /// The correlation id is fixed at creation, while both names can still be reassigned later.
        /// </summary>
        public string ResourceGroupName { get; set; }
        public string StorageAccountName { get; set; }
    }

    public class ResourceGroupCreatedQueueMessage
    {
        public Guid CorrelationId { get; init; }
        public string ResourceGroupName { get; init; }
        public string StorageAccountName { get; init; }
    }

    public class StorageAccountCreatedQueueMessage
    {
        public Guid CorrelationId { get; init; }
        public string StorageAccountName { get; init; }
        public string ResourceGroupName { get; init; }
    }

    // Storage Container Messages
    public class CreateStorageContainerQueueMessage
    {
        public Guid CorrelationId { get; init; }
        public string ResourceGroupName { get; init; }
        public string ContainerName { get; init; }
        public string StorageAccountName { get; set; }
    }

    public class DeleteContainerQueueMessage
    {
        public Guid CorrelationId { get; init; }
        public string ContainerName { get; init; }
        /// <summary>
        /// The container name is init-only, while the account and group names are settable.
        /// </summary>
        public string StorageAccountName { get; set; }
        public string ResourceGroupName { get; set; }
    }

    public class StorageContainerCreatedQueueMessage
    {
        public Guid CorrelationId { get; init; }
        public string ResourceGroupName { get; init; }
        public string ContainerName { get; init; }
        /// <summary>
        /// Settable array that is null unless a sender fills it; readers cannot assume it holds any
        /// keys.
        /// </summary>
        public string[] AccessKeys { get; set; }
    }

    //SavingTenantResourceMessages
    public class SaveTenantResourceQueueMessage : IQueueMessage, IHasHostname
    {
        /// <summary>
        /// Has no location or storage names; it carries only the group and tenant.
        /// </summary>
        public Guid CorrelationId { get; init; }
        public string ResourceGroupName { get; init; }
        public string TenantName { get; init; }
    }

    public class TenantResourceSavedQueueMessage
    {
        public Guid CorrelationId { get; init; }
        public string ResourceGroupName { get; init; }
    }
}
