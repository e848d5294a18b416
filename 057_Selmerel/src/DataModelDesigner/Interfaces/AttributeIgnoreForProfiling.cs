/*
 * Holds an entity name and an attribute name, both defaulting to empty strings.
 */
namespace DataModelDesigner.Interfaces;

public class AttributeIgnoreForProfiling
{
    public string EntityName { get; set; } = string.Empty;
    public string AttributeName { get; set; } = string.Empty;
}
