/*
 * A tree node for a layout field with glossary data; XmlSerializer writes Children, as a "Chilren"
 * element with "Child" items, only when the list is non-empty.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.DataTransfer;

public class HierachialLayoutField : FieldsWithGlossaryDTO
{
    public bool ShouldSerializeChildren()
    {
        return Children is {Count: > 0};
     }
    
    public Guid key { get; set; }
    
    [XmlArray("Chilren")]
    [XmlArrayItem("Child")]
    public List<HierachialLayoutField> Children { get; set; } = new List<HierachialLayoutField>();
    
    public string Path = string.Empty;
}
