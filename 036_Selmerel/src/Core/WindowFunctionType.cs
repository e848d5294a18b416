namespace Selmerel.Core
{
    /// <summary>
    /// Specifies the types of window functions.
    /// </summary>
    public enum WindowFunctionType
    {
        /// <summary>
        /// Returns the value of the specified field from the next record in the sorted window, offset by a specified number of records.
        /// </summary>
        Lead,

        /// <summary>
        /// Returns the value of the specified field from the record a specified number of records before the current record in the sorted window.
        /// </summary>
        Lag,

        /// <summary>
        /// Counts the number of non-null field values in the grouped and sorted window.
        /// </summary>
        Count,

        /// <summary>
        /// Calculates the maximum of a field values in the grouped and sorted window.
        /// </summary>
        Max,

        /// <summary>
        /// Sequentially numbers records within the sorted window.
        /// </summary>
        RowNumber,

        /// <summary>
        /// Calculates the rank of a value in an ordered group of values.
        /// </summary>
        Rank
    }
}
