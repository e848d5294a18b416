/*
 * Records one permission of a given DashboardPermissionType that a user holds on an item, with the
 * item identified by ItemId together with its DashboardItemType, and every column marked not-null.
 * The persister is a plain DbPersister2 over the host's DbInfo, without the embedding step.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer.Memory;

[Serializable]
[PersistableTable(TableName = "dashboardPermissions")]
public class DashboardPermissions : EntityBase
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid PermissionId { get; set; } = Guid.NewGuid();

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid ItemId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public DashboardItemType ItemType { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public DashboardPermissionType PermissionType { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid UserId { get; set; }
}

public sealed class DashboardPermissionsPersister : DbPersister2<DashboardPermissions>
{
    public DashboardPermissionsPersister(IServerComponentHost host, bool addUpdateDtTmToWhere = true)
        : base(host.DbInfo, addUpdateDtTmToWhere) { }
}
