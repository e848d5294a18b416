/*
 * Defines the persisted analysis record and its persister, which builds embeddings on every save.
 * The Embedding vector column names LongDescription as its source field, and the persister turns
 * on the embedding step of DbPersister2WithEmbeddings so each entity passes through its
 * EmbeddingProcessor in the preprocess hooks.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Memory;

[Serializable]
[PersistableTable(TableName = "analysis")]
public class Analysis : EntityBase
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid AnalysisId { get; set; } = Guid.NewGuid();

    [PersistableColumn(Length = 512)]
    public string? Url { get; set; }

    [PersistableColumn(Length = 128)]
    public string DataSourceType { get; set; } = null!;

    [PersistableColumn(Length = 256)]
    public string? DataSource { get; set; }

    [PersistableColumn(DbType = CoreDbType.Text)]
    public string? PythonCode { get; set; }

    [PersistableColumn(DbType = CoreDbType.Text, ColumnFlags = PersistableColumnFlags.Expandable)]
    public string? AnalysisXml { get; set; } = string.Empty;

    [PersistableColumn(DbType = CoreDbType.Text)]
    public string? DataFormat { get; set; }

    [PersistableColumn(Length = 512)]
    public string? ShortDescription { get; set; }

    [PersistableColumn(DbType = CoreDbType.Text)]
    public string? LongDescription { get; set; }

    [PersistableColumn(DbType = CoreDbType.Vector, VectorSourceField = nameof(LongDescription))]
    public double[]? Embedding { get; set; }

    [PersistableColumn(Length = 128)]
    public string? VisualType { get; set; }

    [PersistableColumn(DbType = CoreDbType.Text)]
    public string? GeneratedFlow { get; set; }

    public bool IsSharable { get; set; }
}

public sealed class AnalysisPersister : DbPersister2WithEmbeddings<Analysis>
{
    /// <summary>
    /// The second argument reaches the base constructor's buildEmbeddings parameter, but the
    /// assignment below then sets BuildEmbeddings to true whatever was passed.
    /// </summary>
    public AnalysisPersister(IServerComponentHost host, bool buildUpdateDtTmToWhere = true)
        : base(host, buildUpdateDtTmToWhere)
    {
        BuildEmbeddings = true;
    }

    /// <summary>
    /// Only delegates to the base hook, so single-entity saves keep the base embedding behaviour.
    /// </summary>
    protected override void PreprocessEntity(Analysis entity, System.Data.IDbConnection connection, System.Data.IDbTransaction transaction)
    {
        base.PreprocessEntity(entity, connection, transaction);
    }
}
