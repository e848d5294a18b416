namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents the different Mapping Modes for Transfer Objects.
    /// </summary>
    public enum MappingMode
    {
        /// <summary>
        /// Represents Data Mapping Mode in Transfer Objects.
        /// This mode indicates the default mapping scenario where one
        /// or more source values are mapped to target field.
        /// </summary>
        Data,

        /// <summary>
        /// Represents Parameter Mapping mode in Transfer Objects.
        /// This mode indicates that one or more source fields and/or values are used to
        /// define output parameters in a transfer map.
        /// </summary>
        Parameter
    }
}
