namespace Selmerel.Transfer;

/// <summary>
/// Represents a field of a file layout of hierarchical fixed files such as COBOL or EBCDIC files.
/// </summary>
/// <remarks>
/// An instance of this class stores layout information of a field in hierarchical fixed length layouts,
/// such as data type, length, start position and various options affecting some aspects of reading(source)
/// or writing(destination) operations, such as reference to corresponding COBOL copy book field for the source
/// layout, paddings, etc. These properties are documented below.
/// </remarks>
public class FixedField : FileTreeFieldBase
{
    /// <summary>
    /// Gets or sets the starting position of the field in fixed layouts file records.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public int StartPosition { get; set; }
}
