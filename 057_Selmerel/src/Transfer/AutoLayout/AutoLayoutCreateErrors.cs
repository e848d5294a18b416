using Selmerel.Core;

namespace Selmerel.Transfer.AutoLayout
{
    /// <summary>
    /// Shared static state, so results of one script run stay until the next run overwrites them.
    /// </summary>
    public static class AutoLayoutCreateErrors
    {
        /// <summary>
        /// To display the exception Info
        /// </summary>
        public static string ExceptionMessage { get; set; }
        /// <summary>
        /// To diplay the warning
        /// </summary>
        public static string WarningMessage { get; set; }

        /// <summary>
        /// To display the Python error
        /// </summary>
        public static string PythonScriptErrorMessage { get; set; }

        /// <summary>
        /// To display the server response
        /// </summary>
        public static string ServerResponse { get; set; }

        /// <summary>
        /// To diplay other than Generic exceptions
        /// </summary>
        public static string OtherExceptionMessage { get; set; }

        /// <summary>
        /// To diplay the type of Error
        /// </summary>
        public static string ErrorType { get; set; }
    }
}
