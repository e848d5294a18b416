namespace Selmerel.Core;

/// <summary>
/// A column of an ATL dataset or an ATL variable: a meta element that also keeps the column header
/// the script gives it.
/// </summary>
public class AtlMetaElement : MetaElement
{
    public AtlMetaElement(string name, DataType dataType) : base(name, dataType)
    {
    }

    public AtlMetaElement(string name, DataType dataType, Type type) : base(name, dataType, type)
    {
    }

    /// <summary>
    /// Copies the element; the header is kept when the source is an ATL element too.
    /// </summary>
    public AtlMetaElement(IMetaElement element) : base(element)
    {
        Header = (element as AtlMetaElement)?.Header;
    }

    /// <summary>
    /// Column header; null when the script gives none.
    /// </summary>
    public string Header { get; set; }
}
