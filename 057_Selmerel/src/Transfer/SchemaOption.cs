namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a enumeration for the available options for creating a record definition
    /// </summary>
    public enum SchemaOption
    {
        /// <summary>
        /// This option is used to create a record definition from a schema file
        /// </summary>
        ReadFromSchemaFile = 0,

        /// <summary>
        /// This option is used to generate a record definition from source.
        /// </summary>
        GenerateFromSource = 1,
    }
}
