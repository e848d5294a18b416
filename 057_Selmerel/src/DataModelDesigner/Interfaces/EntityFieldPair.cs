/*
 * Pairs an entity name with a field name, and either may be null.
 */
namespace DataModelDesigner.Interfaces;

public class EntityFieldPair
{
    public string? EntityName { get; set; }
    public string? FieldName { get; set; }
}
