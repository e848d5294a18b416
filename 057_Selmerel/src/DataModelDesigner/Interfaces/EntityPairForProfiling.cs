/*
 * Pairs a parent entity name with a child entity name, both defaulting to empty.
 */
namespace DataModelDesigner.Interfaces;

public class EntityPairForProfiling
{
    public string ParentEntity { get; set; } = string.Empty;
    public string ChildEntity { get; set; } = string.Empty;
}
