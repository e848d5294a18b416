namespace Selmerel.Transfer
{
    /// <summary>
    /// Declared last, Never is the highest ordinal, so an unset field defaults to IfNotExists (0).
    /// </summary>
    public enum TableCreateAction
    {
        /// <summary>
        /// Create the output table only if it does not exist.
        /// </summary>
        IfNotExists,

        /// <summary>
        /// Always drop and re-create the output table. This option should
        /// be used very carefully as it causes any data already inside to be lost.
        /// </summary>
        Always,
        
        /// <summary>
        /// Never create the output table. This is useful to ensure a specific format
        /// for the output table.
        /// </summary>
        Never,
    }
}
