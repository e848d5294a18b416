/*
 * Defines the persisted dashboard record and its persister. The record has a required name, an
 * optional URL, description and XML body, and an Embedding vector column sourced from Description;
 * the persister is built on DbPersister2 over the host's DbInfo.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer.Memory;

[Serializable]
[PersistableTable(TableName = "dashboard")]
public class Dashboard : EntityBase
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid DashboardId { get; set; } = Guid.NewGuid();

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull, Length = 256)]
    public string Name { get; set; } = string.Empty;

    [PersistableColumn(Length = 512)]
    public string? Url { get; set; }

    [PersistableColumn(DbType = CoreDbType.Text)]
    public string? Description { get; set; }

    [PersistableColumn(DbType = CoreDbType.Vector, VectorSourceField = nameof(Description))]
    public double[]? Embedding { get; set; }

    [PersistableColumn(DbType = CoreDbType.Text, ColumnFlags = PersistableColumnFlags.Expandable)]
    public string? DashboardXml { get; set; }
}

/// <summary>
/// Derives from DbPersister2 directly, so the EmbeddingProcessor step of DbPersister2WithEmbeddings
/// is not part of its saves.
/// </summary>
public sealed class DashboardPersister : DbPersister2<Dashboard>
{
    public DashboardPersister(IServerComponentHost host, bool addUpdateDtTmToWhere = true)
        : base(host.DbInfo, addUpdateDtTmToWhere) { }
}
