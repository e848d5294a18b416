/*
 * Serializable payload models for AI work: candidate types for a document or for field data,
 * source-to-target field mappings, natural-language SQL input with database info, data model
 * entities with key flags, and parent/child foreign key pairs.
 */
namespace Selmerel.Core.CommonAIModels;

[Serializable]
public class DocumentTypeModel
{
    public string[]? CandidateTypes { get; set; }
    public string? Document { get; set; }
}


[Serializable]
public class FieldDomainModel
{
    public string[]? CandidateTypes { get; set; }
    public string? Data { get; set; }
}

[Serializable]
public class Mapper
{
    /// <summary>
    /// The parameterless constructor lets serializers create a Mapper before setting its
    /// properties. The other constructor leaves Step null unless it is given.
    /// </summary>
    public Mapper() { }
    public Mapper(string source, string target, string? step = null)
    {
        Source = source;
        Target = target;
        Step = step;
    }
    public string? Source { get; set; }
    public string? Target { get; set; }
    public string? Step { get; set; }
}

[Serializable]
public class MapsModel
{
    public IEnumerable<string>? Sources { get; set; }
    public IEnumerable<string>? Targets { get; set; }
    public IEnumerable<IEnumerable<string>>? SourceFieldsData { get; set; }
    public CancellationTokenSource? CancellationTokenSource { get; set; }
}

[Serializable]
public class NaturalLanguageSqlContext
{
    public DatabaseInfo? DatabaseInfo { get; set; }
    public string? NaturalLanguageInput { get; set; }
}

[Serializable]
public class DimModelEntity {
    /// <summary>
    /// These are public fields rather than properties, so serializers that handle only properties
    /// will skip them.
    /// </summary>
    public string Name;
    public DataModelEntityType Type;
}

[Serializable]
public class DataModelEntityAI
{
    public string? Table { get; set; }
    public IEnumerable<FieldObject>? Fields { get; set; }
}

[Serializable]
public class FieldObject
{
    public string? Name { get; set; }
    public bool isPk { get; set; }
}

[Serializable]
public class ForeignKeyResponse
{
    public string? Parent { get; set; }
    public string? Child { get; set; }
    public string? ParentField { get; set; }
    public string? ChildField { get; set; }
}
