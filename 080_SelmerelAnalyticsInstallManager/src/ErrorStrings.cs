/*
 * Fixed message texts for cancelled, failed and finished install and uninstall runs, plus an info
 * line about prerequisites already present.
 */
namespace Selmerel.AnalyticsInstallManager
{
    public static class ErrorStrings
    {
        /// <summary>
        /// HttpClientNotCreated is the only text here that is not about an install or uninstall
        /// outcome.
        /// </summary>
        public const string HttpClientNotCreated = "Http Client not created.";
        public const string OperationCancelled = "Installation Cancelled!";

        public const string OperationUnsuccessful = "Installation Failed!";
        public const string OperationCancelledSemiLabel = "Oops! The operation was cancelled!";
        public const string OperationFailedMessage = "The following error occured during the installation process. Please try again or contact Selmerel Support.";

        /// <summary>
        /// These three hold the same values as the matching constants in OperationStrings, so
        /// either class yields identical text.
        /// </summary>
        public const string PyExecutionStarted = "Execution started";
        public const string PyExecutionCompleted = "Execution completed";
        public const string Traceback = "Traceback";
        
        public const string InstallationCompleted = "Installation Completed!";
        public const string UninstallationCompleted = "Uninstallation Completed!";
        public const string InstallationCompletedSemiLabel = "All selected prerequisites have been installed on your machine.";
        public const string UninstallationCompletedSemiLabel = "All selected prerequisites have been uninstalled from your machine.";
        public const string InfoLabelAlreadyInstalled = "Some prerequisites are already installed. Check the package you want to Update or Uninstall.";

    }
}
