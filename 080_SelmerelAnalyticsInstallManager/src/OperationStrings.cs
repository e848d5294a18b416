/*
 * Progress texts: verb prefixes and the names of prerequisite groups.
 */
namespace Selmerel.AnalyticsInstallManager
{
    public static class OperationStrings
    {
        /// <summary>
        /// These hold the same values as the matching constants in ErrorStrings.
        /// </summary>
        public const string PyExecutionStarted = "Execution started";
        public const string PyExecutionCompleted = "Execution completed";
        public const string Traceback = "Traceback";

        /// <summary>
        /// Each verb keeps a trailing space so it can prefix a name directly. For example,
        /// Installing followed by PythonLibraries gives "Installing Python Libraries".
        /// </summary>
        public const string Installing = "Installing ";
        public const string Uninstalling = "Uninstalling ";
        public const string Downloading = "Downloading ";

        public const string Extracting = "Extracting ";

        public const string PythonLibraries = "Python Libraries";
        public const string PrereqRm = "Prerequisites for ReportMiner OCR";
        public const string PrereqDs = "Prerequisites for Analytics";
        public const string PrereqRmds = "Prerequisites for ReportMiner and Analytics";
        public const string PrereqPythonServer = "Prerequisites for Python Server";
        public const string PrereqPythonAI = "Prerequisites for Python AI";
    }
}
