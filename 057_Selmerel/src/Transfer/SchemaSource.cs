namespace Selmerel.Transfer
{
    /// <summary>
    /// Where an XML schema is taken from. FromSchemaLocationHint falls back to the inline schema
    /// when the hint is missing or cannot be resolved.
    /// </summary>
    public enum SchemaSource
    {
        /// <summary>
        /// Schema is read from an XSD file.
        /// </summary>
        FromFile,

        /// <summary>
        /// Schema is attempted to read from the URL provided in the "xsi:schemaLocation" attribute hint on the
        /// document element. If it's not found, or is not specified, the schema is read from the embedded xsd in
        /// file.
        /// </summary>
        FromSchemaLocationHint,

        /// <summary>
        /// Schema is read from the embedded inline schema in file.
        /// </summary>
        Inline,
        LayoutObject,
        XmlTemplateText
    }
}
