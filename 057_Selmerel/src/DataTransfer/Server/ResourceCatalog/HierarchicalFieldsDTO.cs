namespace Selmerel.DataTransfer.Server.ResourceCatalog;

/// <summary>
/// One row of an artifact's field layout joined with a glossary term of one of its fields: the
/// layout as XML, the field's id and the term. FieldId null means the row names no field.
/// </summary>
public class HierarchicalFieldsDTO
{
    public long Id { get; set; }

    public long ResourceCatalogId { get; set; }

    public string FieldLayout { get; set; }

    public Guid? FieldId { get; set; }

    public long? GlossaryId { get; set; }

    public string GlossaryTerm { get; set; }

    public string GlossaryDescription { get; set; }

    public string GlossaryDomain { get; set; }
}
