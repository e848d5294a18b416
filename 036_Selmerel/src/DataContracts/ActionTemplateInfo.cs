/*
 * Defines an action template record stored in the ActionTemplates table, keyed by template name
 * and category together, and the data used to request template embeddings. Each record carries
 * descriptions, a type string, a float-vector embedding and create and update timestamps. An
 * embedding request pairs the vector database's connection info with a list of per-template items.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.DataContracts;

[Serializable]
[PersistableTable(TableName = "ActionTemplates")]
public class ActionTemplateInfo
{
    /// <summary>
    /// Name and Category together form the primary key, so two templates may share a name only if
    /// their categories differ; both columns are flagged NotNull.
    /// </summary>
    [PersistableColumn(ColumnName = "TemplateName", ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.NotNull)]
    public string Name { get; set; } = string.Empty;

    [PersistableColumn(ColumnName = "TemplateCategory",
        ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.NotNull)]
    public string Category { get; set; }

    [PersistableColumn(ColumnName = "ShortDescription")]
    public string ShortDescription { get; set; }

    [PersistableColumn(ColumnName = "LongDescription", DbType = CoreDbType.NText)]
    public string LongDescription { get; set; }

    [PersistableColumn(ColumnName = "TemplateType")]
    public string TemplateType { get; set; }

    [PersistableColumn(ColumnName = "Embedding")]
    public float[] Embedding { get; set; }

    [PersistableColumn(ColumnName = "CreateDtTm", ColumnFlags = PersistableColumnFlags.CreateDtTm)]
    public DateTime CreateDateTime { get; set; }

    [PersistableColumn(ColumnName = "UpdateDtTm", ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
    public DateTime UpdateDateTime { get; set; }
}

public class TemplateEmbeddingRequest
{
    public DatabaseInfo VectorDbInfo { get; set; }
    public List<TemplateEmbeddingData> TemplateData { get; set; }
}

[Serializable]
public class TemplateEmbeddingData
{
    public string Name { get; set; } = string.Empty;
    public string ShortDescription { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string ParametersJson { get; set; } = string.Empty;
    public string Category { get; set; } = string.Empty;
    public string TemplateType { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to an empty array, so a newly built item holds zero embedding values instead of
    /// null.
    /// </summary>
    public float[] Embedding { get; set; } = Array.Empty<float>();
}
