/*
 * Maps a persisted row that ties a tenant id to a cloud resource type. A filter over the same
 * TenantResource table matches either column by equality.
 */
namespace Selmerel.Core.Multitenancy
{
    [PersistableTable]
    public class TenantResource : PersistableTableBase
    {
        [PersistableColumn]
        public CloudResourceType ResourceType { get; set; }

        [PersistableColumn]
        public long TenantId { get; set; }
    }

    [PersistableTable("TenantResource")]
    public class TenantResourceFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long? TenantId { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public CloudResourceType? ResourceType { get; set; }
    }
}
