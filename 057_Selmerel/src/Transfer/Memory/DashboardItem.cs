/*
 * Places a visual on a dashboard: each row ties a required DashboardId and VisualId together with
 * an optional coordinates string.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer.Memory;

[Serializable]
[PersistableTable(TableName = "dashboardItem")]
public class DashboardItem : EntityBase
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid DashboardItemId { get; set; } = Guid.NewGuid();

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid DashboardId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid VisualId { get; set; }


    [PersistableColumn(Length = 256)]
    public string? Coordinates { get; set; }
}

/// <summary>
/// The flag binds to the base's buildEmbeddings parameter, so with the default true every save runs
/// the embedding processor.
/// </summary>
public sealed class DashboardItemPersister : DbPersister2WithEmbeddings<DashboardItem>
{
    public DashboardItemPersister(IServerComponentHost host, bool buildUpdateDtTmToWhere = true)
        : base(host, buildUpdateDtTmToWhere) { }
}
