namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents the Type of transfer map.
    /// </summary>
    public enum MapValueType 
    {
        /// <summary>
        /// The transfer map is a value map.
        /// </summary>
        Value,

        /// <summary>
        /// The transfer map is a field name map.
        /// </summary>
        FieldName,

        /// <summary>
        /// The transfer map is a field header map.
        /// </summary>
        FieldHeader,

        /// <summary>
        /// The transfer map is a field type.
        /// </summary>
        FieldDataType,

        Transformation
    }
}
