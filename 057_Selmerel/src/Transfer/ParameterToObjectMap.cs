namespace Selmerel.Transfer
{
    /// <summary>
    /// Pairs a command parameter, by its index in the command's parameters, with the record field
    /// whose value it takes.
    /// </summary>
    public class ParameterToObjectMap
    {
        public ParameterToObjectMap(int fieldIndex, int paramIndex, bool isKey = false)
        {
            FieldIndex = fieldIndex;
            ParamIndex = paramIndex;
            IsKey = isKey;
        }

        /// <summary>
        /// Index of the field in the record.
        /// </summary>
        public int FieldIndex { get; }

        /// <summary>
        /// Index of the parameter in the command.
        /// </summary>
        public int ParamIndex { get; }

        /// <summary>
        /// True for a parameter of the key where clause rather than a value being written.
        /// </summary>
        public bool IsKey { get; }
    }
}
