namespace Selmerel.Transfer;

/// <summary>
/// Defines the records of a report model by one set of layouts under the report root.
/// </summary>
public class RecordDefinitionSingle
{
    public enum RecordStructures
    {
        Repeatable
    }

    public BaseLayoutList Layouts { get; set; }

    public RecordStructures RecordStructure { get; set; }

    public UdDocument Root { get; set; }
}
