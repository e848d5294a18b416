namespace Selmerel.Core
{
    /// <summary>
    /// Determines the message level of a connection in a data validation.
    /// </summary>
    public enum ValidationMessageLevel
    {
        /// <summary>
        /// Indicates that only the failed records will be displayed in data validation.
        /// </summary>
        FailureOnly = 0,

        /// <summary>
        /// Indicates that all the records will be displayed.
        /// </summary>
        All = 1
    }
}
