namespace Selmerel.Transfer
{
    /// <summary>
    /// Whether XML input is validated against a schema.
    /// </summary>
    public enum XmlValidationType
    {
        /// <summary>
        /// Validate by XML Schema.
        /// </summary>
        Schema,

        /// <summary>
        /// Do not validate.
        /// </summary>
        None
    }
}
