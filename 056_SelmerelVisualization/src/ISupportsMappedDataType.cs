namespace Selmerel.Visualization;
/// <summary>
/// DataType is only relevant when SupportsMappedDataType is true.
/// </summary>
internal interface ISupportsMappedDataType
{
    /// <summary>
    /// Indicates the type of data the user selects amongst discrete and continious
    /// </summary>
    public MappedDataType DataType{ get; set; }

    /// <summary>
    /// Indicates whether the viualization UI component supports the selection of a mapping type for datasets
    /// </summary>
    public bool SupportsMappedDataType { get; set; }
}
